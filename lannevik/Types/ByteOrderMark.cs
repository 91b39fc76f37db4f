/*
 * Detects a text encoding from the byte-order mark at the start of a buffer, turns an encoding
 * kind into a .NET Encoding, and reports the mark bytes and their length for a kind. All three
 * lookups work from the same five mark arrays, which the private table shares with the public
 * fields. A second static class holds shared control-character, line-break and punctuation
 * constants.
 */
using System.Collections.Generic;
using System.Text;

using lannevik.Transform;

namespace lannevik.Types
{
  public static class ByteOrderMark
  {
    public static readonly byte[] Utf8 = new byte[] { 0xEF, 0xBB, 0xBF };
    /// <summary>
    /// Utf16LE is a prefix of Utf32LE, so a detector that tested the two-byte mark alone would
    /// misread a UTF-32LE buffer as UTF-16LE.
    /// </summary>
    public static readonly byte[] Utf16LE = new byte[] { 0xFF, 0xFE, };
    public static readonly byte[] Utf16BE = new byte[] { 0xFE, 0xFF, };
    public static readonly byte[] Utf32LE = new byte[] { 0xFF, 0xFE, 0x00, 0x00 };
    public static readonly byte[] Utf32BE = new byte[] { 0x00, 0x00, 0xFE, 0xFF };

    /// <summary>
    /// Only the five Unicode kinds have entries. ASCII, ANSI, ExtendedASCII and Unknown have no
    /// mark, so lookups for them give null or 0.
    /// </summary>
    private static readonly Dictionary<EncodingTypes, byte[]> boms = new Dictionary<EncodingTypes, byte[]>
    {
      { EncodingTypes.UTF8, Utf8 },
      { EncodingTypes.UTF16BE, Utf16BE },
      { EncodingTypes.UTF16LE, Utf16LE },
      { EncodingTypes.UTF32BE, Utf32BE },
      { EncodingTypes.UTF32LE, Utf32LE },
    };

    /// <summary>
    /// Parse decides whether a longer buffer may carry data after the mark. For example, EF BB BF
    /// 41 42 gives UTF8 when Parse is true but Unknown when it is false, because then only an
    /// exact-length buffer can match.
    /// </summary>
    public static EncodingTypes DetectEncodingType(byte[] ByteOrderMark, bool Parse = true)
    {
      // A buffer shorter than two bytes cannot hold any of the listed marks.
      if (ByteOrderMark == null || ByteOrderMark.Length < 2)
        return EncodingTypes.Unknown;

      // & binds tighter than ||. An exact length always tests, while a longer buffer tests its
      // prefix only when Parse is true. A buffer of four or more bytes starting with FF FE 00 00
      // is taken as UTF32LE before the two-byte marks are tested.
      if (ByteOrderMark.Length == 2 || ByteOrderMark.Length > 2 & Parse)
      {
        if (ByteOrderMark.Length >= 4 && Adapter.ArrayCompare.Compare(ByteOrderMark, 0, Utf32LE, 0, 4))
          return EncodingTypes.UTF32LE;
        if (ByteOrderMark[0] == 0xFF && ByteOrderMark[1] == 0xFE)
          return EncodingTypes.UTF16LE;
        if (ByteOrderMark[0] == 0xFE && ByteOrderMark[1] == 0xFF)
          return EncodingTypes.UTF16BE;
      }

      // EF, the first UTF-8 byte, matches neither two-byte test above, so reaching this test loses
      // no UTF-8 buffer.
      if (ByteOrderMark.Length == 3 || ByteOrderMark.Length > 3 & Parse)
      {
        if (Adapter.ArrayCompare.Compare(ByteOrderMark, 0, Utf8, 0, 3))
          return EncodingTypes.UTF8;
      }

      if (ByteOrderMark.Length == 4 || ByteOrderMark.Length > 4 & Parse)
      {
        // With Parse false and exactly four bytes the first block is skipped, so an exact FF FE 00
        // 00 is recognised only here.
        if (Adapter.ArrayCompare.Compare(ByteOrderMark, 0, Utf32LE, 0, 4))
          return EncodingTypes.UTF32LE;

        // Utf32BE starts with 00 00, which neither two-byte mark shares, so its order among the
        // tests does not matter.
        if (Adapter.ArrayCompare.Compare(ByteOrderMark, 0, Utf32BE, 0, 4))
          return EncodingTypes.UTF32BE;
      }

      return EncodingTypes.Unknown;
    }

    /// <summary>
    /// OnWriteEmitBOM is passed only to the Unicode encodings; the ASCII, extended and ANSI results
    /// ignore it.
    /// </summary>
    public static Encoding GetEncoding(this EncodingTypes EncodingType, bool OnWriteEmitBOM = false)
    {
      switch (EncodingType)
      {
        case EncodingTypes.ASCII:
        case EncodingTypes.Unknown:
          return Encoding.ASCII;
        case EncodingTypes.ExtendedASCII:
          return lannevik.Transform.TransformEncodingType.ExtendedAscii;
        case EncodingTypes.ANSI:
          // The code page comes from the current culture, so the same kind can give different
          // encodings on machines with different cultures.
          return Encoding.GetEncoding(System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage);
        case EncodingTypes.UTF16BE:
          // The first constructor argument selects big-endian order, so true here and false below
          // match the names of the cases.
          return new UnicodeEncoding(true, OnWriteEmitBOM);
        case EncodingTypes.UTF16LE:
          return new UnicodeEncoding(false, OnWriteEmitBOM);
        case EncodingTypes.UTF32LE:
          return new UTF32Encoding(false, OnWriteEmitBOM);
        case EncodingTypes.UTF32BE:
          return new UTF32Encoding(true, OnWriteEmitBOM);
        // Because default shares this branch, any value without its own case yields UTF-8.
        default:
        case EncodingTypes.UTF8:
          return new UTF8Encoding(OnWriteEmitBOM);
      }
    }

    /// <summary>
    /// The array returned is the object stored in the table, which is also the public field for
    /// that kind.
    /// </summary>
    public static byte[] GetByteOrderMark(EncodingTypes EncodingType)
    {
      if (boms.ContainsKey(EncodingType))
        return boms[EncodingType];

      return null;
    }

    /// <summary>
    /// For example, UTF16LE gives 2, UTF8 gives 3 and ASCII gives 0.
    /// </summary>
    public static int GetByteOrderMarkLength(EncodingTypes EncodingType)
    {
      if (boms.ContainsKey(EncodingType))
        return boms[EncodingType].Length;

      return 0;
    }
  }

  public static class Literals
  {
    public const char ESC = (char)0x1B;
    /// <summary>
    /// char.ToString is not a constant expression, so the string forms are readonly fields, not
    /// const.
    /// </summary>
    public static readonly string ESC_STRING = char.ToString(ESC);
    public const byte ESC_BYTE = (byte)ESC;
    public const char CR = '\r';
    public static readonly string CR_STRING = char.ToString(CR);
    public const byte CR_BYTE = (byte)CR;
    public const char LF = '\n';
    public static readonly string LF_STRING = char.ToString(LF);
    public const byte LF_BYTE = (byte)LF;
    public const char EOF = (char)0x1A;
    public const byte EOF_BYTE = (byte)EOF;
    public const char TAB = '\t';
    public static readonly string TAB_STRING = char.ToString(TAB);
    public const byte TAB_BYTE = (byte)TAB;
    /// <summary>
    /// BLANK is the no-break space U+00A0, but BLANK_BYTE is 32, the plain space, so the two do not
    /// name the same character.
    /// </summary>
    public const char BLANK = '\u00A0';
    public const byte BLANK_BYTE = 32;
    public const char BACKSPACE = (char)0x08;
    public const byte BACKSPACE_BYTE = (byte)BACKSPACE;
    public const char BACKSLASH = '\\';
    public const byte BACKSLASH_BYTE = (byte)BACKSLASH;
    public const char QUOTATIONMARK = '"';
    public const char TILDE = '~';

    /// <summary>
    /// CR followed by LF as one string; LineBreakChars below holds the same two characters as
    /// separate split characters.
    /// </summary>
    public const string CRLF = "\r\n";
    public const string INDENT = "  ";

    /// <summary>Zeichenkette für Zeilenumbrüche</summary>
    public static readonly char[] LineBreakChars = new char[] { CR, LF };

    /// <summary>Zeichenkette für Begrenzungen</summary>
    public static readonly char[] DelimiterChars = new char[] { ' ' };

    /// <summary>Zeichenkette für Kommentar-Zeileinleitungen</summary>
    public static readonly char[] CommentChars = new char[] { '#', '\\', '§' };

    /// <summary>Zeichenkette für das splitten (Aufteilen innerhalb einer Zeile</summary>
    public static readonly char[] SplitChars = new char[] { '\t', ',', ';' };

    /// <summary>Zeichenkette für die Satz und Abschnittsenden</summary>
    public static readonly char[] StoppChars = new char[] { '.', '!', '?' };

    /// <summary>Gemixte Anführungszeichen</summary>
    public static readonly char[] SpeechSigns
      = new char[] { '„', '‟', '»', '«', '‚', '‘', '\'', '"', '“', '”' };

    /// <summary>Öffnende Anführungszeichen</summary>
    public static readonly char[] OpenSpeechSigns
      = new char[] { '„', '»', '‚' };

    /// <summary>Schließende Anführungszeichen</summary>
    public static readonly char[] CloseSpeechSigns
      = new char[] { '‟', '«', '‘', '\'', '“', '”' };

    /// <summary>Neutrale Anführungszeichen</summary>
    public static readonly char[] NeutralSpeechSigns
      = new char[] { '"' };
  }
}
