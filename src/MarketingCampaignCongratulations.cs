/*
 * Congratulations panel: SetReward shows the amount and plays the jackpot sound, and Close plays a
 * select sound and invokes OnClose before destroying the object.
 */
using UnityEngine;
using TMPro;

public class MarketingCampaignCongratulations : MonoBehaviour
{
    public TextMeshProUGUI RewardAmount;

    public System.Action OnClose;
    
    public void SetReward(int reward)
    {
        RewardAmount.text = reward.ToString();
        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_jackpot");
    }
    
    public void Close()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
        OnClose?.Invoke();
        Destroy(gameObject);
    }
}
