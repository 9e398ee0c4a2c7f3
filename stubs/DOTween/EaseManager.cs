// Stand-in for the DOTween plug-in's DG.Tweening.Core.Easing.EaseManager: the ease curves the callers name.
using System;
using DG.Tweening;

namespace DG.Tweening.Core.Easing
{
	public static class EaseManager
	{
		// Maps a linear progress t (0..1) to the eased progress; Unset is the plug-in's default, OutQuad.
		public static float Evaluate(Ease ease, float t)
		{
			// The overshoot is fixed here at DOTween's default of 1.70158, while in DOTween each
			// tween can pass its own overshoot through SetEase.
			const float back = 1.70158f * 1.525f;
			switch (ease)
			{
				case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
				case Ease.InQuad: return t * t;
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
				case Ease.InQuint: return t * t * t * t * t;
				case Ease.OutQuint: return 1f - (float)Math.Pow(1f - t, 5);
				case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
				case Ease.InOutBack:
					if (t < 0.5f)
						return 2f * t * 2f * t * ((back + 1f) * 2f * t - back) / 2f;
					float u = 2f * t - 2f;
					return (u * u * ((back + 1f) * u + back) + 2f) / 2f;
				case Ease.OutBounce: return Bounce(t);
				default: return 1f - (1f - t) * (1f - t);
			}
		}

		static float Bounce(float t)
		{
			if (t < 1f / 2.75f)
				return 7.5625f * t * t;
			if (t < 2f / 2.75f)
			{
				t -= 1.5f / 2.75f;
				return 7.5625f * t * t + 0.75f;
			}
			if (t < 2.5f / 2.75f)
			{
				t -= 2.25f / 2.75f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
