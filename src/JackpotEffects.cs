/*
 * Displays a jackpot reward: SetReward fills the text, plays two audio events and spawns customer
 * popups, and Close plays a select sound, calls OnClose, then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class JackpotEffects : MonoBehaviour
{
    public TextMeshProUGUI RewardText;
    public Image CampaignImage;

    public System.Action OnClose;
    
    public void SetReward(long reward)
    {
        RewardText.text = reward.ToString();

        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_jackpot_blast", gameObject);
        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_jackpot_vocal");

        // Uses the camera in this object's children to turn the reward text's world position into
        // a screen point for both popups.
        var rewardBoxScreenPosition = (Vector2)GetComponentInChildren<Camera>().WorldToScreenPoint(RewardText.transform.position);
        SingletonBehaviour<EffectContainer>.Instance.CreateTextPopup(rewardBoxScreenPosition, "" + reward , TopBar.IconType.Customer);
        SingletonBehaviour<EffectContainer>.Instance.CreateIconPopup(rewardBoxScreenPosition, TopBar.IconType.Customer, 50);
    }
    
    public void Close()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
        OnClose?.Invoke();
        Destroy(gameObject);
    }
}
