namespace SYRIVO.GameShared
{
    /// <summary>
    /// Gives the text of a configuration file by its name, e.g. "markets.csv".
    /// </summary>
    public interface IConfigurationFileHandler
    {
        string Load(string fileName);
    }
}
