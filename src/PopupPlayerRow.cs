/*
 * One row in a player list whose elements start hidden and are switched on individually by the
 * caller. Awake hides the avatar, name, flag, detail, data icon, data text and grey overlay, and
 * each Show method enables one element, filling it when given a value. The protected label and
 * customer holder are left as the prefab sets them.
 */
using UnityEngine;
using SYRIVO.GameShared;
using TMPro;

#pragma warning disable 0649

public class PopupPlayerRow : MonoBehaviour
{
	public AvatarIcon PlayerAvatar;
	public TextMeshProUGUI PlayerName;
	public TextMeshProUGUI PlayerDetailText;
	public TextMeshProUGUI ProtectedText;
	public UnityEngine.UI.Image DataIcon;
	public UnityEngine.UI.Image FlagImage;
	public TextMeshProUGUI DataText;
	public UnityEngine.UI.Image GreyOverlay;

	public GameObject CustomerHolder;

	public void Reset()
	{
		PlayerAvatar.gameObject.SetActive(false);
		PlayerName.gameObject.SetActive(false);
		FlagImage.gameObject.SetActive(false);
		PlayerDetailText.gameObject.SetActive(false);
		DataIcon.gameObject.SetActive(false);
		DataText.gameObject.SetActive(false);
		GreyOverlay.gameObject.SetActive(false);
	}

	void Awake()
	{
		Reset();
	}

	public void ShowPlayerAvatar()
	{
		PlayerAvatar.gameObject.SetActive(true);
	}

	public void ShowPlayerName(string name)
	{
		PlayerName.gameObject.SetActive(true);
		PlayerName.text = name;
	}

	public void ShowFlag(string countryCode)
	{
		FlagImage.gameObject.SetActive(true);
		// The sprite comes from the FlagImageCatalog singleton, looked up by the country code
		// string.
		FlagImage.sprite = SingletonBehaviour<FlagImageCatalog>.Instance.Flag(countryCode);
	}

	public void ShowPlayerDetail(string detail)
	{
		PlayerDetailText.gameObject.SetActive(true);
		PlayerDetailText.text = detail;
	}

	public void ShowDataIcon(Sprite icon)
	{
		DataIcon.sprite = icon;
		DataIcon.gameObject.SetActive(true);
	}

    public void ShowProtectedText()
    {
		ProtectedText.gameObject.SetActive(true);
    }

    public void HideStolenCustomers()
    {
		CustomerHolder.SetActive(false);
    }

    public void ShowDataText(string text)
	{
		DataText.text = text;
		DataText.gameObject.SetActive(true);
	}

	public void GreyOut()
	{
		GreyOverlay.gameObject.SetActive(true);
	}

	/// <summary>
	/// Destroys rather than hides the avatar, so any later ShowPlayerAvatar or Reset on this row
	/// would reach a destroyed object; use it only for rows that will not show an avatar.
	/// </summary>
	public void RemoveAvatar()
	{
		Destroy(PlayerAvatar.gameObject);
	}
}
