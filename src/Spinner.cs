/*
 * Runs a prize wheel in a Unity UI. It builds one sector object under the hub for each row of
 * Economy.Spinner.SpinnerConfig, finds the row's prefab by matching the row's Sector to a Spokes
 * entry, and spaces the sectors evenly around the hub. A spin starts from the button (Spin) or
 * from a swipe (StartSpinFromSwipe). Either way Economy.Spinner.Spin picks m_winSector, and
 * SwipeToSpin reports the stop through OnSpinFinished. From there the jackpot path or the plain
 * reward path runs, and both end in ActivateSpinnerAfterSpin, which clears m_spinning and gives
 * input back. Update drives idle sector blinks, the trainee's idle animation and the alternating
 * spin-count text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using SYRIVO.GameShared;
using Spine.Unity;
using Spine;

public class Spinner : SingletonBehaviour<Spinner>
{
    public Sprite DarkBackground;
    public Sprite LightBackground;
    public GameObject DoublerSign;
    public Sprite BoostSectorBackground;

    /// <summary>
    /// Prefab that CreateSpoke clones once for each sector.
    /// </summary>
    public SpinnerSector SectorTemplate;

    /// <summary>
    /// Matched by Name against each config row's Sector. CreateSpinnerSectors makes one spoke for
    /// every matching entry, while FindConfig uses only the first match.
    /// </summary>
    public List<SpokeConfiguration> Spokes;

    /// <summary>
    /// Prefab cloned when the player is asked about notifications the first time they run out of
    /// spins.
    /// </summary>
    public YesNoPopup NotificationQuestionPopup;

	public GameObject Hub;

	public Button SpinButton;
    public float SpinningTime;

    public float MinSpinSpeed;

    public float Friction;

    public TextMeshProUGUI SpinsLeftText;
    public TextMeshProUGUI SpinsInText;
    /// <summary>
    /// Seconds each of the two texts stays visible before Update swaps it for the other.
    /// </summary>
    public float SpinButtonTextSpinsLeftTime;
    public float SpinButtonTextSpinsInTime;

    public bool IsSpinning { get { return m_spinning; } }

    public Image SpinsLeftProgressBar;

    public SwipeToSpin SwipeSpinner;

    public MarketingCampaignCongratulations BoostSectorJackpotCongratulations;

    public JackpotEffects JackpotCongratulationsPrefab;

    public RectTransform CustomerDropTarget;
    public RectTransform CashDropTarget;
    public RectTransform HardCurrencyTarget;

    /// <summary>
    /// Spine graphic for the trainee. The trainee methods below drive track 0 of its
    /// AnimationState.
    /// </summary>
    public SkeletonGraphic CustomerGainAnimation;
    
    /// <summary>
    /// Set once Economy.Spinner.Spin succeeds and cleared in ActivateSpinnerAfterSpin. While it is
    /// set, Update will not rebuild sectors to drop the doubler.
    /// </summary>
    private bool m_spinning = false;
    public static Action OnRewardingFinished;

    /// <summary>
    /// Index into m_spokeObjects, written by Economy.Spinner.Spin and read by the angle, reward and
    /// sector animation code after the wheel stops.
    /// </summary>
    private int m_winSector = 0; 
    /// <summary>
    /// Filled in by Economy.Spinner.Spin. When it is true, OnSpinFinished highlights the winning
    /// sector.
    /// </summary>
    private bool m_sectorLit = false;

    private RectTransform m_hub;

    private List<SpinnerSector> m_spokeObjects;

    public float SectorBlinkMinimumDelay;
    public float SectorBlinkMaximumDelay;

    private bool m_doublerActive = false;

    public Animator PointerAnimation, CenterGearAnimation, SmallGearAnimation;

    private bool m_boostActive;

    /// <summary>
    /// True from GiveSectorRewardAndEnableSpins until ActivateSpinnerAfterSpin. While it is true,
    /// UpdateProgressBar will not turn spinning back on.
    /// </summary>
    private bool m_animationInProgress = false;

    /// <summary>
    /// While this is true, the plain branch of the deferred reward callback does not reactivate the
    /// spinner. HideTraineeAfterStealAnimation does that instead.
    /// </summary>
    private bool m_showingStealAnimation = false;

    /// <summary>
    /// Sums Time.deltaTime toward the next swap between SpinsLeftText and SpinsInText.
    /// </summary>
    private float m_spinButtonTextSwitchTimer;

    private DateTime m_sectorBlinkActivatedNextTime;
    private DateTime m_traineeOutOfSpinsIdleActivatedNextTime;

    private bool m_boxingGloveWasAvailable;

    private int m_debugWinSector = -1;

    /// <summary>
    /// Handler for GameProgress.OnSpinsUpdate. With 3 spins and SpinMax 10 it fills the bar to 0.3
    /// and shows "3/10". With a boost active the text is emptied and the bar still shows
    /// Spins/SpinMax.
    /// </summary>
    private void UpdateProgressBar()
    {
        if (GameProgress.Current.Spins > 0 || m_boostActive)
        {
            // The float casts avoid integer division, which would turn 3/10 into 0.
            float progress = (float)GameProgress.Current.Spins / (float)SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.SpinMax;
            
            if(m_boostActive)
            {
                SpinsLeftText.text = string.Empty;
            }
            else
            {
                SpinsLeftText.text = GameProgress.Current.Spins + "/" + SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.SpinMax;
            }

            SpinsLeftProgressBar.fillAmount = progress;

            // Allow spinning when out of spins and reward is collected
            if(!m_animationInProgress && !m_spinning && !SpinButton.interactable)
            {
                SpinnerActive(true);
            }
        }
        else
        {
            // Out of spins and no boost: the bar is empty, and the count text still shows the
            // current spins over SpinMax.
            int secondsUntilMoreSpins = SecondsUntilMoreSpins();
            SpinsLeftText.text = GameProgress.Current.Spins + "/" + SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.SpinMax;
            SpinsLeftProgressBar.fillAmount = 0f;
        }
    }

    /// <summary>
    /// Last reward time plus the interval, minus now, truncated to whole seconds. With a 30-minute
    /// interval and a reward 20.5 minutes ago this gives 570. It goes negative once the interval
    /// has passed.
    /// </summary>
    private static int SecondsUntilMoreSpins()
    {
        DateTime then = TimeUtility.FromEpochSeconds(GameProgress.Current.LastSpinsRewarded);
        DateTime next = then + TimeSpan.FromMinutes(SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.SpinRewardIntervalMinutes);
        return (int)(next - DateTime.UtcNow).TotalSeconds;
    }

    void OnEnable()
    {
        // Boost state is taken once here. After that it changes only in the deferred reward
        // callback, so the wheel can notice when a boost starts or ends.
        m_boostActive = GameProgress.Current.SpinnerBoostActive;

        // Remember whether the shield-found flag was already set, so RewardingFinished can
        // start the BoxingGlove tutorial exactly once when it first appears.
        m_boxingGloveWasAvailable = GameProgress.Current.IsFlagSet(PlayerFlags.StealTargetShieldFound);

        // Sectors are rebuilt on every enable, so changes to the config or the doubler made while
        // the spinner was off are picked up.
        CreateSpinnerSectors();

        // SwipeToSpin reports the stop of every rotation through OnSpinFinished, whether the spin
        // came from a swipe or from the button.
        SwipeSpinner.OnSpinFinished = OnSpinFinished;
        SwipeSpinner.OnTouchSector = TouchSectorAt;

        SingletonBehaviour<Audio>.Instance.Event("music/mus_spinner");

        // Balanced by the removal in OnDisable, so repeated enables don't add the handler twice.
        GameProgress.OnSpinsUpdate += UpdateProgressBar;

        SetNextSectorBlinkTime();
    }

    private void SetNextSectorBlinkTime()
    {
		// Float Range, so the delay can fall anywhere between the two inspector values, inclusive.
		m_sectorBlinkActivatedNextTime = DateTime.UtcNow.AddSeconds(UnityEngine.Random.Range(SectorBlinkMinimumDelay, SectorBlinkMaximumDelay));
    }

    private void SetNextTraineeOutOfSpinsIdleAnimationTime()
    {
        // Integer Range excludes the maximum, so the next idle animation comes after 6 to 19 whole
        // seconds.
        m_traineeOutOfSpinsIdleActivatedNextTime = DateTime.UtcNow.AddSeconds(UnityEngine.Random.Range(6, 20));
    }

    void OnDisable()
    {
        GameProgress.OnSpinsUpdate -= UpdateProgressBar;
    }

    /// <summary>
    /// The swipe input and the button are always switched together, so neither can start a spin
    /// while the other is blocked.
    /// </summary>
    private void SpinnerActive(bool state)
    {
        if(true == state)
        {
            SwipeSpinner.SpinningEnabled(true);
            SpinButton.interactable = true;

        }
        else
        {
            SwipeSpinner.SpinningEnabled(false);
            SpinButton.interactable = false;
        }
    }

    /// <summary>
    /// Rebuilds every sector from scratch. With 8 rows angleAdjust is 45, so sector i sits at i*45
    /// degrees. Index i in m_spokeObjects lines up with row i only when each row's Sector matches
    /// exactly one Spokes entry, and SwapShieldForCustomers and SetSectorRewards rely on that.
    /// </summary>
    void CreateSpinnerSectors()
    {
        m_spokeObjects = new List<SpinnerSector>();

        float angleAdjust = 360f / Economy.Spinner.SpinnerConfig.Data.Count;

        m_hub = Hub.GetComponent<RectTransform>();
        m_hub.rotation = Quaternion.Euler(Vector3.forward);
        
        // Removes the old sectors first, so repeated rebuilds (doubler off, boost change,
        // BoxingGlove tutorial) don't stack a second wheel on the first.
        TransformCategory.DestroyChildren(m_hub.transform);

        for (int i = 0; i < Economy.Spinner.SpinnerConfig.Data.Count; i++)
        {
            SpinnerDataRow row = Economy.Spinner.SpinnerConfig.Data[i];

            foreach (var config in Spokes)
            {
                if (config.Name != row.Sector)
                {
                    continue;
                }

                CreateSpoke(i, angleAdjust, config, row);
            }
        }

        // Runs after all sectors exist, because it replaces rewards by index.
        SwapShieldForCustomers();

        // Doubles customer sectors again if a doubler is still active after the rebuild.
        if(GameProgress.Current.SpinnerDoublerActivated > 0)
        {
            EnableDoubler();
        }

        UpdateProgressBar();
    }

    /// <summary>
    /// Returns the "Customer" row with the lowest Value. On ties it keeps the first such row, and
    /// it returns null when no row is "Customer".
    /// </summary>
    private SpinnerDataRow SmallestCustomerRow()
    {
        SpinnerDataRow row = null;

        for (int i = 0; i < Economy.Spinner.SpinnerConfig.Data.Count; i++)
        {
            SpinnerDataRow current = Economy.Spinner.SpinnerConfig.Data[i];

            if (current.Sector != "Customer")
            {
                continue;
            }

            if (row == null || current.Value < row.Value)
            {
                row = current;
            }
        }

        return row;
    }

    /// <summary>
    /// The sector is parented with worldPositionStays false so it takes the hub's layout, then
    /// rotated to angleAdjust*i. It must be added to m_spokeObjects before SetSectorRewards, which
    /// looks it up by index.
    /// </summary>
    private void CreateSpoke(int i, float angleAdjust, SpokeConfiguration config, SpinnerDataRow row)
    {
        SpinnerSector s = GameObject.Instantiate(SectorTemplate);
        s.transform.SetParent(Hub.transform, false);
        s.GetComponent<RectTransform>().rotation = Quaternion.Euler(Vector3.forward * angleAdjust * i);

        s.SetHighLight(Economy.Spinner.IsSectorLit(i));
        s.Spinner = this;

        m_spokeObjects.Add(s);
        
        SetSectorRewards(i, row);

        SetSectorBackground(i);
    }

    /// <summary>
    /// Re-reads each sector's lit state from Economy.Spinner, by the same index the sectors were
    /// built with.
    /// </summary>
    public void RefreshLitSectors()
    {
        for (int i = 0; i < m_spokeObjects.Count; i++)
        {
            m_spokeObjects[i].SetHighLight(Economy.Spinner.IsSectorLit(i));
        }
    }

    void SetSectorBackground(int sector)
    {

    }

    /// <summary>
    /// Replaces the sector's child named "RewardHandler" with a new instance of the matching prefab
    /// and hands its ISpinnerSector to the sector. The new child gets the same name, so the next
    /// call finds and replaces it. data.Sector must match a Spokes entry.
    /// </summary>
    void SetSectorRewards(int sector, SpinnerDataRow data)
    {
        Transform child = m_spokeObjects[sector].transform.Find("RewardHandler");
        if (child != null)
        {
            GameObject.Destroy(child.gameObject);
        }

        SpokeConfiguration config = FindConfig(data);

        GameObject rewardHandler = GameObject.Instantiate(config.Prefab);
        rewardHandler.name = "RewardHandler";
        m_spokeObjects[sector].SetRewardHandler(rewardHandler.GetComponent<ISpinnerSector>());
        m_spokeObjects[sector].SetConfig(data, 0);

        rewardHandler.transform.SetParent(m_spokeObjects[sector].transform, false);
    }

    /// <summary>
    /// Linear search that returns the first entry whose Name equals the row's Sector, or null when
    /// none does.
    /// </summary>
    private SpokeConfiguration FindConfig(SpinnerDataRow data)
    {
        foreach (var item in Spokes)
        {
            if(item.Name == data.Sector)
            {
                return item;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Swipe entry point. It returns the angle through targetAngle rather than calling
    /// SwipeSpinner.StartSpinning, so the caller drives the rotation. It does not check the spin
    /// count itself and depends only on the result of Economy.Spinner.Spin. On failure targetAngle
    /// stays 0.
    /// </summary>
    public bool StartSpinFromSwipe (out float targetAngle)
	{
        SetNextSectorBlinkTime();

        targetAngle = 0;
        
        // Top bar refresh stays off until the reward is shown, so counters don't jump ahead of the
        // animation. It is re-enabled in JackpotComplete or OnSpinFinished, or below when the spin
        // fails.
        SingletonBehaviour<TopBar>.Instance.SetAllowRefresh(false);
        
        // Fills m_winSector and m_sectorLit, which the rest of the spin reads once the wheel
        // stops.
        bool success = Economy.Spinner.Spin(out m_winSector, out m_sectorLit);

        if(success)
        {
            targetAngle = CalculateTargetAngle();
            
            m_spinning = true;

            SetGearAnimation(true);
            SpinnerActive(false);
            SingletonBehaviour<TopBar>.Instance.DisableButtons();
            SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_spinwheel");
        }
        else
        {
            SingletonBehaviour<TopBar>.Instance.SetAllowRefresh(true);
        }
        return success;
    }

    /// <summary>
    /// Button entry point. With no spins and no boost it opens the buy popup instead of spinning.
    /// </summary>
    public void Spin()
    {
        if (GameProgress.Current.Spins > 0 || m_boostActive)
        {
            SetNextSectorBlinkTime();
            SetNextTraineeOutOfSpinsIdleAnimationTime();

            // Plays the button's "Clicked" animator trigger before the spin starts.
            SpinButton.gameObject.GetComponent<Animator>().SetTrigger("Clicked");

            SingletonBehaviour<TopBar>.Instance.SetAllowRefresh(false);


            if (Economy.Spinner.Spin(out m_winSector, out m_sectorLit))
            {
                m_spinning = true;

                SetGearAnimation(true);

                CalculateTargetAngle();
                SwipeSpinner.StartSpinning(CalculateTargetAngle());
                SpinnerActive(false);
                SingletonBehaviour<TopBar>.Instance.DisableButtons();
                SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_spinwheel");
            }
        }
        else
        {
            BuyMoreSpins();
        }


    }

	public void BuyMoreSpins ()
	{
        SingletonPersistentBehaviour<PopupFactory>.Instance.ShowBuyMoreSpinsPopup();
	}

    /// <summary>
    /// With 8 sectors angle is 45, and adjust falls within about ±17.3 degrees (45/2.6), which is
    /// less than half a sector. For winSector 3 the result lies between about -152.3 and -117.7.
    /// The sign is negated to undo the +i*angle placement from CreateSpoke.
    /// </summary>
    private float CalculateTargetAngle()
    {
        float angle = (360f / m_spokeObjects.Count);
		float adjust = UnityEngine.Random.Range(-angle, angle) / 2.6F;

        return ((m_winSector * angle) + adjust) * -1;
    }

    /// <summary>
    /// For a Steal sector the reward animation is held back until the jackpot popup closes. The
    /// TaskCompletion lock is released in that popup's OnClose.
    /// </summary>
    private void JackpotComplete()
    {
        SingletonBehaviour<TopBar>.Instance.SetAllowRefresh(true);

        bool steal = m_spokeObjects[m_winSector].Config.Sector == "Steal";

        if (!steal)
        {
            ShowRewardanimation();
        }

        RunJackpotLightEffect();
        SingletonPersistentBehaviour<UIEventHandler>.Instance.Lock(UIEventHandler.LockType.TaskCompletion);

        StartCoroutine(ShowJackpotScreenDelayed(steal));
    }

    /// <summary>
    /// The 3-second wait covers the light effects. With 8 sectors the blinks end at 0.9s and 2.8s,
    /// and the rotation lap ends near 1.54s.
    /// </summary>
    private IEnumerator ShowJackpotScreenDelayed(bool steal)
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_jackpot");

        yield return new WaitForSeconds(3f);

        // CollectJackpot returns the campaign id whose configuration gives the customer reward.
        int id = Economy.Spinner.CollectJackpot();

        var popup = Instantiate(JackpotCongratulationsPrefab);

        int reward = Economy.Spinner.MarketingCampaigns.GetConfiguration(id).CustomerReward;

        // The doubler also doubles the jackpot reward, for example 50 becomes 100.
        if (GameProgress.Current.SpinnerDoublerActivated > 0)
        {
            reward = reward * 2;
        }

        popup.SetReward(reward);
        popup.OnClose = () =>
            {
                SingletonPersistentBehaviour<UIEventHandler>.Instance.Release(UIEventHandler.LockType.TaskCompletion);

                // Passes false because non-steal wins already showed their reward animation in
                // JackpotComplete. A steal win shows it just below.
                GiveSectorRewardAndEnableSpins(false);

                foreach (SpinnerSector s in m_spokeObjects)
                {
                    s.SetHighLight(false);
                }

                if (steal)
				{
					ShowRewardanimation();
				}

                // The flag is set locally and also queued as a SetAttribute operation so both stay
                // in step. The FirstJackpot tutorial therefore starts only once.
                if (!GameProgress.Current.IsFlagSet(1024L))
                {
                    GameProgress.Current.SetFlag(1024L);
                    Economy.Engine.AddOperation(
                        SYRIVO.GameShared.Operation.OperationType.SetAttribute, 
                        Operation.Attribute_Flag, 1024L);

                    Economy.Engine.Tutorial.StartSequence("FirstJackpot");

                }
        };
    }



    /// <summary>
    /// For chance rewards the displayed amount is CashRewardValue when the type is "Cash" and
    /// RewardValue for any other type. The first chance win also starts the FirstChanceSector
    /// tutorial under flag 512, set the same way as the jackpot flag.
    /// </summary>
    private void ShowRewardanimation ()
	{
		if (Economy.Spinner.ChanceRewardType != null)
		{
			if (Economy.Spinner.ChanceRewardType == "Cash")
			{
				m_spokeObjects [m_winSector].SetRewardAmount (Economy.Spinner.CashRewardValue);


			}
			else
			{
				m_spokeObjects [m_winSector].SetRewardAmount (Economy.Spinner.RewardValue);
			}
            
			if (GameProgress.Current.IsFlagSet(512L) == false)
			{

                GameProgress.Current.SetFlag(512L);

                Economy.Engine.AddOperation(
                    SYRIVO.GameShared.Operation.OperationType.SetAttribute, 
                    Operation.Attribute_Flag, 512L);

				Economy.Engine.Tutorial.StartSequence ("FirstChanceSector");

			}
		}

        Transform chosenWinSector = m_spokeObjects[m_winSector].transform;

        m_spokeObjects[m_winSector].TriggerReward(Economy.Spinner.ChanceRewardType);
		// DOTween punch of the winning sector: 0.5 seconds, vibrato 10, elasticity 1.
		chosenWinSector.DOPunchScale (new Vector3 (0.21F, 0.2F, 0), 0.5F, 10, 1);

    }

	/// <summary>
	/// Hands out the reward, then moves reactivation into a tween callback that picks one of three
	/// ends: the boost ended, a boost is active, or neither. If neither applies and a steal
	/// animation is playing, no branch reactivates anything and HideTraineeAfterStealAnimation
	/// takes over.
	/// </summary>
	private void GiveSectorRewardAndEnableSpins(bool showRewardAnimation)
	{
		if (true == showRewardAnimation)
		{
			ShowRewardanimation();
		}

        DG.Tweening.Sequence s = DOTween.Sequence();

        float insertionPoint = 0;

        if (GameProgress.Current.SpinnerBoostActive)
        {
            insertionPoint = 0;
        }

        m_animationInProgress = true;

        // defer activation on enabling/disabling boosts
        s.InsertCallback(insertionPoint, () =>
        {
            // Boost just ended: once its congratulations close, sectors fold away in reverse, are
            // rebuilt as normal, then fold back in before spinning is allowed again.
            if (m_boostActive && !GameProgress.Current.SpinnerBoostActive)
            {
                ShowBoostSectorJackpotCongratulations(() => AnimateSectorsAway(m_winSector, true, () =>
                {
                    m_boostActive = false;

                    CreateSpinnerSectors();

                    AnimateSectorsIn(true, () =>
                    {
                        Hub.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.2f, 2, 1);

                        ActivateSpinnerAfterSpin();
                    });
                }));
            }
            else if (GameProgress.Current.SpinnerBoostActive)
            {
                // While a boost is active, every spin folds the sectors away from the winner,
                // rebuilds them and folds them back in before spinning is allowed again.
                m_boostActive = true;

                AnimateSectorsAway(m_winSector, false, () =>
                {
                    CreateSpinnerSectors();

                    AnimateSectorsIn(false, () =>
                    {
                        Hub.transform.DOPunchScale(new Vector3(0.15f, 0.1f, 0), 0.5f, 3, 1);

                        ActivateSpinnerAfterSpin();
                    });
                });
            }
            else if (!m_showingStealAnimation)
            {
                // Shields may have reached the maximum through this reward, so those sectors are
                // checked again before the wheel is reopened.
                SwapShieldForCustomers();

                ActivateSpinnerAfterSpin();
            }
        });

        // For a Steal sector, RewardingFinished runs later from the StealPopup's OnClose.
        if (m_spokeObjects[m_winSector].Config.Sector != "Steal")
        {
            RewardingFinished();
        }
        else
        {
            //show the boxing gloves effect after steal UI closes
        }
		

	}

	/// <summary>
	/// Ends every spin path. The first time the player has no spins left and flag 32 is unset, the
	/// flag is set quietly if notifications are already on. Otherwise a Yes/No popup asks, and
	/// either answer sets the flag. Yes also turns notifications on and registers iOS
	/// notifications.
	/// </summary>
	private void ActivateSpinnerAfterSpin()
	{
		SpinnerActive (true);


		if (GameProgress.Current.Spins <= 0 && GameProgress.Current.IsFlagSet(32L) == false)
		{

			if (SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications)
			{
				GameProgress.Current.SetFlag(32L);

				Economy.Engine.AddOperation(
                    SYRIVO.GameShared.Operation.OperationType.SetAttribute, 
                    Operation.Attribute_Flag, 
                    32L);



			}
			else
            {
                YesNoPopup notificationsPopup = Instantiate(NotificationQuestionPopup);
                notificationsPopup.Setup(string.Empty, Localization.Get("Yes"), Localization.Get("No"), result =>
                    {
                        GameProgress.Current.SetFlag(32L);
                        Economy.Engine.AddOperation(SYRIVO.GameShared.Operation.OperationType.SetAttribute, Operation.Attribute_Flag, 32L);

                        switch (result)
                        {
                            case YesNoPopup.Result.Yes:
                                SingletonPersistentBehaviour<GameProgress>.Instance.Settings.Notifications = true;

                                SingletonBehaviour<LocalNotifications>.Instance.RegisterIOSNotifications();
                                break;
                            case YesNoPopup.Result.No:
                                break;
                        }
                    });

			}
		}
        
        // m_spinning is still true here, so UpdateProgressBar only refreshes the bar and text.
        // SpinnerActive(true) has already run above.
        GameProgress.OnSpinsUpdate.Invoke();
        m_spinning = false;

        SetGearAnimation(false);

        m_animationInProgress = false;

        SingletonBehaviour<TopBar>.Instance.EnableButtons();
    }

    /// <summary>
    /// Each sector gets a step equal to its position after startIndex, wrapping around. With 8
    /// sectors and start 2, sector 2 gets step 0, sector 3 gets 1, and sector 1 gets 7. Only the
    /// sector with the last step gets OnComplete. When reverse is true, startIndex maps to 8-1-2=5
    /// in the reversed list, which is still original sector 2, so the wave starts at the winner and
    /// runs the other way.
    /// </summary>
    private void AnimateSectorsAway(int startIndex, bool reverse, Action OnComplete)
    {
        if (reverse)
        {
            startIndex = m_spokeObjects.Count - 1 - startIndex;
        }

        int i = 0;
        List<SpinnerSector> sectors = new List<SpinnerSector>();

        foreach (SpinnerSector sector in m_spokeObjects)
        {
            sectors.Add(sector);
        }

        if(reverse)
        {
            sectors.Reverse();
        }

        foreach (SpinnerSector sector in sectors)
        {
            int delay = i - startIndex;

            if (delay < 0)
            {
                delay += sectors.Count;
            }

            sector.GetComponent<SectorAnimator>().Animate(delay, true, reverse);

            i++;

            if (delay == sectors.Count - 1)
            {
                sector.GetComponent<SectorAnimator>().OnComplete = OnComplete;
            }
        }
    }

    /// <summary>
    /// Hides every sector first, then brings them back with steps in list order. The last sector in
    /// the list carries OnComplete, so at least one sector must exist.
    /// </summary>
    private void AnimateSectorsIn(bool reverse, Action OnComplete)
    {
        int i = 0;
        List<SpinnerSector> sectors = new List<SpinnerSector>();

        foreach (SpinnerSector sector in m_spokeObjects)
        {
            sectors.Add(sector);
        }

        if (reverse)
        {
            sectors.Reverse();
        }

        foreach (SpinnerSector sector in sectors)
        {
            sector.GetComponent<SectorAnimator>().SetHidden(true, reverse);
            sector.GetComponent<SectorAnimator>().Animate(i, false, reverse);

            i++;
        }

        sectors[sectors.Count - 1].GetComponent<SectorAnimator>().OnComplete = OnComplete;
    }

	/// <summary>
	/// Called by SwipeToSpin when the wheel stops. The jackpot path stops the gears here. The plain
	/// path stops them later in ActivateSpinnerAfterSpin.
	/// </summary>
	private void OnSpinFinished()
	{
        Logging.Log("Hit Sector " + m_winSector);

		if (m_sectorLit)
		{
            m_spokeObjects[m_winSector].SetHighLight(true);
		}

        if(Economy.Spinner.IsJackpotReadyToCollect())
        {
            SetGearAnimation(false);
            JackpotComplete();
        }
        else
        {
			//give reward to player
            SingletonBehaviour<TopBar>.Instance.SetAllowRefresh(true);
			GiveSectorRewardAndEnableSpins(true);
        }



        
	}

    

    /// <summary>
    /// The doubler is removed only when no spin is running, because DisableDoubler rebuilds the
    /// sectors that m_winSector points into.
    /// </summary>
    private void Update()
    {
        if (true == m_doublerActive
            && 0 == GameProgress.Current.SpinnerDoublerActivated && !m_spinning)
        {
            DisableDoubler();
        }

        if(DateTime.UtcNow >= m_sectorBlinkActivatedNextTime)
        {
            // find a sector that is lit and blink it
            List<SpinnerSector> lit = new List<SpinnerSector>();

            for (int i = 0; i < m_spokeObjects.Count; ++i)
            {
                if (false == m_spokeObjects[i].IsHighlighted())
                {
                    continue;
                }

                lit.Add(m_spokeObjects[i]);
            }

            if (lit.Count > 0)
            {
                // Integer Range excludes lit.Count, so the index is always valid.
                lit[UnityEngine.Random.Range(0, lit.Count)].Blink(0.75f, 0.02f, 0.06f, 0.04f, 0.1f);
            }

			SetNextSectorBlinkTime ();
        }

        // The trainee idles only while the player is out of spins and no boost is running.
        if(GameProgress.Current.Spins == 0 && false == m_boostActive && DateTime.UtcNow >= m_traineeOutOfSpinsIdleActivatedNextTime)
        {
            ActivateTraineeAnimation("idle 1");
            SetNextTraineeOutOfSpinsIdleAnimationTime();
        }

        m_spinButtonTextSwitchTimer += Time.deltaTime;

        // At the maximum, only the spins-left text shows and the timer stays at zero.
        if(GameProgress.Current.Spins >= SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.SpinMax)
        {
            // no need to measure time
            SpinsInText.gameObject.SetActive(false);
            SpinsLeftText.gameObject.SetActive(true);

            m_spinButtonTextSwitchTimer = 0;
        }
        else
        {
            // need to measure time
            float animationDelay = (true == SpinsLeftText.gameObject.activeSelf) ? SpinButtonTextSpinsLeftTime : SpinButtonTextSpinsInTime;

            if(m_spinButtonTextSwitchTimer >= animationDelay)
            {
                // Subtracting the delay keeps the leftover time. With a delay of 3 and a timer of
                // 3.1, the texts swap and the timer carries 0.1.
                m_spinButtonTextSwitchTimer -= animationDelay;

                if (true == SpinsLeftText.gameObject.activeSelf)
                {
                    SpinsLeftText.gameObject.SetActive(false);
                    SpinsInText.gameObject.SetActive(true);
                }
                else
                {
                    SpinsLeftText.gameObject.SetActive(true);
                    SpinsInText.gameObject.SetActive(false);
                }
            }
        }

        if (m_boostActive)
        {
            SpinsInText.text = Localization.Get("Free Boost Spin");
        }
        else
        {
            SpinsInText.text = "+" + SingletonPersistentBehaviour<GameData>.Instance.Data.GameConfiguration.SpinRewardAmount + " spins in " + TimeUtility.SecondsToHoursMinutesSeconds(SecondsUntilMoreSpins());
        }
    }

    /// <summary>
    /// The three coroutines run at once: an all-sector blink, a rotating blink starting at 0.9s,
    /// and a second blink at 1.9s.
    /// </summary>
    private void RunJackpotLightEffect()
    {
        StartCoroutine(JackpotLightBlinkEffect(0f));
        StartCoroutine(JackpotLightRotateEffect(0.9f, true));
        StartCoroutine(JackpotLightBlinkEffect(1.9f));
    }

    /// <summary>
    /// Flashes every sector three times, 0.3 seconds apart.
    /// </summary>
    private IEnumerator JackpotLightBlinkEffect(float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < 3; i++)
        {
            for (int x = 0; x < m_spokeObjects.Count; x++)
            {
                m_spokeObjects[x].Blink(0f, 0.15f, 0.15f, 0f, 0f);
            }

            yield return new WaitForSeconds(0.3f);
        }
    }

    /// <summary>
    /// Two laps that light one sector every 0.04 seconds. Reverse goes from the last index down to
    /// 0.
    /// </summary>
    private IEnumerator JackpotLightRotateEffect(float delay, bool reverse)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i < 2; i++)
        {
            if(reverse)
            {
                for (int x = m_spokeObjects.Count - 1; x >= 0; x--)
                {
                    m_spokeObjects[x].Blink(0f, 0.04f, 0.04f, 0f, 0f);
                    yield return new WaitForSeconds(0.04f);
                }
            }
            else
            {
                for (int x = 0; x < m_spokeObjects.Count; x++)
                {
                    m_spokeObjects[x].Blink(0f, 0.04f, 0.04f, 0f, 0f);
                    yield return new WaitForSeconds(0.04f);
                }
            }
        }
    }

    /// <summary>
    /// A new animation starts only when track 0 is empty or looping "blinking", so a one-shot
    /// already playing is not cut off. The Complete handler returns the trainee to looping
    /// "blinking" and then unsubscribes itself.
    /// </summary>
    public void ActivateTraineeAnimation(string animationName)
    {
        Spine.AnimationState animationState = CustomerGainAnimation.AnimationState;
        if (animationState.GetCurrent(0) == null || animationState.GetCurrent(0).Animation.Name == "blinking")
        {
            animationState.SetAnimation(0, animationName, false);
            animationState.Complete += DeactivateCustomerGainAnimation;
        }
    }

    private void DeactivateCustomerGainAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        state.SetAnimation(0, "blinking", true);
        state.Complete -= DeactivateCustomerGainAnimation;
    }
    
    /// <summary>
    /// Each Customer sector gets a new row with double its Value, for example 5 becomes 10, instead
    /// of an edit to sector.Config. The rows are applied with staggered delays of 0.01, 0.21, 0.41
    /// and so on.
    /// </summary>
    public void EnableDoubler()
    {
        int i = 0;
        this.m_doublerActive = true;

        float delay = 0.01f;

        foreach (SpinnerSector sector in this.m_spokeObjects)
        {
            if (sector.Config.Sector == "Customer")
            {
                SpinnerDataRow row = new SpinnerDataRow(sector.Config.Sector, sector.Config.Probability, sector.Config.Value);
                row.Value = row.Value * 2;
                sector.SetConfig(row, delay);
                delay += 0.2f;
            }

            SetSectorBackground(i);


            i++;
        }
    }

    /// <summary>
    /// Each Shield sector keeps its probability but gets a Customer reward handler worth
    /// MaxShieldsReplacementCustomers. Counter i must follow the row order of m_spokeObjects.
    /// </summary>
    public void SwapShieldForCustomers()
    {
        int i = 0;

        // While shields are below max and the shield-found flag is set, the shield sectors stay.
        // Otherwise they become customer rewards.
        if(GameProgress.Current.Shields < GameData.Config.MaxShields && GameProgress.Current.IsFlagSet(PlayerFlags.StealTargetShieldFound))
        {
            return;
        }

        foreach (SpinnerSector sector in this.m_spokeObjects)
        {
            if (sector.Config.Sector == "Shield")
            {
                SpinnerDataRow row = new SpinnerDataRow("Customer", sector.Config.Probability, Economy.Engine.Configuration.GameConfiguration.MaxShieldsReplacementCustomers);
                SetSectorRewards(i, row);
            }

            i++;
        }
    }

    /// <summary>
    /// Pauses or resumes the pointer and both gear animators together.
    /// </summary>
    private void SetGearAnimation(bool activate)
    {
        if (activate)
        {
            PointerAnimation.SetTrigger("Unpause");
            CenterGearAnimation.SetTrigger("Unpause");
            SmallGearAnimation.SetTrigger("Unpause");
        }
        else
        {
            PointerAnimation.SetTrigger("Pause");
            CenterGearAnimation.SetTrigger("Pause");
            SmallGearAnimation.SetTrigger("Pause");
        }
    }
    
    /// <summary>
    /// Rebuilding from the config rows restores the original values. CreateSpinnerSectors doubles
    /// them again if SpinnerDoublerActivated is still above zero.
    /// </summary>
    public void DisableDoubler()
    {
        this.m_doublerActive = false;
        CreateSpinnerSectors();
    }

    public void HideTrainee(bool hidePermanent, bool transition)
    {
        CustomerGainAnimation.GetComponent<TraineeAnimator>().Hide(hidePermanent, transition);
    }

    /// <summary>
    /// Both animations go through ActivateTraineeAnimation, so neither replaces a one-shot
    /// animation that is still playing.
    /// </summary>
    public void ShowTrainee(bool force, bool showAnimation = false)
    {
        CustomerGainAnimation.GetComponent<TraineeAnimator>().Show(force);

        if (showAnimation)
        {
            ActivateTraineeAnimation("hu huuuu");
        }
        else
        {
            ActivateTraineeAnimation("blinking");
        }
    }

    /// <summary>
    /// Unlike ActivateTraineeAnimation, this call forces "Steal" onto track 0 whatever is playing.
    /// It also marks the steal as showing so the deferred reward callback leaves reactivation to
    /// the completion handler.
    /// </summary>
    public void ShowTraineePreparingToStealAnimation()
    {
        Spine.AnimationState animationState = CustomerGainAnimation.AnimationState;
        animationState.SetAnimation(0, "Steal", false);
        animationState.Complete += HideTraineeAfterStealAnimation;
        m_showingStealAnimation = true;

        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_steal_activate");
    }

    /// <summary>
    /// Runs once when the steal animation completes, because it unsubscribes itself. It reopens the
    /// spinner, then shows the StealPopup, whose OnClose brings the trainee back and finishes the
    /// reward.
    /// </summary>
    private void HideTraineeAfterStealAnimation(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        HideTrainee(false, false);
        m_showingStealAnimation = false;
        ActivateSpinnerAfterSpin();

        GameObject popupGameObject = SingletonPersistentBehaviour<PopupFactory>.Instance.ShowStealPopup();
        popupGameObject.GetComponent<StealPopup>().TestMode = false;

        popupGameObject.GetComponent<StealPopup>().OnClose = (bool showAnimation) =>
            {
                ShowTrainee(false, showAnimation);
                RewardingFinished();
            };

        state.Complete -= HideTraineeAfterStealAnimation;
    }

    /// <summary>
    /// The BoxingGlove tutorial starts the first time the shield-found flag is seen set after
    /// OnEnable. The sectors are rebuilt so SwapShieldForCustomers can keep the shield sectors.
    /// </summary>
    public void RewardingFinished()
    {
        OnRewardingFinished();

        if(!m_boxingGloveWasAvailable && GameProgress.Current.IsFlagSet(PlayerFlags.StealTargetShieldFound))
        {
            m_boxingGloveWasAvailable = true;

            Economy.Engine.Tutorial.StartSequence("BoxingGlove");
            CreateSpinnerSectors();
        }
    }

    public void ShowBoostSectorJackpotCongratulations(Action callback)
    {
        // Only customers that the boost's spin gave are congratulated.
        if (m_spokeObjects[m_winSector].Config.Sector != "Customer")
        {
            // Calling the callback at once keeps the boost-end sequence going when there is
            // nothing to congratulate.
            callback();
            return;
        }

        MarketingCampaignCongratulations popup = Instantiate(BoostSectorJackpotCongratulations);
        popup.OnClose = callback;
        popup.SetReward((int)Economy.Spinner.RewardValue);
    }

    public void TouchSectorAt(float angle)
    {
      
    }
}
