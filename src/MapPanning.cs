/*
 * Turns UI pointer events on the map into camera motion. Drags move the world camera by the
 * pointer's screen delta projected onto the map plane, and two-finger drags follow the midpoint of
 * the touches. A tap that involved no drag toggles between world and region zoom around the tapped
 * point. During a drag it keeps the last velocity and hands it to MapCamera on release for
 * inertia, and it sets MapCamera.Dragging so the camera's spring-back stays off while the map is
 * held.
 */
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class MapPanning : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler, IScrollHandler
{
	private WorldMap m_map;
	private Vector3 m_lastVelocity;
	private MapCamera m_mapCamera;

	private float m_clickTimer;
	private Vector2 m_clickPosition;
	Vector3 m_lastMidpoint;
	bool m_twoFinger;
	bool m_draggingHappened;

	private void OnEnable ()
	{
		m_map = GetComponentInParent<WorldMap>();
		m_mapCamera = m_map.GetComponent<MapCamera>();
	}

	/// <summary>
	/// Projects the screen point onto the plane of this object, then expresses it in the camera
	/// parent's space with the camera's z, giving a camera position centered on that point.
	/// </summary>
	private Vector3 PointerToCameraPosition(Vector3 screenPos) {
		screenPos.z = transform.position.z - m_map.WorldCamera.transform.position.z;
		
		Vector3 worldPosition = m_map.WorldCamera.ScreenToWorldPoint(screenPos);
		Vector3 localPos = m_map.WorldCamera.transform.parent.transform.InverseTransformPoint(worldPosition);
		localPos.z = m_map.WorldCamera.transform.position.z;
		return localPos;
	}

	private Vector3 ValidateCameraPosition (Vector3 position)
	{
		Vector3 validatedPosition = position;
		validatedPosition.z = m_map.WorldCamera.transform.position.z;

		// Reads the axis flags that MapCamera computed in its last LateUpdate.
		if (m_mapCamera.HorizontalPanningEnabled == false) {
			// If we don't need to pan horizonally,
			// just lock it in place.
			validatedPosition.x = m_map.WorldCamera.transform.position.x;
		}
		if (m_mapCamera.VerticalPanningEnabled == false) {
			// If we don't need to pan vertically,
			// just lock it in place.
			validatedPosition.y = m_map.WorldCamera.transform.position.y;
		}
		return validatedPosition;
	}

	public void OnDrag (PointerEventData eventData)
	{
		m_draggingHappened = true;

		Vector3 screenPos, delta;
		if (Input.touchCount == 2) {
			Vector3 midpoint = (Input.GetTouch(1).position + Input.GetTouch(0).position) / 2;
			// On the first frame with two touches the delta is zero, so switching from one finger
			// to the midpoint of two does not make the map jump.
			if (m_twoFinger) {
				delta = midpoint - m_lastMidpoint;
			} else {
				delta = Vector3.zero;
			}
			m_lastMidpoint = midpoint;
			m_twoFinger = true;

		} else {
			m_twoFinger = false;
			delta = eventData.delta;
		}

		// Unprojecting the screen center offset by the negated delta gives the camera position
		// that makes the content follow the finger, e.g. a 10 pixel drag right moves the camera
		// left by the world width of 10 pixels at the map's depth.
		screenPos = -delta;
		screenPos.z = transform.position.z - m_map.WorldCamera.transform.position.z;
		screenPos.x += Screen.width / 2f;
		screenPos.y += Screen.height / 2f;

		Vector3 newPosition = m_map.WorldCamera.ScreenToWorldPoint(screenPos);
		newPosition = ValidateCameraPosition(newPosition);
		m_lastVelocity = (newPosition - m_map.WorldCamera.transform.position) / Time.deltaTime;
		m_map.WorldCamera.transform.position = newPosition;
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		m_lastVelocity = Vector3.zero;
		m_mapCamera.Dragging = true;
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		// AddForce multiplies by deltaTime again, so this division makes the added velocity close
		// to the last drag velocity when frame times are similar.
		m_mapCamera.AddForce(m_lastVelocity / Time.deltaTime);
		m_mapCamera.Dragging = false;
	}

	public static void ZoomToWorldPosition (WorldMap.ZoomLevel zoomLevel, Vector3 position)
	{
		WorldMap.CameraPosition pos = new WorldMap.CameraPosition(string.Empty, 0, zoomLevel, position);
		// Goes through the WorldMap singleton, so it can be called without a MapPanning instance.
		WorldMap.Instance.SetCameraPosition(pos);
	}

	public void ZoomTo (Vector3 screenPosition)
	{
		// Tapping toggles: at world level it zooms into region around the tap, at region level
		// back out to world around the tap, and any other level ignores it.
		if (m_map.Zoom == WorldMap.ZoomLevel.World) {
			Vector3 localPos = PointerToCameraPosition(screenPosition);
			ZoomToWorldPosition(WorldMap.ZoomLevel.Region, localPos);
			
		} else if (m_map.Zoom == WorldMap.ZoomLevel.Region) {
			Vector3 localPos = PointerToCameraPosition(screenPosition);
			ZoomToWorldPosition(WorldMap.ZoomLevel.World, localPos);
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		// A click zooms only when this object has no Button, no drag or second finger was seen
		// since the last click, and more than 0.3 s passed since the previous click, so a quick
		// second tap is ignored.
		if (GetComponent<Button>() == null && m_draggingHappened == false && Time.time - m_lastClick > 0.3f) {
			ZoomTo(eventData.position);
		}
		m_draggingHappened = false;
		m_lastClick = Time.time;
		m_twoFinger = false;
	}

	public void OnPointerDown (PointerEventData eventData) {
		// A second finger marks the gesture as a drag, so lifting after a pinch does not count as
		// a tap.
		if (Input.touchCount == 2) {
			m_draggingHappened = true;
		}
	}

	public void OnScroll (PointerEventData eventData)  {
	}

	private float m_lastClick;
}
