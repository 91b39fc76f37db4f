/*
 * Encrypts and decrypts with AES-128 in CBC mode with PKCS7 padding, built from a text key. The
 * string methods wrap the byte methods, adding UTF-8 and Base64 conversion on either side.
 */
using System.Security.Cryptography;
using System.Text;

namespace lannevik.Java
{
public class Crypt
{
    public static RijndaelManaged GetRijndaelManaged(string secretKey)
    {
        // The key is always exactly 16 bytes: shorter UTF-8 keys are zero-padded and longer ones
        // truncated, so "abc" becomes 61 62 63 followed by 13 zero bytes.
        var keyBytes = new byte[16];
        var secretKeyBytes = Encoding.UTF8.GetBytes(secretKey);
        System.Array.Copy(secretKeyBytes, keyBytes, System.Math.Min(keyBytes.Length, secretKeyBytes.Length));
        // The same 16 bytes serve as both Key and IV, so decryption needs only the same key
        // string.
        return new RijndaelManaged
        {
            Mode = CipherMode.CBC,
            Padding = PaddingMode.PKCS7,
            KeySize = 128,
            BlockSize = 128,
            Key = keyBytes,
            IV = keyBytes
        };
    }

    public byte[] Encrypt(byte[] plainBytes, RijndaelManaged rijndaelManaged)
    {
        return rijndaelManaged.CreateEncryptor()
            .TransformFinalBlock(plainBytes, 0, plainBytes.Length);
    }

    public byte[] Decrypt(byte[] encryptedData, RijndaelManaged rijndaelManaged)
    {
        return rijndaelManaged.CreateDecryptor()
            .TransformFinalBlock(encryptedData, 0, encryptedData.Length);
    }

    public string Encrypt(string plainText, string key)
    {
        var plainBytes = Encoding.UTF8.GetBytes(plainText);
        return System.Convert.ToBase64String(Encrypt(plainBytes, GetRijndaelManaged(key)));
    }

    public string JavaDecrypt(string encryptedText, string key)
    {
        // Invalid Base64 throws a FormatException before any decryption is attempted.
        var encryptedBytes = System.Convert.FromBase64String(encryptedText);
        return Encoding.UTF8.GetString(Decrypt(encryptedBytes, GetRijndaelManaged(key)));
    }
}

}
