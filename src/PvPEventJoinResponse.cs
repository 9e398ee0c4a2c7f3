using SYRIVO.GameShared;

/// <summary>
/// Answer to RequestPvPEventPost: the group the player joined.
/// </summary>
public class PvPEventJoinResponse : ResponseBase {
	public PvPGroup group;
}
