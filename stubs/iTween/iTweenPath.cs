// Stand-in for the iTween plug-in's iTweenPath component: a named path set in the scene, of which the callers read the name.
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
}
