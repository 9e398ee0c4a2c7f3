namespace SYRIVO.GameShared
{
    /// <summary>
    /// The action an economy advisor suggests.
    /// </summary>
    public enum EconomyAdviceType
    {
        Nothing,
        PurchaseBusiness,
        UpgradeBusiness,
        PurchaseMarket,
    }
}
