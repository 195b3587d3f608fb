// Stand-in for Spine's SkeletonAnimation and its Spine.Unity base SkeletonRenderer: a component that builds a skeleton and animation state from host-given data and plays them each frame.
using Spine;
using UnityEngine;

namespace Spine.Unity
{
	/// <summary>Holds the skeleton built from the data; draws nothing here.</summary>
	public class SkeletonRenderer : MonoBehaviour
	{
		[SerializeField]
		internal SkeletonData skeletonData;
		public Skeleton skeleton;

		public Skeleton Skeleton { get { return skeleton; } }

		/// <summary>Builds the skeleton again from the data, in its setup pose.</summary>
		public virtual void Reset()
		{
			skeleton = skeletonData == null ? null : new Skeleton(skeletonData);
		}

		// A clone arrives with copies of its original's skeleton and state (Instantiate copies them), so only an unbuilt one is built.
		void Awake()
		{
			if (skeleton == null && skeletonData != null)
				Reset();
		}
	}
}

public class SkeletonAnimation : Spine.Unity.SkeletonRenderer
{
	public Spine.AnimationState state;
	public float timeScale = 1;
	[SerializeField]
	string startAnimation;
	[SerializeField]
	bool startLoop;

	/// <summary>Track 0's animation, or null.</summary>
	public string AnimationName
	{
		get
		{
			var entry = state == null ? null : state.GetCurrent(0);
			return entry == null ? null : entry.animation.name;
		}
	}

	/// <summary>Host API: what the inspector's skeleton data and starting animation give: builds skeleton and state now (and again on Reset).</summary>
	public void Initialize(SkeletonData data, string animationName = null, bool loop = false)
	{
		skeletonData = data;
		startAnimation = animationName;
		startLoop = loop;
		Reset();
	}

	/// <summary>New skeleton and state (listeners of the old state are dropped, as in Spine), playing the starting animation.</summary>
	public override void Reset()
	{
		base.Reset();
		state = skeleton == null ? null : new Spine.AnimationState(new AnimationStateData(skeletonData));
		if (state != null && !string.IsNullOrEmpty(startAnimation))
			state.SetAnimation(0, startAnimation, startLoop);
	}

	void Update()
	{
		if (skeleton == null)
			return;
		state.Update(Time.deltaTime * timeScale);
		skeleton.UpdateWorldTransform();
	}
}
