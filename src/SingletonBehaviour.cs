using UnityEngine;

/// <summary>
/// Base of a scene's one-of-a-kind component. Instance is the live component of type T, looked up
/// on first use; it is null while the loaded scenes hold none, and a destroyed one reads as null
/// and is looked up again, e.g. after its scene is unloaded.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	protected static T s_instance;

	public static T Instance {
		get {
			if (s_instance == null) {
				s_instance = FindObjectOfType<T>();
			}
			return s_instance;
		}
	}
}
