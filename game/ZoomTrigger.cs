/*
 * One-shot trigger: when an object on the Player layer enters, it requests a cutscene-priority
 * camera zoom, enables and disables the listed trigger objects, then deactivates itself so it
 * cannot fire again until re-enabled.
 */
using UnityEngine;

public class ZoomTrigger : MonoBehaviour
{
	public float TargetZoom;
	public float TimeZoom;

	public GameObject[] ActivateTriggers;
	public GameObject[] DeactivateTriggers;

	private GameManager gameManager;

	private int playerLayer;
	
	private void Awake ()
	{
		gameManager = GameManager.Instance;
		
		// Cached once because NameToLayer looks the layer up by name.
		playerLayer = LayerMask.NameToLayer("Player");
	}
	
	private void OnTriggerEnter2D (Collider2D other)
	{
		if(other.gameObject.layer == playerLayer)
		{
			gameManager.MainGameDirector.CameraManager.ApplyNewZoom(Structs.ZoomPriority.Cutscene, TargetZoom, TimeZoom);
			
			foreach(GameObject activateTrigger in ActivateTriggers)
			{
				activateTrigger.SetActive(true);
			}

			foreach(GameObject deactivateTrigger in DeactivateTriggers)
			{
				deactivateTrigger.SetActive(false);
			}
			
			gameObject.SetActive(false);
		}
	}
}
