// Stand-in for Unity's SystemInfo: facts about this machine.
using System;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string operatingSystem
		{
			get { return Environment.OSVersion.VersionString; }
		}

		// A stable id for this machine and user (a hash of the machine and user names).
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = System.Security.Cryptography.SHA1.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
			}
		}
	}
}
