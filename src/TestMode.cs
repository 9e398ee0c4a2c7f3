/// <summary>
/// Test scenes run the game's objects without the start sequence: GameProgress then only loads the
/// local player data, and nothing listens for initialization, pauses or economy updates.
/// </summary>
public static class TestMode {

	public static bool Active;

	public static bool IsActive() {
		return Active;
	}
}
