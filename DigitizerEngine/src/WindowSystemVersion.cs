namespace DigitizerEngine
{
	using System;
	using System.Diagnostics;

	public partial class WindowSystemInfo
	{
		/// <summary>
		/// The operating system this program runs on.
		/// </summary>
		private void WindowsVersion()
		{
			this.winPlatform = Environment.OSVersion.Platform.ToString();
			this.winVer = Environment.OSVersion.VersionString;
		}

		/// <summary>
		/// The digitizer's driver toolkit: its assembly version, and the file version of
		/// Vscsi32.dll ("N/A" when it has none).
		/// </summary>
		private void StiVersion()
		{
			this.toolkitVer = typeof(Module1).Assembly.GetName().Version.ToString();
			string fileVersion = FileVersionInfo.GetVersionInfo(typeof(Module1).Assembly.Location).FileVersion;
			this.stiVer = string.IsNullOrEmpty(fileVersion) ? "N/A" : fileVersion;
		}
	}
}
