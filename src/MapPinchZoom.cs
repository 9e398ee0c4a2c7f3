/*
 * Converts a two-finger pinch into field-of-view changes on the world camera, clamped to
 * MapCamera's MinFoV and MaxFoV, and only while the market info panel is hidden. Update records
 * the touch positions and FoV on the first frame of a pinch. From then on it changes the FoV by
 * the angle the change in finger distance spans at the map's depth. TouchDelta turns a screen
 * distance into a world offset on that plane.
 */
using DG.Tweening;
using UnityEngine;

public class MapPinchZoom : MonoBehaviour {

	private MapCamera m_mapCamera;
	private UnityEngine.Camera m_camera;
	private WorldMap m_map;

	private void OnEnable () {
		m_map = GetComponentInParent<WorldMap>();
		m_mapCamera = m_map.GetComponent<MapCamera>();
		m_camera = m_map.WorldCamera;
	}

	private Vector3 TouchDelta (float delta) {
		// Unprojects a point delta pixels above screen center, so the returned y is the world
		// length of delta pixels at this object's depth.
		Vector3 screenPos = Vector3.up * delta;
		screenPos.z = transform.position.z - m_map.WorldCamera.transform.position.z;
		screenPos.x += Screen.width / 2f;
		screenPos.y += Screen.height / 2f;
		Vector3 newPosition = m_map.WorldCamera.ScreenToWorldPoint(screenPos);

		return newPosition - m_map.WorldCamera.transform.position;
	}

	private Vector3 m_touchPrev_0;
	private Vector3 m_touchPrev_1;
	private float m_fovPrev;
	private bool m_pinching;

	private void Update () {
		if (Input.touchCount == 2 && !m_map.IsMarketInfoVisible) {
			Touch touch1 = Input.GetTouch (0);
			Touch touch2 = Input.GetTouch (1);

			// The first frame only stores a baseline, so the FoV does not jump when the second
			// finger lands.
			if(!m_pinching) {
				m_touchPrev_0 = touch1.position;
				m_touchPrev_1 = touch2.position;
				m_fovPrev = m_camera.fieldOfView;
				m_pinching = true;
			}
			else {
				float touchDelta = (m_touchPrev_0-m_touchPrev_1).magnitude;
				float curDelta = (touch1.position - touch2.position).magnitude;
				// Positive when the fingers move closer, which raises the FoV and zooms out;
				// spreading them gives a negative value and zooms in.
				float touchPower = touchDelta - curDelta;

				Vector3 touchWorldDelta = TouchDelta(touchPower);
				// Twice the world offset over the distance to the map is the tangent of the angle
				// change, and atan converts it to radians before it becomes degrees.
				float tanA = 2 * touchWorldDelta.y / (transform.position.z - m_map.WorldCamera.transform.position.z);
				float DeltaRad = Mathf.Atan(tanA);
				m_camera.fieldOfView = m_fovPrev + (DeltaRad * Mathf.Rad2Deg);
				m_camera.fieldOfView = Mathf.Clamp(m_camera.fieldOfView, m_mapCamera.MinFoV, m_mapCamera.MaxFoV);

				m_touchPrev_0 = touch1.position;
				m_touchPrev_1 = touch2.position;
				m_fovPrev = m_camera.fieldOfView;
			}
		}
		else {
			m_pinching = false;
		}
	}

	private void OldPinchZoom ()
	{
		if (Input.touchCount == 2 && !m_map.IsMarketInfoVisible) {
			Touch touch1 = Input.GetTouch (0);
			Touch touch2 = Input.GetTouch (1);

			Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
			Vector2 touch2PrevPos = touch2.position - touch2.deltaPosition;

			float touchDelta = (touch1PrevPos - touch2PrevPos).magnitude;
			float curDelta = (touch1.position-touch2.position).magnitude;

			float touchPower = touchDelta - curDelta;
			
			Vector3 touchWorldDelta = TouchDelta(touchPower);
			float tanA = touchWorldDelta.y / (transform.position.z - m_map.WorldCamera.transform.position.z);
			float DeltaRad = Mathf.Atan(tanA);

			m_camera.fieldOfView += (DeltaRad * Mathf.Rad2Deg);
			m_camera.fieldOfView = Mathf.Clamp(m_camera.fieldOfView, m_mapCamera.MinFoV, m_mapCamera.MaxFoV);
		}
	}
}
