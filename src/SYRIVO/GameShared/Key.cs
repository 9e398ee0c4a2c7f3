namespace SYRIVO.GameShared
{
    /// <summary>
    /// Business keys: market code * 100 + the business's index in its market, so key 102 is the
    /// third business of market 1. Market 0 holds no businesses; its keys stand for the player.
    /// </summary>
    public static class Key
    {
        public static int Create(int market, int business)
        {
            return market * 100 + business;
        }

        public static int Market(int key)
        {
            return key / 100;
        }

        public static int Business(int key)
        {
            return key % 100;
        }

        public static int Player(int index)
        {
            return Create(0, index);
        }
    }
}
