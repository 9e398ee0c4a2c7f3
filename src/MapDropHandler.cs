using System;
using System.Collections.Generic;
using SYRIVO.GameShared;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the current map drop (MapDropModel) with its value; the drop's button calls Collect.
/// </summary>
public class MapDropHandler : SingletonBehaviour<MapDropHandler>
{
    public GameObject Drop;
    public TextMeshProUGUI ValueText;

    private List<Action> m_onCollect = new List<Action>();

    void Update()
    {
        if (Economy.Engine != null)
        {
            UpdateMapDrops();
        }
    }

    /// <summary>
    /// Shows the drop the engine holds now, or hides it when there is none.
    /// </summary>
    public void UpdateMapDrops()
    {
        bool hasDrop = Economy.Engine.MapDrop.GetCurrentDropData() != null;
        Drop.SetActive(hasDrop);
        if (hasDrop)
        {
            ValueText.text = Economy.Engine.MapDrop.GetCurrentValueString();
        }
    }

    /// <summary>
    /// The callback runs once, at the next collect.
    /// </summary>
    public void OnCollect(Action callback)
    {
        m_onCollect.Add(callback);
    }

    public void Collect()
    {
        if (!Economy.Engine.MapDrop.CollectDrop())
        {
            return;
        }
        SingletonBehaviour<Audio>.Instance.Event("ui/general/claim_button");
        UpdateMapDrops();
        List<Action> callbacks = m_onCollect;
        m_onCollect = new List<Action>();
        foreach (Action callback in callbacks)
        {
            callback();
        }
    }
}
