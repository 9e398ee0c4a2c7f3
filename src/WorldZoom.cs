/*
 * Button that steps the parent WorldMap camera back one zoom level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(Button))]
public class WorldZoom : MonoBehaviour
{
    WorldMap m_map;
	
    void OnEnable()
    {
        m_map = GetComponentInParent<WorldMap>();

        // The listeners are reset on each enable so that ZoomToggle is registered only once.
        GetComponent<Button>().onClick.RemoveAllListeners();
        GetComponent<Button>().onClick.AddListener(ZoomToggle);
    }

    void ZoomToggle()
    {
        m_map.ZoomBack();
    }
}
