/*
 * Each frame, moves this object along its own X axis by SmoothFactor times the player's horizontal
 * movement since the last frame; with the default 0.2, a player step of 5 units moves it 1.
 */
using UnityEngine;

public class FollowPlayerForeground : MonoBehaviour
{
    #region Public Variables
    public float SmoothFactor = .2f;
    #endregion

    #region Private Variables
    GameObject player;
    float lastPositionX;
    #endregion

    void Start()
    {
        // An object named Player must exist when Start runs, because its position is read on the
        // next line.
        player = GameObject.Find("Player");
        lastPositionX = player.transform.position.x;
    }

    void Update()
    {
        if (player != null)
        {
            var distance = (player.transform.position.x - lastPositionX) * SmoothFactor;
            transform.Translate(new Vector3(distance, 0, 0), Space.Self);
            lastPositionX = player.transform.position.x;
        }
    }
}
