/*
 * Drives a material of its own on an Image or SpriteRenderer from public fields, so tweens and the
 * inspector can change the effect by writing plain values. Each frame SetColors compares
 * Saturation, BlackAndWhiteAmount and ColorEnabled with cached copies and only toggles shader
 * keywords or sets floats when something changed. OnEnable must run first to create the material,
 * since every other member reads or writes it. The animation methods never touch the shader
 * settings directly; they tween the public fields with DOTween and let the next Update push the
 * values into the material.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ImageColorAnimator : MonoBehaviour
{
	public float Saturation;
	public float BlackAndWhiteAmount;
	public bool ColorEnabled;
	public bool TriggerAnimation;
	
	private Material m_material;

	private bool m_saturationEnabled;
	private bool m_bwEnabled;
	private float m_saturation;
	private float m_blackandwhite;
	private Color m_color;
	private bool m_colorEnabled;

	public Color Color {
		get {
			return m_material.color;
		}
		set {
			m_material.color = value;
		}
	}

	private void OnEnable ()
	{
		// The material is built only once, so re-enabling keeps the same instance and any color
		// already tweened onto it; without an Image the object must carry a SpriteRenderer.
		if (m_material == null) {
			if (GetComponent<Image>()) {
				Shader shader = Shader.Find("SYRIVO/BlackAndWhiteUI");
				m_material = new Material(shader);
				GetComponent<Image>().material = m_material;
			} else {
				Shader shader = Shader.Find("SYRIVO/BlackAndWhiteSprite");
				m_material = new Material(shader);
				GetComponent<SpriteRenderer>().material = m_material;
			}
			SetColors();
		}
	}

	public void SetColors ()
	{
		// A keyword is enabled only on the change from off to on, tracked by m_saturationEnabled,
		// and a value above zero costs a SetFloat only when it differs from last frame's value.
		if (Saturation > 0) {
			if (!m_saturationEnabled) {
				m_material.EnableKeyword("BT_SATURATE");
			}
			if (m_saturation != Saturation) {
				m_material.SetFloat("_Saturate", Saturation);
			}
			m_saturationEnabled = true;
		}
		else {
			if (m_saturationEnabled) {
				m_material.DisableKeyword("BT_SATURATE");
			}
			m_saturationEnabled = false;
		}
		m_saturation = Saturation;

		if (BlackAndWhiteAmount > 0) {
			if (!m_bwEnabled) {
				m_material.EnableKeyword("BT_BLACKANDWHITE");
			}
			if (m_blackandwhite != BlackAndWhiteAmount) {
				m_material.SetFloat("_BlackAndWhite", BlackAndWhiteAmount);
			}
			m_blackandwhite = BlackAndWhiteAmount;
			m_bwEnabled = true;
		}
		else {
			if (m_bwEnabled) {
				m_material.DisableKeyword("BT_BLACKANDWHITE");
			}
			m_bwEnabled = false;
		}


		if (m_colorEnabled != ColorEnabled) {
			if (ColorEnabled) {
				m_material.EnableKeyword("BT_COLOR");
			} else {
				m_material.DisableKeyword("BT_COLOR");
			}
			m_colorEnabled = ColorEnabled;
		}

	}

	private void Update ()
	{
		SetColors();
		// TriggerAnimation works as a one-shot flag: it is cleared before the call, so setting it
		// once starts a single highlight of 1 second with a 0.5 second hold.
		if (TriggerAnimation) {
			TriggerAnimation = false;
			AnimateHighLight(1, 0.5f);
		}
	}

	/// <summary>
	/// Saturation jumps to 1 at once, before the delay, then eases to 0, and the callback runs
	/// after both, at delay + duration.
	/// </summary>
	public void AnimateWhiteToColor(float duration, float delay, System.Action callback)
	{
		Sequence s = DOTween.Sequence();
		Saturation = 1f;
		s.AppendInterval(delay);
		s.Append(
			DOTween.To(() => Saturation, x => Saturation = x, 0, duration).SetEase(Ease.OutCubic));
		s.AppendCallback(() => {
			if (callback != null) callback();
		});
	}

	/// <summary>
	/// Tweens the material color to white, holds for delay, resets the effect fields so Saturation
	/// restarts at 1, then eases it to 0; with (1, 0.5) the sequence lasts 1 + 0.5 + 0.1 + 1 = 2.6
	/// seconds.
	/// </summary>
	public void AnimateHighLight (float duration, float delay)
	{
		Sequence s = DOTween.Sequence();
		s.Append(m_material.DOColor(Color.white, duration));
		s.AppendInterval(delay);
		s.AppendCallback(()  => {
			ColorEnabled = false;
			BlackAndWhiteAmount = 0;
			Saturation = 1;
		});
		s.AppendInterval(0.1f);
		s.Append(
			DOTween.To(() => Saturation, x => Saturation = x, 0, duration).SetEase(Ease.OutCubic));

	}
}
