using UnityEngine;

/// <summary>
/// Tweens the alpha of the tk2d sprite on its object from From to To over Duration; forward goes
/// towards To, reverse back towards From.
/// </summary>
public class tk2dTweenAlpha : MonoBehaviour
{
	public float From = 1f;
	public float To = 0f;
	public float Duration = 1f;

	float factor;
	int direction;

	public void PlayForward()
	{
		direction = 1;
	}

	public void PlayReverse()
	{
		direction = -1;
	}

	void Update()
	{
		if (direction == 0)
			return;
		factor = Mathf.Clamp(factor + direction * Time.deltaTime / Duration, 0, 1);
		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite != null)
		{
			Color color = sprite.color;
			color.a = Mathf.Lerp(From, To, factor);
			sprite.color = color;
		}
		if (factor == 0 || factor == 1)
			direction = 0;
	}
}
