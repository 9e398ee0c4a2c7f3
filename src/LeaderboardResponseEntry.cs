/// <summary>
/// One row of a leaderboard; earnings is a BigInt in its text form, per minute.
/// </summary>
public class LeaderboardResponseEntry {
	public string name;
	public int ranking;
	public string earnings;
	public string UID;
	public string countryCode;
	public long facebookUserId;
	public string avatarData;
}
