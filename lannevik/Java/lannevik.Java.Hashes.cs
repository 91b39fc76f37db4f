/*
 * Produces two uppercase hex fingerprints of strings: an HMAC-SHA256 signature keyed by a text,
 * and a short checksum folded from a SHA-256 digest.
 */
using System;
using System.Security.Cryptography;
using lannevik.Transform;

namespace lannevik.Java
{

public class JavaHashes
{
    public static string JavaHash(string Data, string Keycode)
    {
        HMACSHA256 HMAC256 = new HMACSHA256(System.Text.Encoding.UTF8.GetBytes(Keycode));
        HMAC256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(Data));
        var signature = "";
        // Each byte becomes two uppercase hex digits, so the signature is always 64 characters.
        foreach (var b in HMAC256.Hash)
        {
            signature += b.ToString("X2");
        }
        return signature;
    }


    public static string GetHashCode(string s)
    {
        SHA256CryptoServiceProvider SHA = new SHA256CryptoServiceProvider();
        var inArr = System.Text.Encoding.UTF8.GetBytes(s);
        var result = BitConverter.ToString(SHA.ComputeHash(inArr)).Replace("-", "").ToUpperInvariant().Trim();
        inArr = TransformString.StringToArray(result);
        ulong outArr = 15;
        for (var i = 0; i < inArr.Length; i++)
        {
            // This is a position-weighted sum that starts at 15, and index 0 adds nothing.
            outArr += (ulong)i * inArr[i];
        }
        result = outArr.ToString("X8");
        int Length = result.Length;
        // X8 pads short sums to eight digits, and larger ones are cut to their last eight.
        if (Length > 8)
            result = result.Substring(Length - 8);
        return result;
    }
}

}
