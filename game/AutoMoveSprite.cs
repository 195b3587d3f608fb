/*
 * Gives the Rigidbody2D a single push of force (X, Y) at Start.
 */
using UnityEngine;

public class AutoMoveSprite : MonoBehaviour
{
	public float X;
	public float Y;
	
	void Start ()
    {
		GetComponent<Rigidbody2D>().AddForce(new Vector2(X, Y));
	}
}
