using System.Security.Cryptography;
using System.Text;

namespace UnivUtils.Formatter
{
	public class Fmt
	{
		/// <summary>
		/// MD5 of the text's UTF-8 bytes, as 32 lowercase hex digits.
		/// </summary>
		public static string GetMD5Str(string text)
		{
			return GetMD5Str(Encoding.UTF8.GetBytes(text));
		}

		public static string GetMD5Str(byte[] data)
		{
			var hex = new StringBuilder(32);
			using (var md5 = MD5.Create())
				foreach (byte b in md5.ComputeHash(data))
					hex.Append(b.ToString("x2"));
			return hex.ToString();
		}
	}
}
