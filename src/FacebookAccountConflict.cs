using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Shown when the Facebook account already belongs to another player: shows that player's
/// progress on the server. Its close button uses ClosePopup.
/// </summary>
public class FacebookAccountConflict : MonoBehaviour
{
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI LevelText;
    public TextMeshProUGUI CashText;

    public void SetServerStateValues(PlayerData data)
    {
        NameText.text = data.Name;
        LevelText.text = string.Empty + data.Level;
        CashText.text = Format.MoneyWithDollarSign(data.Cash);
    }
}
