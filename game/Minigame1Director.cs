/*
 * Runs a wave-based target launch. A coroutine walks the SpawnAmounts, SpawnDelays,
 * SpawnFrequencies and SpawnSizes lists by wave index. For each wave it picks one random spawn
 * location, instantiates that wave's targets there with random forces, and updates a
 * remaining-count label. When every wave is done it sends SpawnFinished to the PlayMaker FSM.
 * StartSpawning and StopSpawning start and stop the coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(PlayMakerFSM))]

public class Minigame1Director: MonoBehaviour
{
    public GameObject ArchetypePrefab;

    public List<GameObject> SpawnLocations;

    public List<int> SpawnAmounts;

    public List<int> SpawnDelays;

    public List<float> SpawnFrequencies;

    public List<float> SpawnSizes;

    public float MinForceX;

    public float MaxForceX;

    public float MinForceY;

    public float MaxForceY;

    private PlayMakerFSM fsm;

    public UILabel remainingTargetsCountLabel;

    void Awake()
    {
        fsm = GetComponent<PlayMakerFSM>();
    }

    public void StartSpawning()
    {
        StartCoroutine(Spawn());
    }

    public void StopSpawning()
    {
        StopAllCoroutines();
    }

    IEnumerator Spawn()
    {
        int totalNumTargets = 0;
        foreach (var amount in SpawnAmounts)
        {
             totalNumTargets += amount;
        }

        remainingTargetsCountLabel.text = totalNumTargets.ToString();

        // The other lists are read by wave index, so each needs at least as many entries as
        // SpawnAmounts.
        for (int i = 0; i < SpawnAmounts.Count; i++)
        {
            int randomIndex = UnityEngine.Random.Range(0, SpawnLocations.Count);
            GameObject randomLocation = SpawnLocations[randomIndex];

            for (int j = 0; j < SpawnAmounts[i]; j++)
            {
                GameObject spawnedObject = (GameObject)Instantiate(ArchetypePrefab);
                spawnedObject.transform.position = randomLocation.transform.position;
                spawnedObject.transform.localScale = new Vector3(SpawnSizes[i], SpawnSizes[i], SpawnSizes[i]);

                Rigidbody2D spawnedRigidbody2d = spawnedObject.GetComponent<Rigidbody2D>();

                float randomXForce = UnityEngine.Random.Range(MinForceX, MaxForceX);
                float randomYForce = UnityEngine.Random.Range(MinForceY, MaxForceY);

                //Left shoot
                if(randomLocation.GetComponent<Minigame1Spawner>().ShootingDirection == Minigame1Spawner.ShootingDirectionType.Left)
                {
                    // A location facing left negates the x force, so its targets fly left.
                    randomXForce *= -1;
                }

                spawnedRigidbody2d.AddForce(new Vector2(randomXForce, randomYForce));

                // Every target of a wave but the last waits before the next one.
                if (j < SpawnAmounts[i] - 1)
                {
                    yield return new WaitForSeconds(SpawnDelays[i]);
                }

            }

            // The label drops by a whole wave once that wave is launched. With amounts 3 and 2 it
            // shows 5, then 2, then 0.
            totalNumTargets -= SpawnAmounts[i];
            remainingTargetsCountLabel.text = totalNumTargets.ToString();
            // The wait also follows the last wave, so SpawnFinished comes that many seconds after
            // the final launch.
            yield return new WaitForSeconds(SpawnFrequencies[i]);
        }

        fsm.SendEvent("SpawnFinished");
    }
}
