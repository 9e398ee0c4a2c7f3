/*
 * Rebuilds a row of tokens for a business's synergy progress on each business update. Tokens below
 * nextLevel use the Unlocked template, and the rest up to maxLevel use the Locked one. Existing
 * children are destroyed first.
 */
using SYRIVO.GameShared;
using UnityEngine;

public class SynergyLevelTokens : BusinessUIComponent
{
    public GameObject Unlocked;
    public GameObject Locked;
    public Vector3 Padding;

    protected override void OnBusinessUpdate()
    {
        int currentLevel;
        int unlockedLevel;
        int nextLevel;
        int maxLevel;
        Economy.Synergies.CalculateSynergyProgress(Business.Key, out currentLevel, out unlockedLevel, out nextLevel, out maxLevel);

        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }

        // Easier to calculate positions if come up one from bottom
        Vector3 position = Vector3.zero;

        // The row starts half of maxLevel paddings below zero; for example, padding (0, 20, 0) and
        // maxLevel 4 start at y = -40 and place tokens at -40, -20, 0 and 20.
        position -= Padding * maxLevel / 2.0f;

        int i = 0;
        for(; i < nextLevel; ++i)
        {
            GameObject token = GameObject.Instantiate(Unlocked);
            token.transform.SetParent(transform, false);
            token.transform.localPosition = position;
            position += Padding;
            token.transform.SetAsFirstSibling();
        }

        for(; i < maxLevel; ++i)
        {
            GameObject token = GameObject.Instantiate(Locked);
            token.transform.SetParent(transform, false);
            token.transform.localPosition = position;
            position += Padding;
            token.transform.SetAsFirstSibling();
        }
    }
}
