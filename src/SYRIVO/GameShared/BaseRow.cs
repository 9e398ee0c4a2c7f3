namespace SYRIVO.GameShared
{
    /// <summary>
    /// Base class that all the csv lines have in common
    /// </summary>
    public class BaseRow
    {
    }
}
