/*
 * Drops a meteor after a delay and damages the player on impact. Each frame a downward raycast
 * keeps a ground marker under the meteor. Once timeBeforeShot runs out, the meteor falls at
 * moveSpeed. When it comes within one unit of the marker, it checks for Player-layer colliders,
 * takes 20 health from the first one found, and destroys both itself and the marker.
 */
using UnityEngine;

public class MeteorScript : MonoBehaviour
{
    public float moveSpeed = 10;
    public float timeBeforeShot = 5;

    Vector3 direction;
    public GameObject MeteorCircleGameObject;

    GameObject thisMeteorCircle;
    // Start is called before the first frame update
    void Start()
    {
        thisMeteorCircle = Instantiate(MeteorCircleGameObject, transform.position, Quaternion.identity);
        // Int Random.Range excludes the upper bound, so each horizontal offset is a whole number
        // from -20 to 19; the marker spawned before this move is pulled under the new position by
        // the raycast in Update.
        transform.position = new Vector3(transform.position.x + Random.Range(-20, 20), transform.position.y, transform.position.z + Random.Range(-20, 20));
    }

    // Update is called once per frame
    void Update()
    {
        if (thisMeteorCircle == null)
        {
            Instantiate(MeteorCircleGameObject, transform.position, Quaternion.identity);
        }
        if (timeBeforeShot <= 0)
        {
            // Velocity is reassigned every frame, so the fall speed is held at moveSpeed instead
            // of building up.
            GetComponent<Rigidbody>().velocity = Vector3.down * moveSpeed;
        }
        else
        {
            timeBeforeShot -= Time.deltaTime;
        }
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit))
        {
            thisMeteorCircle.transform.position = hit.point;
            print(hit.transform.gameObject + "Fin");
        }

        if (Vector3.Distance(thisMeteorCircle.transform.position, transform.position) <= 1 && timeBeforeShot <= 0)
        {
            // The sphere's radius follows the meteor's x scale, e.g. a scale of 3 reaches 3 units.
            Collider[] PlayerCheck = Physics.OverlapSphere(transform.position, transform.localScale.x, LayerMask.GetMask("Player"));
            if (PlayerCheck.Length != 0)
            {
                //Deal Damage
                PlayerCheck[0].gameObject.GetComponent<PlayerController>().GetHealth(-20);

                Destroy(thisMeteorCircle);
                Destroy(gameObject);
            }
            else
            {
                Destroy(thisMeteorCircle);
                Destroy(gameObject);
            }

            //Destroy Object
            Destroy(thisMeteorCircle);
            Destroy(gameObject);
        }

    }
}
