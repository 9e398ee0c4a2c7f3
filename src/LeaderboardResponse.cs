using System.Collections.Generic;

/// <summary>
/// Answer to RequestLeaderboard: the top lists, the player's neighbours on the global and country
/// boards, the friends board (the last three may be missing), the player's percentile this week
/// and last week, and when the boards reset.
/// </summary>
public class LeaderboardResponse : ResponseBase {
	public List<LeaderboardResponseEntry> globalTop;
	public List<LeaderboardResponseEntry> countryTop;
	public List<LeaderboardResponseEntry> globalTopNeighbors;
	public List<LeaderboardResponseEntry> countryTopNeighbors;
	public List<LeaderboardResponseEntry> friendsTop;
	public long nextResetEpochSec;
	public int globalPercentage;
	public int globalPercentageLastWeek;
	public int countryPercentage;
	public int countryPercentageLastWeek;
}
