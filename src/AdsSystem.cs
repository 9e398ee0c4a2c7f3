/*
 * Coroutine that creates one shared Rcs.Ads object from the game client's HatchSession on first
 * use, then starts its session on every call.
 */
using System.Collections.Generic;
using UnityEngine;


public class AdsSystem : SingletonBehaviour<AdsSystem>
{
    /// <summary>
    /// Static, so every AdsSystem instance shares one Rcs.Ads object.
    /// </summary>
    private static Rcs.Ads m_ads = null;
    public System.Collections.IEnumerator Initialize()
    {
        bool finished = false;

        if (m_ads == null)
        {
            m_ads = new Rcs.Ads(GameClient.Instance.HatchSession);
        }

        m_ads.StartSession();

        finished = true;

        while (!finished)
        {
            yield return new WaitForEndOfFrame();
        }
    }
}
