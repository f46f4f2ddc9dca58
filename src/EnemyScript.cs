/*
 * Controls a melee enemy that walks toward the player, attacks when close, and loses health to
 * sword triggers. FixedUpdate handles movement, the attack trigger and the health display. The
 * Attack coroutine enables the head collider for 1.5 seconds, then waits 3 more seconds before
 * another attack may start. A separate coroutine shows the tutorial text for 40 seconds. At zero
 * health the dev scene is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class EnemyScript : MonoBehaviour
{
    [SerializeField] private int health = 60;
    [SerializeField] private int moveSpeed = 20;

    public Transform playerPos;
    private Rigidbody _rb;

    private bool _attacking;

    public Animator animator;

    public MeshCollider headCollider;

    public TextMeshProUGUI healthText;

    public TextMeshProUGUI tutorialText;

    private bool dead;
    private void Start()
    {
        _rb = GetComponent<Rigidbody>();
        StartCoroutine(tutorial());
    }

    private void FixedUpdate()
    {
        healthText.text = "Enemy Health: " + health.ToString();
        
        transform.LookAt(playerPos);
        
        // The enemy stops closing in at 3.5 units, while attacks start under 4. This gives a band
        // where it attacks while still approaching.
        if (Vector3.Distance(transform.position, playerPos.position) > 3.5f)
        {
            _rb.MovePosition(_rb.position + transform.forward * moveSpeed * Time.fixedDeltaTime);
        }

        if (Vector3.Distance(transform.position, playerPos.position) < 4f && !_attacking)
        {
            StartCoroutine(Attack());
        }
        if (health <= 0)
        {
            SceneManager.LoadScene("Garbebex/Scenes/Garbebex_DevScene_Safe");
        }
    }

    IEnumerator Attack()
    {
        _attacking = true;
        // Integer halving during the attack window: 20 becomes 10 and returns to 20, while an odd
        // speed such as 21 comes back as 20.
        moveSpeed /= 2;
        animator.SetBool("attacking", true);
        headCollider.enabled = true;
        yield return new WaitForSeconds(1.5f);
        headCollider.enabled = false;
        animator.SetBool("attacking", false);
        moveSpeed *= 2;
        // Attacks repeat at most every 4.5 seconds: a 1.5-second strike plus a 3-second rest.
        yield return new WaitForSeconds(3f);
        _attacking = false;
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Sword"))
        {
            // Each sword trigger entry costs a fixed 10, with no immunity window, so the default
            // 60 health lasts six hits.
            health -= 10;
        }
    }

    IEnumerator tutorial()
    {
        tutorialText.text = "Your guns effects can be both beneficial and detrimental. Press (Q) to shoot yourself and (E) to shoot an enemy.";
        
        yield return new WaitForSeconds(40f);
        
        tutorialText.text = "";
    }

}
