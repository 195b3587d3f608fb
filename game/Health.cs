/*
 * Drives a player health bar from the player's health FSM value, read on a 0 to 100 scale. Each
 * FixedUpdate sets the bar fill and fades the bar, plate and frame in when health is below full
 * and out at full. It also colours the bar by health band.
 */
using UnityEngine;
using HutongGames;
using HutongGames.PlayMaker;

public class Health : MonoBehaviour {
	
	//User Interface	
	public tk2dUIProgressBar HealthBar;	
	public tk2dClippedSprite BarSprite;
	public tk2dSprite PlateSprite;
	public tk2dSprite FrameSprite;    

	private GameManager gameManager;

	private FsmInt healthPoints;
	private tk2dTweenAlpha BarSpriteTweenAlpha;
	private tk2dTweenAlpha PlateSpriteTweenAlpha;
	private tk2dTweenAlpha FrameSpriteTweenAlpha;

	/// <summary>
	/// Records which fade was last started, so the tweens are played only when the state changes,
	/// not on every physics step.
	/// </summary>
	private bool isFadingIn;

	void Start () {
		this.gameManager = GameManager.Instance;
		this.healthPoints = this.gameManager.MainGameDirector.PlayerManager.Health;
		this.BarSpriteTweenAlpha = BarSprite.GetComponent<tk2dTweenAlpha>();
		this.PlateSpriteTweenAlpha = PlateSprite.GetComponent<tk2dTweenAlpha>();
		this.FrameSpriteTweenAlpha = FrameSprite.GetComponent<tk2dTweenAlpha>();
	}	

	public void FixedUpdate () {
		// For example, 45 health gives 0.45; dividing by 100f avoids integer division.
		HealthBar.Value = healthPoints.Value / 100f;
		if(HealthBar.Value == 1) {
			this.FadeHealth(false);
		}
		else {
			this.FadeHealth(true);
			this.CheckColor();
		}
	}

	private void FadeHealth(bool fadeIn) {
		if(fadeIn && !isFadingIn) {
			isFadingIn = true;
			// Reverse playback is used for fading in and forward playback for fading out.
			this.BarSpriteTweenAlpha.PlayReverse();
			this.PlateSpriteTweenAlpha.PlayReverse();
			this.FrameSpriteTweenAlpha.PlayReverse();
		}
		else if(!fadeIn && isFadingIn) {
			isFadingIn = false;
			this.BarSpriteTweenAlpha.PlayForward();
			this.PlateSpriteTweenAlpha.PlayForward();
			this.FrameSpriteTweenAlpha.PlayForward();
		}
	}

	private void CheckColor () {
		// Up to 0.33 is red, up to 0.66 is yellow and anything above is green; at exactly 1 the
		// bar is faded and its colour is not updated.
		if(HealthBar.Value <= 0.33f) {
			this.BarSprite.color = Color.red;	
		}
		else if(HealthBar.Value <= 0.66f) {
			this.BarSprite.color = Color.yellow;	
		}
		else {
			this.BarSprite.color = Color.green;	
		}
	}
}
