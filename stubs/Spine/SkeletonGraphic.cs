// Stand-in for the Spine runtime's Unity component Spine.Unity.SkeletonGraphic: a UI skeleton with its AnimationState and Skeleton, whose animations advance each frame from a hidden object, like the tweens.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
	public class SkeletonGraphic : MonoBehaviour
	{
		AnimationState m_state;
		Skeleton m_skeleton;

		// Made on first use, so a skeleton that has not woken up yet still plays what is set on it.
		public AnimationState AnimationState
		{
			get
			{
				if (m_state == null)
					m_state = new AnimationState(this);
				return m_state;
			}
		}

		public Skeleton Skeleton
		{
			get
			{
				if (m_skeleton == null)
					m_skeleton = new Skeleton();
				return m_skeleton;
			}
		}
	}

	// The hidden "[Spine]" object: advances every animation state that has played something, until its skeleton is destroyed.
	internal class SkeletonUpdater : MonoBehaviour
	{
		static readonly List<AnimationState> s_states = new List<AnimationState>();
		static SkeletonUpdater s_instance;

		internal static void Play(AnimationState state)
		{
			if (s_instance == null)
			{
				GameObject go = new GameObject("[Spine]");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<SkeletonUpdater>();
			}
			if (!s_states.Contains(state))
				s_states.Add(state);
		}

		void Update()
		{
			s_states.RemoveAll(s => s.OwnerGone);
			foreach (AnimationState state in s_states.ToArray())
				state.Update(Time.deltaTime);
		}
	}
}
