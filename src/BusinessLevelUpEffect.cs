/// <summary>
/// Remembers the last seen level of an owned business, reset to -1 on each start, and does nothing
/// else with it.
/// </summary>
public class BusinessLevelUpEffect : BusinessUIComponent
{
    private int m_previousLevel = -1;

    protected override void OnBusinessUpdate()
    {
        if (Data != null)
        {
            m_previousLevel = Data.Level;
        }
    }

    protected override void OnStart()
    {
        m_previousLevel = -1;
    }
}
