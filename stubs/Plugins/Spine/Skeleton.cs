// Stand-in for Spine's Skeleton, Bone and Slot: a posed bone tree with world transforms, flips, skins, slot attachments and a colour.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	[Serializable]
	public class Skeleton
	{
		internal SkeletonData data;
		internal List<Bone> bones = new List<Bone>();
		internal List<Slot> slots = new List<Slot>();
		internal Color color = Color.white;
		public Skin skin;
		public bool flipX, flipY;

		internal Skeleton(SkeletonData data)
		{
			this.data = data;
			foreach (var boneData in data.bones)
				bones.Add(new Bone { data = boneData, skeleton = this, parent = boneData.parent == null ? null : bones[data.bones.IndexOf(boneData.parent)] });
			foreach (var slotData in data.slots)
				slots.Add(new Slot { data = slotData });
			SetToSetupPose();
			UpdateWorldTransform();
		}

		public bool FlipX { get { return flipX; } set { flipX = value; } }

		public Bone FindBone(string boneName)
		{
			return bones.Find(b => b.data.name == boneName);
		}

		public Slot FindSlot(string slotName)
		{
			return slots.Find(s => s.data.name == slotName);
		}

		/// <summary>Spine's rule: slots showing an attachment of the old skin get the new skin's one of the same name; with no old skin, the setup attachments of the new one.</summary>
		public void SetSkin(string skinName)
		{
			var newSkin = data.skins.Find(s => s.name == skinName);
			if (newSkin == null)
				throw new ArgumentException("Skin not found: " + skinName, "skinName");
			foreach (var slot in slots)
			{
				string key = skin == null ? slot.data.attachment : slot.key;
				if (key == null || (skin != null && skin.Get(slot.data.name, key) != slot.attachment))
					continue;
				string attachment = newSkin.Get(slot.data.name, key);
				if (attachment != null)
				{
					slot.key = key;
					slot.attachment = attachment;
				}
			}
			skin = newSkin;
		}

		/// <summary>Shows the attachment the current skin (else the default skin) has under that name, or nothing for null.</summary>
		public void SetAttachment(string slotName, string attachmentName)
		{
			var slot = FindSlot(slotName);
			if (slot == null)
				throw new ArgumentException("Slot not found: " + slotName, "slotName");
			if (attachmentName != null && Resolve(slot, attachmentName) == null)
				throw new ArgumentException("Attachment not found: " + attachmentName + ", for slot: " + slotName, "attachmentName");
			Show(slot, attachmentName);
		}

		public void SetToSetupPose()
		{
			SetBonesToSetupPose();
			SetSlotsToSetupPose();
		}

		public void SetBonesToSetupPose()
		{
			foreach (var bone in bones)
				bone.SetToSetupPose();
		}

		public void SetSlotsToSetupPose()
		{
			foreach (var slot in slots)
				Show(slot, slot.data.attachment);
		}

		public void SetColor(Color color)
		{
			this.color = color;
		}

		public Color GetColor()
		{
			return color;
		}

		/// <summary>World transforms of all bones, parents first.</summary>
		public void UpdateWorldTransform()
		{
			foreach (var bone in bones)
				bone.UpdateWorldTransform();
		}

		internal void Show(Slot slot, string key)
		{
			slot.key = key;
			slot.attachment = key == null ? null : Resolve(slot, key);
		}

		string Resolve(Slot slot, string key)
		{
			return (skin == null ? null : skin.Get(slot.data.name, key)) ?? data.skins[0].Get(slot.data.name, key);
		}
	}

	[Serializable]
	public class Bone
	{
		internal BoneData data;
		internal Skeleton skeleton;
		internal Bone parent;
		internal float x, y, scaleX, scaleY;
		internal float worldX, worldY, worldRotation, worldScaleX, worldScaleY, m00, m01, m10, m11;
		public float rotation;

		public float Rotation { get { return rotation; } set { rotation = value; } }
		public float WorldX { get { return worldX; } }
		public float WorldY { get { return worldY; } }
		public float WorldRotation { get { return worldRotation; } }

		/// <summary>
		/// As Spine does it: the position goes through the parent's world matrix, which the skeleton's flips mirror;
		/// WorldRotation is the parents' rotations plus this one, unmirrored.
		/// </summary>
		public void UpdateWorldTransform()
		{
			if (parent != null)
			{
				worldX = x * parent.m00 + y * parent.m01 + parent.worldX;
				worldY = x * parent.m10 + y * parent.m11 + parent.worldY;
				worldScaleX = parent.worldScaleX * scaleX;
				worldScaleY = parent.worldScaleY * scaleY;
				worldRotation = parent.worldRotation + rotation;
			}
			else
			{
				worldX = skeleton.flipX ? -x : x;
				worldY = skeleton.flipY ? -y : y;
				worldScaleX = scaleX;
				worldScaleY = scaleY;
				worldRotation = rotation;
			}
			float cos = Mathf.Cos(worldRotation * Mathf.Deg2Rad), sin = Mathf.Sin(worldRotation * Mathf.Deg2Rad);
			float flipX = skeleton.flipX ? -1 : 1, flipY = skeleton.flipY ? -1 : 1;
			m00 = cos * worldScaleX * flipX;
			m01 = -sin * worldScaleY * flipX;
			m10 = sin * worldScaleX * flipY;
			m11 = cos * worldScaleY * flipY;
		}

		internal void SetToSetupPose()
		{
			x = data.x;
			y = data.y;
			rotation = data.rotation;
			scaleX = data.scaleX;
			scaleY = data.scaleY;
		}
	}

	[Serializable]
	public class Slot
	{
		internal SlotData data;
		internal string key, attachment;

		/// <summary>The attachment the slot shows, null for none.</summary>
		public string AttachmentName { get { return attachment; } }
	}
}
