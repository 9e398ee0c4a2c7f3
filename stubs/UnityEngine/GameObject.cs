// Stand-in for the host engine's UnityEngine.GameObject: a named object in the hierarchy holding components, active or not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_live;
		internal bool m_placeholder;
		internal bool m_dontDestroyOnLoad;

		/// <summary>
		/// Any string can be set here, while Unity throws when the tag is not defined in the
		/// project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_live = !Host.s_creatingDetached;
			bool rect = components.Contains(typeof(RectTransform));
			m_transform = rect ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			Host.ObjectCreated(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform))
					AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); } }
		internal bool IsLive { get { return m_transform.root.m_gameObject.m_live; } }

		public bool CompareTag(string tag) { return this.tag == tag; }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value)
				return;
			m_activeSelf = value;
			if (value && !IsLive)
				m_transform.root.m_gameObject.m_live = true; // an activated placeholder joins the scene
			Host.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			// Gives the object's existing Transform in this stub; Unity refuses to add a second
			// Transform and returns null.
			if (type == typeof(Transform))
				return m_transform;
			if (type == typeof(RectTransform))
				return MakeRectTransform();
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
					if (req != null && req != type && GetComponent(req) == null)
						AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			Host.Sync(this);
			return c;
		}

		// A GameObject holds a Transform or a RectTransform; asking for the latter swaps it in.
		internal RectTransform MakeRectTransform()
		{
			if (m_transform is RectTransform rt)
				return rt;
			Transform old = m_transform;
			rt = new RectTransform();
			rt.m_gameObject = this;
			rt.m_parent = old.m_parent;
			rt.m_children.AddRange(old.m_children);
			foreach (Transform child in rt.m_children)
				child.m_parent = rt;
			if (old.m_parent != null)
				old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = rt;
			rt.m_localPosition = old.m_localPosition;
			rt.m_localRotation = old.m_localRotation;
			rt.m_localScale = old.m_localScale;
			m_components[0] = rt;
			m_transform = rt;
			old.m_destroyed = true;
			return rt;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			return m_placeholder ? Host.PlaceholderComponent(this, type) : null;
		}

		public T[] GetComponents<T>() { return m_components.OfType<T>().ToArray(); }
		public Component[] GetComponents(Type type) { return m_components.Where(type.IsInstanceOfType).ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(m_components.OfType<T>()); }

		IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in m_transform.m_children.ToArray())
				foreach (GameObject g in child.m_gameObject.SelfAndDescendants(includeInactive))
					yield return g;
		}

		IEnumerable<GameObject> SelfAndAncestors(bool includeInactive)
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
				if (includeInactive || t.m_gameObject.activeInHierarchy)
					yield return t.m_gameObject;
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component found = SelfAndDescendants(includeInactive).SelectMany(g => g.m_components).FirstOrDefault(type.IsInstanceOfType);
			return found == null && m_placeholder ? Host.PlaceholderComponent(this, type) : found;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.m_components).OfType<T>().ToArray(); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return SelfAndDescendants(includeInactive).SelectMany(g => g.m_components).Where(type.IsInstanceOfType).ToArray(); }

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type) { return SelfAndAncestors(false).SelectMany(g => g.m_components).FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
		public T[] GetComponentsInParent<T>(bool includeInactive) { return SelfAndAncestors(includeInactive).SelectMany(g => g.m_components).OfType<T>().ToArray(); }

		// By name, or by path "a/b" ("/a/b" from a root); active objects only, as the engine does.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Host.LiveObjects())
			{
				if (!g.activeInHierarchy)
					continue;
				Transform t = g.m_transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.m_gameObject.name == parts[i])
				{
					t = t.m_parent;
					i--;
				}
				if (i < 0 && (!rooted || t == null))
					return g;
			}
			return null;
		}
	}
}
