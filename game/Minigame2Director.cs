/*
 * Places one basket at a time, taking locations in order from SpawnLocations, and gives each
 * basket the Score of its location's BasketLocation. MoveToNextLocation advances the index and
 * wraps after the last location. Reset destroys the latest basket and goes back to the first
 * location.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(PlayMakerFSM))]

public class Minigame2Director: MonoBehaviour
{
    public Transform ArchetypePrefab;

    public List<GameObject> SpawnLocations;

    private PlayMakerFSM fsm;

    public float Duration;

    void Awake()
    {
        fsm = GetComponent<PlayMakerFSM>();
    }

    private int currentLocationIndex = 0;

    private GameObject lastSpawnedBasket;

    public void SpawnBasket()
    {
        GameObject basketLocation = SpawnLocations[currentLocationIndex];

        Transform spawnedBasket = (Transform)Instantiate(ArchetypePrefab);

        spawnedBasket.position = basketLocation.transform.position;

        spawnedBasket.GetComponent<Basket>().Score = basketLocation.GetComponent<BasketLocation>().Score;

        lastSpawnedBasket = spawnedBasket.gameObject;

    }

    public void MoveToNextLocation()
    {
        // With three locations the index runs 0, 1, 2, 0.
        currentLocationIndex = (currentLocationIndex + 1) % SpawnLocations.Count;
    }

    public void Reset()
    {
        if (lastSpawnedBasket != null)
            Destroy(lastSpawnedBasket);

        currentLocationIndex = 0;
    }

}
