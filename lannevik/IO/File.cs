using lannevik.Database;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Universal;
using lannevik.x86;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Text;
using System.Text.RegularExpressions;

namespace lannevik.IO
{
    /// <summary>
    /// Static class form handling files.
    /// </summary>
    public static class File
    {
        /// <summary>
        /// The order of the values sets their numbers. Insert new values only at the end if the
        /// numbers are stored or passed anywhere.
        /// </summary>
        public enum FileTypes
        {
            /// <summary>
            /// no specified file type.
            /// </summary>
            Unknown,
            TXT, CSV = TXT,
            /// <summary>
            /// SQLite version 3.x.
            /// </summary>
            SQLite3, Sqlite = SQLite3,
            FogMirror,
            /// <summary>
            /// Adobe PDF version 1.4.
            /// </summary>
            PDF1_4,
            ReportAndList,
            Documenter,
            /// <summary>
            /// dBase database file.
            /// </summary>
            dBase3, DBase3 = dBase3, dBase = dBase3, dbf = dBase3,
            /// <summary>
            /// A .Box-file (format unknown).
            /// </summary>
            Box,
            /// <summary>
            /// A text-formatet productlog-file.
            /// </summary>			
            TextLog,
            /// <summary>
            /// The lossless 'portable network graphics format'.
            /// </summary>
            PNG,
            JPEG,
            /// <summary>
            /// Special document (BA1A Scanner).						
            /// </summary>		
            TranscriptLogbook,
            /// <summary>
            /// Any binary file, and data internal to a program (no file of its own).
            /// </summary>
            BIN,
            Internal,
            /// <summary>
            /// An entry of a program's last-used list, whatever its format.
            /// </summary>
            LastUsedList
        }

        /// <summary>
        /// The file type detection as an object (<see cref="File.GetFileType"/>).
        /// </summary>
        public class FileType
        {
            public FileTypes GetFileType(string PathFilename)
            {
                return File.GetFileType(PathFilename);
            }
        }

        /// <summary>
        /// Gets the file type of a file extension.
        /// </summary>
        /// <param name="Extension">The extension.</param>
        /// <returns>The file type derived from the extension.</returns>
        private static FileTypes GetFileTypeByExtension(string Extension)
        {
            // the extension information is being used to resolve not named file types or
            // excluded by the a-priori file type definition.
            switch (Extension)
            {
                case "sqlite":
                    return FileTypes.SQLite3;

                case "dbf":
                    return FileTypes.dBase3;

                case "db":
                    return FileTypes.dBase3;

                case "txt":
                case "csv":
                    return FileTypes.TXT;

                case "log":
                    return FileTypes.TextLog;
            }

            // no luck
            return FileTypes.Unknown;
        }


        /// <summary>
        /// Contains all a-priori known filetypes that are identified with their first
        /// characters in byte format.
        /// </summary>
        private static Dictionary<string, FileTypes> known_file_types = new Dictionary<string, FileTypes>
        {
            {"SQLite format 3\0", FileTypes.SQLite3},
            {"%PDF-1.4\u000A", FileTypes.PDF1_4}
        };


        /// <summary>
        /// Determines a files file type.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        public static File.FileTypes GetFileType(string PathFilename)
        {
            bool flg;
            byte[] b;
            PathFile pf;

            System.IO.FileStream fs = null;
            b = new byte[1024];
            pf = new PathFile(PathFilename, DirectoryItemTypes.File);

            try
            {
                // File.OpenRead here is this class's own method, which throws on an invalid
                // handle; the catch turns that into the SQLite fallback below.
                fs = File.OpenRead(pf.PathFilename);
                flg = true;
            }
            catch (Exception)
            {
                flg = false;
            }

            if (flg)
            {
                // The read is not wrapped in a try, so a read error is thrown to the caller.
                int n = fs.Read(b, 0, 1024);

                fs.Close();

                // With fewer than 16 bytes read, the signature check is skipped and the result
                // comes from the extension alone.
                if (n < 16) // only in files that are small than 16 bytes might be an error happen.
                {
                    // could not read min required characters
                    pf.Ext = pf.Ext.ToLowerInvariant();
                    return GetFileTypeByExtension(pf.Ext);
                }

                foreach (string key in known_file_types.Keys)
                {
                    flg = b.ArrayToString(0, key.Length) == key;

                    if (flg)
                    {
                        return known_file_types[key];
                    }
                }

                // cannot identify file
                pf.Ext = pf.Ext.ToLowerInvariant();
                return GetFileTypeByExtension(pf.Ext);
            }

            // if the file is being blocked or otherwise not accessable, but the filesystem
            // offers access, than we can identify the file in question by trying to connect
            // to it using SQLite3. if it works, it is a SQLite3 database
            var sql3 = new SQLiteConnector(PathFilename, true);

            flg = sql3.Open();

            if (!flg)
            {
                // is something else than a SQLite3 compatible database
                return FileTypes.Unknown;
            }

            // The connection is closed and disposed only when Open succeeds.
            sql3.Close();
            sql3.Dispose();

            return FileTypes.SQLite3;
        }

        /// <summary>
        /// <see cref="GetFileType" />
        /// </summary>
        /// <param name="PathFilename">The absolute filename</param>
        /// <returns>An entry from the enum <see cref="FileTypes"/></returns>
        public static FileTypes Get(string PathFilename)
        {
            return GetFileType(PathFilename);
        }

        /// <summary>
        /// Determines whether is the filetype given by the parameter <paramref name="ToCheck"/>.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="ToCheck">To check.</param>
        /// <returns>
        ///   <c>true</c> if is the filetype given by the parameter evaluates to <c>true</c>; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsType(string PathFilename, File.FileTypes ToCheck)
        {
            return GetFileType(PathFilename) == ToCheck;
        }

        #region File routines

        #region system

        #region get path items

        /// <summary>
        /// Gets the path part from a filename plus path (making use of <see cref="PathFile"/>)
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        public static string GetPath(this string PathFilename)
        {
            return PathFile.GetDrivePath(PathFilename);
        }

        /// <summary>
        /// Gets the complete filename with extension in a path-filename-extension string.		
        /// </summary>
        /// <param name="PathFilename">Filename, pathname or extension.</param>
        /// <returns>Filename with extension.</returns>
        public static string GetFilename(this string PathFilename)
        {
            return PathFile.GetFullName(PathFilename);
        }

        /// <summary>
        /// Gets a filename without extension from a path-filename-extension string.		
        /// </summary>
        /// <param name="PathFilename">Filename, pathname or extension.</param>
        /// <returns>Filename without extension.</returns>
        public static string GetFilenamePure(this string PathFilename)
        {
            return PathFile.GetPureName(PathFilename);
        }

        /// <summary>
        /// Gets the extension from a filename.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        public static string GetExtension(this string PathFilename)
        {
            return PathFile.GetExt(PathFilename);
        }

        #endregion

        #region file procedures

        [Obsolete("now called ::: Process ", false)]
        public static bool Execute(this string PathFilename, string Param)
        {
            // Blocks the caller for three seconds, then reports true only while the process is
            // still running, so a program that finishes quickly counts as a failure.
            System.Diagnostics.Process p = System.Diagnostics.Process.Start(PathFilename, Param);
            System.Threading.Thread.Sleep(3000);

            if (p.HasExited)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// System-function, returns true if a file exists.
        /// </summary>
        /// <param name="PathFilename">The file or filename (dir will return with a false).</param>
        /// <returns><c>true</c> if the dir or file exists; otherwise <c>false</c>.</returns>		
        public static bool FileExists(this string PathFilename)
        {
            if (PathFilename.IsEmpty())
            {
                return false;
            }

            // basic existance
            bool fail = Native.PathFileExists(PathFile.Prepand(PathFilename));

            if (fail)
            {
                // checkup for directory
                NativeFileAttributes fa = Native.GetFileAttributes(PathFile.Prepand(PathFilename));
                // A directory makes the result false, even though it exists.
                fail = (fa & NativeFileAttributes.Directory) == 0;
            }

            return fail;
        }

        /// <summary>
        /// Deletes a filename/file.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <returns><c>true</c> if the file has been deleted, otherwise <c>false</c> </returns>		
        public static bool Delete(this string PathFilename)
        {
            string v = PathFile.Prepand(PathFilename);
            // The read-only attribute is cleared first so DeleteFile can remove read-only files.
            Native.SetFileAttributes(v, NativeFileAttributes.Normal);

            if (Native.DeleteFile(v))
            {
                return true;
            }

            // failed, but may have deleted??
            return !File.FileExists(v);
        }

        /// <summary>
        /// Deletes all files within the defined path.
        /// </summary>
        /// <param name="Path">The path that must have the backswhak bevor the name</param>
        /// <param name="FilenameFilter">The RegEx pattern string for the filename.</param>
        /// <returns><c>true</c> if all files have been deleted successfully</returns>
        public static bool DeleteFiles(this string Path, string FilenameFilter)
        {
            bool flg = true;
            var llo = Directory.ListDirectoryItems(Path, FilenameFilter, DirectoryItemTypes.File);
            // The trailing backslash makes the whole of Path land in Drive and CrudePath, so only
            // Name needs replacing for each item.
            var pf = new PathFile(Path + "\\");

            foreach (var di in llo)
            {
                if (di.ItemType == DirectoryItemTypes.File) // we would take symlinks as files also
                {
                    // Items with an extension still work, because PathFilename adds Ext only when
                    // it is non-empty, and Ext stays empty here.
                    pf.Name = (string)di.Name;
                    // Delete is called before the && so that one failure does not skip the files
                    // that follow.
                    flg = File.Delete(pf.PathFilename) && flg;
                }
            }

            return flg;
        }

        /// <summary>
        /// Deletes all files of a given path that are older than the given value.
        /// </summary>
        /// <param name="Path">The path.</param>
        /// <param name="FilenameFilter">The filename filter.</param>
        /// <param name="OlderThan">The older than.</param>
        public static bool DeleteFiles(this string Path, string FilenameFilter, TimeSpan OlderThan)
        {
            bool flg;
            var llo = Directory.ListDirectoryItems(Path, FilenameFilter, DirectoryItemTypes.File);
            var pf = new PathFile(Path + "\\");
            // The cut-off uses UTC ticks and compares against LastAccessTime, not the write time.
            long l = DateTime.UtcNow.Ticks - OlderThan.Ticks;

            flg = true;

            foreach (var di in llo)
            {
                if (di.ItemType == DirectoryItemTypes.File && di.LastAccessTime.Ticks < l)
                {
                    pf.Name = (string)di.Name;
                    flg = File.Delete(pf.PathFilename) && flg;
                }
            }

            return flg;
        }

        public static bool Rename(this string SourcePathFilename, string TargetFilename)
        {
            // The target is placed in the same folder as the source; TargetFilename must be a bare
            // name.
            string TargetPathFilename = PathFile.GetDrivePath(SourcePathFilename) + TargetFilename;

            string sp = PathFile.Prepand(SourcePathFilename);
            string tp = PathFile.Prepand(TargetPathFilename);

            // The attributes are read before the move so they can be applied again to the renamed
            // file.
            NativeFileAttributes fa = Native.GetFileAttributes(sp);
            if ((fa & NativeFileAttributes.Directory) != 0)
            {
                return false;
            }

            bool ok = Native.MoveFile(sp, tp);

            if (ok)
            {
                Native.SetFileAttributes(tp, fa);
            }

            return ok;
        }

        /// <summary>
        /// This overload does not add a backslash between Path and the names, so Path must end with
        /// one, and the long-path prefix is not used.
        /// </summary>
        public static bool Rename(this string Path, string SourceFilename, string TargetFilename)
        {
            string sp = Path + SourceFilename;
            string tp = Path + TargetFilename;

            NativeFileAttributes fa = Native.GetFileAttributes(sp);
            if ((fa & NativeFileAttributes.Directory) != 0)
            {
                return false;
            }

            bool ok = Native.MoveFile(sp, tp);

            if (ok)
            {
                Native.SetFileAttributes(tp, fa);
            }

            return ok;
        }

        /// <summary>
        /// Get-Function of File-Information.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        public static NativeFileAttributes GetAttributes(this string PathFilename)
        {
            try
            {
                return Native.GetFileAttributes(PathFile.Prepand(PathFilename));
            }
            catch (Exception)
            {
                // Zero means no attributes, the same as a failed call reported through the catch.
                return 0;
            }
        }

        /// <summary>
        /// Set-Technique for setting File-Information
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="Attribs">The file-attributes to set.</param>
        public static bool SetAttributes(this string PathFilename, NativeFileAttributes Attribs)
        {
            try
            {
                return Native.SetFileAttributes(PathFile.Prepand(PathFilename), Attribs);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region copy and move files

        [Obsolete("could be replaced by a more efficiant method")]
        public static bool Copy(this string SourcePathFilename, string TargetPathFilename)
        {
            System.IO.FileStream sfs, tfs;
            // A 32 MB buffer is allocated on every call.
            byte[] bytes = new byte[0x2000000]; // 32MB = 0x2000000Byte
            tfs = null;
            sfs = null;

            try
            {
                sfs = File.OpenRead(SourcePathFilename);
                // CreateNew fails if the target already exists, so Copy never overwrites a file.
                tfs = File.CreateNew(TargetPathFilename, false);

                int bytes_read = sfs.Read(bytes, 0, 0x2000000); // read 32MB
                while (bytes_read != 0)
                {
                    tfs.Write(bytes, 0, bytes_read);
                    bytes_read = sfs.Read(bytes, 0, 0x2000000);
                }

                tfs.Close();
                sfs.Close();
            }
            catch (Exception)
            {
                if (tfs != null)
                {
                    // A target that was only partly written stays on disk when the copy fails.
                    tfs.Close();
                }

                if (sfs != null)
                {
                    sfs.Close();
                }

                return false;
            }

            return true;
        }

        public static bool CopyAndRemove(this string SourcePathFilename, string TargetPathFilename)
        {
            bool flg = Copy(SourcePathFilename, TargetPathFilename);
            if (!flg)
            {
                return flg;
            }

            // The source is deleted only after a full copy has succeeded.
            return Delete(SourcePathFilename);
        }

        #endregion

        #region file-open-methods

        /// <summary>
        /// Open a existing file with the <see cref="System.IO"/> <see cref="System.IO.FileMode.Open" /> parameter within <see cref="System.IO.FileAccess.Read" /> access.
        /// </summary>
        /// <param name="PathFilename">The path filename, could also be a filename with drive and path string.</param>
        /// <returns>File-stream</returns>
        public static System.IO.FileStream OpenRead(this string PathFilename)
        {
            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Read,
                System.IO.FileShare.Read, IntPtr.Zero, System.IO.FileMode.Open,
            ExtendedFileAttributes.Normal, IntPtr.Zero);

            // The second attempt also allows other writers, so files that another process holds
            // open for writing can still be read.
            if (sfh.IsInvalid)
            {
                // invalid file read right: failed to get a close right, on the basis of that...
                sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Read,
                System.IO.FileShare.ReadWrite, IntPtr.Zero, System.IO.FileMode.Open,
            ExtendedFileAttributes.Normal, IntPtr.Zero);
            }

            if (sfh.IsInvalid)
            {
                // still no success, we hand out the error directly
                throw new Exception("OpenRead failed - Invalid Handle");
            }

            // The FileStream now owns the handle, and closing the stream releases it.
            return Native.OpenStream(sfh, System.IO.FileAccess.Read);
        }

        public static System.IO.FileStream OpenReadWrite(this string PathFilename)
        {
            // Opens an existing file for reading and writing; other handles may read and write
            // as well.
            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Read | System.Security.AccessControl.FileSystemRights.Write,
                System.IO.FileShare.ReadWrite, IntPtr.Zero, System.IO.FileMode.Open,
            ExtendedFileAttributes.Normal, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                // still no success, we hand out the error directly
                throw new Exception("OpenRead failed - Invalid Handle");
            }

            return Native.OpenStream(sfh, System.IO.FileAccess.ReadWrite);
        }


        /// <summary>
        /// Creates a new file that must not exsit bevor, otherwise the procedure would throw and exception.
        /// requires <see cref="System.IO.FileMode.CreateNew" /> and <see cref="System.IO.FileAccess.Write" />  setting.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="WriteThrough">if set to <c>true</c> a optimized function is being used.</param>
        public static System.IO.FileStream CreateNew(this string PathFilename, bool WriteThrough)
        {
            ExtendedFileAttributes fab;

            fab = ExtendedFileAttributes.Normal;

            if (WriteThrough)
            {
                fab = ExtendedFileAttributes.WriteThrough;
            }

            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Write,
                System.IO.FileShare.Write, IntPtr.Zero, System.IO.FileMode.CreateNew,
            fab, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                throw new Exception("CreateNew failed - Invalid Handle");
            }

            // Every open here lets other handles write at the same time, but not read.
            return Native.OpenStream(sfh, System.IO.FileAccess.Write);
        }

        /// <summary>
        /// Opens a file for writing and will create a file if the file not exsits, equals to <see cref="System.IO.FileMode.OpenOrCreate"/>
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="WriteThrough">if set to <c>true</c> the system will use write-through.</param>
        /// <returns>The <see cref="System.IO.FileStream"/> or null if the file could not be opened nor created.</returns>
        public static System.IO.FileStream OpenWrite(this string PathFilename, bool WriteThrough)
        {
            ExtendedFileAttributes fab;

            fab = ExtendedFileAttributes.Normal;

            if (WriteThrough)
            {
                fab = ExtendedFileAttributes.WriteThrough;
            }

            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Write,
                System.IO.FileShare.Write, IntPtr.Zero, System.IO.FileMode.OpenOrCreate,
            fab, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                throw new Exception("OpenWrite failed - Invalid Handle");
            }

            // OpenOrCreate does not truncate, so writing fewer bytes than the file holds leaves
            // the old bytes after them.
            return Native.OpenStream(sfh, System.IO.FileAccess.Write);
        }

        /// <summary>
        /// Creates a new file for reading and writing; throws if it exists. No other handle may
        /// open it meanwhile.
        /// </summary>
        public static System.IO.FileStream CreateNewReadWrite(this string PathFilename)
        {
            return OpenForReadWrite(PathFilename, System.IO.FileMode.CreateNew, System.IO.FileShare.None);
        }

        /// <summary>
        /// Opens a file for reading and writing, creating it when it is missing. No other handle
        /// may open it meanwhile, so it serves as a lock file too.
        /// </summary>
        public static System.IO.FileStream OpenOrCreateReadWrite(this string PathFilename)
        {
            return OpenForReadWrite(PathFilename, System.IO.FileMode.OpenOrCreate, System.IO.FileShare.None);
        }

        private static System.IO.FileStream OpenForReadWrite(string PathFilename, System.IO.FileMode Mode, System.IO.FileShare Share)
        {
            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Read | System.Security.AccessControl.FileSystemRights.Write,
                Share, IntPtr.Zero, Mode, ExtendedFileAttributes.Normal, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                throw new Exception("OpenReadWrite failed - Invalid Handle");
            }

            return Native.OpenStream(sfh, System.IO.FileAccess.ReadWrite);
        }

        /// <summary>
        /// Opens a file for writing only: emptied or created, or with Append kept and positioned at
        /// its end. No other handle may open it meanwhile.
        /// </summary>
        public static System.IO.FileStream OpenWriteOnly(this string PathFilename, bool WriteThrough, bool Append)
        {
            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Write,
                System.IO.FileShare.None, IntPtr.Zero, Append ? System.IO.FileMode.Append : System.IO.FileMode.Create,
                WriteThrough ? ExtendedFileAttributes.WriteThrough : ExtendedFileAttributes.Normal, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                throw new Exception("OpenWriteOnly failed - Invalid Handle");
            }

            var fs = Native.OpenStream(sfh, System.IO.FileAccess.Write);
            if (Append)
            {
                fs.Seek(0, System.IO.SeekOrigin.End);
            }

            return fs;
        }

        /// <summary>
        /// Opens a file for writing in normalized UFT-8 format.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="Append">if set to <c>true</c> will open the file for appending.</param>
        public static System.IO.StreamWriter OpenWriteText(this string PathFilename, bool Append)
        {
            ExtendedFileAttributes fab;

            fab = ExtendedFileAttributes.Normal;

            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Write,
                System.IO.FileShare.Write, IntPtr.Zero, System.IO.FileMode.OpenOrCreate,
            fab, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                throw new Exception("OpenWriteText failed - Invalid Handle");
            }

            var fs = Native.OpenStream(sfh, System.IO.FileAccess.Write);

            if (Append)
            {
                // Without Append, the file is emptied and writing starts at offset 0.
                fs.Seek(0, System.IO.SeekOrigin.End);
            }
            else
            {
                fs.SetLength(0);
            }

            // Encoding.UTF8 writes a byte order mark when the stream is at offset 0.
            return new System.IO.StreamWriter(fs, Encoding.UTF8);
        }

        /// <summary>
        /// Writes to file a byte-array.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="WriteThrough">if set to <c>true</c> [write through].</param>
        /// <param name="Data">The data.</param>
        /// <param name="Offset">The offset.</param>
        /// <param name="Length">The length.</param>
        public static CommonStatus WriteToFile(this string PathFilename, bool WriteThrough, byte[] Data, int Offset, int Length)
        {
            try
            {
                System.IO.FileStream fs = PathFilename.OpenWrite(WriteThrough);

                // OpenWrite throws rather than returning null, so in practice the catch handles
                // the failure case.
                if (fs == null)
                {
                    return CommonStatus.CannotStoreData_0030;
                }

                fs.SetLength(0);
                fs.Write(Data, Offset, Length);
                // The stream is not closed if Write throws.
                fs.Close();
            }
            catch (Exception)
            {
                return CommonStatus.CannotStoreData_0030;
            }

            return CommonStatus.OK;
        }


        #endregion

        #region hardlinks

        public static bool CreateHardlink(this string SourcePathFilename, string TargetPathFilename)
        {
            try
            {
                // The native call takes the new link first and the existing file second; the
                // parameter names here follow the reverse order.
                return Native.CreateHardLink(TargetPathFilename, SourcePathFilename, IntPtr.Zero);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region symbolic links

        /// <summary>
        /// Create a symbolic link to an directory, if the target not exists you may create a directory symbolic link to an file ?
        /// </summary>
        /// <param name="SourcePathFilename">An existing file or directory to which the link shall be forwarded.</param>
        /// <param name="TargetPathFilename">A pathfilename of a non existing file or directory which will create the reference (wpuld ubsolutelty forward existing directories as well).</param>
        /// <param name="TargetType">An entry of <see cref="SymbolicLinkTarget"/></param>
        /// <returns><c>true</c> if the link has been created successfully, <c>false</c> if the link already exists or an error occured</returns>
        public static bool CreateSymbolicLink(this string SourcePathFilename, string TargetPathFilename, SymbolicLinkTarget TargetType)
        {
            try
            {
                // The same argument order applies: TargetPathFilename is the link that gets
                // created.
                return Native.CreateSymbolicLink(TargetPathFilename, SourcePathFilename, TargetType);
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region file-time functions

        /// <summary>
        /// Sets the timestamps of a files: CreationTime, LastWriteTime and LastAccessTime.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="CreationTime">The time of the creation of the file equals the now writing-time.</param>
        /// <param name="LastAccessTime">The equals the lastwritetime (file read does not change this time normally) , except you activate it within the NT4 system properties.</param>
        /// <param name="LastWriteTime">The occourate last write to filesystem buffer caching time.</param>
        public static bool SetTime(this string PathFilename, lannevik.Types.TimeStamp CreationTime, lannevik.Types.TimeStamp LastAccessTime, lannevik.Types.TimeStamp LastWriteTime)
        {
            bool flg;
            SafeFileHandle sfh;

            // The file is opened with write rights only and with no read sharing, so the call
            // fails if another process has the file open for reading.
            using (sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Write,
                System.IO.FileShare.Write, IntPtr.Zero, System.IO.FileMode.Open,
            ExtendedFileAttributes.Normal, IntPtr.Zero))
            {
                try
                {
                    var sfcd = CreationTime.ToNativeFileTime();
                    var sfad = LastAccessTime.ToNativeFileTime();
                    var sfcw = LastWriteTime.ToNativeFileTime();

                    flg = Native.SetFileTime(sfh, sfcd.SaveHandle, sfad.SaveHandle, sfcw.SaveHandle);
                }
                catch (Exception)
                {
                    flg = false;
                }
            }

            return flg;
        }

        /// <summary>
        /// Gets the timestamp of a file.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        /// <param name="CreationTime">Time of the creation.</param>
        /// <param name="LastAccessTime">Time of the last access.</param>
        /// <param name="LastWriteTime">Time of the last write.</param>
        /// <param name="Size">The number of bytes known at this moment.</param>
        public static bool GetInfo(this string PathFilename, out lannevik.Types.TimeStamp CreationTime, out lannevik.Types.TimeStamp LastAccessTime, out lannevik.Types.TimeStamp LastWriteTime, out long Size)
        {
            // If the file cannot be opened, the out values stay at the current time with a size of
            // 0.
            CreationTime = lannevik.Types.TimeStamp.Now;
            LastAccessTime = CreationTime;
            LastWriteTime = CreationTime;
            Size = 0;

            var sfh = Native.CreateFileNormal(PathFile.Prepand(PathFilename),
                System.Security.AccessControl.FileSystemRights.Read,
                System.IO.FileShare.Read, IntPtr.Zero, System.IO.FileMode.Open,
            ExtendedFileAttributes.Normal, IntPtr.Zero);

            if (sfh.IsInvalid)
            {
                return false;
            }

            bool flg;
            ByHandleFileInfo hi = default(ByHandleFileInfo);
            try
            {
                flg = Native.GetFileInformationByHandle(sfh, out hi);

                // The times are copied even when the native call returns false; in that case they
                // come from a default structure.
                CreationTime = new lannevik.Types.TimeStamp(hi.CreationTime);
                LastAccessTime = new lannevik.Types.TimeStamp(hi.LastAccessTime);
                LastWriteTime = new lannevik.Types.TimeStamp(hi.LastWriteTime);
                Size = hi.Size.Size;
            }
            catch (Exception)
            {
                flg = false;
            }

            sfh.Dispose();

            return flg;
        }

        #endregion

        #region work with file info

        /// <summary>
        /// Gets the encoding method of the actual file.
        /// </summary>
        /// <param name="filePath">The path to the file to be evaluated.</param>
        /// <returns>The <see cref="Encoding"/> of the file to be evaluated</returns>
        public static Encoding GetEncoding(this string filePath, Encoding default_enc)
        {
            Encoding enc = default_enc; // the default

            byte[] headBytes = new byte[4];
            // This opens the path without the long-path prefix, and the stream is not closed when
            // it cannot seek.
            var fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);

            if (fs.CanSeek)
            {
                int count = fs.Read(headBytes, 0, 4);

                // The checks run in order and a later match overwrites an earlier one, so a
                // UTF-32LE mark (FF FE 00 00) overrides the UTF-16LE one.
                if (headBytes[0] == 0xef && headBytes[1] == 0xbb && headBytes[2] == 0xbf) // UTF8
                {
                    enc = System.Text.UTF8Encoding.UTF8;
                }

                if (headBytes[0] == 0xff && headBytes[1] == 0xfe) // UTF16LE
                {
                    enc = System.Text.UnicodeEncoding.Unicode;
                }

                if (headBytes[0] == 0xfe && headBytes[1] == 0xff) // UTF16BE
                {
                    enc = System.Text.Encoding.BigEndianUnicode;
                }

                if (headBytes[0] == 0 && headBytes[1] == 0 && headBytes[2] == 0xfe && headBytes[3] == 0xff) // UTF32BE
                {
                    // UTF32Encoding(true, true) means big-endian with a byte order mark.
                    enc = new System.Text.UTF32Encoding(true, true);
                }

                if (count == 4 && headBytes[0] == 0xff && headBytes[1] == 0xfe && headBytes[2] == 0 && headBytes[3] == 0) // UTF32LE
                {
                    enc = System.Text.Encoding.UTF32;
                }

                fs.Close();
            }

            return enc;
        }
        #endregion

        #region other file methods

        /// <summary>
        /// Backups the file.
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        public static bool BackupThisFile(this string PathFilename)
        {
            // basic existance
            bool fail = true;
            string s = PathFilename + ".bak";
            if (File.FileExists(s))
            {
                // An old .bak file is removed first, because MoveFile fails when the target
                // already exists.
                fail = File.Delete(s);
            }

            if (fail && File.FileExists(PathFilename))
            {
                // Rename expects a bare name in the source folder, so only the file name of the
                // .bak path is passed.
                s = s.GetFilename(); // inserting filename instead of absolute path
                // A missing source file still returns true, since nothing needed backing up.
                fail = File.Rename(PathFilename, s);
            }

            return fail;
        }

        /// <summary>
        /// The name of the backup of a file for the current period (a day when Daily, else an
        /// hour): "name.ext.[slot].bak", where the slot runs round through Slots names, so at most
        /// Slots backups exist. A backup left in the slot from an earlier period is deleted, so
        /// the caller finds the name free and makes a fresh copy.
        /// </summary>
        public static string TimedBackupFile(this string PathFilename, int Slots, bool Daily)
        {
            DateTime now = DateTime.Now;
            long period = Daily ? now.Ticks / TimeSpan.TicksPerDay : now.Ticks / TimeSpan.TicksPerHour;
            string backup = PathFilename + ".[" + (period % Slots).ToString("000") + "].bak";

            if (File.FileExists(backup))
            {
                DateTime written = System.IO.File.GetLastWriteTime(Native.ToSystemPath(PathFile.Prepand(backup)));
                long written_period = Daily ? written.Ticks / TimeSpan.TicksPerDay : written.Ticks / TimeSpan.TicksPerHour;
                if (written_period != period)
                {
                    File.Delete(backup);
                }
            }

            return backup;
        }

        public static bool NumberThisFile(string PathFilename)
        {
            if (!File.FileExists(PathFilename))
            {
                return true;
            }

            // GetNumberedName returns only a file name, which suits Rename's same-folder rule.
            return File.Rename(PathFilename, File.GetNumberedName(PathFilename));
        }

        public static string GetNumberedName(string PathFilename)
        {
            int b = 1;
            Types.Text t = new Types.Text();

            var pf = new PathFile(PathFilename, DirectoryItemTypes.File);

            do
            {
                t.Clear();

                // The result looks like "name.[001].bak" with a three-digit counter; the original
                // extension is dropped. Counters above 999 print with more digits.
                t.AppendString(pf.DrivePath, pf.Name,
                    ".[", (b++).ToString("000"), "].", "bak");
            } while (File.FileExists((string)t));

            // The path is parsed again so that only the name and extension are returned.
            pf = new PathFile((string)t, DirectoryItemTypes.File);
            return pf.FullName;
        }

        #endregion

        #region mass file read

        /// <summary>
        /// Finds the highest filename.
        /// </summary>
        /// <param name="Path">The path.</param>
        /// <param name="Pattern">The pattern.</param>
        public static DirectoryItem FindHighest(this string Path, string Pattern)
        {
            DirectoryItem dih = null;

            // The pattern is compiled as a regular expression even though the match below uses
            // MatchesPattern instead; an invalid pattern throws here.
            Regex re = new Regex(Pattern);

            var llo = Directory.ListDirectoryItems(Path);

            foreach (var n in llo)
            {
                if (n.ItemType == DirectoryItemTypes.File && n.Name.MatchesPattern((Types.Text)Pattern, false))
                {
                    if (dih != null)
                    {
                        // The highest match is chosen by a case-insensitive text comparison, so
                        // "file10" sorts before "file9".
                        if (String.Compare((string)n.Name, (string)dih.Name, true) > 0)
                        {
                            dih = n;
                        }
                    }
                    else
                    {
                        dih = n;
                    }
                }
            }

            return dih;
        }
        #endregion

        #region ACL stuff: file right

        // needs "using System.Security.AccessControl;"

        /// <summary>
        /// Adds an file security setting to the target file
        /// </summary>
        /// <param name="PathFilename">File path where you want to set the permission</param>
        /// <param name="Account">The account which need the permission ie "DomainName\UserName"</param>
        /// <param name="Rights">The filesystem permission type</param>
        /// <param name="ControlType">Type of the control.</param>
        public static void AddFileSecurity(string PathFilename, string Account,
                                                FileSystemRights Rights, AccessControlType ControlType)
        {
            FileSecurity fileSecurity = GetFileSecurity(PathFilename);
            FileSystemAccessRule rule = new FileSystemAccessRule(Account, Rights, ControlType);
            fileSecurity.AddAccessRule(rule);
            // The path is passed without the long-path prefix, unlike the native-call helpers
            // above.
            System.IO.File.SetAccessControl(PathFilename, fileSecurity);
        }

        /// <summary>
        /// Removes an file security setting from the target file
        /// </summary>
        /// <param name="PathFilename">File path where you want to remove the permission</param>
        /// <param name="Account">The account which has the permission ie "DomainName\UserName"</param>
        /// <param name="Rights">The filesystem permission type</param>
        /// <param name="ControlType">Type of the control.</param>
        public static void RemoveFileSecurity(string PathFilename, string Account,
                                                   FileSystemRights Rights, AccessControlType ControlType)
        {
            FileSecurity fileSecurity = GetFileSecurity(PathFilename);

            FileSystemAccessRule rule = new FileSystemAccessRule(Account, Rights, ControlType);

            fileSecurity.RemoveAccessRule(rule);

            // A failure to write the ACL throws here, as in AddFileSecurity.
            if (!File.SetFileSecurity(PathFilename, fileSecurity))
            {
                throw new Exception("RemoveFileSecurity failed - cannot write ACL");
            }
        }

        /// <summary>
        /// Gets the file security settings for given file
        /// </summary>
        /// <param name="PathFilename">The path.</param>
        /// <returns>FileSecurity</returns>
        public static FileSecurity GetFileSecurity(string PathFilename)
        {
            return System.IO.File.GetAccessControl(PathFilename);
        }

        /// <summary>
        /// Sets the file security
        /// </summary>
        /// <param name="PathFilename">File path where you want to remove the permission</param>
        /// <param name="Security">FileSecurity instance</param>
        /// <returns>bool</returns>
        public static bool SetFileSecurity(string PathFilename, FileSecurity Security)
        {
            try
            {
                System.IO.File.SetAccessControl(PathFilename, Security);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Verbesserte Version der AddAccessRule
        /// http://msdn.microsoft.com/en-us/library/bb540560(v=vs.100).aspx
        /// </summary>
        /// <param name="FileSecurity"></param>
        /// <param name="Account"></param>
        /// <param name="Rights"></param>
        /// <param name="ControlType"></param>
        /// <param name="AddRemove"></param>
        public static void ModifyFileSecurity(FileSecurity FileSecurity, string Account, FileSystemRights Rights,
                                                AccessControlType ControlType, bool AddRemove)
        {
            // don't use : 'FileSystemAccessRule(user, rights, flags, propagationFlags, type)'
            FileSystemAccessRule fsar = new FileSystemAccessRule(Account, Rights, ControlType);

            if (AddRemove)
            {
                FileSecurity.AddAccessRule(fsar);
            }
            else
            {
                FileSecurity.RemoveAccessRule(fsar);
            }
        }


        /// <summary>
        /// Verbesserte Version der AddAccessRule? für Ordner
        /// http://msdn.microsoft.com/en-us/library/bb540560(v=vs.100).aspx
        /// </summary>
        /// <param name="Pathname"></param>
        /// <param name="Security"></param>
        public static bool SetDirectorySecurity(string Pathname, DirectorySecurity Security)
        {
            try
            {
                string s;
                DirectorySecurity dsc = System.IO.Directory.GetAccessControl(Pathname);


                // Only the access (DACL) section is copied from Security; owner and audit settings
                // of the folder stay as they are.
                s = Security.GetSecurityDescriptorSddlForm(AccessControlSections.Access);
                dsc.SetSecurityDescriptorSddlForm(s, AccessControlSections.Access);
                // Inheritance from the parent is switched off, and the inherited rules are kept as
                // explicit copies.
                dsc.SetAccessRuleProtection(true, true);

                System.IO.Directory.SetAccessControl(Pathname, dsc);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        #endregion

        #region read full text

        /// <summary>
        /// Readreacy to implement from:
        /// http://www.dotnetperls.com/file-encoding-bom
        /// </summary>
        /// <param name="PathFilename">The path filename.</param>
        public static Types.Text ReadTextFile(Types.Text PathFilename)
        {
            Types.Text t = new Types.Text();

            var br = new lannevik.IO.Block.BlockReader((string)PathFilename);

            try
            {
                br.OpenReader();
                string s;
                while ((s = br.ReadLine()) != null)
                {
                    // Every line, including the last, ends with CRLF, whatever line endings the
                    // file used.
                    t.AppendString(s, "\r\n");
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                br.Close();
            }

            return t;
        }
        #endregion

        #endregion

        #endregion
    }
}
