/*
 * Keeps the world camera's view inside the rectangle between MinPosition and MaxPosition for its
 * current field of view, adds inertia after drags, and switches the WorldMap zoom level when the
 * FoV crosses two thresholds. MapPanning sets Dragging and calls AddForce; Update moves the camera
 * by the decaying velocity and updates the zoom level. LateUpdate then measures how far the view
 * edges overshoot the bounds and springs the camera back unless a drag is in progress. It also
 * publishes which axes can still pan, which MapPanning reads to lock the others.
 */
using DG.Tweening;
using UnityEngine;

public class MapCamera : MonoBehaviour {

	public bool VerticalPanningEnabled { get; private set; }
	public bool HorizontalPanningEnabled { get; private set; }
	public bool Dragging { get; set; }
	public bool Zooming { get; set; }

	private Vector3 m_moveVelocity;

	// config
	public Vector3 MinPosition;
	public Vector3 MaxPosition;
	public float MinFoV;
	public float MaxFoV;
	public float MapCenteredAtFov;

	public float RegionViewFoVTrigger;
	public float GlobalViewFoVTrigger;

	public float RegionFoV = 15f;
	public float GlobalFoV = 66f;
	public float ZoomSpeed = 0.5f;
	public float Friction = 8f;
	public float SpringStiffness = 10f;
	public float DoubleClickTime = 0.3f;

	private MapPanningParameters m_params;

	private Camera m_camera;
	private WorldMap m_map;

	private void OnEnable ()
	{
		Dragging = false;
		Zooming = false;
		m_moveVelocity = Vector3.zero;
		m_map = GetComponentInParent<WorldMap>();
		m_params = m_map.GetComponent<MapPanningParameters>();
		m_camera = m_map.WorldCamera;
		GameProgress.OnCameraZoom.Invoke();
	}

	/// <summary>
	/// Clamps so the view's half-size stays inside the bounds, e.g. with MinPosition.x -100,
	/// MaxPosition.x 100 and a half-width of 30, x is kept within -70 to 70.
	/// </summary>
	public Vector3 ClipPositionAtFov (Vector3 pos, float fov)
	{
		Vector3 viewPosition = pos;
		Vector2 viewSize = ViewSizeAtFov(fov);
		viewPosition.x = Mathf.Clamp(pos.x, MinPosition.x + viewSize.x, MaxPosition.x - viewSize.x);
		viewPosition.y = Mathf.Clamp(pos.y, MinPosition.y + viewSize.y, MaxPosition.y - viewSize.y);
		return viewPosition;
	}

	private void Update ()
	{

		// Velocity is applied only while faster than 0.1 (squared 0.01), and each frame it loses
		// Friction * deltaTime of itself, e.g. 8 * 0.016 ≈ 13% per frame at 60 fps.
		if (m_moveVelocity.sqrMagnitude > 0.01f) {
			m_map.WorldCamera.transform.position += m_moveVelocity * Time.deltaTime;
			m_moveVelocity -= m_moveVelocity * Friction * Time.deltaTime;
		}

		// The zoom event fires only on an actual change of level, not on every frame spent beyond
		// a threshold.
		if (m_map.WorldCamera.fieldOfView < RegionViewFoVTrigger && m_map.Zoom != WorldMap.ZoomLevel.Region) {
			m_map.Zoom = WorldMap.ZoomLevel.Region;
			GameProgress.OnCameraZoom.Invoke();
		}

		if (m_map.WorldCamera.fieldOfView > GlobalViewFoVTrigger && m_map.Zoom != WorldMap.ZoomLevel.World) {
			m_map.Zoom = WorldMap.ZoomLevel.World;
			GameProgress.OnCameraZoom.Invoke();
		}
	}

	public void AddForce (Vector3 force)
	{
		// Scaled by deltaTime here, so callers pass a per-second rate of change rather than a
		// velocity.
		m_moveVelocity += force * Time.deltaTime;
	}

	// Size of the view frustum at the current field of view
	private Vector2 CurrentViewSize ()
	{
		return ViewSizeAtFov(m_camera.fieldOfView);
	}

	// Size of the view frustum
	private Vector2 ViewSizeAtFov (float fov)
	{
		Vector2 size;
		// Half-extents of the frustum at a distance of 50 units: at 60° FoV the height is tan(30°)
		// * 50 ≈ 28.9, and the width is that times the aspect.
		size.y = Mathf.Tan(fov * Mathf.Deg2Rad * 0.5f) * 50;
		size.x = size.y * m_camera.aspect;
		return size;
	}


	private void LateUpdate ()
	{
		Vector2 viewSize = CurrentViewSize();
		float viewWidth = viewSize.x;
		float viewHeight = viewSize.y;

		Vector3 cameraPosition = m_map.WorldCamera.transform.localPosition;
		Vector3 overshoot = Vector3.zero;

		// n counts how many of the two edges overshoot; when both do, the view is wider than the
		// bounds, panning on that axis is turned off, and opposite overshoots partly cancel in the
		// sum.
		int n = 0;
		if (viewWidth + cameraPosition.x > MaxPosition.x) {
			overshoot.x = viewWidth + cameraPosition.x - MaxPosition.x;
			n++;
		}

		if (cameraPosition.x - viewWidth < MinPosition.x) {
			overshoot.x += cameraPosition.x - viewWidth - MinPosition.x;
			n++;
		}

		HorizontalPanningEnabled = n < 2;

		n = 0;
		if (viewHeight + cameraPosition.y > MaxPosition.y) {
			overshoot.y = viewHeight + cameraPosition.y - MaxPosition.y;
			n++;
		}

		if (cameraPosition.y - viewHeight < MinPosition.y) {
			overshoot.y += cameraPosition.y - viewHeight - MinPosition.y;
			n++;
		}

		VerticalPanningEnabled = n < 2;

		// With the view taller than the bounds, y is pinned: at MaxFoV it is 0, and as the FoV
		// falls toward MapCenteredAtFov it moves linearly toward the vertical center of the
		// bounds; layoutRatio is capped at 1.
		if (VerticalPanningEnabled == false) {
			overshoot.y = 0;
			Vector3 position = m_map.WorldCamera.transform.position;
			float layoutRatio = Mathf.Min (1, (MaxFoV - m_map.WorldCamera.fieldOfView) / (MaxFoV - MapCenteredAtFov));
			float center = (MinPosition.y + MaxPosition.y) / 2;
			float newY = Mathf.Lerp (0, center, layoutRatio);
			position.y = newY;
			m_map.WorldCamera.transform.position = position;
		}

		// The drag portion is done in Map Panning but we do the
		// positioning thing here to capture all the scenarios
		if (Dragging == false && overshoot.sqrMagnitude > 0.01f) {
			
			Vector3 position = m_map.WorldCamera.transform.position;
			Vector3 newPosition = position - overshoot;
			// Zooming at world level pins x by the same FoV ratio instead of springing back.
			if (Zooming && m_map.Zoom == WorldMap.ZoomLevel.World) {
				// special case for the world view, keep the horizontal scroll
				// scroll towards the centre of the map
				float layoutRatio = Mathf.Min (1f, (MaxFoV - m_map.WorldCamera.fieldOfView) / (MaxFoV - MapCenteredAtFov));
				float center = (MinPosition.x + MaxPosition.x) / 2;
				float newX = Mathf.Lerp (0, center, layoutRatio);
				position = m_map.WorldCamera.transform.localPosition;
				position.x = newX;
				m_map.WorldCamera.transform.localPosition = position;
			} else {
				// Moves a fraction deltaTime * SpringStiffness of the overshoot each frame, e.g.
				// 0.016 * 10 = 16%, giving a smooth exponential return.
				m_map.WorldCamera.transform.position = Vector3.Lerp(position, newPosition, Time.deltaTime * SpringStiffness);
			}
		}
	}
}
