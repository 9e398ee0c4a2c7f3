using System;
using UnityEngine;

/// <summary>
/// The first-time prompt to play with Facebook, shown at the first start while there is no
/// account. Its close button goes on without Facebook and tells the opener.
/// </summary>
public class FTUEFacebookPopup : MonoBehaviour, IPopup
{
	Action m_onClose;

	public void SetCloseCallback(Action onClose)
	{
		m_onClose = onClose;
	}

	public void Close()
	{
		m_onClose();
		Destroy(gameObject);
	}
}
