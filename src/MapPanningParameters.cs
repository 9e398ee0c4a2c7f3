/*
 * Component with no members that MapCamera fetches from the WorldMap object.
 */
using UnityEngine;


public class MapPanningParameters : MonoBehaviour {

}
