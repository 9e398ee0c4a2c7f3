namespace SYRIVO.GameShared
{
    /// <summary>
    /// Rarity of a perk. Its value weights the perk draw and indexes the card backgrounds; no value
    /// has a name, so rarities are read from the configuration as numbers.
    /// </summary>
    public enum PerkRarity
    {
    }
}
