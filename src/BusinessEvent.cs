using System;

/// <summary>
/// A game-wide event: listeners are added with += and removed with -=, and Invoke calls them in
/// the order they were added. Adding to an event that was not created yet creates it.
/// </summary>
public class BusinessEvent {

	Action m_listeners = delegate {};

	public void Invoke() {
		m_listeners();
	}

	public static BusinessEvent operator +(BusinessEvent e, Action listener) {
		e = e ?? new BusinessEvent();
		e.m_listeners += listener;
		return e;
	}

	public static BusinessEvent operator -(BusinessEvent e, Action listener) {
		if (e != null) {
			e.m_listeners -= listener;
		}
		return e;
	}
}

/// <summary>
/// A game-wide event with an argument, as BusinessEvent.
/// </summary>
public class BusinessEvent<T> {

	Action<T> m_listeners = delegate {};

	public void Invoke(T arg) {
		m_listeners(arg);
	}

	public static BusinessEvent<T> operator +(BusinessEvent<T> e, Action<T> listener) {
		e = e ?? new BusinessEvent<T>();
		e.m_listeners += listener;
		return e;
	}

	public static BusinessEvent<T> operator -(BusinessEvent<T> e, Action<T> listener) {
		if (e != null) {
			e.m_listeners -= listener;
		}
		return e;
	}
}
