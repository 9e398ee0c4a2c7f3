/*
 * Enables or disables this object's Image on every shield refresh by comparing the player's
 * shields with Amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShieldIcon : MonoBehaviour
{
	public bool ShowWhenActive;
	public int Amount;

	private void OnEnable()
	{
		UIEventHandler.OnRefreshShields += Refresh;
	}
	
	private void OnDisable()
	{
		UIEventHandler.OnRefreshShields -= Refresh;
	}

	private void Refresh()
	{
		// With Amount 2, ShowWhenActive shows the icon at two or more shields; otherwise it shows
		// only below two.
		if (ShowWhenActive)
		{
			GetComponent<Image>().enabled = (GameProgress.Current.Shields >= Amount);
		}
		else
		{
			GetComponent<Image>().enabled = (GameProgress.Current.Shields < Amount);
		}
	}
}
