/*
 * Computes a short checksum string from text: its UTF-8 bytes are folded into two int accumulators
 * that start from fixed seeds, and HK is returned as eight uppercase hex digits.
 */
namespace lannevik.PHP
{
    using System.Text;

    class Hashes
  {
    static public string PHPHash(string Text)
    {
      Encoding ENC = Encoding.UTF8;
      byte[] Bytes;
      int n, HK, HL;
      string Result = "";


      HK = 65760;
      HL = 67977;

      Bytes = ENC.GetBytes(Text);

      for (n = 0; n < Bytes.Length; ++n)
      {
        HK += Bytes[n] * (HL + 1);
        HL += n;
      }

      Result = HK.ToString("X8");


      n = Result.Length;
      if (n > 8)  { Result = Result.Substring(n - 8); }

       return Result;
    }   
  }



}
