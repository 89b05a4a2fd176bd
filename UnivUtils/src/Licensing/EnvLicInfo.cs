/*
 * Plain data holder with public fields for a user, a program, a maximum version, an optional end
 * date and a hardware ID.
 */
using System;
using System.Management;
using System.Security.Cryptography;

namespace UnivUtils.Licensing
{
	public class EnvLicInfo // environment licensed info
	{
		public string UserID;
		public string ProgramName;
		public Version MaxVersion;
		public DateTime? TillDate;
		public string HWID;
	}
}
