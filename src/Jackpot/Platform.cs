using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Jackpot
{
	/// <summary>
	/// Which platform the game runs on, and checks of the device and of the shipped assets.
	/// </summary>
	public static class Platform
	{
		private const string AndroidBuildPropPath = "/system/build.prop";

		/// <summary>
		/// System properties whose values mark an Android emulator, with those values.
		/// </summary>
		private static readonly Dictionary<string, string[]> emulatorMarks = new Dictionary<string, string[]> {
			{ "ro.kernel.qemu", new [] { "1" } },
			{ "ro.hardware", new [] { "goldfish", "ranchu", "vbox86" } },
			{ "ro.product.model", new [] { "sdk", "google_sdk", "Emulator", "Android SDK built for x86" } },
		};

		public static bool IsAndroid()
		{
			return Application.platform == RuntimePlatform.Android;
		}

		public static bool IsIos()
		{
			return Application.platform == RuntimePlatform.IPhonePlayer;
		}

		public static bool IsEditor()
		{
			return Application.isEditor;
		}

		public static bool IsEmulator()
		{
			return GetInvalidDeviceProperties().Any(property => !property.IsValid);
		}

		/// <summary>
		/// The checked system properties of an Android device, each marked invalid when its value is
		/// an emulator's. Other platforms have none.
		/// </summary>
		public static List<DeviceProperty> GetInvalidDeviceProperties()
		{
			var result = new List<DeviceProperty>();
			if (!IsAndroid() || !File.Exists(AndroidBuildPropPath)) {
				return result;
			}
			foreach (string line in File.ReadAllLines(AndroidBuildPropPath)) {
				int separator = line.IndexOf('=');
				if (line.StartsWith("#") || separator <= 0) {
					continue;
				}
				string key = line.Substring(0, separator).Trim();
				string value = line.Substring(separator + 1).Trim();
				string[] marks;
				if (emulatorMarks.TryGetValue(key, out marks)) {
					result.Add(new DeviceProperty(key, value, !marks.Contains(value)));
				}
			}
			return result;
		}

		/// <summary>
		/// Hex HMAC-SHA1, keyed with the seed, of every shipped asset file (relative path and
		/// content hash, in path order), so the server can tell altered assets from the seed it
		/// knows.
		/// </summary>
		public static string GenerateAssetStateLog(string seed)
		{
			string root = Application.streamingAssetsPath;
			using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(seed)))
			using (var sha1 = SHA1.Create()) {
				if (Directory.Exists(root)) {
					var files = Directory.GetFiles(root, "*", SearchOption.AllDirectories)
						.Select(path => path.Substring(root.Length).TrimStart('/', '\\').Replace('\\', '/'))
						.OrderBy(path => path, StringComparer.Ordinal);
					foreach (string path in files) {
						byte[] hash = sha1.ComputeHash(File.ReadAllBytes(Path.Combine(root, path)));
						byte[] entry = Encoding.UTF8.GetBytes(path + ":" + BitConverter.ToString(hash).Replace("-", string.Empty) + "\n");
						hmac.TransformBlock(entry, 0, entry.Length, null, 0);
					}
				}
				hmac.TransformFinalBlock(new byte[0], 0, 0);
				return BitConverter.ToString(hmac.Hash).Replace("-", string.Empty).ToLowerInvariant();
			}
		}
	}
}
