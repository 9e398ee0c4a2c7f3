/*
 * Serializable settings for the popup's intro, consumed by StealPopupAnimator. Its Start
 * schedules, through DOTween sequences, two anchored-position slides, one delayed Spine animation
 * and one delayed sibling reorder.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

[System.Serializable]
public class TransitionDefinition
{
	public RectTransform Rect;
	public Vector2 StartPosition;
	public float StartTime;
	public float Time;
	public Ease Ease = Ease.OutCubic;
}

[System.Serializable]
public class TriggerSpineAnimation
{
	public GameObject SpineObject;
	public string Animation;
	public float StartTime;
	public bool Loop;
}

[System.Serializable]
public class ChildReorder
{
	public enum OrderType
	{
		First,
		Last
	}

	public RectTransform Rect;
	public OrderType Order;
	public float Time;
}

public class StealPopupAnimator : MonoBehaviour 
{
	public TransitionDefinition PanelStartMove;
	public TransitionDefinition GuyStartMove;
	public TriggerSpineAnimation SpineAnimation;
	public ChildReorder ChildReorder;

	void CreateAnchorMoveTween(TransitionDefinition def)
	{
		// The rect's laid-out position is the end point: it jumps to StartPosition and slides back
		// after StartTime. For example, layout (0, 0) with StartPosition (0, -500) starts 500
		// units below.
		Vector2 endpos = def.Rect.anchoredPosition;
		def.Rect.anchoredPosition = def.StartPosition;

		var s = DOTween.Sequence();
		s.AppendInterval(def.StartTime);
		s.Append(def.Rect.DOAnchorPos(endpos, def.Time).SetEase(def.Ease));
	}

	void SpineAnimationTrigger(TriggerSpineAnimation trigger)
	{
		// A missing object is skipped silently; an object without a SkeletonGraphic logs a
		// warning.
		if (trigger.SpineObject == null)
			return;

		SkeletonGraphic graph = trigger.SpineObject.GetComponent<SkeletonGraphic>();
		if(graph == null)
		{
			Debug.LogWarning("No SkeletonAnimation on " + trigger.SpineObject);
			return;
		}

		var s = DOTween.Sequence();
		s.InsertCallback(trigger.StartTime, () =>
		{
			graph.AnimationState.SetAnimation(0, trigger.Animation, trigger.Loop);
		});
	}

	void ChildReordering(ChildReorder order)
	{
		var s = DOTween.Sequence();
		// After Time seconds, moves the rect first or last among its siblings; the last sibling
		// draws on top.
		s.InsertCallback(order.Time, () =>
		{
			if (order.Order == ChildReorder.OrderType.First)
				order.Rect.SetAsFirstSibling();
			else
				order.Rect.SetAsLastSibling();
		});
	}

	private void Start()
	{
		CreateAnchorMoveTween(PanelStartMove);
		CreateAnchorMoveTween(GuyStartMove);
		SpineAnimationTrigger(SpineAnimation);
		ChildReordering(ChildReorder);
	}
}
