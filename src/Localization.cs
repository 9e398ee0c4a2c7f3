using System;

/// <summary>
/// Texts shown to the player. The key is the English text, and $1..$n in it take the arguments in
/// order, e.g. Get("Reset in $1", "2h") gives "Reset in 2h".
/// </summary>
public static class Localization {

	public static string Get(string key, params object[] args) {
		string text = key;
		// From the highest number down, so $1 does not take the start of $10.
		for (int i = args.Length; i > 0; i--) {
			text = text.Replace("$" + i, Convert.ToString(args[i - 1]));
		}
		return text;
	}
}
