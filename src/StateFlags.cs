/// <summary>
/// Bit operations on a flags value such as PlayerData.Flags.
/// </summary>
public static class StateFlags
{
    /// <summary>
    /// Returns flags with the bits of flag cleared.
    /// </summary>
    public static long UnSet(long flags, long flag)
    {
        return flags & ~flag;
    }
}
