using System;

/// <summary>
/// A top-bar refresh event of UIEventHandler: listeners are added with += and removed with -=, and
/// Invoke calls them in the order they were added.
/// </summary>
public class UIEvent {

	Action m_listeners = delegate {};

	public void Invoke() {
		m_listeners();
	}

	public static UIEvent operator +(UIEvent e, Action listener) {
		e = e ?? new UIEvent();
		e.m_listeners += listener;
		return e;
	}

	public static UIEvent operator -(UIEvent e, Action listener) {
		if (e != null) {
			e.m_listeners -= listener;
		}
		return e;
	}
}
