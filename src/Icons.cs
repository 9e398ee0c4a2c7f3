using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared UI icons.
/// </summary>
public class Icons : SingletonPersistentBehaviour<Icons>
{
    public Sprite Cash;
    public Sprite Customer;
    public Sprite CashBW;
    public Sprite CustomerBW;
    public Sprite Shield;
    public Sprite Steal;
    public Sprite LockOpen;
    public Sprite LockClosed;
    public List<IconMapping> PerkIcons = new List<IconMapping>();

    /// <summary>
    /// The icon named in a perk's configuration, or null.
    /// </summary>
    public Sprite PerkIcon(string name)
    {
        foreach (var icon in PerkIcons)
        {
            if (icon.Name == name)
            {
                return icon.Icon;
            }
        }
        return null;
    }
}
