/*
 * Runs a spinning prize wheel. On Start it builds triangleCount segments around a parent, each
 * rotated by an equal angle and given a random event name from spinEvents. Each frame the parent
 * turns by the square of the speed clamped to 0..2, in degrees, and speed decays. The segment
 * whose first child lies nearest the selector is highlighted. When speed reaches zero, the event
 * of the highlighted segment fires once: it changes the player's health or damage, or drops
 * meteors. Ten seconds later a new spin starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
public class WheelScript : MonoBehaviour
{
    public GameObject player;
    [Space]
    public GameObject triangleParent;
    public GameObject triangle;

    public int triangleCount;

    public GameObject chooseTriangle;
    public GameObject closest;

    public Material choseMaterial;
    public Material matBefore;

    public float speed = 5;

    public float timeUntilNextSpin = 10;

    /// <summary>
    /// These names must match the strings tested in Update to fire an event; TriangleScript
    /// displays them on each segment.
    /// </summary>
    public string[] spinEvents = new string[] { "Meteor", "Health", "Debuff", "Buff" };

    public bool spinFinished;


    /// <summary>
    /// Set by StartSpin and cleared right after the event fires, so each spin triggers a single
    /// event.
    /// </summary>
    bool spinning;

    [Header("ObjectsForEvents")]
    public GameObject MeteorPrefab;

    private List<GameObject> allTriangles = new List<GameObject>();
    Vector3 wheelScale;

    // Start is called before the first frame update
    void Start()
    {
        wheelScale = transform.localScale;
        // The wheel is built at unit scale; Update writes wheelScale back every frame.
        transform.localScale = Vector3.one;
        for (int i = 0; i <= triangleCount - 1; i++)
        {
            GameObject thisTriangle = Instantiate(triangle, transform.position, Quaternion.identity);

            thisTriangle.transform.parent = triangleParent.transform;

            thisTriangle.transform.localPosition = new Vector3(0, 0, 0);

            // Width is the circumference for radius z plus one, shared among the segments: with z
            // scale 1 and 8 segments, (2π + 1) / 8 ≈ 0.91.
            thisTriangle.transform.localScale = new Vector3((((2 * thisTriangle.transform.localScale.z * Mathf.PI) + 1) / triangleCount), thisTriangle.transform.localScale.y, thisTriangle.transform.localScale.z);

            // Integer division sets the step angle, e.g. 8 segments step by 45 degrees.
            thisTriangle.transform.Rotate(new Vector3(0, (360 / triangleCount) * i, 0));
            thisTriangle.name = i.ToString("n0");
            thisTriangle.SetActive(true);

            // Int Random.Range excludes the upper bound, so every entry of spinEvents can be drawn
            // with equal chance.
            thisTriangle.GetComponent<TriangleScript>().thisTriangleEvent = spinEvents[Random.Range(0, spinEvents.Length)];


            print(360 / triangleCount);

            allTriangles.Add(thisTriangle);
        }
        chooseTriangle.transform.localPosition = new Vector3(0, 0, -10);
        StartSpin();
    }

    // Update is called once per frame
    void Update()
    {
        transform.localScale = wheelScale;
        if (player == null)
        {
            player = FindObjectOfType<PlayerController>().gameObject;
        }
        float speedClamped = Mathf.Clamp(speed, 0, 2);
        // Rotation is per frame, not scaled by time: speed 2 or more turns 4 degrees a frame, and
        // speed 1 turns 1 degree.
        triangleParent.transform.Rotate(0, Mathf.Pow(speedClamped, 2), 0);

        // The decay uses deltaTime squared, so it depends on frame rate. At 60 fps each frame
        // removes about 0.0056, or about 0.33 per second.
        speed -= Mathf.Pow(Time.deltaTime, 2) * 20;
        speed = Mathf.Clamp(speed, 0, Mathf.Infinity);
        if (speed == 0 && spinFinished == false)
        {
            spinFinished = true;
        }
        if (speed == 0 && spinFinished == true)
        {
            timeUntilNextSpin -= Time.deltaTime;
            if (timeUntilNextSpin <= 0)
            {
                StartSpin();

                timeUntilNextSpin = 10;
            }
        }
        // The event fires once per spin: spinning is cleared after dispatch, and only StartSpin
        // sets it again.
        if (spinning == true && spinFinished)
        {
            if (closest.GetComponent<TriangleScript>().thisTriangleEvent == "Meteor")
            {
                Meteor();
            }
            if (closest.GetComponent<TriangleScript>().thisTriangleEvent == "Health")
            {
                Health();
            }
            if (closest.GetComponent<TriangleScript>().thisTriangleEvent == "Debuff")
            {
                Debuff();
            }
            if (closest.GetComponent<TriangleScript>().thisTriangleEvent == "Buff")
            {
                Buff();
            }
            spinning = false;
        }
        foreach (var tris in allTriangles)
        {
            // The first segment's material becomes the default, so every unselected segment is
            // reset to it before the nearest one is marked.
            if (matBefore == null)
            {
                matBefore = tris.transform.gameObject.GetComponent<MeshRenderer>().material;
            }
            if (tris != closest)
            {
                tris.transform.gameObject.GetComponent<MeshRenderer>().material = matBefore;
            }
        }
        closest = GetClosestTriangle(allTriangles.ToArray());
        closest.GetComponent<MeshRenderer>().material = choseMaterial;
    }

    /// <summary>
    /// Returns the triangle whose first child is nearest the selector's position; needs at
    /// least one triangle or returns null and throws.
    /// </summary>
    GameObject GetClosestTriangle(GameObject[] triangles)
    {
        GameObject closest = null;
        float minDist = Mathf.Infinity;
        foreach (GameObject target in triangles)
        {
            // Distance is taken from each segment's first child, so the triangle prefab needs at
            // least one child.
            float dist = Vector3.Distance(target.transform.GetChild(0).transform.position, chooseTriangle.transform.position);
            if (dist < minDist)
            {
                closest = target;
                minDist = dist;
                print(dist + "dist");
            }
        }
        return closest.transform.gameObject;
    }

    public void StartSpin()
    {
        // Any start speed from 3.2 to 5.2 keeps the wheel at its top rate of 4 degrees a frame
        // until speed decays below 2.
        speed = Random.Range(3.2F, 5.2F);
        spinFinished = false;
        spinning = true;

        StartCoroutine(CheckSpin());
    }


    IEnumerator CheckSpin()
    {
        yield return new WaitForEndOfFrame();
        spinFinished = false;
        spinning = true;



    }
    public void Meteor()
    {


        // The bound is redrawn each check as 3 or 4, since int Range excludes 5. Indices 0 to 3
        // always pass and index 4 passes half the time, so 4 or 5 meteors spawn, each count
        // equally likely.
        for (int i = 0; i <= Random.Range(3, 5); i++)
        {
            Instantiate(MeteorPrefab, transform.position + new Vector3(0, 50, 0), Quaternion.identity);
        }
    }
    public void Health()
    {
        player.GetComponent<PlayerController>().GetHealth(10);
    }
    public void Debuff()
    {
        player.GetComponent<PlayerController>().GetDamage(-5);
    }
    public void Buff()
    {
        player.GetComponent<PlayerController>().GetDamage(5);

    }
}
