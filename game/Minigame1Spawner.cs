using UnityEngine;

/// <summary>
/// Tells Minigame1Director whether targets launched from here fly left.
/// </summary>
public class Minigame1Spawner : MonoBehaviour
{
    public enum ShootingDirectionType
    {
        Left, Right
    }

    public ShootingDirectionType ShootingDirection;
}
