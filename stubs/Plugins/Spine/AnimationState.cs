// Stand-in for Spine's AnimationState: tracks that play, loop, queue and raise Event and Complete.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Spine
{
	public class AnimationStateData
	{
		public SkeletonData skeletonData;

		internal AnimationStateData(SkeletonData skeletonData)
		{
			this.skeletonData = skeletonData;
		}
	}

	[Serializable]
	public class TrackEntry
	{
		internal bool loop, started;
		internal float time, delay;
		internal TrackEntry next;

		public Animation animation { get; private set; }

		internal TrackEntry(Animation animation, bool loop)
		{
			this.animation = animation;
			this.loop = loop;
		}

		public override string ToString()
		{
			return animation.name;
		}
	}

	/// <summary>Spine's rules: a looping entry raises Complete at the end of each loop, a non-looping one once, then holds its last frame.</summary>
	[Serializable]
	public class AnimationState
	{
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

		// States this runtime made; one missing here is Instantiate's copy, which must not keep its original's listeners.
		static readonly ConditionalWeakTable<AnimationState, object> made = new ConditionalWeakTable<AnimationState, object>();

		EventDelegate eventListeners;
		CompleteDelegate completeListeners;
		internal List<TrackEntry> tracks = new List<TrackEntry>();

		internal AnimationState(AnimationStateData data)
		{
			Data = data;
			made.Add(this, null);
		}

		public event EventDelegate Event { add { Own(); eventListeners += value; } remove { Own(); eventListeners -= value; } }
		public event CompleteDelegate Complete { add { Own(); completeListeners += value; } remove { Own(); completeListeners -= value; } }

		public AnimationStateData Data { get; private set; }

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			return SetAnimation(trackIndex, Find(animationName), loop);
		}

		/// <summary>Replaces the track's entry (and its queue) at once.</summary>
		public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
		{
			if (animation == null)
				throw new ArgumentNullException("animation");
			while (tracks.Count <= trackIndex)
				tracks.Add(null);
			return tracks[trackIndex] = new TrackEntry(animation, loop);
		}

		/// <summary>Queues after the track's last entry, starting that many seconds into it; a delay of 0 or less counts from its end.</summary>
		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var last = GetCurrent(trackIndex);
			if (last == null)
				return SetAnimation(trackIndex, animationName, loop);
			while (last.next != null)
				last = last.next;
			var entry = new TrackEntry(Find(animationName), loop);
			entry.delay = delay <= 0 ? delay + last.animation.duration : delay;
			return last.next = entry;
		}

		public TrackEntry GetCurrent(int trackIndex)
		{
			return trackIndex < tracks.Count ? tracks[trackIndex] : null;
		}

		public void ClearTrack(int trackIndex)
		{
			if (trackIndex < tracks.Count)
				tracks[trackIndex] = null;
		}

		public void ClearTracks()
		{
			tracks.Clear();
		}

		public override string ToString()
		{
			var playing = tracks.Where(t => t != null).Select(t => t.ToString()).ToArray();
			return playing.Length == 0 ? "<none>" : string.Join(", ", playing);
		}

		void Own()
		{
			object unused;
			if (made.TryGetValue(this, out unused))
				return;
			eventListeners = null;
			completeListeners = null;
			made.Add(this, null);
		}

		Animation Find(string animationName)
		{
			var animation = Data.skeletonData.FindAnimation(animationName);
			if (animation == null)
				throw new ArgumentException("Animation not found: " + animationName, "animationName");
			return animation;
		}

		/// <summary>Plays each track on by delta seconds; a queued entry takes over at its delay with the time left.</summary>
		internal void Update(float delta)
		{
			Own();
			for (int i = 0; i < tracks.Count; i++)
			{
				var entry = tracks[i];
				float left = delta;
				while (entry != null)
				{
					var next = entry.next;
					float end = entry.time + left;
					bool handOver = next != null && end >= next.delay;
					float to = handOver ? Math.Max(next.delay, entry.time) : end;
					if (!Advance(i, entry, to) || !handOver)
						break;
					left = end - to;
					tracks[i] = entry = next;
				}
			}
		}

		/// <summary>Raises the events passed and the ends reached; false when a listener changed the track.</summary>
		bool Advance(int track, TrackEntry entry, float to)
		{
			float from = entry.time, duration = entry.animation.duration;
			bool fresh = !entry.started;
			entry.started = true;
			entry.time = to;
			if (!entry.loop || duration <= 0)
			{
				if (!fresh && from >= duration)
					return true;
				return Fire(track, entry, fresh ? -1 : from, Math.Min(to, duration))
					&& (to < duration || Completed(track, entry, 1));
			}
			// Each loop k plays [k * duration, (k + 1) * duration]; its events at 0 are passed when the loop begins.
			int first = (int)(from / duration);
			for (int k = first; ; k++)
			{
				float start = k * duration;
				if (!Fire(track, entry, k == first && !fresh ? from - start : -1, Math.Min(to - start, duration)))
					return false;
				if (to < start + duration)
					return true;
				if (!Completed(track, entry, k + 1))
					return false;
			}
		}

		bool Fire(int track, TrackEntry entry, float after, float upTo)
		{
			foreach (var key in entry.animation.events)
				if (key.Key > after && key.Key <= upTo)
				{
					if (eventListeners != null)
						eventListeners(this, track, key.Value);
					if (GetCurrent(track) != entry)
						return false;
				}
			return true;
		}

		bool Completed(int track, TrackEntry entry, int loopCount)
		{
			if (completeListeners != null)
				completeListeners(this, track, loopCount);
			return GetCurrent(track) == entry;
		}
	}
}
