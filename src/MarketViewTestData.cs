/*
 * Replaces the player data with fixed test values by registering SetupPlayerData as a GameProgress
 * hook when enabled. The setup gives large cash and customer counts. It then adds either one
 * market with four level-9 businesses or, with MuchProgress, a large multi-market save.
 */
using System.Collections.Generic;
using SYRIVO.GameShared;
using UnityEngine;

public class MarketViewTestData : MonoBehaviour
{
    public bool MuchProgress;

    void OnEnable()
    {
        SingletonPersistentBehaviour<GameProgress>.Instance.SetPlayerDataHook(SetupPlayerData);
    }

    void MuchoProgress(PlayerData p)
    {
        long now = TimeUtility.EpochSeconds();
        int level = 159;

        // Creates markets 1 through 19, each with i - 1 as its second value, and five businesses
        // keyed 0 to 4 per market, all at level 159 and timestamped now: 19 markets and 95
        // businesses.
        for (int i = 1; i < 20; ++i)
        {
            p.Markets.Add(new AreaData(i, i - 1));
            p.Businesses.Add(new BusinessData(i, string.Empty, level, now, Key.Create(i, 0)));
            p.Businesses.Add(new BusinessData(i, string.Empty, level, now, Key.Create(i, 1)));
            p.Businesses.Add(new BusinessData(i, string.Empty, level, now, Key.Create(i, 2)));
            p.Businesses.Add(new BusinessData(i, string.Empty, level, now, Key.Create(i, 3)));
            p.Businesses.Add(new BusinessData(i, string.Empty, level, now, Key.Create(i, 4)));
        }
    }

    void SetupPlayerData(PlayerData p)
    {
        p.Cash = new BigInt(10000000000L);
        p.Customers = 500000;
        p.MarketPurchaseTokens = 1;
        p.Markets = new List<AreaData>();
        p.Businesses = new List<BusinessData>();
        p.Level = 1;
        p.LastLevelClaimed = 10;

        long now = TimeUtility.EpochSeconds();
        p.MarketPurchaseTokens = 15;

        if (MuchProgress)
        {
            MuchoProgress(p);
        }
        else
        {
            p.Markets.Add(new AreaData(1, 0));
            // These businesses take plain numbers 100 to 103 as keys instead of Key.Create.
            p.Businesses.Add(new BusinessData(1, string.Empty, 9, now, 100));
            p.Businesses.Add(new BusinessData(1, string.Empty, 9, now, 101));
            p.Businesses.Add(new BusinessData(1, string.Empty, 9, now, 102));
            p.Businesses.Add(new BusinessData(1, string.Empty, 9, now, 103));
        }
    }
}
