namespace UnivUtils.Extension
{
	public static class Extensions
	{
		/// <summary>
		/// True for null or an empty string.
		/// </summary>
		public static bool Is0(this string s)
		{
			return string.IsNullOrEmpty(s);
		}

		/// <summary>
		/// Equality ignoring case; a null left side is equal only to null.
		/// </summary>
		public static bool iEq(this string s, string other)
		{
			return string.Equals(s, other, System.StringComparison.OrdinalIgnoreCase);
		}

		public static string F(this string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
