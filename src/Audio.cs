using UnityEngine;

/// <summary>
/// The game's sound events by path, e.g. "ui/general/ui_select". Nothing is played: it keeps the
/// music and ambience that would be playing and the sound and music switches of the settings,
/// taken from the saved settings at start.
/// A "music/..._stop" event stops that music.
/// </summary>
public class Audio : SingletonBehaviour<Audio> {

	const string MUSIC = "music/";
	const string AMBIENCE = "ambiences/";
	const string STOP = "_stop";

	string m_music;
	string m_ambience;

	public bool SoundOn { get; private set; } = true;
	public bool MusicOn { get; private set; } = true;

	void Start() {
		UpdateSettings();
	}

	public void Event(string path) {
		Event(path, null);
	}

	public void Event(string path, GameObject source) {
		if (path.StartsWith(MUSIC)) {
			if (path.EndsWith(STOP)) {
				if (m_music == path.Substring(0, path.Length - STOP.Length)) {
					m_music = null;
				}
			} else {
				m_music = path;
			}
		} else if (path.StartsWith(AMBIENCE)) {
			m_ambience = path;
		}
	}

	/// <summary>
	/// Music and ambiences stay active until replaced or stopped; other sounds end at once.
	/// </summary>
	public bool IsEventActive(string path, GameObject source) {
		return path == m_music || path == m_ambience;
	}

	/// <summary>
	/// Takes the sound and music switches from the settings.
	/// </summary>
	public void UpdateSettings() {
		GameSettings settings = SingletonPersistentBehaviour<GameProgress>.Instance.Settings;
		SoundOn = settings.Sound;
		MusicOn = settings.Music;
	}
}
