/*
 * Plays the top and bottom bar tweens forward on enable and in reverse on Hide.
 */
using UnityEngine;

public class CinematicManager : MonoBehaviour
{
	public TweenPosition TopBar;
	public TweenPosition BottomBar;
	
	private void OnEnable ()
	{
		TopBar.PlayForward();
		BottomBar.PlayForward();
	}
	
	public void Hide()
	{
		TopBar.PlayReverse();
		BottomBar.PlayReverse();
	}
}
