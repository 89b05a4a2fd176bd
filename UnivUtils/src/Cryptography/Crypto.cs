using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnivUtils.Cryptography
{
	/// <summary>
	/// AES encryption of short texts under a pass phrase, with an HMAC so that a wrong key or a text
	/// that was not encrypted throws. The result is Base64 of salt, IV, cipher text and HMAC.
	/// </summary>
	public class Crypto
	{
		const int SaltSize = 16, IVSize = 16, MacSize = 32;

		public static string Encrypt(string text, string key)
		{
			byte[] salt = new byte[SaltSize];
			using (var rng = RandomNumberGenerator.Create())
				rng.GetBytes(salt);
			using (var aes = Aes.Create())
			{
				byte[] macKey = DeriveKeys(key, salt, aes);
				aes.GenerateIV();
				byte[] plain = Encoding.UTF8.GetBytes(text);
				byte[] body = salt.Concat(aes.IV).Concat(aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).ToArray();
				return Convert.ToBase64String(body.Concat(Mac(macKey, body)).ToArray());
			}
		}

		public static string Decrypt(string cipher, string key)
		{
			byte[] data = Convert.FromBase64String(cipher);
			if (data.Length < SaltSize + IVSize + MacSize)
				throw new CryptographicException("Not an encrypted text");
			byte[] body = data.Take(data.Length - MacSize).ToArray();
			using (var aes = Aes.Create())
			{
				byte[] macKey = DeriveKeys(key, body.Take(SaltSize).ToArray(), aes);
				if (!Mac(macKey, body).SequenceEqual(data.Skip(body.Length)))
					throw new CryptographicException("Wrong key or damaged text");
				aes.IV = body.Skip(SaltSize).Take(IVSize).ToArray();
				byte[] plain = aes.CreateDecryptor().TransformFinalBlock(body, SaltSize + IVSize, body.Length - SaltSize - IVSize);
				return Encoding.UTF8.GetString(plain);
			}
		}

		/// <summary>
		/// Sets the AES key derived from the pass phrase and salt, and gives the HMAC key.
		/// </summary>
		static byte[] DeriveKeys(string key, byte[] salt, Aes aes)
		{
			using (var kdf = new Rfc2898DeriveBytes(key, salt, 10000))
			{
				aes.Key = kdf.GetBytes(32);
				return kdf.GetBytes(32);
			}
		}

		static byte[] Mac(byte[] macKey, byte[] body)
		{
			using (var hmac = new HMACSHA256(macKey))
				return hmac.ComputeHash(body);
		}
	}
}
