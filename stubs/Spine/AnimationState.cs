// Stand-in for the Spine runtime's animation state (Spine.AnimationState, TrackEntry, Animation, Skeleton), in its older form with the (state, trackIndex, loopCount) Complete event: it records the animation set on each track and raises Complete when it has played.
using System.Collections.Generic;

namespace Spine
{
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

	public class Animation
	{
		// The skeleton data is not here, so every animation plays for this long.
		internal const float DefaultDuration = 1f;

		public string Name { get; private set; }
		public float Duration { get; private set; }

		internal Animation(string name)
		{
			Name = name;
			Duration = DefaultDuration;
		}
	}

	public class TrackEntry
	{
		public Animation Animation { get; internal set; }
		public bool Loop { get; internal set; }
		public float Time { get; internal set; }
	}

	public class AnimationState
	{
		readonly List<TrackEntry> m_tracks = new List<TrackEntry>();
		readonly UnityEngine.Object m_owner;

		public event CompleteDelegate Complete;

		internal AnimationState(UnityEngine.Object owner)
		{
			m_owner = owner;
		}

		internal bool OwnerGone { get { return m_owner == null; } }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			while (m_tracks.Count <= trackIndex)
				m_tracks.Add(null);
			TrackEntry entry = new TrackEntry { Animation = new Animation(animationName), Loop = loop };
			m_tracks[trackIndex] = entry;
			Unity.SkeletonUpdater.Play(this);
			return entry;
		}

		// An animation that has played to its end stays current until another is set.
		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < m_tracks.Count ? m_tracks[trackIndex] : null;
		}

		internal void Update(float delta)
		{
			for (int i = 0; i < m_tracks.Count; i++)
			{
				TrackEntry entry = m_tracks[i];
				if (entry == null)
					continue;
				float duration = entry.Animation.Duration;
				float last = entry.Time;
				entry.Time += delta;
				int loops = (int)(entry.Time / duration);
				bool completed = entry.Loop ? loops > (int)(last / duration) : last < duration && entry.Time >= duration;
				if (completed && Complete != null)
					Complete(this, i, loops);
			}
		}
	}

	public class Skeleton
	{
		public bool FlipX { get; set; }

		// Bones and slots are not modelled, so there is no pose to put back.
		public void SetToSetupPose()
		{
		}
	}
}
