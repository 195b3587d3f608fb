/*
 * Tints the child UITexture with the given color and sends Activate to this object's PlayMaker FSM
 * named Main.
 */
using UnityEngine;

public class FlashComponentUI : MonoBehaviour
{
    //Components
    PlayMakerFSM mainFSM;
    UITexture texture;

	// Use this for initialization
	void Start ()
    {
        mainFSM = PlayMakerFSM.FindFsmOnGameObject(gameObject, "Main");
        texture = GetComponentInChildren<UITexture>();
	}

    public void EnableFlash(Color color)
    {
        texture.color = color;
        mainFSM.SendEvent("Activate");
    }
}
