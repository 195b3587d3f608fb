/*
 * Listens to a 2D light's reached-objects event and sets PlayerFinded once any reached object is
 * named Player; nothing here clears it, so it stays true afterward.
 */
using UnityEngine;

public class PlayerSearchLight : MonoBehaviour
{
    public DynamicLight light2d;

    bool PlayerFinded;

	void Start ()
    {

        PlayerFinded = false;
        light2d.OnReachedGameObjects += waveReach;
	}

    void waveReach(GameObject[] reachedObjects)
    {
        string name = string.Empty;

        // Once the flag is set, later events skip the scan entirely.
        if (!PlayerFinded)
        {
            foreach (GameObject obj in reachedObjects)
            {
                name = obj.name;
                if(name == "Player")
                {
                    PlayerFinded = true;
                }
            }
        }

    }	
}
