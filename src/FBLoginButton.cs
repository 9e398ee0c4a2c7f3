/*
 * Destroys the configured popup and records the analytics source. It then logs in, unless
 * ShowBenefitsPopup is set and the login reward is not yet given (or there is no progress), in
 * which case it shows the benefits popup instead.
 */
using UnityEngine;

public class FBLoginButton : MonoBehaviour
{
	public GameObject PopUpToClose;

	public bool ShowBenefitsPopup;

	public string AnalyticsSource;

	public void Login()
	{
		if (PopUpToClose != null)
		{
			UnityEngine.Object.Destroy(PopUpToClose);
		}
		if (!string.IsNullOrEmpty(AnalyticsSource))
		{
			FacebookHandler.Instance.AnalyticsLatestSource = AnalyticsSource;
		}
		if (ShowBenefitsPopup)
		{
			var current = GameProgress.Current;
			if (current == null || !current.FacebookLoginRewardGiven)
			{
				PopupFactory.Instance.ShowFacebookBenefitsPopup();
				return;
			}
		}
		FacebookHandler.Instance.Login();
	}
}
