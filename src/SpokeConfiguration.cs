/*
 * Serializable pair of a prefab and its name.
 */
using System;
using UnityEngine;

[Serializable]
public class SpokeConfiguration
{
    public GameObject Prefab;
    public string Name;
}
