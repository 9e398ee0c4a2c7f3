/*
 * A serializable candidate for stealing. StealModel settles the steal using Customers, Shield and
 * Placeholder, and passes Uid and FacebookFriend to analytics.
 */
using System;



namespace SYRIVO.GameShared
{
    [Serializable]
    public class StealTarget
    {
        public string       Uid;
        public string       Name;
        public long         Customers;
        public bool         Shield;
        public bool         King;
        public bool         Placeholder;

        public bool         Revenge;

        public bool         FacebookFriend;
        public long         FacebookUID;
        public string       Avatar;
    }
}
