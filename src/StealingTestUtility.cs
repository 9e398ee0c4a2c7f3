/*
 * Test helper: Start destroys a scene object named StealPopup, and Open spawns a fresh popup in
 * test mode.
 */
using UnityEngine;

public class StealingTestUtility : MonoBehaviour
{
	public GameObject StealPopup;

	// Use this for initialization
	public void Start ()
	{
		GameObject existingPopup = GameObject.Find("StealPopup");
		if (existingPopup != null)
		{
			Destroy(existingPopup);
		}
	}

	public void Open()
	{
		GameObject popup = Instantiate(StealPopup);
		// Set right after Instantiate, before the popup's Start runs, so Start sees test mode.
		popup.GetComponent<StealPopup>().TestMode = true;
	}
}
