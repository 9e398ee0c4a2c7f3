namespace SYRIVO.GameShared
{
    /// <summary>
    /// This keeps track of the IAP purchases player made. This info is returned from the 
    /// server to the client.
    /// </summary>
    [System.Serializable]
    public class Purchase
    {
        /// <summary>
        /// The store product id of one purchase and the epoch second at which it was made.
        /// </summary>
        public string ProductID;
        public long Timestamp;
    }
}
