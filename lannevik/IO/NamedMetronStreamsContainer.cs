using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using static lannevik.IO.MetronStreamsContainer;

namespace lannevik.IO
{
    public sealed class NamedMetronStreamsContainer : MetronStreamsContainer
    {
        private readonly string MSFAIL = @"
This code must be implemented because of the non-object oriented behavior of C# and the incompetence of MS to do it right!
The list of what C# doesn't do is legion!";
        Dictionary<string, short> name_id_mapping = new Dictionary<string, short> ();

        /// <summary>
        /// Opens a MetronStreamsContainer stream and provides functions to create and delete named MultiStreamsStreams
        /// </summary>
        /// <param name="ContainerPathFilename">Path and Filename of MetronStreamsContainer</param>
        /// <param name="OpenFileReadWrite">Delegate function that open a file. System.IO.FileStream() works well</param>
        public NamedMetronStreamsContainer(string ContainerPathFilename, OpenFileReadWriteDelegate OpenFileReadWrite) : base(ContainerPathFilename, OpenFileReadWrite)
        {

        }

        /// <summary>
        /// Constructor of NamedMetronStreamsContainer that uses a supplied stream as the base stream
        /// </summary>
        /// <param name="Stream">The stream that holds the container</param>
        public NamedMetronStreamsContainer(Stream Stream) : base(Stream)
        {

        }

        /// <summary>
        /// Creates an empty/new Named Multi Stream container.
        /// </summary>
        /// <param name="MetronBlockSize">Size in bytes of blocks being saved.</param>
        public new void CreateNewContainer(int MetronBlockSize = 8192)
        {
            base.CreateNewContainer(MetronBlockSize);
            // Stream ID -3 is reserved for the name list. It must exist before StoreNames, because
            // StoreNames opens it by that ID.
            base.CreateNewFile(MAPPING_STREAM_ID);
            StoreNames();
        }
        /// <summary>
        /// Opens the existing Named Multi Stream container. The container must already exist and have been 
        /// opened by a call to CreateNewContainer to use this call.
        /// </summary>
        public new void OpenExistingContainer()
        {
            base.OpenExistingContainer();

            Stream NameStream = base.OpenFile(MAPPING_STREAM_ID);
            // leaveOpen is true, so the stream is closed explicitly after the reader is disposed.
            using (BinaryReader reader = new BinaryReader(NameStream, Encoding.UTF8, true))
            {
                // Reads the layout written by StoreNames: count first, then name/ID pairs in the
                // same order.
                int count = reader.ReadInt32();
                for (int x = 0; x < count; x++)
                {
                    string name = reader.ReadString();
                    short id = reader.ReadInt16();
                    // Add throws on a duplicate name, including when this method runs twice on the
                    // same instance, because the map is never cleared.
                    name_id_mapping.Add(name, id);
                }
            }
            NameStream.Close();
        }

        /// <summary>
        /// Creates a new MultiStreamsStream to read/write in. StreamName can 
        /// be any valid string. In general ASCII only char strings are 
        /// preferred. Names are case insensitive and must be unique.
        /// </summary>
        /// <param name="StreamName"></param>
        /// <returns></returns>
        public bool CreateNewFile(string StreamName)
        {
            // Lowercasing with the invariant culture makes names case insensitive the same way on
            // every machine. A null name throws here.
            StreamName = StreamName.ToLowerInvariant();
            if (name_id_mapping.ContainsKey(StreamName))
                return false; // stream exists
            // Takes the lowest ID from 1 upward that no name uses, so freed IDs are reused. The
            // loop stops before short.MaxValue, so that ID is never handed out.
            for (short x = 1; x < short.MaxValue; x++)
            {
                if (!name_id_mapping.ContainsValue(x))
                {
                    // The base stream is created before the name is mapped, so a failure leaves
                    // the map and the stored list unchanged.
                    if (!base.CreateNewFile(x))
                        return false;
                    name_id_mapping.Add(StreamName, x);
                    StoreNames();
                    return true;
                }
            }

            // Every ID from 1 to short.MaxValue - 1 is taken.
            return false;
        }

        /// <summary>
        /// Renames an existing MultiStreamStream
        /// </summary>
        /// <param name="OldStreamName">The old name of the stream</param>
        /// <param name="NewStreamName">The new name of the stream</param>
        /// <returns></returns>
        public bool RenameFile(string OldStreamName, string NewStreamName)
        {
            OldStreamName = OldStreamName.ToLowerInvariant();
            NewStreamName = NewStreamName.ToLowerInvariant();
            if (!name_id_mapping.ContainsKey(OldStreamName))
                return false;
            if (name_id_mapping.ContainsKey(NewStreamName))
                return false;
            // Only the key changes; the ID, and with it the stream's data, stays the same.
            short id = name_id_mapping[OldStreamName];
            name_id_mapping.Remove(OldStreamName);
            name_id_mapping.Add(NewStreamName, id);
            StoreNames();
            return true;
        }

        /// <summary>
        /// Deletes the named MultiStream. This invalidates all block IDs associated with the requested MultiStream.
        /// </summary>
        /// <param name="StreamName">Delete the specified stream</param>
        public void DeleteFile(string StreamName)
        {
            StreamName = StreamName.ToLowerInvariant();
            if (!name_id_mapping.ContainsKey(StreamName))
                return;// name doesn't exist
            // The base stream is deleted before its name is removed from the map.
            base.DeleteFile(name_id_mapping[StreamName]);
            name_id_mapping.Remove(StreamName);
            StoreNames();
        }

        /// <summary>
        /// Saves the name to file ID mapping
        /// </summary>
        private void StoreNames()
        {
            Stream NameStream = base.OpenFile(MAPPING_STREAM_ID);
            // leaveOpen is true so disposing the writer does not close the stream; it is closed
            // explicitly afterwards.
            using (BinaryWriter writer = new BinaryWriter(NameStream, Encoding.UTF8, true))
            {
                // Layout: an Int32 count, then for each entry a length-prefixed UTF-8 name and an
                // Int16 ID. This must match the read order in OpenExistingContainer.
                writer.Write(name_id_mapping.Count);
                foreach (string key in name_id_mapping.Keys)
                {
                    writer.Write(key);
                    writer.Write(name_id_mapping[key]);
                }
                writer.Flush();
            }
            NameStream.Close();
        }


        /// <summary>
        /// Checks whether the file exists.
        /// </summary>
        /// <param name="StreamName">The StreamName to look for</param>
        /// <returns>True if it exists, false if it doesn't</returns>
        public bool Exists(string StreamName)
        {
            return name_id_mapping.ContainsKey(StreamName.ToLowerInvariant());
        }

        /// <summary>
        /// Opens a previously created MultiStreamStream with the same file name as StreamName. 
        /// If the file is not found, it is created by calling CreateNewFile
        /// </summary>
        /// <param name="StreamName">The filename of the MultiStreamsStream to open within the
        /// MetronStreamsContainer.
        /// If a Stream is not found, it is created.
        /// Names are unique to a single file and are case insensitive.</param>
        /// <param name="AutoCreate">If true (deafult), AutoCreates the stream if it still. 
        /// If false, returns null if the stream isn't found.</param>
        /// <returns></returns>
        public MultiStreamsStream OpenFile(string StreamName, bool AutoCreate = true)
        {
            StreamName = StreamName.ToLowerInvariant();
            // Without this check, the indexer below would throw KeyNotFoundException for an
            // unknown name.
            if (!name_id_mapping.ContainsKey(StreamName))
                if (AutoCreate)
                {
                    // Returns null if creation fails, for example when no free ID remains.
                    if (!CreateNewFile(StreamName))
                        return null;
                }
                else
                {
                    return null;
                }
            // The base overload is called explicitly because this class hides OpenFile(short) with
            // a version that always throws.
            return base.OpenFile(name_id_mapping[StreamName]);
        }

        /// <summary>
        /// These overloads hide the ID-based base members and always throw, so callers go through
        /// names and cannot bypass the name map.
        /// </summary>
        public new bool CreateNewFile(short StreamID)
        {
            throw new Exception("Use CreateNewFile (string, Int32) instead! " + MSFAIL);
        }
        private new MultiStreamsStream OpenFile(short StreamID)
        {
            throw new Exception("Use OpenFile(string) instead! " + MSFAIL);
        }
        public new void DeleteFile(short StreamID)
        {
            throw new Exception("Use DeleteFile (string) instead! " + MSFAIL);
        }
    }
}
