// Stand-in for the host engine's UnityEngine.Input and Touch: no input reaches it, so there are no touches and the mouse rests at the origin.
using System;

namespace UnityEngine
{
	public static class Input
	{
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition { get { return Vector3.zero; } }

		public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
	}
}
