namespace SYRIVO.GameShared
{
    /// <summary>
    /// How a market connects to an owned one.
    /// </summary>
    public enum ConnectionType
    {
        None,
        Land,
        Sea,
    }
}
