using System;

namespace lannevik.IO
{
    /// <summary>
    /// How data is coded, as flags. The stage bits choose the stages of a Transfer pipeline
    /// (data runs from Reader through the decoding stages to Writer); the others describe a
    /// file's coding. Callers pass raw bit values, so the values are fixed. Names on one line
    /// share one value.
    /// </summary>
    [Flags]
    public enum Coding
    {
        None = 0,
        NULLDEV = 0x001,
        Writer = 0x002,
        BlockEncode = 0x004,
        AESEncode = 0x008, Crypt = AESEncode, CRYPT = AESEncode,
        Buffering = 0x010,
        ZipEncode = 0x020, Compress = ZipEncode,
        LineSplit = 0x040,
        MD5 = 0x080,
        ZipDecode = 0x100, Zip = ZipDecode, ZIP = ZipDecode, Compressed = ZipDecode,
        Reader = 0x200,
        AESDecode = 0x400, Encrypt = AESDecode, Encrypted = AESDecode,
        BlockDecode = 0x800,
        Base64 = 0x1000, BASE64 = Base64,
        Text = 0x2000,
        VariableCompressed = 0x4000,
        Utf8 = 0x8000, UTF8 = Utf8, DefaultEncodingsTypes = Utf8,
        Ascii = 0x10000,
        XML = 0x20000,
        EOF = 0x40000,
        SkipByteOrderMask = 0x80000,
        KSR = 0x100000,
        RepairReadFileOnError = 0x200000,
        CompressReadFile = 0x400000
    }
}
