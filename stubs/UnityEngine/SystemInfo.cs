// Stand-in for Unity's UnityEngine.SystemInfo (Unity is not on this machine): facts about the device this runs on.
// deviceUniqueIdentifier is a stable hash of the machine and user names.
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(h).ToLowerInvariant();
			}
		}

		public static string deviceModel => RuntimeInformation.OSDescription + " (" + RuntimeInformation.OSArchitecture + ")";
	}
}
