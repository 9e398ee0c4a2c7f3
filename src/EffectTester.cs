/*
 * Spawns an icon popup at screen point (300, 500), with the configured icon type and count, every
 * four seconds after an initial four-second wait.
 */
using UnityEngine;
using SYRIVO.GameShared;
using System.Collections;

public class EffectTester : MonoBehaviour
{
    public TopBar.IconType IconType = TopBar.IconType.HardCurrency;
    public int Count = 10;

    void Start()
    {
        StartCoroutine(Popups());
    }

    IEnumerator Popups()
    {
        while (true)
        {
            yield return new WaitForSeconds(4);
            SingletonBehaviour<EffectContainer>.Instance.CreateIconPopup(new Vector2(300, 500), this.IconType, Count);
        }
    }
    
}
