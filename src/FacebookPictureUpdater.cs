/*
 * Keeps this object's Image set to a Facebook profile picture: the player's own when Self is set,
 * otherwise the one for ID. While enabled with network access, it reloads on every Facebook status
 * change and on each picture update for its user; OnDisable unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacebookPictureUpdater : MonoBehaviour
{
	public string ID;

	public bool Self;

	private void OnEnable()
	{
		if (!SingletonBehaviour<EnvironmentSettings>.Instance.NoNetwork)
		{
			GameProgress.OnFBProfilePictureUpdated += RefreshWithId;
			GameProgress.OnFBStatusChanged += Refresh;
			Refresh();
		}
	}

	private void OnDisable()
	{
		GameProgress.OnFBProfilePictureUpdated -= RefreshWithId;
		GameProgress.OnFBStatusChanged -= Refresh;
	}

	public void RefreshWithId(string id)
	{
		if (Self)
		{
			// Picture updates for any other user are ignored.
			if (id == FacebookHandler.Instance.GetOwnUserId())
			{
				GetComponent<Image>().sprite = FacebookHandler.Instance.GetProfilePicture(id);
			}
		}
		else if (id == ID)
		{
			GetComponent<Image>().sprite = FacebookHandler.Instance.GetProfilePicture(id);
		}
	}

	public void Refresh()
	{
		if (Self)
		{
			GetComponent<Image>().sprite = FacebookHandler.Instance.GetProfilePicture(FacebookHandler.Instance.GetOwnUserId());
		}
		else if (!string.IsNullOrEmpty(ID))
		{
			GetComponent<Image>().sprite = FacebookHandler.Instance.GetProfilePicture(ID);
		}
	}
}
