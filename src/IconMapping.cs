using System;
using UnityEngine;

/// <summary>
/// A named sprite, set in the Inspector.
/// </summary>
[Serializable]
public class IconMapping
{
    public string Name;
    public Sprite Icon;
}
