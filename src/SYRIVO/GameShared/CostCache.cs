/*
 * Holds a long cost paired with an int version number, both set by the constructor.
 */
namespace SYRIVO.GameShared
{
    public class CostCache
    {
        public long Cost;
        public int Version;

        public CostCache(long cost, int version)
        {
            Cost = cost;
            Version = version;
        }
    }
}
