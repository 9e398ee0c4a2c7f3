/*
 * Attaches particle effects to map sprites whose sprite name matches a configured entry, and shows
 * them only at region zoom while they lie near the camera view. Add and Remove maintain the set of
 * tracked effect objects. A coroutine started in OnEnable polls that set every 0.1 seconds and
 * turns each object on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapParticlesManager : SingletonBehaviour<MapParticlesManager>
{
	[System.Serializable]
	public class Config
	{
		public Sprite Sprite;
		public GameObject Particles;
	}

	public List<Config> Particles;
	
	private HashSet<GameObject> m_objects;
	private Camera m_camera;

	private void Awake ()
	{
		if (m_objects == null) {
			m_objects = new HashSet<GameObject>();
		}
	}

	private void OnEnable () {
		m_camera = WorldMap.Instance.WorldCamera;
		StartCoroutine(CheckParticleStates());
	}

	private void OnDisable ()
	{
	}

	public void Add (GameObject obj)
	{
		if (m_objects == null) {
			m_objects = new HashSet<GameObject>();
		}
		SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
		// Matching is by sprite name, so a sprite without a config is never tracked; an existing
		// first child is reused rather than instantiating a second effect.
		Config config = Particles.Find(x => x.Sprite.name == spriteRenderer.sprite.name);
		if (config == null) return;
		GameObject particleObject = null;
		if (obj.transform.childCount > 0)
		{
			particleObject = obj.transform.GetChild(0).gameObject;
		} else {
			particleObject = Instantiate(config.Particles);
			particleObject.transform.SetParent(obj.transform, false);
		}
		m_objects.Add(particleObject);
	}

	public void Remove (GameObject obj)
	{
		if (obj.transform.childCount > 0) {
		 	// Only the first child leaves the set; the effect object itself is not destroyed.
		 	m_objects.Remove(obj.transform.GetChild(0).gameObject);
		}
	}

	private IEnumerator CheckParticleStates ()
	{
		while (true) {
			WorldMap.ZoomLevel zoomLevel = WorldMap.Instance.Zoom;
			// Particles of a destroyed region (the map view replaces its region when enabled) are dropped.
			m_objects.RemoveWhere(o => o == null);
			foreach (GameObject o in m_objects) {
				if (o.activeSelf) {
					if (zoomLevel != WorldMap.ZoomLevel.Region || IsVisible(o) == false) {
						o.SetActive(false);
					}
				} else {
					if (zoomLevel == WorldMap.ZoomLevel.Region && IsVisible(o) == true) {
						o.SetActive(true);
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
	}

	private bool IsVisible (GameObject o) {
		Vector2 viewportPoint = m_camera.WorldToViewportPoint(o.transform.position);
		// The visible range reaches 10% past each viewport edge, e.g. x from -0.1 to 1.1, so
		// effects switch on just before they scroll into view.
		return viewportPoint.x > -.1 && viewportPoint.x < 1.1 && viewportPoint.y > -.1 && viewportPoint.y < 1.1;
	}
}
