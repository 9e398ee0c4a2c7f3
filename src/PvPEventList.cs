using System.Collections.Generic;
using SYRIVO.GameShared;

/// <summary>
/// Answer to RequestPvPEventGetAll.
/// </summary>
public class PvPEventList : ResponseBase {
	public List<PvPEvent> PVPEvents;
}
