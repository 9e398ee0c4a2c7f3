/*
 * A serializable record of one steal against the player: who stole, the customers taken, whether a
 * shield blocked it, and when.
 */
using System;



namespace SYRIVO.GameShared
{
    [Serializable]
    public class StealAttempt
    {
        public string       StealerUID;
        public long         StealerFacebookUID;

        public string       StealerName;
        public string       StealerAvatar;
        public string       CountryCode;

        public long         Customers;
        public bool         Shield;
        public long         Timestamp;
    }
}
