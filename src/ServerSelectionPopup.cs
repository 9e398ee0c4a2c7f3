/*
 * Lets the player pick the development, staging or production server. The three Select handlers
 * differ only in the server they check and store. If that server is already the selected one, they
 * just close. Otherwise they save progress, store the new choice in the settings and persist it.
 * They then quit the game when a session exists, or close the popup when there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerSelectionPopup : MonoBehaviour
{
	public Text ServerSelectionText;

	/// <summary>
	/// With a HatchSession present the handlers quit the game after a choice, so the label warns of
	/// that; without one the prefab's own text stays.
	/// </summary>
	public void OnEnable()
	{
		if (SingletonBehaviour<GameClient>.Instance.HatchSession != null)
		{
			ServerSelectionText.text = "Switch server to play on. Game will shutdown after selection and you will need to restart the game.";
		}
	}

	public void SelectDevelopment()
	{
		// Both conditions must hold to skip: running on development without ServerSelected set
		// still goes through the save and store steps, which mark the choice as made.
		if (SingletonPersistentBehaviour<GameProgress>.Instance.IsDevelopment && SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected)
		{
			Destroy(gameObject);
			return;
		}
		// Progress is saved while Settings.Server still holds the old server; only then is the new
		// choice written and persisted with SaveSettings.
		SingletonPersistentBehaviour<GameProgress>.Instance.Save();
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Server = ServerType.Development;
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected = true;
		SingletonPersistentBehaviour<GameProgress>.Instance.SaveSettings();
		if (SingletonBehaviour<GameClient>.Instance.HatchSession != null)
		{
			SingletonPersistentBehaviour<GameProgress>.Instance.Quit();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void SelectStaging()
	{
		if (SingletonPersistentBehaviour<GameProgress>.Instance.IsStaging && SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected)
		{
			Destroy(gameObject);
			return;
		}
		SingletonPersistentBehaviour<GameProgress>.Instance.Save();
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Server = ServerType.Staging;
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected = true;
		SingletonPersistentBehaviour<GameProgress>.Instance.SaveSettings();
		if (SingletonBehaviour<GameClient>.Instance.HatchSession != null)
		{
			SingletonPersistentBehaviour<GameProgress>.Instance.Quit();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	public void SelectProduction()
	{
		if (SingletonPersistentBehaviour<GameProgress>.Instance.IsProduction && SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected)
		{
			Destroy(gameObject);
			return;
		}
		SingletonPersistentBehaviour<GameProgress>.Instance.Save();
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Server = ServerType.Production;
		SingletonPersistentBehaviour<GameProgress>.Instance.Settings.ServerSelected = true;
		SingletonPersistentBehaviour<GameProgress>.Instance.SaveSettings();
		if (SingletonBehaviour<GameClient>.Instance.HatchSession != null)
		{
			SingletonPersistentBehaviour<GameProgress>.Instance.Quit();
		}
		else
		{
			Destroy(gameObject);
		}
	}
}
