/*
 * Base for components that show or hide all their children and their own Image together.
 * Subclasses decide in OnEconomyUpdate, and business updates are routed there too, so both kinds
 * of event reach the same check.
 */
using UnityEngine;
using UnityEngine.UI;

public class BusinessStateActivator : BusinessUIComponent
{ 
    protected void HideAll()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }

        if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().enabled = false;
        }
    }

    protected void ShowAll()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(true);
        }

        if (GetComponent<Image>() != null)
        {
            GetComponent<Image>().enabled = true;
        }
    }

    /// <summary>
    /// Any positive count shows; zero or below hides.
    /// </summary>
    protected void Show(int show)
    {
        if (show > 0)
        {
            ShowAll();
        }
        else
        {
            HideAll();
        }
    }

    protected override void OnBusinessUpdate()
    {
        OnEconomyUpdate();
    }
}
