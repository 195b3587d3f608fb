/*
 * Scrolls a cloud sideways by MovementSpeed units per second and jumps it to the opposite edge
 * when it passes a fixed x bound, keeping y and z unchanged.
 */
using UnityEngine;

public class AnimatedCloud : MonoBehaviour
{
    public float MovementSpeed;
  
    void Awake()
    {
    
    }

    void Update()
    {
        // Moving right, a cloud past x = 20 jumps to x = -25. Zero or negative speed takes the
        // branch below, where a cloud left of -22 jumps to 21.
        if(MovementSpeed > 0)
        {
            Vector3 currentPos = gameObject.transform.position;
            
            if (currentPos.x > 20)
            {
                gameObject.transform.position = new Vector3(-25, currentPos.y, currentPos.z);
            }
            else
            {
                gameObject.transform.position = new Vector3(currentPos.x + MovementSpeed * Time.deltaTime, currentPos.y, currentPos.z);
            }
        }
        else
        {
            Vector3 currentPos = gameObject.transform.position;
            
            if (currentPos.x < -22)
            {
                gameObject.transform.position = new Vector3(21, currentPos.y, currentPos.z);
            }
            else
            {
                gameObject.transform.position = new Vector3(currentPos.x + MovementSpeed * Time.deltaTime, currentPos.y, currentPos.z);
            }
        }
    }
}
