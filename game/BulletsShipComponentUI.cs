/*
 * Shows the cannon FSM's BulletsTemp integer in a label, written only at Start and whenever
 * RefreshBullets is called.
 */
using UnityEngine;

public class BulletsShipComponentUI : MonoBehaviour
{
	public UILabel BulletsLabel;

	public PlayMakerFSM CannonMainFSM;

	private GameManager gameManager;

	private HutongGames.PlayMaker.FsmInt bullets;

	private void Awake ()
	{
		gameManager = GameManager.Instance;

		bullets = CannonMainFSM.FsmVariables.FindFsmInt("BulletsTemp");
	}

	private void Start()
	{
		RefreshBullets();
	}

	public void RefreshBullets()
	{
		BulletsLabel.text = bullets.Value.ToString();
	}
}
