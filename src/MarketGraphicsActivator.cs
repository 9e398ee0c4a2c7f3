/*
 * Shows or hides one building group's child objects depending on whether the player owns the area
 * and whether the group's tier matches the market's lowest business level. Refresh runs on market
 * purchases and on business purchases or upgrades, which reach it through the base class, and it
 * calls either Hide or Show. Hide deactivates the children and removes them from the map particles
 * manager. Show reactivates them, and the first reveal after initialization spawns upgrade effects
 * and plays a sound. Awake forces an initial Hide by clearing m_hidden first.
 */
using System.Collections.Generic;
using SYRIVO.GameShared;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketGraphicsActivator : MarketUIComponent
{
	public int ActivationLevels;

	public int HideLevels;

	private bool m_initialized;

	private bool m_shownOnce;

	private bool m_hidden;

	private int m_tier;

	/// <summary>
	/// Maps the object name to a tier. Buildings_A gets -1, which IsCurrentTier treats as current
	/// in every case. Buildings_B through Buildings_I get 1 to 8, and any other name gets 0.
	/// </summary>
	private int GetTier()
	{
		if (base.gameObject.name.Equals("Buildings_A"))
		{
			return -1;
		}
		if (base.gameObject.name.Equals("Buildings_B"))
		{
			return 1;
		}
		if (base.gameObject.name.Equals("Buildings_C"))
		{
			return 2;
		}
		if (base.gameObject.name.Equals("Buildings_D"))
		{
			return 3;
		}
		if (base.gameObject.name.Equals("Buildings_E"))
		{
			return 4;
		}
		if (base.gameObject.name.Equals("Buildings_F"))
		{
			return 5;
		}
		if (base.gameObject.name.Equals("Buildings_G"))
		{
			return 6;
		}
		if (base.gameObject.name.Equals("Buildings_H"))
		{
			return 7;
		}
		if (base.gameObject.name.Equals("Buildings_I"))
		{
			return 8;
		}
		return 0;
	}

	private void Hide()
	{
		// The guard stops repeated hides from calling Remove again for children that are already
		// out. m_hidden is set whether or not the guard passes.
		if (!m_hidden)
		{
			foreach (Transform item in base.transform)
			{
				item.gameObject.SetActive(false);
				SingletonBehaviour<MapParticlesManager>.Instance.Remove(item.gameObject);
			}
		}
		m_hidden = true;
	}

	/// <summary>
	/// The first show (before the first Refresh) activates every child without effects, and so does
	/// every show after a group was shown once. Otherwise a show only activates children while some
	/// business exists, plays one upgrade effect per child, and plays the building sound once per call.
	/// </summary>
	private void Show()
	{
		bool soundPlayed = false;
		if (m_hidden)
		{
			foreach (Transform item in base.transform)
			{
				if (!m_initialized)
				{
					item.gameObject.SetActive(true);
					SingletonBehaviour<MapParticlesManager>.Instance.Add(item.gameObject);
				}
				else
				{
					// After the first show, a later re-show restores the children without effects.
					if (m_shownOnce)
					{
						item.gameObject.SetActive(true);
						SingletonBehaviour<MapParticlesManager>.Instance.Add(item.gameObject);
						continue;
					}
					// A group revealed for the first time after initialization only activates its
					// children while the market has a business. Either way the group counts as
					// shown afterwards.
					if (Economy.Model.BusinessCount(Market) > 0)
					{
						item.gameObject.SetActive(true);
						GameObject effect = Object.Instantiate(SingletonPersistentBehaviour<CommonPrefabs>.Instance.ProgressUpgradeEffect);
						effect.transform.SetParent(item, false);
						if (!soundPlayed)
						{
							SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_building");
							soundPlayed = true;
						}
					}
				}
			}
		}
		m_shownOnce = true;
		m_hidden = false;
	}

	public bool IsVisible()
	{
		return !m_hidden;
	}

	private void Awake()
	{
		// Cleared first so that Hide's guard passes and the children are actually deactivated at
		// load.
		m_hidden = false;
		Hide();
	}

	protected override void OnStart()
	{
	}

	protected override void SetMarketColor()
	{
		Refresh();
	}

	protected override void OnBusinessUpdate()
	{
		Refresh();
	}

	private void Refresh()
	{
		// Without area data or ownership the group stays hidden. m_initialized is still set, so a
		// later first reveal takes the effect path.
		if (Manager.Data == null || !Economy.Model.OwnsArea(Manager.Data.Code))
		{
			Hide();
			m_initialized = true;
		}
		else
		{
			m_tier = GetTier();
			if (IsCurrentTier())
			{
				Show();
			}
			else
			{
				Hide();
			}
			m_initialized = true;
		}
	}

	private bool IsCurrentTier()
	{
		// With no businesses, only the tier -1 group (Buildings_A) counts as current.
		if (Economy.Model.BusinessCount(Market) == 0)
		{
			return m_tier < 0;
		}
		int lowestBusinessLevel = Economy.Model.GetLowestBusinessLevel(Market);
		int majorLevel = Economy.Model.BusinessLevels.GetMajorLevel(lowestBusinessLevel);
		// Major levels above 8 fall to the tier 8 group. For example, major level 10 shows
		// Buildings_I, while the tier -1 group stays shown alongside whichever tier matches.
		return m_tier < 0 || m_tier == majorLevel || (majorLevel > 8 && m_tier == 8);
	}
}
