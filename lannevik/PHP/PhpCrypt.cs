/*
 * A pair of reversible byte transforms. PhpEncrypt adds the key's bytes cyclically to the text's
 * bytes and returns them as hex. PhpDecrypt parses that hex and subtracts the same key bytes in
 * the same order, which restores the text when the same key is used.
 */
namespace lannevik.PHP
{
  using lannevik.Transform;

  public class PhpCrypt
  {
    //---   static   -------------------------------------------

    public static string PhpEncrypt(string Text, string Key)
    {
      byte[] Source = Text.StringToArray();
      byte[] KeyBytes = Key.StringToArray();

      int n = 0;
      int KeyIndex = 0;

      while (n < Text.Length)
      { 
        // The byte cast keeps the sum modulo 256, so 200 + 100 becomes 44; subtracting 100 in
        // PhpDecrypt wraps 44 back to 200.
        Source[n] = (byte)(Source[n] + KeyBytes[KeyIndex]);
        n += 1;
        KeyIndex += 1;
        if (KeyIndex >= Key.Length) { KeyIndex = 0; }
      }

      return Source.ArrayToHexString();
    }


    public static string PhpDecrypt(string Text, string Key)
    {
      byte[] Source;
      byte[] KeyBytes = Key.StringToArray();


      Source = Text.HexToArray();

      int n = 0;
      int KeyIndex = 0;

      while (n < Source.Length)
      {
        Source[n] = (byte)(Source[n] - KeyBytes[KeyIndex]);
        
        n += 1;
        KeyIndex += 1;
        // Restarts the key at its first byte, so key bytes line up with text bytes exactly as they
        // did when encrypting.
        if (KeyIndex >= Key.Length) { KeyIndex = 0; }
      }



      return Source.ArrayToString();
    }






  }
}
