/*
 * Checks that Hashes gives a repeatable, fixed-format string hash that changes when one letter
 * does, and that Str's encryption round-trips only with the same password.
 */
using lannevik.Crypt;
using Xunit;

namespace Tests.Library
{
	// Hashes and crypt.
	public class HashCryptTests
	{
		[Fact]
		public void HashStringIsEightStableHexDigits()
		{
			string hash = Hashes.GetHashString("lannevik");
			// The hash is exactly eight uppercase hexadecimal digits.
			Assert.Matches("^[0-9A-F]{8}$", hash);
			Assert.Equal(hash, Hashes.GetHashString("lannevik"));
			Assert.NotEqual(hash, Hashes.GetHashString("lannevil"));
		}

		[Fact]
		public void EncryptedStringComesBackOnlyWithItsPassword()
		{
			string cipher = Str.EncryptString("secret text", "pass");
			Assert.NotEqual("secret text", cipher);
			Assert.Equal("secret text", Str.DecryptString(cipher, "pass"));
			Assert.NotEqual("secret text", Str.DecryptString(cipher, "other"));
		}
	}
}
