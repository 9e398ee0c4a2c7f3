/*
 * Turns three-part dotted version strings into comparable numbers and reads required-version
 * details from clientversion.json through the game's file handler.
 */
using System;
using UnityEngine;
using SYRIVO.GameShared;

public class ClientVersion
{
	public class VersionInformation
	{
		public string clientVersion;
		public string title;
		public string body;
		public string url_ios;
		public string url_android;
		public bool maintenance;
	}

	public const string VersionFilename = "clientversion.json";

	/// <summary>
	/// "1.2.3" gives 1·10⁸ + 2·10⁴ + 3 = 100020003. Ordering holds only while each part is below
	/// 10000. A wrong part count returns 0, and a non-numeric part makes int.Parse throw.
	/// </summary>
	public static long ConvertVersionStringToNumber (string version)
	{
		string[] parts = version.Split ('.');
		if (parts.Length != 3) {
			UnityEngine.Debug.LogError ("Invalid client version string: " + version);
			return 0;
		}
		return (long)int.Parse (parts[0]) * 10000 * 10000
		+ int.Parse (parts[1]) * 10000
		+ int.Parse (parts[2]);
	}

	/// <summary>
	/// Returns false when decoding yields null. Any exception shows a server error dialog and
	/// returns false.
	/// </summary>
	public static bool GetRequiredVersion(out VersionInformation versionInfo)
	{
		versionInfo = null;
		try {
			string data = SingletonPersistentBehaviour<GameData>.Instance.DataLoader.FileHandler.Load (VersionFilename);
			versionInfo = JsonUtil.Decode<VersionInformation> (data);
			return versionInfo != null;
		} catch (Exception) {
			SingletonPersistentBehaviour<PopupFactory>.Instance.ShowServerErrorDialog("Could not verify client version.");
			return false;
		}
	}

}
