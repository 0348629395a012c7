using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Facts about the device the app runs on, sent with account requests.
/// </summary>
public static class DeviceConfig
{
	/// <summary>
	/// Locale as language_REGION, for example "ja_JP"; "en_US" when the system names none.
	/// </summary>
	public static string LocaleIdentifier
	{
		get
		{
			string name = CultureInfo.CurrentCulture.Name;
			return string.IsNullOrEmpty(name) ? "en_US" : name.Replace('-', '_');
		}
	}

	public static string OSVersion { get { return Environment.OSVersion.VersionString; } }

	public static string DeviceModel { get { return Environment.OSVersion.Platform + " " + (Environment.Is64BitOperatingSystem ? "x64" : "x86"); } }

	/// <summary>
	/// Stable id of this machine: a hash of its name and user, so no personal value is sent.
	/// </summary>
	public static string DeviceIdentifer
	{
		get
		{
			using (var sha1 = SHA1.Create())
			{
				byte[] hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();
			}
		}
	}
}
