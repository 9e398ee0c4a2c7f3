/*
 * Closes the credits panel by playing a select sound and destroying itself.
 */
using UnityEngine;

public class CreditsMenu : MonoBehaviour
{
	public void Close()
	{
		SingletonBehaviour<Audio>.Instance.Event("ui/general/ui_select");
		Destroy(gameObject);
	}
}
