// Stand-in for the raycast platform controller's DirectionChecker2D: the facing of a character, kept by its subclasses.
using UnityEngine;

// No message methods here: the subclasses declare their own.
public class DirectionChecker2D : MonoBehaviour
{
	// 1 faces right, -1 faces left.
	public int CurrentDirection = 1;
}
