/*
 * Identifies a file's format. It checks first for a known signature at the start of the content,
 * then for a Unicode byte order mark, and otherwise uses the file extension. A file that cannot be
 * opened for reading is tried as an SQLite database, and Unknown is returned if that fails too.
 */
using System.Collections.Generic;
using System.IO;
using lannevik.Database;
using lannevik.Transform;
using lannevik.Types;

namespace lannevik.IO
{
    public class FileFormat
    {
        /// <summary>
        /// Signatures compared with the file's first bytes. None is a prefix of another, so the
        /// order of the dictionary does not change the result.
        /// </summary>
        private static Dictionary<string, FileFormats> known_file_types = new Dictionary<string, FileFormats>
        {
            {"SQLite format 3"+(char)0, FileFormats.SQLite3},
            {"%PDF-1.4"+(char)10, FileFormats.PDF1_4},
            {"{\\rtf1", FileFormats.Richtext},
        };

        private static FileFormats GetFileTypeByExtension(string Extension)
        {
            // The caller lowercases the extension, and the cases carry no leading dot.
            switch (Extension)
            {
                case "sqlite":
                    return FileFormats.SQLite3;

                case "dbf":
                case "db":
                    return FileFormats.dBase3;
                case "txt":
                case "csv":
                    return FileFormats.TXT;
                case "log":
                    return FileFormats.TextLog;
                case "domos":
                    return FileFormats.DoMOS;
                case "dcm":
                    return FileFormats.Documenter;
                case "rtf":
                    return FileFormats.Richtext;
            }
            return FileFormats.Unknown;
        }

        public static FileFormats GetFileFormat(string PathFilename)
        {
            FileStream fs = null;
            var ok = false;
            var buf = new byte[1024];
            var pfsi = new PathFile(PathFilename, DirectoryItemTypes.File);
            try
            {
                fs = File.OpenRead(pfsi.PathFilename);
                ok = true;
            }
            catch (System.Exception)
            {
                ok = false;
            }

            if (ok)
            {
                int count = fs.Read(buf, 0, 1024);
                fs.Close();
                // When fewer than 16 bytes are read, an empty file included, the content checks
                // are skipped and the extension alone decides.
                if (count < 16)
                {
                    pfsi.Ext = pfsi.Ext.ToLowerInvariant();
                    return GetFileTypeByExtension(pfsi.Ext);
                }
                foreach (string k in known_file_types.Keys)
                {
                    // Converts the first k.Length bytes to text and compares them with the
                    // signature.
                    ok = TransformByteArray.ArrayToString(buf, 0, k.Length) == k;
                    if (ok)
                        return known_file_types[k];
                }

                // Any detected byte order mark classifies the file as TXT, whatever its extension.
                if (ByteOrderMark.DetectEncodingType(buf, true) != EncodingTypes.NoUnicodeBom)
                    return FileFormats.TXT;

                pfsi.Ext = pfsi.Ext.ToLowerInvariant();
                return GetFileTypeByExtension(pfsi.Ext);
            }

            // Reached only when File.OpenRead threw. If SQLiteConnector can open the path, the
            // result is SQLite3.
            var sqlite = new SQLiteConnector(PathFilename, true);
            ok = sqlite.Open();
            if (!ok)
                return FileFormats.Unknown;
            sqlite.Close();
            sqlite.Dispose();
            return FileFormats.SQLite3;
        }

        public static FileFormats Get(string PathFilename)
        {
            return GetFileFormat(PathFilename);
        }

        public static bool IsType(string PathFilename, FileFormats ToCheck)
        {
            return ToCheck == GetFileFormat(PathFilename);
        }

    }
}
