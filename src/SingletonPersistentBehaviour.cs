using UnityEngine;

/// <summary>
/// A singleton that survives scene loads: the first copy marks its object DontDestroyOnLoad, and a
/// later copy, such as the one a reloaded scene brings again, destroys itself. Subclasses with an
/// Awake of their own are made persistent when Instance first finds them.
/// </summary>
public class SingletonPersistentBehaviour<T> : SingletonBehaviour<T> where T : MonoBehaviour {

	public static new T Instance {
		get {
			if (s_instance == null) {
				s_instance = FindObjectOfType<T>();
				if (s_instance != null) {
					DontDestroyOnLoad(s_instance.gameObject);
				}
			}
			return s_instance;
		}
	}

	protected virtual void Awake() {
		if (s_instance == null) {
			s_instance = this as T;
			DontDestroyOnLoad(gameObject);
		} else if (s_instance != this) {
			Destroy(gameObject);
		}
	}
}
