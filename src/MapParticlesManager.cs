using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps decorative particles active only at region zoom and near the viewport.
/// </summary>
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
		SpriteRenderer r = obj.GetComponent<SpriteRenderer>();
		// The particle prefab is chosen by sprite name; sprites without a config get no particles.
		Config c = Particles.Find(x => x.Sprite.name == r.sprite.name);
		if (c == null) return;
		GameObject p = null;
		// An existing first child is reused as the particle object, so adding twice does not
		// instantiate twice.
		if (obj.transform.childCount > 0)
		{
			p = obj.transform.GetChild(0).gameObject;
		} else {
			p = Instantiate(c.Particles);
			p.transform.SetParent(obj.transform, false);
		}
		m_objects.Add(p);
	}

	public void Remove (GameObject obj)
	{
		if (obj.transform.childCount > 0) {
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
			// Checked every 0.1 s instead of every frame to limit the cost of visibility tests.
			yield return new WaitForSeconds(0.1f);
		}
	}

	private bool IsVisible (GameObject o) {
		Vector2 v = m_camera.WorldToViewportPoint(o.transform.position);
		// Includes a 10% margin beyond each viewport edge, so particles start just before coming
		// into view.
		return v.x > -.1 && v.x < 1.1 && v.y > -.1 && v.y < 1.1;
	}
}
