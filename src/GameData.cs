using System;
using System.Collections.Generic;
using SYRIVO.GameShared;
using UnityEngine;

/// <summary>
/// The game's configuration: the engine's tables and the settings links, read through DataLoader.
/// </summary>
public class GameData : SingletonPersistentBehaviour<GameData> {

	const string SETTINGS_URLS_FILE = "settingsurls.csv";

	class SettingsUrlRow : BaseRow {
		public string Key;
		public string Url;
	}

	/// <summary>
	/// Online, the client reads the files the asset service downloaded; without network, and in the
	/// balance simulator (no EnvironmentSettings), the files that ship with the game.
	/// </summary>
	public ConfigurationDataLoader DataLoader { get; private set; }

	protected override void Awake() {
		base.Awake();
		EnvironmentSettings environment = EnvironmentSettings.Instance;
		DataLoader = new ConfigurationDataLoader(environment != null && !environment.NoNetwork
			? (IConfigurationFileHandler)new AssetConfigurationFileHandler() : new LocalConfigurationFileHandler());
	}

	/// <summary>
	/// Null until LoadConfigurations succeeds.
	/// </summary>
	public EngineConfigurationData Data { get; private set; }

	/// <summary>
	/// The link of each settings key, e.g. "EULA".
	/// </summary>
	public Dictionary<string, string> SettingsUrls { get; private set; }

	/// <summary>
	/// What was being read last; after a failure, with the error.
	/// </summary>
	public string ParsingConfiguration { get; private set; }

	public static GameConfigurationRow Config {
		get { return SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration; }
	}

	/// <summary>
	/// Reads everything again; false when a file is missing or doesn't convert.
	/// </summary>
	public bool LoadConfigurations() {
		try {
			ParsingConfiguration = SETTINGS_URLS_FILE;
			Dictionary<string, string> urls = new Dictionary<string, string>();
			foreach (SettingsUrlRow row in new DataTable<SettingsUrlRow>(DataLoader.FileHandler.Load(SETTINGS_URLS_FILE))) {
				urls[row.Key] = row.Url;
			}
			SettingsUrls = urls;

			ParsingConfiguration = "configuration tables";
			Data = DataLoader.Load();
			return true;
		} catch (Exception e) {
			ParsingConfiguration += ": " + e.Message;
			Debug.LogError("Configuration failure for " + ParsingConfiguration);
			return false;
		}
	}
}
