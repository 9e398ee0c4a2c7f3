using System.Collections.Generic;
using System.IO;
using Facebook.Unity;
using SYRIVO.GameShared;
using UnityEngine;

/// <summary>
/// The game's way to Facebook: login state and own user id, login and logout through
/// FacebookConnect, profile pictures that FacebookConnect saved, and a cache of the friend list
/// kept in facebook_cache.json.
/// </summary>
public class FacebookHandler : SingletonBehaviour<FacebookHandler> {

	const string CACHE_FILE = "facebook_cache.json";

	public class FacebookCache {
		public List<string> FriendList = new List<string>();
	}

	FacebookCache m_cache;

	/// <summary>
	/// Where the latest login was started from, for analytics.
	/// </summary>
	public string AnalyticsLatestSource { get; set; }

	/// <summary>
	/// Loaded from the cache file on first use; a new, empty cache when there is none.
	/// </summary>
	public FacebookCache Cache {
		get {
			if (m_cache == null) {
				m_cache = JsonUtil.Load<FacebookCache>(CACHE_FILE) ?? new FacebookCache();
			}
			return m_cache;
		}
	}

	public void SaveCache() {
		JsonUtil.Save(Cache, CACHE_FILE);
	}

	public void ClearCache() {
		m_cache = new FacebookCache();
		File.Delete(JsonUtil.LocalFullname(CACHE_FILE));
	}

	public bool IsLoggedIn() {
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Null while logged out.
	/// </summary>
	public string GetOwnUserId() {
		return FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : null;
	}

	public void Login() {
		SingletonBehaviour<FacebookConnect>.Instance.Login();
	}

	public void Logout() {
		SingletonBehaviour<FacebookConnect>.Instance.Logout();
	}

	/// <summary>
	/// The picture FacebookConnect saved for the user id, or null when there is none yet.
	/// </summary>
	public Sprite GetProfilePicture(string id) {
		// FacebookConnect names the file after a hash of the id and this suffix.
		string path = JsonUtil.LocalFullname(Animator.StringToHash(id + "fd&#GD8") + ".png");
		if (!File.Exists(path)) {
			return null;
		}
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(path));
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
