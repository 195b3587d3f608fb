/*
 * After InitialDelay seconds, lowers the sprite's alpha by DecayValue each frame and removes the
 * object once alpha reaches zero. A SpriteRenderer is used when present, otherwise a tk2dSprite.
 * On the tk2d path a non-empty UsePool despawns the object into that pool instead, with full white
 * colour and its delay restored, ready to be spawned again.
 */
using UnityEngine;
using PathologicalGames;

public class AutoFadeOut : MonoBehaviour {

	public string UsePool = string.Empty;
	
	public float DecayValue;
	public float InitialDelay;

	private SpriteRenderer spriteRenderer;
	private tk2dSprite sprite;
	private Color initialColor;
	private float initialDelayBackup;

	void Awake () {
		spriteRenderer = GetComponent<SpriteRenderer>();
		if(spriteRenderer == null) {
			sprite = GetComponent<tk2dSprite>();
			initialDelayBackup = InitialDelay;
		}
	}
	
	void Update () {
		if(InitialDelay > 0) {
			InitialDelay -= Time.deltaTime;
		}
		else {	
			if(spriteRenderer != null) {
				Color color = spriteRenderer.color;
				// Decay is per frame, not per second, so the fade time depends on frame rate:
				// DecayValue 0.02 from alpha 1 takes 50 frames.
				color.a -= DecayValue;
				
				if(color.a <= 0.0f)
					Destroy (gameObject);
				
				spriteRenderer.color = color;
			}
			else {	
				Color color = sprite.color;
				color.a -= DecayValue;

				if(color.a <= 0.0f)
				{
					if(UsePool.Equals(string.Empty))
						Destroy (gameObject);
					else 
					{
						InitialDelay = initialDelayBackup;
						sprite.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
						PoolManager.Pools[UsePool].Despawn(transform);
						color = sprite.color;
					}
				}

				sprite.color = color;
			}
		}
	}
}
