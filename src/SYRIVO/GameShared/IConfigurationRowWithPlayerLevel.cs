namespace SYRIVO.GameShared
{
    /// <summary>
    /// A configuration row that GameRandom.PickRandomRow picks by player level and weight.
    /// </summary>
    public interface IConfigurationRowWithPlayerLevel
    {
        int GetLevel();
        int GetWeight();
    }
}
