/*
 * Sends Activate to this object's PlayMaker FSM named Main, which is looked up once at Start.
 */
using UnityEngine;

public class ShootFlashComponentUI : MonoBehaviour
{
    PlayMakerFSM mainFSM;

	// Use this for initialization
	void Start ()
    {
        mainFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
	}

    public void EnableFlash()
    {
        mainFSM.SendEvent("Activate");
    }
}
