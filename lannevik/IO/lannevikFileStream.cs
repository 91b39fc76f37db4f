using System;
using System.IO;


namespace lannevik.IO
{
    public enum lannevikFileMode
    {
        Open, OpenCreate, CreateNew, Create, Append
    }

    /// <summary>
    /// A file stream opened by lannevikFileMode: Open reads, the other modes read and write.
    /// Shared lets other handles read and write the file meanwhile.
    /// </summary>
    public class lannevikFileStream : FileStream
    {
        public lannevikFileStream(string PathFilename, lannevikFileMode Mode = lannevikFileMode.Open, bool Shared = false)
            : base(PathFilename, ToFileMode(Mode), Mode == lannevikFileMode.Open ? FileAccess.Read : (Mode == lannevikFileMode.Append ? FileAccess.Write : FileAccess.ReadWrite),
                  Shared ? FileShare.ReadWrite : FileShare.Read)
        {
        }

        static FileMode ToFileMode(lannevikFileMode Mode)
        {
            switch (Mode)
            {
                case lannevikFileMode.OpenCreate: return FileMode.OpenOrCreate;
                case lannevikFileMode.CreateNew: return FileMode.CreateNew;
                case lannevikFileMode.Create: return FileMode.Create;
                case lannevikFileMode.Append: return FileMode.Append;
                default: return FileMode.Open;
            }
        }
    }
}
