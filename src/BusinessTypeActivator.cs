/// <summary>
/// Shows its children for local businesses (no synergy chain) when LocalBusiness is set, and for
/// strategic ones (with a chain) when StrategicBusiness is set. With both flags set, the children
/// show for any business.
/// </summary>
public class BusinessTypeActivator : BusinessStateActivator
{
    public bool LocalBusiness;
    public bool StrategicBusiness;

    protected override void OnEconomyUpdate()
    {
        var show = 0;
        int indexInChain;
        var chain = Economy.Engine.Synergies.GetBusinessSynergyListRow(Business.Key, out indexInChain);
        if (LocalBusiness && chain == null)
        {
            show++;
        }

        if (StrategicBusiness && chain != null)
        {
            show++;
        }
        Show(show);
    }
}
