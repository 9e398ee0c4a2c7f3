// Stand-in for the host engine's UnityEngine.RectTransform: a Transform with anchors, pivot and size, as UI layout keeps them.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Edge { Left, Right, Top, Bottom }

		internal RectTransform() { }

		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta = new Vector2(100f, 100f);

		Vector2 ParentSize { get { return m_parent is RectTransform p ? p.rect.size : Vector2.zero; } }

		// Where anchoredPosition 0 lies in the parent's local space.
		Vector2 AnchorReference
		{
			get
			{
				if (!(m_parent is RectTransform p))
					return Vector2.zero;
				Rect pr = p.rect;
				Vector2 a = new Vector2(Mathf.LerpUnclamped(anchorMin.x, anchorMax.x, pivot.x), Mathf.LerpUnclamped(anchorMin.y, anchorMax.y, pivot.y));
				return pr.position + Vector2.Scale(a, pr.size);
			}
		}

		public Vector2 anchoredPosition
		{
			// Only the local position is stored, so changing anchors, pivot or the parent's size
			// shifts anchoredPosition and leaves the object in place; Unity keeps anchoredPosition
			// and moves the object.
			get { return (Vector2)m_localPosition - AnchorReference; }
			set { Vector2 v = value + AnchorReference; m_localPosition = new Vector3(v.x, v.y, m_localPosition.z); }
		}

		public Vector3 anchoredPosition3D
		{
			get { Vector2 a = anchoredPosition; return new Vector3(a.x, a.y, m_localPosition.z); }
			set { anchoredPosition = value; m_localPosition.z = value.z; }
		}

		public Rect rect
		{
			get
			{
				Vector2 size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
				return new Rect(-Vector2.Scale(pivot, size), size);
			}
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int i = edge == Edge.Top || edge == Edge.Bottom ? 1 : 0;
			bool fromMax = edge == Edge.Top || edge == Edge.Right;
			float a = fromMax ? 1 : 0;
			Vector2 min = anchorMin, max = anchorMax, s = sizeDelta, p = anchoredPosition;
			min[i] = a;
			max[i] = a;
			anchorMin = min;
			anchorMax = max;
			s[i] = size;
			sizeDelta = s;
			p[i] = fromMax ? -inset - size * (1 - pivot[i]) : inset + size * pivot[i];
			anchoredPosition = p;
		}

		void GetLocalCorners(Vector3[] fourCornersArray)
		{
			Rect r = rect;
			fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
			fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
			fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
			fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++)
				fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}
	}
}
