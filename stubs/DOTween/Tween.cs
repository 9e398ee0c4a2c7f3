// Stand-in for the DOTween plug-in's tweens (DG.Tweening.Tween, Tweener, Sequence): they reach their end values and run their callbacks in order over the frames of their duration.
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Easing;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Unset, InSine, InOutSine, InQuad, OutQuad, InCubic, OutCubic, InQuint, OutQuint, InCirc, InOutBack, OutBounce }

	public enum RotateMode { Fast, FastBeyond360 }

	public abstract class Tween
	{
		internal float m_duration;
		internal float m_position;
		internal object m_target;
		internal TweenCallback m_onComplete;
		internal bool m_isSequenced;
		internal bool m_complete;
		internal bool m_killed;

		// Sets the tween's values as they are at the given time from its start.
		internal abstract void Goto(float position);

		/// <summary>
		/// Jumps to the end, running the callbacks not yet reached, then OnComplete. Does nothing on
		/// a tween that has already completed or that sits in a sequence.
		/// </summary>
		public void Complete()
		{
			if (m_complete || m_killed || m_isSequenced)
				return;
			m_position = m_duration;
			Goto(m_duration);
			Finish();
		}

		internal bool TargetGone()
		{
			// As the plug-in's safe mode: a tween whose target was destroyed stops silently.
			UnityEngine.Object o = m_target as UnityEngine.Object;
			return (object)o != null && o == null;
		}

		internal void Update(float deltaTime)
		{
			if (TargetGone())
			{
				m_killed = true;
				return;
			}
			m_position = Math.Min(m_position + deltaTime, m_duration);
			// As the plug-in's safe mode: a tween whose update throws is killed and logged, and the others go on.
			try { Goto(m_position); }
			catch (Exception e) { m_killed = true; UnityEngine.Debug.LogError(e); return; }
			if (m_position >= m_duration)
				Finish();
		}

		internal void Finish()
		{
			if (m_complete)
				return;
			m_complete = true;
			m_killed = true;
			Run(m_onComplete);
		}

		internal static void Run(TweenCallback callback)
		{
			if (callback == null)
				return;
			// As the plug-in's safe mode: an error in a callback is logged and the tweens go on.
			try { callback(); }
			catch (Exception e) { UnityEngine.Debug.LogError(e); }
		}
	}

	public class Tweener : Tween
	{
		internal Ease m_ease = Ease.OutQuad;
		readonly Func<Action<float>> m_startup;
		Action<float> m_apply;

		// startup reads the start values when the tween first plays and returns the setter for an eased 0..1 progress.
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			m_target = target;
			m_duration = duration;
			m_startup = startup;
			DOTween.Add(this);
		}

		internal override void Goto(float position)
		{
			if (m_apply == null)
				m_apply = m_startup();
			m_apply(EaseManager.Evaluate(m_ease, m_duration > 0f ? position / m_duration : 1f));
		}
	}

	public sealed class Sequence : Tween
	{
		class Item
		{
			public float Time;
			public Tween Tween;
			public TweenCallback Callback;
			public bool Done;
		}

		// Ordered by start time; items with the same time keep the order they were added in.
		readonly List<Item> m_items = new List<Item>();
		float m_lastAppendTime;

		internal Sequence()
		{
			DOTween.Add(this);
		}

		public Sequence Append(Tween t)
		{
			m_lastAppendTime = m_duration;
			return Insert(m_duration, t);
		}

		// Starts together with the tween appended last.
		public Sequence Join(Tween t) { return Insert(m_lastAppendTime, t); }

		public Sequence Insert(float atPosition, Tween t)
		{
			t.m_isSequenced = true;
			DOTween.Remove(t);
			Add(new Item { Time = atPosition, Tween = t });
			m_duration = Math.Max(m_duration, atPosition + t.m_duration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			m_duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(m_duration, callback); }

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			Add(new Item { Time = atPosition, Callback = callback });
			m_duration = Math.Max(m_duration, atPosition);
			return this;
		}

		void Add(Item item)
		{
			int i = m_items.Count;
			while (i > 0 && m_items[i - 1].Time > item.Time)
				i--;
			m_items.Insert(i, item);
		}

		internal override void Goto(float position)
		{
			// Indexed, as a callback may complete this sequence and run the rest of it first.
			for (int i = 0; i < m_items.Count && m_items[i].Time <= position; i++)
			{
				Item item = m_items[i];
				if (item.Done)
					continue;
				if (item.Callback != null)
				{
					item.Done = true;
					Run(item.Callback);
					continue;
				}
				if (item.Tween.TargetGone())
				{
					item.Done = true;
					continue;
				}
				float local = Math.Min(position - item.Time, item.Tween.m_duration);
				item.Tween.Goto(local);
				if (local >= item.Tween.m_duration)
				{
					item.Done = true;
					item.Tween.Finish();
				}
			}
		}
	}
}
