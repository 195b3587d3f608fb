// Stand-in for Spine's SkeletonData and Animation: the bones, slots, skins and timed animations a host sets up (Spine loads them from an export).
using System;
using System.Collections.Generic;

namespace Spine
{
	public class SkeletonData
	{
		internal readonly List<BoneData> bones = new List<BoneData>();
		internal readonly List<SlotData> slots = new List<SlotData>();
		internal readonly List<Skin> skins = new List<Skin> { new Skin("default") };
		internal readonly List<Animation> animations = new List<Animation>();

		public Animation FindAnimation(string animationName)
		{
			return animations.Find(a => a.name == animationName);
		}

		/// <summary>Host API: a bone, after its parent (null for the root), with its setup pose.</summary>
		public void AddBone(string name, string parent, float x, float y, float rotation, float scaleX = 1, float scaleY = 1)
		{
			var parentData = parent == null ? null : bones.Find(b => b.name == parent);
			if (parent != null && parentData == null)
				throw new ArgumentException("Parent bone not found: " + parent);
			bones.Add(new BoneData { name = name, parent = parentData, x = x, y = y, rotation = rotation, scaleX = scaleX, scaleY = scaleY });
		}

		/// <summary>Host API: a slot on a bone, showing the named attachment (or none) in the setup pose.</summary>
		public void AddSlot(string name, string bone, string attachment)
		{
			var boneData = bones.Find(b => b.name == bone);
			if (boneData == null)
				throw new ArgumentException("Bone not found: " + bone);
			slots.Add(new SlotData { name = name, bone = boneData, attachment = attachment });
		}

		/// <summary>Host API: the skin (made when new; "default" is always there) gives the slot the attachment under that name.</summary>
		public void AddAttachment(string skin, string slot, string name, string attachment = null)
		{
			var found = skins.Find(s => s.name == skin);
			if (found == null)
				skins.Add(found = new Skin(skin));
			found.attachments[slot + "/" + name] = attachment ?? name;
		}

		/// <summary>Host API: an animation, to which events are added.</summary>
		public Animation AddAnimation(string name, float duration)
		{
			var animation = new Animation(name, duration);
			animations.Add(animation);
			return animation;
		}
	}

	internal class BoneData
	{
		internal string name;
		internal BoneData parent;
		internal float x, y, rotation, scaleX, scaleY;
	}

	internal class SlotData
	{
		internal string name, attachment;
		internal BoneData bone;
	}

	/// <summary>Attachments by slot and name: a skin swaps what the same name shows.</summary>
	public class Skin
	{
		public readonly string name;
		internal readonly Dictionary<string, string> attachments = new Dictionary<string, string>();

		internal Skin(string name)
		{
			this.name = name;
		}

		internal string Get(string slot, string key)
		{
			string attachment;
			return attachments.TryGetValue(slot + "/" + key, out attachment) ? attachment : null;
		}
	}

	public class Animation
	{
		public readonly string name;
		internal readonly float duration;
		internal readonly List<KeyValuePair<float, Event>> events = new List<KeyValuePair<float, Event>>();

		internal Animation(string name, float duration)
		{
			this.name = name;
			this.duration = duration;
		}

		/// <summary>Host API: an event raised when the animation passes the time.</summary>
		public void AddEvent(float time, string name, string text = null)
		{
			events.Add(new KeyValuePair<float, Event>(time, new Event(new EventData(name, text))));
			events.Sort((a, b) => a.Key.CompareTo(b.Key));
		}
	}

	public class EventData
	{
		public string Name { get; private set; }
		public string String { get; private set; }

		internal EventData(string name, string text)
		{
			Name = name;
			String = text;
		}
	}

	public class Event
	{
		public EventData Data { get; private set; }

		internal Event(EventData data)
		{
			Data = data;
		}
	}
}
