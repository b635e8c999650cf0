namespace ObvaTor.Core.Utils
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Provides a usefull wrapper on the winapi call "LogonUser".
	/// Information: http://pinvoke.net/default.aspx/advapi32/LogonUser.html
	/// </summary>
	internal static class WinApi
	{
		#region Constants

		/// <summary>Logon types.</summary>
		internal enum LogonType
		{
			/// <summary>Makes an interactive logon as a user.</summary>
			LOGON32_LOGON_INTERACTIVE = 2,

			/// <summary>
			/// Logs the user on as a network user. Network-Logon users cannot connect
			/// to other resources.
			/// </summary>
			LOGON32_LOGON_NETWORK = 3,

			/// <summary>Logs the user on to as a batch job.</summary>
			LOGON32_LOGON_BATCH = 4,

			/// <summary>Logs the user on to as a service.</summary>
			LOGON32_LOGON_SERVICE = 5,

			/// <summary>Logon as a Unlock-Workstation.</summary>
			LOGON32_LOGON_UNLOCK = 7,

			/// <summary>
			/// Logs the user on as a network user but uses cleartext authentication.
			/// </summary>
			LOGON32_LOGON_NETWORK_CLEARTEXT = 8,

			/// <summary>
			/// Logs the user on as a new user and does not validate the provided
			/// credentials.
			/// </summary>
			LOGON32_LOGON_NEW_CREDENTIALS = 9
		}

		/// <summary>The provider of the logon DLL.</summary>
		internal enum LogonProvider
		{
			/// <summary>Windows default provider.</summary>
			LOGON32_PROVIDER_DEFAULT = 0
		}

		#endregion

		#region Dll Functions

		/// <summary>
		/// Performs the logon action.
		/// </summary>
		/// <param name="user">The user.</param>
		/// <param name="domain">The domain.</param>
		/// <param name="password">The password.</param>
		/// <param name="logonType">Type of the logon.</param>
		/// <param name="logonProvider">The logon provider.</param>
		/// <param name="token">The token.</param>
		/// <returns>True or False</returns>
		[DllImport("advapi32.dll", EntryPoint = "LogonUser", SetLastError = true)]
		internal static extern bool LogonUser(string user, string domain, string password,
											  LogonType logonType, LogonProvider logonProvider,
											  out IntPtr token);

		/// <summary>
		/// Closes the handle.
		/// </summary>
		/// <param name="handle">The handle.</param>
		/// <returns>True or False</returns>
		[DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true)]
		internal static extern bool CloseHandle(IntPtr handle);

		#endregion
	}
}
