// Stand-in for the DOTween plug-in's shortcut and settings extensions (DO* on Transform, RectTransform, Image, Material, CanvasGroup, Camera; SetEase, OnComplete).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.position;
				return t => target.position = start + (endValue - start) * t;
			});
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localPosition;
				return t => target.localPosition = start + (endValue - start) * t;
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.localPosition.y;
				return t =>
				{
					Vector3 p = target.localPosition;
					p.y = start + (endValue - start) * t;
					target.localPosition = p;
				};
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 end = new Vector3(endValue, endValue, endValue);
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return t => target.localScale = start + (end - start) * t;
			});
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.localScale.y;
				return t =>
				{
					Vector3 s = target.localScale;
					s.y = start + (endValue - start) * t;
					target.localScale = s;
				};
			});
		}

		// Adds its change to whatever else moves the scale, so it blends with other tweens.
		public static Tweener DOBlendableScaleBy(this Transform target, Vector3 byValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 applied = Vector3.zero;
				return t =>
				{
					Vector3 now = byValue * t;
					target.localScale += now - applied;
					applied = now;
				};
			});
		}

		// Fast turns each axis the short way round; FastBeyond360 goes straight to the given angles.
		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.eulerAngles;
				Vector3 change = endValue - start;
				if (mode == RotateMode.Fast)
					change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
				return t => target.eulerAngles = start + change * t;
			});
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localScale;
				return t => target.localScale = start + punch * Punch(t, vibrato, elasticity);
			});
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localEulerAngles;
				return t => target.localEulerAngles = start + punch * Punch(t, vibrato, elasticity);
			});
		}

		// Random offsets around the start position that fade out; it ends where it started.
		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f)
		{
			// A new random offset is drawn every frame, so how fast it shakes depends on the frame
			// rate; DOTween instead moves between a number of random points set by its vibrato
			// argument.
			System.Random random = new System.Random();
			return new Tweener(target, duration, () =>
			{
				Vector3 start = target.localPosition;
				return t =>
				{
					Vector3 offset = new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f);
					target.localPosition = t >= 1f ? start : start + offset * strength * (1f - t);
				};
			});
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Vector2 start = target.anchoredPosition;
				return t => target.anchoredPosition = start + (endValue - start) * t;
			});
		}

		public static Tweener DOColor(this Image target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Color start = target.color;
				return t => target.color = start + (endValue - start) * t;
			});
		}

		// The end value is kept within 0..1, as the plug-in does.
		public static Tweener DOFillAmount(this Image target, float endValue, float duration)
		{
			endValue = Mathf.Clamp01(endValue);
			return new Tweener(target, duration, () =>
			{
				float start = target.fillAmount;
				return t => target.fillAmount = start + (endValue - start) * t;
			});
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				Color start = target.color;
				return t => target.color = start + (endValue - start) * t;
			});
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.alpha;
				return t => target.alpha = start + (endValue - start) * t;
			});
		}

		public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
		{
			return new Tweener(target, duration, () =>
			{
				float start = target.fieldOfView;
				return t => target.fieldOfView = start + (endValue - start) * t;
			});
		}

		// A swing towards the punch and back that dies down to zero at t = 1; elasticity scales the swings past the start.
		static float Punch(float t, int vibrato, float elasticity)
		{
			if (t >= 1f)
				return 0f;
			// This is a decaying sine with vibrato + 1 half swings over the whole duration;
			// DOTween instead moves the value along a path of keyframes built from vibrato and
			// duration.
			float swing = (float)Math.Sin(t * Math.PI * (vibrato + 1));
			if (swing < 0f)
				swing *= elasticity;
			return swing * (1f - t);
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// This works only on a Tweener, so a Sequence cannot take an ease here; in DOTween,
		/// SetEase works on any Tween.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tweener
		{
			t.m_ease = ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.m_onComplete = action;
			return t;
		}
	}
}
