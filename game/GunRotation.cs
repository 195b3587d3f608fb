/*
 * Turns the gun around its z axis from player input and sends Shoot to the assigned FSM on a shoot
 * press, only while the game is in the Play state.
 */
using UnityEngine;

public class GunRotation : MonoBehaviour {
	
	public PlayMakerFSM mainFSM;
	public float RotationSpeed;

    private GameManager gameManager;

	void Start()
    {
        gameManager = GameManager.Instance;
	}

	public void HandleGun()
	{
		if(gameManager && gameManager.GameState == Structs.GameState.Play)
		{

            float rotation = 0;

            // The aim stick is used when the last input came from a device; otherwise the
            // horizontal move axis turns the gun. The value is negated, so pushing right turns the
            // gun clockwise.
            if (gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.DeviceBindingSource
                || gameManager.InputIncontrol.PlayerInputScheme.LastInputType == InControl.BindingSourceType.UnknownDeviceBindingSource)
            {
                rotation = -gameManager.InputIncontrol.PlayerInputScheme.Aim.X;
            }
            else
            {
                rotation = -gameManager.InputIncontrol.PlayerInputScheme.Move.X;
            }

			// Values within ±0.1 are a dead zone and leave the gun still.
			if(rotation >= 0.1f || rotation <= -0.1f)
			{
                transform.Rotate(Vector3.forward * rotation * RotationSpeed * Time.deltaTime);
			}

			if(gameManager.InputIncontrol.PlayerInputScheme.Shoot.WasPressed)
			{
				mainFSM.SendEvent("Shoot");	
			}
		}
		
	}

}
