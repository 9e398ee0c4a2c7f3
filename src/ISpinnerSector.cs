using UnityEngine;
using SYRIVO.GameShared;

/// <summary>
/// The reward handler of one wheel sector: the art it shows and what happens when it wins.
/// SpinnerSector finds it on the handler object created from the sector's Spokes prefab.
/// </summary>
public interface ISpinnerSector
{
    Sprite GetBackground();

    Sprite GetHighlightedBackground();

    Sprite GetIcon();

    void SetValue(BigInt value);

    void Reward(string type);
}
