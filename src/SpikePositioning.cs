/*
 * Follows the boss's position and the boss model's rotation until spikesDetached is set, then
 * holds the position this object had on Start.
 */
using UnityEngine;

public class SpikePositioning : MonoBehaviour
{
    public GameObject bossModel, boss;
    public bool spikesDetached;
    private Vector3 spikesPosition;
    void Start()
    {
        spikesPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!spikesDetached){
            transform.position = boss.transform.position;
            transform.rotation = bossModel.transform.rotation;

        }
        else {
            transform.position = spikesPosition;
        }
    }
}
