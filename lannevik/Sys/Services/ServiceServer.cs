/*
 * Publishes one object of a derived service class over .NET Remoting on a named TCP channel.
 * Through that object, remote clients get file operations, a shared store of string values and
 * byte arrays, service start and stop through ServiceHandling, and a version handshake. Start
 * records the name and port, registers the channel if it is absent and marshals the object under
 * that name. Stop later disconnects the object and unregisters the channel built from the same
 * name and port, and the private Restart republishes using the stored values. Connect admits
 * clients by token up to connections_limit after Cleaner drops stale connection and record-lock
 * entries, and members touching the shared dictionaries or file streams lock on the instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Collections;
using lannevik.IO;
using lannevik.Types;
using lannevik.Universal;
using lannevik.Generics.Sort;
using lannevik.Sys.Log;
using lannevik.Crypt;
using lannevik.Framework;
using lannevik.Basic;
using lannevik.Threads;

namespace lannevik.Sys.Services
{
    using Text = lannevik.Types.Text;
    /// <summary>
    /// The self-referencing constraint makes DerivedClass the concrete subclass, which also
    /// implements ServiceVersionInterface, so `this as DerivedClass` yields the real object for
    /// publishing and for the interface-version query.
    /// </summary>
    public class ServiceServer<DerivedClass> : MarshalByRefObject where DerivedClass : ServiceServer<DerivedClass>, ServiceVersionInterface
    {
        /// <summary>
        /// Set by Start and reused by Restart and Stop, so the channel name they rebuild matches
        /// the one that was registered; Stop before Start works with a null name and port 0.
        /// </summary>
        protected string connection_name;
        protected int publisher_port;
        /// <summary>
        /// Maps a client token (LockingAppUID.ToString()) to the time it last connected; Cleaner
        /// drops entries older than its cutoff and Connect counts the rest against
        /// connections_limit.
        /// </summary>
        protected Dictionary<string, TimeStamp> connections = new Dictionary<string, TimeStamp>();
        /// <summary>
        /// Record locks keyed by lock id; only Cleaner in this class removes them, using each
        /// LockState's timestamp.
        /// </summary>
        protected Dictionary<string, LockState> record_locks = new Dictionary<string, LockState>();
        /// <summary>
        /// Upper bound on distinct live tokens in connections; a token already present is refreshed
        /// even when the count is at the limit.
        /// </summary>
        protected int connections_limit = 32;
        Dictionary<string, byte[]> public_arrays = new Dictionary<string, byte[]>(); // Byte array as public accessable object
        Dictionary<string, string> public_keys = new Dictionary<string, string>(); // Public accessable variables

        public CommonStatus FileExist(string PathFilename)
        {
            try
            {
                // Existence is tested on the path as normalised by PathFile, so input that
                // PathFile rejects throws and ends in EXCEPTION rather than INVALID.
                Logger.Write(MsgLogLevel.debug, "FileExist", "Test on file:" + PathFilename);
                if (File.FileExists(new IO.PathFile(PathFilename, DirectoryItemTypes.file).PathFilename))
                    return CommonStatus.SUCCESS;
                return CommonStatus.INVALID;
            }
            catch (Exception)
            {
                Logger.Write(MsgLogLevel.warning, "FileExist", "Test on file failed: " + PathFilename);
                return CommonStatus.EXCEPTION;
            }
        }
        public CommonStatus FileRename(string ServiceName, string CurrentFilename, string NewFullName)
        {
            try
            {
                // A null ServiceName, CurrentFilename or NewFullName makes the name check throw,
                // which the catch turns into EXCEPTION.
                Logger.Write(MsgLogLevel.debug, "FileRename", "Renaming file:" + CurrentFilename);
                // All three are bare names, so the rename stays inside the service's data folder.
                foreach (string name in new[] { ServiceName, CurrentFilename, NewFullName })
                    if (name.IndexOfAny(new[] { '\\', '/', ':' }) >= 0 || name.Trim('.') == "")
                        return CommonStatus.INVALID;
                // For ServiceName "Alpha" and CurrentFilename "a.cfg" the source is
                // CommonDataLannevikPath + "Alpha\a.cfg"; a name such as ".." trims to "" and was
                // already refused above, as was "..\x" for its backslash.
                Text extendedCurrentFilename = SpecialPathes.CommonDataLannevikPath + ServiceName + "\\" + CurrentFilename;
                if (File.FileExists(extendedCurrentFilename))
                {
                    // NewFullName is passed to File.Rename as given; a missing source file and a
                    // failed rename both report INVALID, so the caller cannot tell them apart.
                    if (File.Rename(extendedCurrentFilename, NewFullName))
                        return CommonStatus.SUCCESS;
                    else
                        return CommonStatus.INVALID;
                }
                else
                    return CommonStatus.INVALID;
            }
            catch (Exception)
            {
                Logger.Write(MsgLogLevel.warning, "FileRename", "Renaming file failed: " + CurrentFilename);
                return CommonStatus.EXCEPTION;
            }

        }
        public lannevik.Universal.CommonStatus RemoveFile(string PathFilename)
        {
            try
            {
                Logger.Write(MsgLogLevel.debug, "RemoveFile", "Removing file: " + PathFilename);
                // A file that does not exist counts as removed and returns SUCCESS below, so the
                // call can be repeated; only a failed Delete yields INVALID.
                if (File.FileExists(new IO.PathFile(PathFilename, DirectoryItemTypes.file).PathFilename))
                {
                    if (File.Delete(PathFilename))
                        return CommonStatus.SUCCESS;
                    else
                        return CommonStatus.INVALID;
                }
                return CommonStatus.SUCCESS;
            }
            catch (Exception)
            {
                Logger.Write(MsgLogLevel.warning, "RemoveFile", "Removing file failed: " + PathFilename);
                return CommonStatus.EXCEPTION;
            }
        }
        public Universal.Result<List<string>> ListServiceFiles(string ServiceName)
        {
            Logger.Write(MsgLogLevel.debug, "ListServiceFiles", "Listing service files: " + ServiceName);

            try
            {
                List<DirectoryItem> data_files;
                // The service's files live in a folder named after the service under
                // CommonDataLannevikPath, matched by ServiceName + "_*.cfg", e.g. "Alpha_*.cfg"
                // for "Alpha".
                Text path = SpecialPathes.CommonDataLannevikPath + ServiceName;
                Text pattern = ServiceName + "_" + "*" + ".cfg";
                // When Setting.Baker3 is INVALID the pattern goes through Replace to switch the
                // ".cf" part of the extension to ".db".
                if (Setting.Baker3 == CommonStatus.INVALID)
                    pattern.Replace(".cf", ".db");
                Logger.Write(MsgLogLevel.normal, "ListServiceFiles", (Text)"Listing files: " + path + " / " + pattern);
                // Only the item list of the listing is used here; its status is not consulted, so
                // the Result is marked successful whenever no exception is thrown.
                var listing = IO.Directory.ListDirectoryItems(path, pattern, DirectoryItemTypes.files);
                data_files = listing.Item2;
                Logger.Write(MsgLogLevel.normal, "ListServiceFiles", "Counted files: " + data_files.Count.ToString());
                // Sorting by name makes the returned order stable, and ClearServiceFiles sorts the
                // same way so that both see files in the same sequence.
                QuickSort.SortTyped(data_files, DirectoryItem.NameComparer, true);
                List<string> pathfilename_list = new List<string>();
                foreach (var data_file in data_files)
                {
                    pathfilename_list.Add(data_file.PathFilename);
                }
                return new Universal.Result<List<string>>(pathfilename_list, true);
            }
            catch (Exception ex)
            {
                Logger.WriteExeption("ListServiceFiles", ex);
                // On any exception the caller gets an empty list with the success flag false,
                // never null.
                return new Universal.Result<List<string>>(new List<string>(),false);
            }
        }
        public Universal.CommonStatus ClearServiceFiles(string ServiceName)
        {
            // This method has no try/catch, so exceptions from listing or deleting reach the
            // remote caller instead of becoming a status.
            Logger.Write(MsgLogLevel.debug, "ClearServiceFiles", "Clearing service files: " + ServiceName);
            var start = 0;
            CommonStatus status = CommonStatus.SUCCESS;
            List<DirectoryItem> data_files;
            Text path = SpecialPathes.CommonDataLannevikPath + ServiceName;
            Text pattern = ServiceName + "_" + "*" + ".cfg";
            if (Setting.Baker3 == CommonStatus.INVALID)
                pattern.Replace(".cf", ".db");
            Logger.Write(MsgLogLevel.normal, "ListServiceFiles", (Text)"Listing files: " + path + " / " + pattern);
            var listing = IO.Directory.ListDirectoryItems(path, pattern, DirectoryItemTypes.files);
            data_files = listing.Item2;
            status = listing.Item1;
            // A failed listing stops here before anything is deleted.
            if (status != CommonStatus.SUCCESS)
                return status;
            QuickSort.SortTyped(data_files, DirectoryItem.NameComparer, true);

            Logger.Write(MsgLogLevel.normal, "ListServiceFiles", "Counted files: " + data_files.Count.ToString());
            start = 0;
            foreach (var data_file in data_files)
            {
                // The first ten files in sort order are kept and every later one is deleted; with
                // 13 files, positions 10, 11 and 12 are removed and 0 to 9 stay.
                if (start >= 10)
                {
                    var done = File.Delete(data_file.PathFilename);
                    Logger.Write(MsgLogLevel.normal, "ClearServiceFiles", "Clearing service file: " + done.ToString() + " : " + data_file.PathFilename);
                    // One failed delete sets FAILED but the loop continues, so the rest of the
                    // excess files are still attempted.
                    if (!done)
                        status = CommonStatus.FAILED;
                }
                start++;
            }
            return status;
        }
        public Universal.CommonStatus StoreFileData(string PathFilename, byte[] Data, int Offset, int Length)
        {
            // The instance lock serialises writes with reads, publishes and connection bookkeeping
            // on the same object.
            lock (this)
            {
                PathFile file = null;
                string step = "";
                try
                {
                    file = new IO.PathFile(PathFilename, DirectoryItemTypes.file);
                    // Missing parent folders are created first so that writing to a new path does
                    // not fail on the directory.
                    IO.Directory.CreateFullPath(file.DrivePath);
                    lock (this)
                    {
                        step = "opening file";
                        // File.OpenWrite opens an existing file without truncating it, so the
                        // bytes are written over the start of the file and any older content past
                        // Length bytes remains.
                        var stream = System.IO.File.OpenWrite(file.PathFilename);
                        step = "writing data";
                        // Offset indexes into Data, not into the file: Data[Offset..Offset+Length)
                        // is written at file position 0.
                        stream.Write(Data, Offset, Length);
                        step = "closing file";
                        stream.Close();
                    }
                    Logger.Write(MsgLogLevel.normal, "StoreFileData", "Stored data to file:" + PathFilename);
                    return CommonStatus.SUCCESS;
                }
                catch (Exception ex)
                {
                    // The step text shows which stage failed; an exception from PathFile or
                    // CreateFullPath leaves it empty.
                    Logger.Write(MsgLogLevel.error, "StoreFileData", "Exception during " + step + " on file " + PathFilename);
                    Logger.WriteExeption("StoreFileData", ex);
                    return CommonStatus.EXCEPTION;
                }
            }
        }
        public Result<byte[]> LoadFileData(string PathFilename, int Offset, int Length)
        {
            lock (this)
            {
                byte[] array;
                PathFile file = null;
                var step = "";
                System.IO.FileStream stream = null;
                try
                {
                    file = new IO.PathFile(PathFilename, DirectoryItemTypes.file);
                    IO.Directory.CreateFullPath(file.DrivePath);
                    step = "opening file";
                    // The raw PathFilename is opened, while the PathFile form is used only to
                    // create the containing folder.
                    stream = System.IO.File.OpenRead(PathFilename);
                    step = "reading data";
                    // Here Offset is a position in the file, and Length 0 means read to the end: a
                    // 100-byte file with Offset 30 and Length 0 gives a 70-byte array.
                    if (Length == 0)
                        Length = (int)(stream.Length - Offset);
                    array = new byte[Length];
                    // Seek happens after the length calculation, which relies on stream.Length
                    // rather than the current position.
                    stream.Seek(Offset, System.IO.SeekOrigin.Begin);
                    stream.Read(array, 0, Length);

                    step = "closing file";
                    Logger.Write(MsgLogLevel.normal, "LoadFileData", "Returning data from file: " + PathFilename);
                    return new Result<byte[]>(array, true);
                }
                catch (Exception ex)
                {
                    Logger.Write(MsgLogLevel.error, "LoadFileData", "Exception during " + step + " on file " + PathFilename);
                    Logger.WriteExeption("LoadFileData", ex);
                    return new Result<byte[]>(CommonStatus.EXCEPTION);
                }
                finally
                {
                    // If opening failed, stream is still null; the empty catch absorbs that and
                    // any close error so they do not replace the returned result.
                    try
                    {
                        stream.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        public bool MakeValuePublic(string PublicKey, string PublishedValue)
        {
            lock (this)
            {
                try
                {
                    // Adding or overwriting gives upsert behaviour; a null key makes the
                    // dictionary throw, which is reported as false.
                    if (!public_keys.ContainsKey(PublicKey))
                    {
                        public_keys.Add(PublicKey, PublishedValue);
                        Logger.Write(MsgLogLevel.debug, "Publish public key", "Added: " + PublicKey + "/" + PublishedValue);
                    }
                    else
                    {
                        public_keys[PublicKey] = PublishedValue;
                        Logger.Write(MsgLogLevel.debug, "Publish public key", "Updated: " + PublicKey + "/" + PublishedValue);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteExeption("Publish public key", ex);
                    return false;
                }
            }
        }
        public string GetPublicValue(string PublicKey)
        {
            string public_value = "";
            lock (this)
            {
                try
                {
                    public_value = "";
                    // A missing key and a key published with an empty string both return "", so
                    // callers cannot distinguish the two.
                    if (public_keys.ContainsKey(PublicKey)) public_value = public_keys[PublicKey];
                }
                catch (Exception ex)
                {
                    Logger.WriteExeption("GetPublicValue", ex);
                }
                return public_value;
            }
        }
        public CommonStatus MakeArrayPublic(string PublicKey, byte[] PublishedValue)
        {
            lock (this)
            {
                try
                {
                    // Same upsert rule as MakeValuePublic, but failures return EXCEPTION instead
                    // of false.
                    if (!public_arrays.ContainsKey(PublicKey))
                    {
                        public_arrays.Add(PublicKey, PublishedValue);
                        Logger.Write(MsgLogLevel.debug, "PublishArray", "Added: " + PublicKey);
                    }
                    else
                    {
                        public_arrays[PublicKey] = PublishedValue;
                        Logger.Write(MsgLogLevel.debug, "PublishArray", "Updated: " + PublicKey);
                    }                
                    return CommonStatus.SUCCESS;
                }
                catch (Exception ex)
                {
                    Logger.WriteExeption("MakeArrayPublic", ex);
                    return CommonStatus.EXCEPTION;
                }
            }
        }
        public Universal.Result<byte[]> GetPublicArray(string PublicKey)
        {
            lock (this)
            {
                try
                {
                    // An unknown key yields NOT_FOUND rather than an empty array, unlike
                    // GetPublicValue.
                    if (public_arrays.ContainsKey(PublicKey))
                    {
                        return new Result<byte[]>(public_arrays[PublicKey], true);
                    }
                    else
                    {
                        return new Result<byte[]>(CommonStatus.NOT_FOUND);
                    }
                }
                catch (Exception ex)
                {
                    Logger.WriteExeption("GetPublicArray", ex);
                    return new Result<byte[]>(CommonStatus.EXCEPTION);
                }
            }
        }
        /// <summary>
        /// These three members only forward to ServiceHandling, so callers receive its result
        /// unchanged.
        /// </summary>
        public bool StopService(string Name, int TimeoutInSeconds, int DelayTimeOutInSeconds)
        {
            return ServiceHandling.StopService(Name, TimeoutInSeconds, DelayTimeOutInSeconds);
        }
        public bool StartService(string Name, int TimeoutInSeconds)
        {
            return ServiceHandling.StartService(Name, TimeoutInSeconds);
        }
        public bool IsServiceRunning(string Name)
        {
            return ServiceHandling.IsServiceRunning(Name);
        }
        // Override base class to prevent listener from timing out when you try to access Remote Object from the Client
        public override Object InitializeLifetimeService()
        {
            return null;
        }
        public void Start(string ConnectionName, int PublisherPort)
        {
            connection_name = ConnectionName;
            publisher_port = PublisherPort;
            // If this instance is not a DerivedClass, `as` passes null to the publisher.
            PublishObjectOverTCP(this as DerivedClass, connection_name, publisher_port);
            Logger.Write(MsgLogLevel.normal, "Init" , "Publisher started");
            Logger.Write(MsgLogLevel.normal, "Init", "Publisher version: " + CreditsBase.Version);
        }
        /// <summary>
        /// Republishes with the name and port stored by Start; failures are only logged, so the
        /// caller is not told whether republishing worked.
        /// </summary>
        private void Restart<T>() where T : MarshalByRefObject
        {
            try
            {
                PublishObjectOverTCP(this as T, connection_name, publisher_port);
                Logger.Write(MsgLogLevel.normal, "Init", "Publisher re-started");
            }
            catch (Exception ex)
            {
                Logger.WriteExeption("Restart", ex);
            }
        }
        public void Stop()
        {
            lock (this)
            {
                Logger.Write(MsgLogLevel.normal, "Stop", "RetrieveServer");
                // Holding the instance lock during disconnection keeps other locked members from
                // running while the object is withdrawn; RetrieveServer takes the same lock again,
                // which Monitor allows on the same thread.
                if (RetrieveServer(connection_name, publisher_port, this))
                {
                    Logger.Write(MsgLogLevel.normal, "Stop", "Publisher service stopped.");
                    return;
                }
                Logger.Write(MsgLogLevel.error, "Stop", "Stopping publisher service failed!");
            }
        }
        void PublishObjectOverTCP(MarshalByRefObject ObjectInstance, string PublicName, int TcpPort)
        {
            SetupServerChannel( PublicName, TcpPort);
            // The object is marshalled under PublicName, so clients reach it by that name on the
            // port of the channel set up just before.
            RemotingServices.Marshal(ObjectInstance, PublicName);
        }
        void SetupServerChannel(string Name, int tcpPort)
        {
            // The channel name joins the public name, "RemotingServer" and the port, e.g. "Data"
            // on 9000 gives "DataRemotingServer9000"; RetrieveServer rebuilds the same string to
            // find it.
            string serverName = Name + "RemotingServer" + Convert.ToString(tcpPort);
            // Registering only when no channel has that name lets Restart publish again on a
            // channel that is still registered.
            if (ChannelServices.GetChannel(serverName) == null)
            {
                var properties = new Hashtable();
                properties["name"] = serverName;
                properties["port"] = tcpPort;
                // The "secure" property asks the TCP channel for authenticated and encrypted
                // communication, so clients must connect with matching settings.
                properties["secure"] = (bool)true;
                BinaryServerFormatterSinkProvider provider = new BinaryServerFormatterSinkProvider();
                // Low TypeFilterLevel limits the binary formatter to its restricted set of
                // deserializable types for incoming calls.
                provider.TypeFilterLevel = TypeFilterLevel.Low;
                ChannelServices.RegisterChannel(new TcpChannel(properties, null, provider), false);
            }
        }
        bool RetrieveServer(string Name, int tcpPort, MarshalByRefObject Obj)
        {
            lock (this)
            {
                try
                {
                    Logger.Write(MsgLogLevel.normal, "RetrieveServer", "Disconnecting...");
                    // Disconnect comes before unregistering so the published object stops serving
                    // before its channel is removed; any exception in either step returns false.
                    RemotingServices.Disconnect(Obj);
                    ChannelServices.UnregisterChannel(ChannelServices.GetChannel(Name + "RemotingServer" + Convert.ToString(tcpPort)));
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteExeption("RetrieveServer", ex);
                    return false;
                }			
            }
        }
        protected void Cleaner()
        {
            // The cutoff is a fixed interval before now, taken from the Sub arguments; entries
            // stamped earlier than it are treated as stale.
            var before = TimeStamp.Now;
            before.Sub(0, 0, 0, 0, 15, 0);
            // Keys are collected first and removed afterwards because removing from a Dictionary
            // while enumerating it throws InvalidOperationException.
            var remove_connections = new List<string>();
            var remove_locks = new List<string>();
            lock (this)
            {
                try
                {
                    foreach (KeyValuePair<string, TimeStamp> cpool in connections)
                    {
                        if (cpool.Value < before)
                            remove_connections.Add(cpool.Key);
                    }
                    foreach (var token in remove_connections)
                    {
                        connections.Remove(token);
                        Logger.Write(MsgLogLevel.debug, "Cleaner: ", "Cleaned LockingAppUID " + token);
                    }
                    foreach (KeyValuePair<string, LockState> rpool in record_locks)
                    {
                        if (rpool.Value.timestamp < before)
                            remove_locks.Add(rpool.Key);
                    }
                    foreach (var token in remove_locks)
                    {
                        // The locking app id is read for the log before Remove, since the entry is
                        // gone after that call.
                        Logger.Write(MsgLogLevel.debug, "Cleaner: ", "Cleaned RecordLockId " + token.ToString()+" by "+ record_locks[token].locking_app_id.ToString());
                        record_locks.Remove(token);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Write(MsgLogLevel.error, "Cleaner: ", "Cleaning failed because Exception!");
                    Logger.WriteExeption("Cleaner", ex);
                }
            }
        }

        public bool Connect(LockingAppUID LockerId)
        {
            lock (this)
            {
                // Cleaning first frees slots held by stale tokens so they do not count toward
                // connections_limit; Cleaner's own lock on the same object is reentrant here.
                Cleaner();
                try
                {
                    var isOkay = Setting.Environment();
                    // A true Status from Setting.Environment() refuses the connection for every
                    // client.
                    if (isOkay.Status)
                    {
                        Logger.Write(MsgLogLevel.error, "General failure", "Environment mismatch!");
                        return false;
                    }                    
                    var token = LockerId.ToString();
                    // A known token only gets its timestamp refreshed, which also keeps Cleaner
                    // from expiring it.
                    if (connections.ContainsKey(token))
                    {
                        connections[token] = TimeStamp.Now;
                        return true;
                    }
                    // With 32 live tokens a new 33rd token is refused, while any of the existing
                    // 32 can still reconnect.
                    if (connections.Count >= connections_limit)
                    {
                        Logger.Write(MsgLogLevel.normal, "Connect: ", "Connecting failed because connection total limit reached: " + token);
                        return false;
                    }
                    connections.Add(token, TimeStamp.Now);
                    Logger.Write(MsgLogLevel.normal, "Connect: ", "Connecting successfully: " + token);
                    return true;
                }
                catch (Exception ex)
                {
                    Logger.WriteExeption("Connect", ex);
                    return false;
                }
            }
        }
        public Version Version()
        {
            try
            {
                // The product version is read from the file of the assembly containing
                // DerivedClass, so it reflects the concrete service rather than this base class.
                var version = System.Diagnostics.FileVersionInfo.GetVersionInfo(typeof(DerivedClass).Assembly.Location);
                return new Version(version.ProductMajorPart, version.ProductMinorPart, version.ProductBuildPart, version.ProductPrivatePart);
            }
            catch (Exception)
            {
                return new Version(0, 0, 0, 0);
            }
        }
        public Version MinSupportedInterfaceVersion()
        {
            try
            {
                // The minimum version comes from the subclass through ServiceVersionInterface.
                return (this as DerivedClass).GetMinSupportedInterfaceVersion();
            }
            catch (Exception)
            {
                return new Version(255, 255, 255, 255);
            }
        }
    }
}
