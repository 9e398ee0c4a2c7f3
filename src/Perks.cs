using UnityEngine;

/// <summary>
/// The perks screen; its PerkButtons refer to it.
/// </summary>
public class Perks : MonoBehaviour
{
}
