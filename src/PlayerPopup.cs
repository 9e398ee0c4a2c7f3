/*
 * Empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class PlayerPopup : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
