// Stand-in for the DOTween plug-in's DOTween class: creates tweens and sequences and plays them from a hidden object's Update, as the plug-in does.
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	// The plug-in's hidden "[DOTween]" object: advances every playing tween each frame.
	internal class DOTweenComponent : MonoBehaviour
	{
		void Update()
		{
			DOTween.Update(Time.deltaTime);
		}
	}
}

namespace DG.Tweening
{
	public static class DOTween
	{
		static readonly List<Tween> s_playing = new List<Tween>();
		static DOTweenComponent s_component;

		public static Sequence Sequence() { return new Sequence(); }

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new Tweener(null, duration, () =>
			{
				float start = getter();
				return t => setter(start + (endValue - start) * t);
			});
		}

		// A new tween plays from the next frame on.
		internal static void Add(Tween t)
		{
			if (s_component == null)
			{
				// No runner (first use, or the host destroyed everything): tweens of the old objects are dropped.
				s_playing.Clear();
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				s_component = go.AddComponent<DOTweenComponent>();
			}
			s_playing.Add(t);
		}

		internal static void Remove(Tween t) { s_playing.Remove(t); }

		internal static void Update(float deltaTime)
		{
			// Tweens created by callbacks during this update start on the next one.
			foreach (Tween t in s_playing.ToArray())
			{
				if (!t.m_killed)
					t.Update(deltaTime);
			}
			s_playing.RemoveAll(t => t.m_killed);
		}
	}
}
