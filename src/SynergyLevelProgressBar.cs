/*
 * Draws a synergy progress bar for a business. A level label and a divider are placed at each
 * index where the bonus value changes, styled as behind or ahead of the current level, and the bar
 * fill and boost badge follow the current level. Copies from the previous update are destroyed
 * first, and the whole item hides when the business has no synergy.
 */
using System.Collections.Generic;
using SYRIVO.GameShared;
using UnityEngine;
using UnityEngine.UI;

public class SynergyLevelProgressBar : BusinessUIComponent
{
    public GameObject LevelTextBehind;
    public GameObject LevelTextAhead;
    public GameObject DividerBehind;
    public GameObject DividerAhead;

    public Image ProgressBar;
    public GameObject BoostBadge;

    public int CurrentLevel;

    List<GameObject> m_created = null;

    protected override void OnBusinessUpdate()
    {
        int currentLevel;

        if (m_created != null)
        {
            foreach (GameObject go in m_created)
            {
                Destroy(go);
            }
        }
        // m_created holds only instantiated copies, so the template objects are never destroyed.
        m_created = new List<GameObject>();


        SynergyListRow synergy = Economy.Engine.Synergies.GetBusinessSynergyListRow(Business.Key, out currentLevel);

        // If no synergies found, hide this item
        if (synergy == null)
        {
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
            return;
        }

        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        // The template labels and dividers stay as children: the ahead label shows at level 0, the
        // behind label above level 0, and both divider templates are hidden.
        LevelTextAhead.SetActive(currentLevel == 0);
        LevelTextBehind.SetActive(currentLevel > 0);
        DividerAhead.SetActive(false);
        DividerBehind.SetActive(false);

        int last = synergy.Bonus[0];

        // Data for the bar
        int max = synergy.Bonus.Count - 1;
        float width = GetComponent<RectTransform>().rect.width;

        for (int i = 1; i < synergy.Bonus.Count; ++i)
        {
            if (synergy.Bonus[i] != last)
            {
                // Indices above the current level use the ahead templates; the others use the
                // behind ones.
                GameObject level = Instantiate(i > currentLevel ? LevelTextAhead : LevelTextBehind);
                m_created.Add(level);
                level.transform.SetParent(LevelTextAhead.transform.parent, false);
                level.SetActive(true);
                level.GetComponent<TMPro.TextMeshProUGUI>().text = i.ToString();
                level.GetComponent<RectTransform>().anchoredPosition = new Vector2(width/max*i, LevelTextAhead.transform.localPosition.y);
                
                GameObject divider = Instantiate(i > currentLevel ? DividerAhead : DividerBehind);
                m_created.Add(divider);
                divider.transform.SetParent(DividerAhead.transform.parent, false);
                divider.SetActive(true);
                divider.GetComponent<RectTransform>().anchoredPosition = new Vector2(width/max*i, 0);

                last = synergy.Bonus[i];
            }
        }

        // A single bonus entry gives max 0, so the fill is set to full instead of dividing by
        // zero.
        ProgressBar.fillAmount = max > 0 ? (float) currentLevel / max : 1f;
        BoostBadge.GetComponent<RectTransform>().anchoredPosition = new Vector2(ProgressBar.rectTransform.rect.width * ProgressBar.fillAmount, 0);
    }
}
