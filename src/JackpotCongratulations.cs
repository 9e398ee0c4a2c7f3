using System;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Jackpot popup: shows the customers won; Close runs the callback and closes it.
/// </summary>
public class JackpotCongratulations : MonoBehaviour
{
    public TextMeshProUGUI RewardText;

    private Action m_onClose;

    public void SetReward(long reward, Action onClose)
    {
        RewardText.text = Format.Customers(reward);
        m_onClose = onClose;
        SingletonBehaviour<Audio>.Instance.Event("ui/spin/ui_jackpot");
    }

    public void Close()
    {
        SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
        m_onClose?.Invoke();
        Destroy(gameObject);
    }
}
