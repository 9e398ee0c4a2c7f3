/*
 * Shows or hides this object's children, its Touchable and its Image, depending on whether the
 * parent WorldMap's Zoom is one of the levels flagged here. The check runs on enable and on each
 * GameProgress.OnCameraZoom event. m_shown makes a transition run only when visibility actually
 * changes. When a CanvasGroup is in use, showing and hiding fade over 0.3 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ZoomStateActivator : MonoBehaviour
{
    public bool ShowOnMarketZoom;
    public bool ShowOnRegionZoom;
    public bool ShowOnWorldZoom;

    /// <summary>
    /// As initialised this is false, so OnEnable clears m_group and showing and hiding happen
    /// without a fade.
    /// </summary>
    bool m_crossfade = false;

    WorldMap m_map;
    // The children start as the scene shows them, so the first enable at another zoom hides them.
    bool m_shown = true;
    Touchable m_touchable;
    Image m_image;
    CanvasGroup m_group;

	void HideAllWithTransition() {
		if (m_group) {
			// Children stay active during the fade and are deactivated only when it completes.
			m_group.DOFade(0, 0.3f).OnComplete(HideAll);
		} else {
			HideAll();
		}
	}

	void HideAll() {
		foreach (Transform c in transform) {
			c.gameObject.SetActive(false);
		}
		if (m_touchable) {
			m_touchable.enabled = false;
		}
		if (m_image) {
			m_image.enabled = false;
		}
		m_shown = false;
	}

	void ShowAllWithTransition() {
		if (m_group) {
			// Alpha is zeroed before the children are activated so they do not flash at full
			// opacity before the fade-in.
			m_group.alpha = 0;
			ShowAll();
			m_group.DOFade(1, 0.3f);
		} else {
			ShowAll();
		}
	}

	void ShowAll() {
		foreach (Transform c in transform) {
			c.gameObject.SetActive(true);
		}
		if (m_touchable) {
			m_touchable.enabled = true;
		}
		if (m_image) {
			m_image.enabled = true;
		}
		m_shown = true;
	}

    void OnEnable()
    {
        m_map = GetComponentInParent<WorldMap>();
        m_touchable = GetComponent<Touchable>();
        m_image = GetComponent<Image>();

        if (m_crossfade) {
	        m_group = GetComponent<CanvasGroup>();
	        if (m_group == null && m_crossfade) {
	            m_group = gameObject.AddComponent<CanvasGroup>();
	        }
	    } else {
	    	m_group = null;
	    }

        ZoomStateChange();

        // The handler is subscribed after the initial check and removed again in OnDisable, so a
        // disabled object ignores zoom changes.
        GameProgress.OnCameraZoom += ZoomStateChange;
    }

    void OnDisable()
    {
        GameProgress.OnCameraZoom -= ZoomStateChange;
    }

    void ZoomStateChange()
    {
        // Only one flag can match the map's single Zoom, and Continent has no flag, so the object
        // is always hidden at Continent zoom.
        int matches = 0;
        if (ShowOnMarketZoom && m_map.Zoom == WorldMap.ZoomLevel.Market) {
        	matches++;
        }
        if (ShowOnRegionZoom && m_map.Zoom == WorldMap.ZoomLevel.Region) {
        	matches++;
        }
        if (ShowOnWorldZoom && m_map.Zoom == WorldMap.ZoomLevel.World) {
        	matches++;
        }

        if (matches > 0 && ! m_shown) {
        	ShowAllWithTransition();
       	}
        if (matches == 0 && m_shown) {
        	HideAllWithTransition();
       	}
    }
}
