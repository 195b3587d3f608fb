/*
 * Holds the score that a basket spawned at this location gives.
 */
using UnityEngine;

public class BasketLocation: MonoBehaviour
{
    public int Score;
}
