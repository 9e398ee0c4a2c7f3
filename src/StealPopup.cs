/*
 * Runs the popup where the player picks one of up to three competitors to steal customers from.
 * Start wires the three slot buttons and runs RefreshTargets, which fetches targets (or uses local
 * test ones); PrepareTargetSelection then builds m_shuffled, which maps screen slots to indexes in
 * m_stealTargets. SelectPlayer commits the choice, takes the top-bar and task-completion locks,
 * plays a Spine steal or shield animation and asks Economy.Steal to steal. When the animation
 * completes, or HurryUp is pressed, ShowStealResults shows the success or shield view. Close
 * reports the outcome through OnClose, releases the locks it still holds and destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using SYRIVO.GameShared;
using DG.Tweening;
using Facebook.Unity;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StealPopup : MonoBehaviour
{
	public GameObject PreparationView;
	public GameObject SuccessView;
	public GameObject SuccessInfo;
	public GameObject ShieldView;
	public GameObject ShieldInfo;
	public GameObject GuyAnimation;
	public GameObject StealAnimation;
	public GameObject ShieldAnimation;
	public GameObject WinAnimation;
	public GameObject SwitchToFriendTargetsPanel;
	public GameObject LoginToFacebookPanel;
	public TextMeshProUGUI FriendSwitchText;
	public Button FriendSwitchButton;
	public TextMeshProUGUI ResultTitle;
	public TextMeshProUGUI StolenCustomerCount;
	public TextMeshProUGUI CustomersAvailableText;
	public TextMeshProUGUI ConsolationPrizeText;
	public GameObject Spinner;
	public GameObject NoTargetsFound;
	public GameObject FullScreenCloseButton;
	public GameObject LeftCustomerParticles;
	public GameObject RightCustomerParticles;
	/// <summary>
	/// Three slot selectors; Start, SelectPlayer and ShowTargetNames index slots 0 to 2, so all
	/// three must be assigned.
	/// </summary>
	public StealTargetSelector[] Targets;
	public GameObject HurryUpButton;
	public float StealAnimationLength = 3.0f;


	/// <summary>
	/// All targets as received; m_shuffled holds indexes into this list, in display order, for the
	/// set now shown (friends or non-friends).
	/// </summary>
	List<StealTarget> m_stealTargets;
	List<int> m_shuffled;

	/// <summary>
	/// Names given to placeholder targets; PrepareTargetSelection draws from a copy and removes
	/// each name it uses, so placeholders in one pass get distinct names.
	/// </summary>
	string[] m_placeholderNames =
	{
		"James",
		"John",
		"Robert",
		"Michael",
		"William",
		"David",
		"Richard",
		"Charles",
		"Joseph",
		"Thomas",
		"Mary",
		"Patricia",
		"Linda",
		"Barbara",
		"Elizabeth",
		"Jennifer",
		"Maria",
		"Susan",
		"Margaret",
		"Dorothy"
	};
	bool m_kingExists;
	/// <summary>
	/// Turns on test mode, in which RefreshTargets skips the fetch and SelectPlayer makes no server
	/// steal call.
	/// </summary>
	public void SetTestTargets(List<StealTarget> targets)
	{
		TestMode = true;
		m_stealTargets = targets;
	}

	/// <summary>
	/// Maps a screen slot to its target; for example, with m_shuffled = [2, 0, 1], slot 0 shows
	/// m_stealTargets[2].
	/// </summary>
	StealTarget GetShuffledTarget(int slot)
	{
		return m_stealTargets[m_shuffled[slot]];
	}

	/// <summary>
	/// Slot 0 sets m_flipanimation (mirrored side animations), slot 1 sets m_middleAnimation
	/// (middle variants), and slot 2 leaves both false.
	/// </summary>
	bool m_flipanimation;
	bool m_middleAnimation;
	/// <summary>
	/// Set by HurryUp so the later Spine Complete callback does not show the results a second time.
	/// </summary>
	bool m_stopAnimations;

	/// <summary>
	/// Stays -1 until SelectPlayer runs; Close range-checks it before use.
	/// </summary>
	int m_selectedTarget = -1;

	/// <summary>
	/// Friend counters are filled by PrepareTargetSelection; a friend is a FacebookFriend target
	/// that is neither King nor Revenge.
	/// </summary>
	int m_friendTargets;
	bool m_showingFriendTargets;
	long m_friendKingCustomers;
	long m_lowestNonFriendCustomers;
	/// <summary>
	/// These two flags record which locks SelectPlayer took, so Close releases only those still
	/// held.
	/// </summary>
	bool m_uiLocked;
	bool m_taskCompletionLocked;
	bool m_allowBoxingGloveSkipping;
	/// <summary>
	/// Receives true when a target was selected and it had no shield.
	/// </summary>
	public System.Action<bool> OnClose;

	public bool TestMode = false;

	void OnEnable()
	{
		// Keeps the friend panel in step with Facebook login changes while enabled; OnDisable
		// unsubscribes so a destroyed popup is not called.
		GameProgress.OnFBStatusChanged += RefreshFriendPanel;
	}
	void OnDisable()
	{
		GameProgress.OnFBStatusChanged -= RefreshFriendPanel;
	}

	void Start()
	{
		// Read once here; it decides whether HurryUp may cut short a shielded target's animation.
		m_allowBoxingGloveSkipping = GameProgress.Current.IsFlagSet(PlayerFlags.StealTargetShieldFound);
		if(TestMode)
		{
			PrepareTestTargets();
		}
		for (int i = 0; i < 3; ++i)
		{
			// Existing listeners are cleared so each button holds exactly one; playerIndex is
			// copied per pass so each lambda keeps its own slot instead of the loop's final value
			// 3.
			Targets[i].GetComponent<Button>().onClick.RemoveAllListeners();
			int playerIndex = i;
			Targets[i].GetComponent<Button>().onClick.AddListener(() => { SelectPlayer(playerIndex); });
		}

		FullScreenCloseButton.SetActive(false);

		Spinner.gameObject.SetActive(false);
		PreparationView.gameObject.SetActive(true);
		SuccessView.gameObject.SetActive(false);
		ShieldView.gameObject.SetActive(false);
		// A coroutine, because fetching targets waits across frames.
		StartCoroutine(RefreshTargets());

		//Audio
		Audio.Instance.Event("music/mus_map_stop");
		Audio.Instance.Event("music/mus_attack");
	}

	IEnumerator DelayedShowTarget(int i)
	{
		// Staggers the slots: slot 1 appears after 0.33 s, slot 2 after 0.66 s.
		yield return new WaitForSeconds(i * 0.33f);
		Targets[i].gameObject.SetActive(true);
	}

	void RefreshFriendPanel()
	{
		// Three states: friends already shown hides both panels; logged in shows the switch panel;
		// otherwise the login panel is shown.
		if (m_showingFriendTargets)
		{
			//Target change panel
			SwitchToFriendTargetsPanel.SetActive(false);
			LoginToFacebookPanel.SetActive(false);
		}
		else if (FacebookHandler.Instance.IsLoggedIn())
		{
			//Only div with potential targets
			SwitchToFriendTargetsPanel.SetActive(true);
			LoginToFacebookPanel.SetActive(false);
			// Zero friends disables the switch button, one friend clears the text, and two or more
			// show the largest friend customer count.
			switch (m_friendTargets)
			{
				case 0:
					FriendSwitchButton.interactable = false;
					FriendSwitchText.text = Localization.Get("No friends available for stealing");
					break;
				case 1:
					FriendSwitchText.text = string.Empty;
					break;
				default:
					FriendSwitchText.text = Localization.Get("One of your friends has $1 customers to steal", Format.Customers(m_friendKingCustomers));
					break;
			}
		}
		else
		{
			//Login div
			SwitchToFriendTargetsPanel.SetActive(false);
			LoginToFacebookPanel.SetActive(true);
		}
	}

	void HideFriendPanel()
	{
		SwitchToFriendTargetsPanel.SetActive(false);
		LoginToFacebookPanel.SetActive(false);
	}

	void ShowTargetNames()
	{
		// Capped at three and at the size of the set being shown.
		int targetCount = Mathf.Min(3, m_shuffled.Count);
		if (m_showingFriendTargets)
		{
			targetCount = Mathf.Min(3, m_friendTargets);
		}
		for (int i = 0; i < targetCount; i++)
		{
			// Each selector is filled while active; slots after the first are then hidden and
			// brought back one by one by DelayedShowTarget.
			Targets[i].gameObject.SetActive(true);
			Targets[i].ShowTarget(GetShuffledTarget(i));
			if (i > 0)
			{
				//Show targets one at a time
				Targets[i].gameObject.SetActive(false);
				StartCoroutine(DelayedShowTarget(i));
			}
		}
	}

	public void HurryUp()
	{
		// Needs a selection; the button is only activated inside SelectPlayer, which sets
		// m_selectedTarget first.
		StealTarget t = GetShuffledTarget(m_selectedTarget);

		//No skipping ON boxgold
		if (t.Shield && !m_allowBoxingGloveSkipping)
		{
			return;
		}

		//Hurry up button
		GuyAnimation.SetActive(false);
		// Set before ShowStealResults so HandUpAnimationCompleted does nothing when the animation
		// ends.
		m_stopAnimations = true;
		ShowStealResults();
	}

	void ShowStealResults()
	{
		// Releases the top-bar lock and clears m_uiLocked so Close will not release it again; the
		// task-completion lock stays until Close.
		SingletonPersistentBehaviour<UIEventHandler>.Instance.ReleaseTopBarRefresh();
		m_uiLocked = false;
		HurryUpButton.SetActive(false);
		StealTarget target = GetShuffledTarget(m_selectedTarget);

		StolenCustomerCount.text = Format.Customers(target.Customers);

		PreparationView.gameObject.SetActive(false);
		StealAnimation.SetActive(false);

		//Show this instead if we targeted someone with Shield
		if (target.Shield)
		{
			ShieldView.gameObject.SetActive(true);
			if(!TestMode)
			{
				// Read from game configuration only outside test mode.
				ConsolationPrizeText.text = Format.Customers(SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.StealConsolationPrize);
			}
			// The shield info panel appears 1.2 s after the shield view; success info follows
			// after 0.7 s.
			Invoke("ShowShieldInfo", 1.2f);
		}
		else
		{
			// A big win is shown for a King target or for a friend with more customers than the
			// weakest non-friend; for example, a friend with 5000 against a lowest non-friend of
			// 1300 is a big win, otherwise a small one.
			if (target.King || (target.FacebookFriend && target.Customers > m_lowestNonFriendCustomers))
			{
				WinAnimation.SetActive(true);
				SkeletonGraphic skel = WinAnimation.transform.FindChild("Win").GetComponent<SkeletonGraphic>();
				if(m_middleAnimation)
				{
					skel.AnimationState.SetAnimation(0, "big win middle", false);
				}
				else
				{
					skel.AnimationState.SetAnimation(0, "big win", false);
					if (m_flipanimation)
					{
						skel.Skeleton.FlipX = true;
					}
				}
			}
			else
			{
				WinAnimation.SetActive(true);
				SkeletonGraphic skel = WinAnimation.transform.FindChild("Win").GetComponent<SkeletonGraphic>();

				if (m_middleAnimation)
				{
					skel.AnimationState.SetAnimation(0, "small win middle", false);
				}
				else
				{
					skel.AnimationState.SetAnimation(0, "small win", false);
					if (m_flipanimation)
					{
						skel.Skeleton.FlipX = true;
					}
				}
			}

			SuccessView.gameObject.SetActive(true);
			Invoke("ShowSuccessInfo", 0.7f);
		}
		FullScreenCloseButton.SetActive(true);
	}

	void ShowSuccessInfo()
	{
		// Reveals the selected slot together with its shield state.
		Targets[m_selectedTarget].RevealTarget(true,GetShuffledTarget(m_selectedTarget).Shield);
		SuccessInfo.SetActive(true);
	}

	void ShowShieldInfo()
	{
		Targets[m_selectedTarget].RevealTarget(true, GetShuffledTarget(m_selectedTarget).Shield);
		ShieldInfo.SetActive(true);
	}

	/// <summary>
	/// slot is a screen slot from 0 to 2. It locks top bar refresh and task completion, and Close
	/// releases the TaskCompletion lock taken here.
	/// </summary>
	public void SelectPlayer(int slot)
	{
		SingletonPersistentBehaviour<UIEventHandler>.Instance.LockTopBarRefresh();
		SingletonPersistentBehaviour<UIEventHandler>.Instance.Lock(UIEventHandler.LockType.TaskCompletion);
		m_uiLocked = true;
		m_taskCompletionLocked = true;
		//Remove listeners, button commited
		for (int i = 0; i < 3; ++i)
		{
			// Clears every slot's listener so further taps cannot select a second target.
			Targets[i].GetComponent<Button>().onClick.RemoveAllListeners();
		}

		

		//Allows us to skip on boxing gold
		HurryUpButton.SetActive(true);
		
		HideFriendPanel();

		// Picks the animation side from the slot; see the m_flipanimation and m_middleAnimation
		// fields.
		if (slot == 0)
		{
			m_flipanimation = true;
		}
		else if (slot == 1)
		{
			m_middleAnimation = true;
		}

		m_selectedTarget = slot;
		StealTarget target = GetShuffledTarget(slot);

		RevealNonSelectedTargets(slot);

		GuyAnimation.SetActive(false);

		//Audio
		Audio.Instance.Event("music/mus_attack_stop");

		if (target.Shield)
		{

			//Audio
			Audio.Instance.Event("ui/spin/ui_steal_fail");

			//Start shield animation
			ShieldAnimation.gameObject.SetActive(true);
			SkeletonGraphic skel = ShieldAnimation.transform.FindChild("HitInTheFace").GetComponent<SkeletonGraphic>();
			skel.AnimationState.SetAnimation(0, "animation", false);
			if(m_flipanimation)
			{
				skel.Skeleton.FlipX = true;
			}
			// When this animation completes, HandUpAnimationCompleted shows the results unless
			// HurryUp already did.
			skel.AnimationState.Complete += HandUpAnimationCompleted;
		}
		else
		{
			//Audio
			Audio.Instance.Event("ui/spin/ui_steal_success");

			//start player animation
			StealAnimation.SetActive(true);
			SkeletonGraphic skel = StealAnimation.transform.FindChild("Steal").GetComponent<SkeletonGraphic>();
			if (m_middleAnimation)
			{
				skel.AnimationState.SetAnimation(0, "hand to the middle", false);
			}
			else
			{
				skel.AnimationState.SetAnimation(0, "hand_up_shaking", false);
				if(m_flipanimation)
				{
					skel.Skeleton.FlipX = true;
				}
			}
			skel.AnimationState.Complete += HandUpAnimationCompleted;
		}

		// Customers fly off 3 s after selection, and only when there is no shield.
		if (!target.Shield)
		{
			//Show customer flying off the screen
			Invoke("ShowParticles", 3.0f);
		}

		//On target selection make the server steal from that target
		if (!TestMode)
		{
			// Sends the index into m_stealTargets, not the screen slot.
			Economy.Steal.StealFromTarget(m_shuffled[slot]);
		}
	}

	void ShowParticles()
	{
		// Slots 1 and 2 use the left particles and slot 0 the right ones.
		if(m_selectedTarget == 2 || m_selectedTarget == 1)
		{
			LeftCustomerParticles.SetActive(true);
		}
		else
		{
			RightCustomerParticles.SetActive(true);
		}
	}

	void HandUpAnimationCompleted(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// HurryUp has shown the results already.
		if (!m_stopAnimations)
		{
			ShowStealResults();
		}
	}

	void RevealTargets(int selected)
	{
		// Reveals every shown slot, marking which one was selected.
		int realTargets = SelectableTargetCount();
		for (int i = 0; i < realTargets; i++)
		{
			Targets[i].RevealTarget(i == selected, GetShuffledTarget(i).Shield);
		}
		Sequence s = DOTween.Sequence();
	}

	void RevealNonSelectedTargets(int selected)
	{
		// The selected slot stays hidden here; ShowSuccessInfo or ShowShieldInfo reveals it later.
		int realTargets = SelectableTargetCount();
		for (int i = 0; i < realTargets; i++)
		{
			if (i != selected)
			{
				Targets[i].RevealTarget(false, GetShuffledTarget(i).Shield);
			}
		}
	}

	int SelectableTargetCount()
	{
		// Returns 3, lowered to the friend count when that is 1 or 2 in friend mode, or to
		// m_shuffled.Count otherwise.
		int realTargets = 3;
		if (m_showingFriendTargets)
		{
			if (m_friendTargets > 0 && m_friendTargets < realTargets)
			{
				realTargets = m_friendTargets;
			}
		}
		else if (m_shuffled.Count < realTargets)
		{
			realTargets = m_shuffled.Count;
		}
		return realTargets;
	}

	public IEnumerator RefreshTargets()
	{
		//Hide spinner and content
		NoTargetsFound.SetActive(false);
		// Hides all slots first; ShowTargetNames turns on only those with a target.
		foreach (var target in Targets)
		{
			target.gameObject.SetActive(false);
		}
		if(!TestMode)
		{
			m_stealTargets = new List<StealTarget>();
			// Outside test mode, targets come from FetchTargets; in test mode the list already set
			// is used directly.
			yield return StartCoroutine(FetchTargets());
		}
		else
		{
			PrepareTargetSelection();
		}
	}

	IEnumerator FetchTargetsDirectlyFromServer()
	{
		//Send request for steal targets
		var req = new RequestStealTargets();
		// The callback clears this flag; the loop below waits a frame at a time until it runs,
		// with a 25 s request timeout.
		bool fetchingTargets = true;
		GameClient.Instance.Submit<StealTarget[]>(gameObject, req, (error, response) =>
		{
			fetchingTargets = false;
			// Replaces the model's list only on success with at least one target; otherwise it
			// logs an error and leaves the list as it was.
			if (error == GameRequestError.OK && req.Response.Length > 0)
			{
				//Successfully fetched targets!
				Economy.Model.Player.StealTargets = new List<StealTarget>();
				for (int i = 0; i < req.Response.Length; i++)
				{
					Economy.Model.Player.StealTargets.Add(req.Response[i]);
				}
			}
			else
			{
				Debug.LogError("Failed to fetch stealing targets");
			}
		}, 25f);

		while (fetchingTargets)
		{
			yield return new WaitForEndOfFrame();
		}
	}
	
	public IEnumerator FetchTargets()
	{
		//We might not have targets stored in our model yet
		PreparationView.SetActive(true);
		ShieldView.SetActive(false);
		SuccessView.SetActive(false);
		Spinner.SetActive(true);
		CustomersAvailableText.text = Localization.Get("Searching for competitors...");

		//Discover targets
		m_kingExists = false;
		Economy.Steal.FindStealTargets();
		Economy.Model.Player.StealTargets = null;
		var publisher = SingletonBehaviour<OperationPublisher>.Instance;
		
		while (publisher.IsRequestPending())
		{
			yield return new WaitForEndOfFrame();
		}

		//Still not found? Support offline mode by faking some targets
		if (Economy.Model.Player.StealTargets == null && !SingletonBehaviour<EnvironmentSettings>.Instance.ServerAuthority && !GameClient.Instance.IsLoggedIn)
		{
			Economy.Model.Player.StealTargets = new List<StealTarget>();
			Economy.Model.Player.StealTargets.Add(CreateDummyStealTarget(1));
			Economy.Model.Player.StealTargets.Add(CreateDummyStealTarget(2));
			Economy.Model.Player.StealTargets.Add(CreateDummyStealTarget(3));
		}

		//Got something?
		if (Economy.Model.Player.StealTargets != null && Economy.Model.Player.StealTargets.Count > 0)
		{
			m_stealTargets = Economy.Model.Player.StealTargets;
			PrepareTargetSelection();
		}
		else
		{
			//No targets found :(
			NoTargetsFound.SetActive(true);
			FullScreenCloseButton.SetActive(true);
			
		}
		Spinner.SetActive(false);
		// Runs after PrepareTargetSelection so the friend counts it shows are current.
		RefreshFriendPanel();
	}

	static StealTarget CreateDummyStealTarget(int i)
	{
		// Marked Placeholder so PrepareTargetSelection gives each a random name and avatar; each
		// gets Uid "1", "2" or "3" and 10000 customers.
		return new StealTarget()
		{
			Avatar = "",
			Customers = 10000,
			FacebookFriend = false,
			FacebookUID = 0,
			King = false,
			Name = "",
			Placeholder = true,
			Revenge = false,
			Shield = false,
			Uid = "" + i,
		};
	}

	public void SwitchToFriends()
	{
		// Rebuilds the shown set from the same m_stealTargets with no new fetch;
		// RefreshFriendPanel then hides both panels.
		m_showingFriendTargets = true;

		//Repreapre screen
		foreach (StealTargetSelector s in Targets)
		{
			s.gameObject.SetActive(false);
		}
		
		PrepareTargetSelection();
		RefreshFriendPanel();
	}

	void PrepareTargetSelection()
	{
		// One pass gathers the friend count, the largest friend and non-friend customer counts and
		// the smallest non-friend count, and names placeholders; a second pass builds m_shuffled.
		// For targets [friend 5000, king 31000, placeholder 1300] in non-friend mode, m_shuffled
		// is a shuffle of {1, 2}, the best target is 31000 and the lowest is 1300.
		List<string> placeholderNames = new List<string>(m_placeholderNames);

		long bestTargetCustomers = 0;
		// Starts high so the first non-friend lowers it; with no non-friends it stays there, so no
		// friend can count as a big win.
		m_lowestNonFriendCustomers = 999999999;
		m_friendTargets = 0;
		m_friendKingCustomers = 0;
		foreach (var t in m_stealTargets)
		{
			bool friend = t.FacebookFriend && !t.King && !t.Revenge;
			if(friend)
			{
				m_friendTargets++;
				if(t.Customers > m_friendKingCustomers)
				{
					m_friendKingCustomers = t.Customers;
				}
			}
			else
			{
				if (t.Customers > bestTargetCustomers)
					bestTargetCustomers = t.Customers;
				if (t.Customers < m_lowestNonFriendCustomers)
					m_lowestNonFriendCustomers = t.Customers;

				//Technically target names and avatars could vary if the server returned placeholders, so shuffle their names here
				//and fill in the avatar data, so the server will not have to pass around different names and avatars
				if (t.Placeholder)
				{
					int i = UnityEngine.Random.Range(0, placeholderNames.Count);
					t.Name = placeholderNames[i];
		
					AvatarInfo avatar = new AvatarInfo();
					avatar.RandomizeFeatures();
					t.Avatar = avatar.ToString();

					// Removing the used name keeps names unique within this pass.
					placeholderNames.RemoveAt(i);
				}
			}
		}

		//Create a shuffled set of target indexes that the UI will use as shown order
		m_shuffled = new List<int>();
		for (int i = 0; i < m_stealTargets.Count; i++)
		{
			bool friend = m_stealTargets[i].FacebookFriend && !m_stealTargets[i].King && !m_stealTargets[i].Revenge;
			if(m_showingFriendTargets == friend)
				m_shuffled.Add(i);
		}
		m_shuffled.Shuffle();

		// The headline uses the largest friend count in friend mode and the largest non-friend
		// count otherwise.
		CustomersAvailableText.text = Localization.Get("One of these competitors has ") + Format.Customers(m_showingFriendTargets ? m_friendKingCustomers : bestTargetCustomers) + " " + Localization.Get("<sprite=\"iconCustomer\" index=0> to steal");
		ShowTargetNames();
	}
	//On clicking outside of the popup or the closed button
	public void Close()
	{
		// Reports the outcome before releasing locks and destroying the popup.
		Audio.Instance.Event("music/mus_map");
		Audio.Instance.Event("ui/general/ui_select");

		//if the stealing operation has been completed, inform that we have arrived back
		if (OnClose != null)
		{
			bool stolen = false;
			// The guard covers closing before any target was selected (the index is still -1) or
			// loaded, when m_shuffled is null or shorter than the slot index.
			if (m_shuffled != null && m_selectedTarget >= 0 && m_selectedTarget < m_shuffled.Count)
			{
				StealTarget t = GetShuffledTarget(m_selectedTarget);
				stolen = t.Shield == false;
			}
			OnClose(stolen);
		}
		if (m_uiLocked)
		{
			SingletonPersistentBehaviour<UIEventHandler>.Instance.ReleaseTopBarRefresh();
		}
		if (m_taskCompletionLocked)
		{
			SingletonPersistentBehaviour<UIEventHandler>.Instance.Release(UIEventHandler.LockType.TaskCompletion);
		}
		Destroy(gameObject);
	}

	public void PrepareTestTargets()
	{
		// Three local targets: an unshielded King, a shielded Revenge target and an unnamed
		// placeholder.
		StealTarget King = new StealTarget
		{
			Customers = 31000,
			King = true,
			Name = "KingPlayer",
			Placeholder = false,
			Uid = "0",
			Revenge = false,
			Shield = false
		};
		StealTarget Revenge = new StealTarget
		{
			Customers = 11000,
			King = false,
			Name = "RealPlayer",
			Placeholder = false,
			Uid = "0",
			Revenge = true,
			Shield = true
		};
		StealTarget Placeholder = new StealTarget
		{
			Customers = 1300,
			King = false,
			Name = "",
			Placeholder = true,
			Uid = "0",
			Revenge = false,
			Shield = false
		};
		m_stealTargets = new List<StealTarget>();
		m_stealTargets.Add(King);
		m_stealTargets.Add(Revenge);
		m_stealTargets.Add(Placeholder);
	}

}
