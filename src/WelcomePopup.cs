/*
 * Session-start popup that reports earnings made while away and then the steals received since
 * they were last read. Start shows the earnings, builds one PopupPlayerRow per unread steal
 * attempt, updates totals and analytics, acknowledges the attempts and picks the attack message.
 * ClaimCash then either swaps to the steal report or closes the popup. Close works only after
 * Start has set m_canClose, and it invokes the callback PopupFactory registers through
 * SetCloseCallback.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using SYRIVO.GameShared;

#pragma warning disable 0649

public class WelcomePopup : MonoBehaviour, IPopup
{
	public GameObject RevenueReport;
	public GameObject StealReport;
	public TextMeshProUGUI EarningsText;
	public ScrollRect ScrollRect;
	public PopupPlayerRow PlayerRowPrefab;
	public GameObject PlayerContainer;

	public GameObject AttackPanel;
	public GameObject FetchingMessagesPanel;

	public TextMeshProUGUI CustomersStolenText;
	/// <summary>
	/// Set by SetCloseCallback and invoked by Close without a null check, so it must be assigned
	/// before the player can close the popup.
	/// </summary>
	System.Action m_onClose;
	/// <summary>
	/// Stays false until Start passes its delay step, so Close ignores clicks before then.
	/// </summary>
	bool m_canClose;
	/// <summary>
	/// True when at least one unread steal attempt exists, shielded or not; it decides whether the
	/// attack panel shows and whether ClaimCash swaps views or closes.
	/// </summary>
	bool m_customersStolen = false;


	const float START_DELAY = 0.0f;

	IEnumerator Start()
	{
		BigInt earnings = Economy.Model.LastEarnings;
		RevenueReport.SetActive(true);

		StealReport.SetActive(false);
		EarningsText.GetComponent<NumericTextAnimator>().SetValue(0);
		EarningsText.GetComponent<NumericTextAnimator>().SetValue(earnings);
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_earnings");

		float startTime = Time.time;
		if (Time.time - startTime < START_DELAY)
			yield return new WaitForSeconds(START_DELAY - (Time.time - startTime));

		m_canClose = true;

		// Removes any rows already in the container so only the rows built below appear.
		TransformCategory.DestroyChildren(PlayerContainer.transform);

		m_customersStolen = false;

		long totalCustomersStolen = 0;

		if (SingletonPersistentBehaviour<GameProgress>.Instance.ServerPlayerData != null && SingletonPersistentBehaviour<GameProgress>.Instance.ServerPlayerData.StealAttempts != null)
		{
			// The server's list replaces the local player's steal attempts before filtering, so
			// the loop reads the server copy.
			SingletonPersistentBehaviour<GameProgress>.Instance.Player.StealAttempts = SingletonPersistentBehaviour<GameProgress>.Instance.ServerPlayerData.StealAttempts;

			foreach (StealAttempt s in SingletonPersistentBehaviour<GameProgress>.Instance.Player.StealAttempts)
			{
				// Only attempts newer than StealAttemptsRead count as unread; an attempt whose
				// timestamp equals that value is skipped.
				if (s.Timestamp > SingletonPersistentBehaviour<GameProgress>.Instance.Player.StealAttemptsRead)
				{
					m_customersStolen = true;

					// Eg. This will be false if the attack was experienced while playing
					bool offline = (s.Timestamp < SingletonPersistentBehaviour<GameProgress>.Instance.LastSessionEnd);

					PopupPlayerRow row = Instantiate(PlayerRowPrefab);
					row.transform.SetParent(PlayerContainer.transform, false);
					// Each new row is moved to the top, so the last attempt in the list ends up
					// first.
					row.transform.SetAsFirstSibling();

					row.ShowPlayerName(s.StealerName);

					var now = TimeUtility.EpochSeconds();
					long elapsedTime = now - s.Timestamp;


					if (!string.IsNullOrEmpty(s.CountryCode))
					{
						row.ShowFlag(s.CountryCode);
					}

					if (string.IsNullOrEmpty(s.StealerAvatar))
					{
						row.RemoveAvatar();
					}
					else
					{
						row.ShowPlayerAvatar();
						row.PlayerAvatar.SetImage(s.StealerAvatar);

						// A StealerFacebookUID of 0 means none is set, so the avatar keeps only
						// the image; the analytics below likewise flag a friend only for values
						// above 0.
						if (s.StealerFacebookUID != 0)
							row.PlayerAvatar.SetFacebookUid(s.StealerFacebookUID.ToString());
					}
					row.ShowPlayerDetail(SYRIVO.GameShared.Format.ElapsedTime(elapsedTime));

                    // Shielded attempts show the shield icon and protected label and add nothing
                    // to the total; unshielded ones show the stolen count and add it to
                    // totalCustomersStolen.
                    if (s.Shield)
                    {
						row.ShowDataIcon(SingletonPersistentBehaviour<Icons>.Instance.Shield);
						row.HideStolenCustomers();
						row.ShowProtectedText();
                    }
                    else
                    {
						row.ShowDataIcon(SingletonPersistentBehaviour<Icons>.Instance.Steal);
						row.ShowDataText(SYRIVO.GameShared.Format.Customers(s.Customers));

						totalCustomersStolen += s.Customers;
					}

					PlayerData player = Economy.Model.Player;
					// For example, an unshielded steal of 500 adds 500 here and logs customers as
					// 500, while a shielded one adds 0 and logs "0".
					player.CumulativeLostCustomers += (s.Shield ? 0 : s.Customers);
                    // Each unread attempt issues its own Event, AddParameter and Write sequence,
                    // in that order.
                    SingletonBehaviour<Analytics>.Instance.Event(AnalyticsEventType.EXPERIENCE_STEAL_RECEIVED);
                    SingletonBehaviour<Analytics>.Instance.AddParameter("customers", (s.Shield? "0" : s.Customers.ToString()));
                    SingletonBehaviour<Analytics>.Instance.AddParameter("cumulative_customers", player.CumulativeLostCustomers.ToString());
                    SingletonBehaviour<Analytics>.Instance.AddParameter("friend", (s.StealerFacebookUID > 0 ? "true" : "false"));
					SingletonBehaviour<Analytics>.Instance.AddParameter("user_id", s.StealerUID);
					SingletonBehaviour<Analytics>.Instance.Write();
				}
			}

			// Runs once after the loop whenever the server supplied steal attempts, even if none
			// of them were unread.
			Economy.Engine.Steal.AcknowledgeStealAttempts();
		}

		// A value of 1 scrolls to the top, where the last-inserted rows sit.
		ScrollRect.verticalNormalizedPosition = 1;

		if (m_customersStolen)
		{
			AttackPanel.SetActive(true);
            // If every unread attempt was shielded, the total stays 0 and the protected message is
            // shown instead.
            if (totalCustomersStolen > 0)
            {
                CustomersStolenText.text = Localization.Get("While away, your competitors stole $1 customers from you.", Format.Customers(totalCustomersStolen));
            }
            else
            {
                CustomersStolenText.text = Localization.Get("Your customers were protected from stealing.");
            }
        }
        else
		{
			AttackPanel.SetActive(false);
		}
	}

	/// <summary>
	/// When steals exist, the press only swaps the earnings view for the steal report and the popup
	/// stays open; without steals it closes directly.
	/// </summary>
	public void ClaimCash()
	{
		if (m_customersStolen)
		{
			RevenueReport.SetActive(false);
			StealReport.SetActive(true);
		}
		else
		{
			Close();
		}
	}

	/// <summary>
	/// The callback runs before Destroy, and Unity removes the object at the end of the frame, so
	/// the callback still sees this popup; map music is requested afterwards.
	/// </summary>
	public void Close()
	{
		if (m_canClose)
		{
			SingletonBehaviour<Audio>.Instance.Event("ui/general/claim_button");
			m_onClose();
			Destroy(gameObject);
			SingletonBehaviour<Audio>.Instance.Event("music/mus_map");
		}
	}

	public void SetCloseCallback(System.Action onclose)
	{
		m_onClose = onclose;
	}
}
