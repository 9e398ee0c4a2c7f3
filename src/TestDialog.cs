/*
 * Test buttons that open real popups with made-up data. JackPot shows the jackpot congratulations
 * with a reward of 80000 and null as the second argument. StealPopup opens the steal popup and
 * hands it three fixed targets through SetTestTargets instead of server data.
 */
using System.Collections.Generic;
using SYRIVO.GameShared;
using UnityEngine;

public class TestDialog : MonoBehaviour
{
	void Start()
	{
	}

	void Update()
	{
	}

	public void JackPot()
	{
		JackpotCongratulations congratulations = SingletonPersistentBehaviour<PopupFactory>.Instance.ShowSpinnerJackpotCongratulations();
		congratulations.SetReward(80000, null);
	}

	public void StealPopup()
	{
        // The three targets cover the row kinds: a king with 31000 customers, an ordinary named
        // player with 11000, and a nameless placeholder with 1300; all share Uid "0" and none is a
        // revenge target.
        StealTarget top = new StealTarget
        {
            Customers = 31000,
            King = true,
            Name = "KingPlayer",
            Placeholder = false,
            Uid = "0",
            Revenge = false
		};
        StealTarget middle = new StealTarget
		{
			Customers = 11000,
			King = false,
			Name = "RealPlayer",
			Placeholder = false,
			Uid = "0",
			Revenge = false
		};
		StealTarget bottom = new StealTarget
		{
			Customers = 1300,
			King = false,
			Name = string.Empty,
			Placeholder = true,
			Uid = "0",
			Revenge = false
		};
		var testTargets = new List<StealTarget>();
		testTargets.Add(top);
		testTargets.Add(middle);
		testTargets.Add(bottom);
		StealPopup popup = SingletonPersistentBehaviour<PopupFactory>.Instance.ShowStealPopup().GetComponent<StealPopup>();
		popup.SetTestTargets(testTargets);
	}
}
