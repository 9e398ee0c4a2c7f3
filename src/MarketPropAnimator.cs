/*
 * Plays a prop group's unlock animation. Each child with a SpriteRenderer is activated, lifted,
 * and dropped back after a random delay, while one particle system bursts at its landing spot and
 * the world camera shakes. TriggerUnlock is an inspector flag that Update consumes to run the
 * animation once, destroying the previous particle effect first.
 */
using DG.Tweening;
using DG.Tweening.Core.Easing;
using UnityEngine;
using UnityEngine.UI;
public class MarketPropAnimator : MonoBehaviour
{
	public bool TriggerUnlock;

	public float DropTime = 1f;

	public float ColorTime = 1f;

	public float ColorDelay = 1f;

	public float MaxStartDelay = 0.5f;

	public float LiftPropBy = 1100f;

	public float WorldCameraShakeDuration = 0.2f;

	public float WorldCameraShakeStrength = 0.1f;

	private ParticleSystem m_ps;

	private void Update()
	{
		if (TriggerUnlock)
		{
			if (m_ps != null)
			{
				Object.Destroy(m_ps.gameObject);
			}
			TriggerUnlock = false;
			TriggerUnlockOnChildren();
		}
	}

	public void TriggerUnlockOnChildren()
	{
		GameObject effect = Object.Instantiate(SingletonPersistentBehaviour<CommonPrefabs>.Instance.MapPropEffect);
		m_ps = effect.GetComponent<ParticleSystem>();
		m_ps.transform.SetParent(base.transform, false);
		foreach (Transform item in base.transform)
		{
			if (item.gameObject.GetComponent<SpriteRenderer>() != null)
			{
				item.gameObject.SetActive(true);
				TriggerUnlockingAnimation(item.gameObject);
			}
		}
	}

	public void TriggerUnlockingAnimation(GameObject prop)
	{
		// original is captured before the lift, so the drop tween and the particle burst both
		// target the prop's resting position.
		Vector3 original = prop.transform.localPosition;
		ImageColorAnimator imageColorAnimator = prop.gameObject.AddComponent<ImageColorAnimator>();
		Vector3 localPosition = original;
		localPosition.y += LiftPropBy;
		prop.transform.localPosition = localPosition;
		Sequence s = DOTween.Sequence();
		s.AppendInterval(Random.Range(0f, MaxStartDelay));
		s.Append(prop.transform.DOLocalMove(original, DropTime).SetEase(Ease.InQuad));
		s.AppendCallback(delegate
		{
			m_ps.transform.localPosition = original;
			m_ps.Emit(10);
			SingletonBehaviour<WorldMap>.Instance.WorldCamera.transform.DOShakePosition(WorldCameraShakeDuration, WorldCameraShakeStrength);
		});
		// The color fade runs separately from the drop sequence, and the added animator component
		// destroys itself when the fade completes.
		imageColorAnimator.AnimateWhiteToColor(ColorTime, ColorDelay, delegate
		{
			Object.Destroy(imageColorAnimator);
		});
	}
}
