// Stand-in for 2D Toolkit's sprites, sprite collections, sprite animator and UI progress bar: they hold their values.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
}

// A host fills spriteDefinitions, as a collection built in the editor holds them.
public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	// The index of the named sprite, -1 when there is none.
	public int GetSpriteIdByName(string name)
	{
		return Array.FindIndex(spriteDefinitions, d => d != null && d.name == name);
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; }
	}

	// The definition of the shown sprite, null without a collection or with an id outside it.
	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			return collection != null && _spriteId >= 0 && _spriteId < collection.spriteDefinitions.Length
				? collection.spriteDefinitions[_spriteId] : null;
		}
	}

	// Shows the named sprite of the collection; a name the collection lacks is logged and changes nothing.
	public bool SetSprite(string spriteName)
	{
		int id = collection != null ? collection.GetSpriteIdByName(spriteName) : -1;
		if (id < 0)
		{
			Debug.LogError("SetSprite - Sprite not found in collection: " + spriteName);
			return false;
		}
		_spriteId = id;
		return true;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	bool playing;

	public bool Playing { get { return playing; } }

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}
}

public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float percent;

	public float Value
	{
		get { return percent; }
		set { percent = Mathf.Clamp(value, 0f, 1f); }
	}
}
