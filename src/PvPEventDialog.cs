using UnityEngine;

/// <summary>
/// The PvP event dialog: one tab shown at a time (tab 1 claims an ended event's reward); its close
/// button uses ClosePopup.
/// </summary>
public class PvPEventDialog : MonoBehaviour
{
    public GameObject[] Tabs = new GameObject[0];

    public void SwitchTab(int index)
    {
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].SetActive(i == index);
        }
    }
}
