/*
 * Shows a vignette image behind a fading background. Speak plays the background tween forward.
 * BackgroundAnimationEnded counts its calls: the first shows the sprite for key and plays the
 * tween back, and the second resets the count and sets Ready. EndSpeaker fades the camera to
 * black, hides the vignette inside that callback, then fades back in.
 */
using UnityEngine;

public class VignetteManager : MonoBehaviour
{
	public TweenAlpha Background;
	public tk2dSprite Vignette;
	
	private string key;
	
	private bool ready;
	
	private int count;
	
	public void Speak(string key)
	{
		this.key = key;
		this.ready = false;
		this.Background.enabled = true;
		this.Background.PlayForward();
	}
	
	public void EndSpeaker()
	{
		CameraFade.instance.StartAlphaFade(Color.black, false, 0.5f, 0f, () => {
			this.Vignette.gameObject.SetActive(false);
			CameraFade.instance.StartAlphaFade(Color.black, true, 0.5f, 0f, () => {});
		});
	}
	
	public void BackgroundAnimationEnded()
	{
		count++;
		
		// The counter returns to 0 here, so the next Speak starts its two-call cycle afresh.
		if(count == 2)
		{
			count = 0;
			this.ready = true;
		}
		else
		{
			ChangeVignette();
		}
	}
	
	private void ChangeVignette()
	{
		this.Vignette.gameObject.SetActive(true);
		this.Vignette.SetSprite(key);
		this.Background.PlayReverse();
	}
	
	public bool Ready
	{
		get
		{
			return ready;
		}
		
		set
		{
			ready = value;
		}
	}
}
