using lannevik;
using lannevik.Transform;
using System;
using System.Drawing;
using System.IO;
using lannevik.x86;
using lannevik.Types;
using System.Security.Cryptography;
using lannevik.Sys;

namespace lannevik.Crypt
{
	using Text = lannevik.Types.Text;
 /// <summary>
 /// Hashing helpers that turn strings, numbers, byte ranges, images and the machine setup into 32
 /// bit hash values or 8 digit hex strings.
 /// </summary>
 public static class Hashes
 {
  //****************************************************************************
  //*                                                                          *
  //*  String ⇒ HashStr                                                        *
  //*                                                                          *
  //****************************************************************************


  /// <summary>
  /// [En]
  /// Get a 32 bit hash sum of a String as a <b>String</b> instead of Int.
  /// [De]
  /// Erstelle aus einem String eine 32 Bit Prüfsumme als <b>String</b>
  /// </summary>
  /// <param name="Value">String to hash / Zu Hashender String</param>
  /// <returns>[En] Hash String / [De] Hashstring</returns>
  public static string GetHashString(this string Value)
  {
   long iHash;
   string sHash;

   // The int hash is widened to long here. A negative hash therefore formats with more than 8 hex
   // digits, for example -1 gives FFFFFFFFFFFFFFFF.
   iHash = UnsafeFixes.GetHashCode(Value);
   sHash = iHash.ToString("X8");
   //-------------------------------
   //A hash sum consists of 8 hex digits
   //force to 8 length
   //-------------------------------
   iHash = sHash.Length;
   // Keeping only the last 8 digits gives the low 32 bits, so the result is always exactly 8 hex
   // digits.
   if (iHash > 8)
    sHash = sHash.Substring((int)iHash - 8);
   return (sHash);
  }



  /// <summary>
  /// [En]
  /// Get a 32 bit hash sum of an Integer as a <b>String</b> instead of Int.
  /// [De]
  /// Erstelle aus einem String eine 32 Bit Prüfsumme als <b>String</b>
  /// </summary>
  /// <param name="Value">Value to hash / Zu Hashender String</param>
  /// <returns>[En] Hash of value / [De] Hashstring</returns>
  public static string GetHashString(this Int32 Value)
  {
   // Hashes the decimal text, so 5 and "5" give the same hash string.
   return GetHashString(Value.ToString());
  }


  public static string GetHashString(this long Value)
  {
   return GetHashString(Value.ToString());
  }


  public static int GetHashCode(string Value)
  {
   return UnsafeFixes.GetHashCode(Value);
  }

  public static int GetHashCode(char[] Value, int Offset, int Length)
  {
   return UnsafeFixes.GetHashCode(Value, Offset, Length);
  }

  public static int GetHashCode(byte[] Value, int Offset, int Length)
  {
   return UnsafeFixes.GetHashCode(Value, Offset, Length);
  }

  public static int GetHashCode(this long Value)
  {
   // The "Int64_" prefix keeps this code apart from the hash of the same digits as a plain string.
   return (UnsafeFixes.GetHashCode("Int64_" + Value.ToString()));
  }


  public static string GetHashString(this double Value)
  {
   return GetHashString(Value.ToString());
  }

  public static int GetHashCode(this double Value)
  {
   // Value.ToString() uses the current culture, so the decimal separator and the hash can differ
   // between machines.
   return (UnsafeFixes.GetHashCode("double_" + Value.ToString()));
  }
  //****************************************************************************
  //*                                                                          *
  //*  Array ⇒ Int/HashStr                                                     *
  //*                                                                          *
  //****************************************************************************
  #region Array to Hash


  public static int GetRealHashCode(this byte[] Value, int Offset, int Length)
  {
   return UnsafeFixes.GetHashCode(Value, Offset, Length);
  }

  #endregion


  //****************************************************************************
  //*                                                                          *
  //*  String ⇒ Int                                                            *
  //*                                                                          *
  //****************************************************************************
  #region StringToHash

  /// <summary>
  /// Return a 32-Bit hash sum. !!! This sum can be negative !!!
  /// </summary>
  /// <param name="Value"></param>
  /// <returns></returns>
  public static int GetRealHashCode(this string Value)
  {
   return UnsafeFixes.GetHashCode(Value);
  }

  /// <summary>
  /// Return a 32-Bit hash sum. !!! This sum can be negative !!!
  /// </summary>
  /// <param name="Value"></param>
  /// <returns></returns>
  public static int GetRealHashCode(this Text Value)
  {
   return UnsafeFixes.GetHashCode(Value.CharArray, Value.Offset, Value.Length);
  }

  public static Text GetHashText(this Text Value)
  {
   return (TransformInt.IntToHexText(GetRealHashCode(Value)));
  }


  #endregion

  //****************************************************************************
  //*                                                                          *
  //*  Int ⇒ Int                                                               *
  //*                                                                          *
  //****************************************************************************



  public static int CompareInt(int a, int b)
  {
   return (a < b ? -1 : (a == b ? 0 : 1));
  }

  //****************************************************************************
  //*                                                                          *
  //*  Pictures ⇒ String                                                       *
  //*                                                                          *
  //****************************************************************************

  public static string GetHashString(this Image Image)
  {
   MemoryStream ms = new MemoryStream();

   Image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
   // The picture is hashed through its PNG bytes, so images with equal pixels and equal PNG
   // encoding get equal hashes.
   return (GetHashString(TransformArray.ArrayToCleanBase64(ms.ToArray())));
  }

  /// <summary>
  /// Ermittelt einen Code, der für die aktuelle Hardwarekonfiguration einzigartig ist
  /// </summary>
  public static string GetHardwareHash()
  {
   bool HotFix;
   int major;   //Windows-Version
   int minor;   //Windows-Version

   // HotFix records whether serial number and SKU could be read. Without them no fingerprint is
   // produced.
   HotFix = false;
   string s = "";
   major = System.Environment.OSVersion.Version.Major;
   minor = System.Environment.OSVersion.Version.Minor;
   // Version digits are joined with no separator, so 10.0 gives "100".
   string sHash = major.ToString() + minor.ToString();
   try
   { sHash = sHash + System.Environment.ProcessorCount.ToString(); }
   catch (Exception)
   { };
   try
   { sHash = sHash + System.Environment.SystemDirectory[0].ToString(); }
   catch (Exception)
   { };
   // Both Windows version ranges append serial number and SKU in the same way.
   if (major < 6)
   {
    try
    {
     sHash = sHash + OS.GetSerialNo() + OS.GetSystemSKU();
     HotFix = true;
    }
    catch (Exception)
    { HotFix = false; }
   }
   if (major >= 6)
   {
    try
    {
     sHash = sHash + OS.GetSerialNo() + OS.GetSystemSKU();
     HotFix = true;
    }
    catch (Exception)
    { HotFix = false; }
   }
   // An empty string signals that no fingerprint could be built. Callers must check for it.
   if (!HotFix)
    return ("");
   s += sHash; 
   try
   {
    // A missing variable yields null, and appending null adds nothing.
    sHash = System.Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
    s += sHash;
   }
   catch (Exception)
   { };

   return (GetHashString(s));
  }
 }
}
