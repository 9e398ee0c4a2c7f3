/*
 * Holds the widgets that LeaderboardList fills for one leaderboard entry, and every frame clears
 * the name text and reassigns the same value.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerRow : MonoBehaviour {

	public TextMeshProUGUI RankText;
	public TextMeshProUGUI NameText;
	public TextMeshProUGUI EarningsText;
	public Image PlayerImage;
	public FacebookPictureUpdater FacebookImage;
	public AvatarIcon AvatarIcon;
	public Image FlagImage;
	public Image Background;
	public Color SelectedBGColor;

	void Update () {
		string text = NameText.text;
		NameText.text = string.Empty;
		NameText.text = text;
	}
}
