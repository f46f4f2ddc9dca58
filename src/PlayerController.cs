/*
 * Drives the player: movement relative to a director object, Idle and Walk animation switching,
 * melee swings, limited dodges, two special attacks, and damage taken from the boss, spikes and
 * enemies. Update redraws health, damage and dodge count on the UI every frame and loads the
 * GameOver scene once health is at or below zero. Coroutines started in Awake replay the walk
 * sound and refill dodges for the object's lifetime. Special attacks wait on the scene's
 * RandomStat object, freezing the animator until its coroutineFinished flag is true, then apply
 * the outcome string to the player or the boss.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField] float moveSpeed = 5;
    private Rigidbody rb;
    public GameObject playerDirector;
    public GameObject playerModel;

    public GameObject sword;
    public MeshCollider swordCollider;
    public float damage = 10;
    public float maxHealth = 100, health = 100;
    private bool walking;
    private PlayerAudio playerAudio;
    public Animator animator;
    /// <summary>
    /// Remaining dodges: Dodge spends one each and DodgeCooldown refills them up to 3.
    /// </summary>
    private int dodgeCounter = 3;
    /// <summary>
    /// While true, OnTriggerEnter ignores every hit; set during a dodge and for a second after a
    /// hit.
    /// </summary>
    private bool iFrames;
    private CapsuleCollider playerHitbox;
    public BossScript bossScript;
    public Image healthBar;
    public TextMeshProUGUI damageText, dodgeText, randomEffect;
    public GameObject feedbackLight;
    void Awake() //Set Values
    {
        playerHitbox = GetComponent<CapsuleCollider>();
        playerAudio = GetComponent<PlayerAudio>();
        rb = GetComponent<Rigidbody>();
        // The cursor stays locked for play and is unlocked just before the GameOver scene loads.
        Cursor.lockState = CursorLockMode.Locked;

        StartCoroutine(PlayWalkSound());
        StartCoroutine(DodgeCooldown());
        feedbackLight.SetActive(false);
    }
    void FixedUpdate()
    {

        if (Input.GetAxis("Vertical") != 0 || Input.GetAxis("Horizontal") != 0)
        {
            // Input is applied along the director's right and forward axes. Normalizing keeps
            // diagonals from being faster: both axes at 1 move moveSpeed per second, not about
            // 1.41 times it.
            rb.MovePosition(transform.position + (playerDirector.transform.right * Input.GetAxis("Horizontal") + playerDirector.transform.forward * Input.GetAxis("Vertical")).normalized * moveSpeed * Time.fixedDeltaTime);
            if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name != "ShootEnemy") // Don't Rotate towards movement direction if shooting enemy ability 
            {
                playerModel.transform.rotation = Quaternion.LookRotation((playerDirector.transform.forward * Input.GetAxis("Vertical") + playerDirector.transform.right * Input.GetAxis("Horizontal")).normalized); //Look at Walk Direction
            }
            walking = true;

            // Walk is forced only from Idle, so attack, dodge or shoot clips on layer 0 are not
            // cut off by moving.
            if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Idle")
            {
                animator.Play("Walk");
            }
            animator.SetBool("walking", true);
        }
        else
        {
            walking = false;
            animator.SetBool("walking", false);
            if (animator.GetCurrentAnimatorClipInfo(0)[0].clip.name == "Walk")
            {
                animator.Play("Idle");
            }
        }
    }
    IEnumerator PlayWalkSound()
    {
        while (true)
        {
            if (walking)
            {
                playerAudio.PlayWalk();
                // After each step sound the loop waits half a second, so steps play at most twice
                // a second; when idle it just waits a frame.
                yield return new WaitForSeconds(.5f);
            }
            yield return null;
        }
    }

    void Update()
    {
        healthBar.fillAmount = health / maxHealth;
        damageText.text = "Damage - " + damage.ToString();
        dodgeText.text = "Dodges - " + dodgeCounter.ToString();

        if (Input.GetKeyDown(KeyCode.Q))
        {
            SpecialAttack();
        }
        if (Input.GetKeyDown(KeyCode.E))
        {
            SpecialAttackOnEnemy();
        }
        if (Input.GetMouseButtonDown(0))
        {
            StartCoroutine(MeleeAttack());
        }
        if (Input.GetKeyDown(KeyCode.Space) && dodgeCounter > 0)
        {
            StartCoroutine(Dodge());
        }
        if (health <= 0)
        {
            print("dead");
            Cursor.lockState = CursorLockMode.None;
            UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver");
        }
        print(health + "dead");
    }
    IEnumerator MeleeAttack()
    {
        swordCollider.enabled = true;

        animator.Play("battle");
        animator.SetBool("attacking", true);
        playerAudio.PlaySwordSwing();
        swordCollider.enabled = true;
        yield return new WaitForSeconds(1f);
        swordCollider.enabled = false;
        animator.SetBool("attacking", false);
        swordCollider.enabled = false;
    }
    IEnumerator Dodge()
    {
        dodgeCounter--;
        animator.Play("jump aside");
        animator.SetBool("jumping", true);
        playerAudio.PlayJump();
        iFrames = true;
        // Doubling and then halving restores the speed, e.g. 5 to 10 and back to 5 after half a
        // second, giving a short burst along the current input.
        moveSpeed *= 2;
        yield return new WaitForSeconds(.5f);
        moveSpeed /= 2;
        iFrames = false;
        animator.SetBool("jumping", false);
    }
    IEnumerator DodgeCooldown()
    {
        while (true)
        {
            if (dodgeCounter < 3)
            {
                // One dodge returns every two seconds while below three, so refilling from 0 takes
                // six seconds.
                yield return new WaitForSeconds(2f);
                dodgeCounter++;
            }
            yield return null;
        }
    }
    public void GetHealth(float amount)
    {
        // The change is skipped only when health is already below zero and the current clip is not
        // the dodge clip. The result is clamped to 0..maxHealth: at health 90 with maxHealth 100,
        // GetHealth(30) leaves 100.
        if (!(health < 0 && animator.GetCurrentAnimatorClipInfo(0)[0].clip.name != "jump aside"))
        {
            health += amount;
        }
        health = Mathf.Clamp(health, 0, maxHealth);
    }
    public void GetDamage(float amount)
    {
        damage += amount;
        // Damage has a floor of 1 and no ceiling: a -5 debuff on damage 3 leaves 1.
        damage = Mathf.Clamp(damage, 1, Mathf.Infinity);
    }
    public void SpecialAttack()
    {
        // A new special attack starts only when RandomStat's previous roll has finished;
        // GetRandomStat is passed false here and true for the enemy-targeted version.
        if (FindObjectOfType<RandomStat>().coroutineFinished)
        {
            string outcome = FindObjectOfType<RandomStat>().GetRandomStat(false);
            StartCoroutine(StartAttack(outcome));
            animator.Play("ShootSelf");
        }

    }
    public void SpecialAttackOnEnemy()
    {
        if (FindObjectOfType<RandomStat>().coroutineFinished)
        {
            string outcome = FindObjectOfType<RandomStat>().GetRandomStat(true);
            StartCoroutine(StartAttackOnEnemy(outcome));
            animator.Play("ShootEnemy");
        }
    }

    IEnumerator StartAttack(string attack)
    {
        yield return new WaitForSeconds(.7f);
        // Speed 0 freezes the clip mid-pose while RandomStat finishes. Play resumes a quarter
        // second after the flag turns true, and only then is the outcome applied.
        animator.speed = 0;
        yield return new WaitUntil(() => FindObjectOfType<RandomStat>().coroutineFinished);
        yield return new WaitForSeconds(.25f);
        animator.speed = 1;
        if (attack == "Heal")
        {
            GetHealth(30);
        }
        if (attack == "Buff")
        {
            GetDamage(5);
        }
        if (attack == "Damage")
        {
            GetHealth(-30);
        }
        if (attack == "Debuff")
        {
            GetDamage(-5);
        }
        if (attack == "Kill")
        {
            // Kill writes zero directly; the next Update treats that as death.
            health = 0;
        }
    }
    IEnumerator StartAttackOnEnemy(string attack)
    {
        yield return new WaitForSeconds(.5f);
        animator.speed = 0;
        yield return new WaitUntil(() => FindObjectOfType<RandomStat>().coroutineFinished);
        yield return new WaitForSeconds(.25f);
        animator.speed = 1;
        playerModel.transform.LookAt(FindObjectOfType<BossScript>().gameObject.transform); //Look at Enemy Direction
        // This LookRotation replaces the LookAt result, turning the model toward the boss's
        // position with world up.
        playerModel.transform.rotation = Quaternion.LookRotation((FindObjectOfType<BossScript>().gameObject.transform.position - playerModel.transform.position), Vector3.up);
        // Every enemy-targeted attack costs the player 5 health whatever the outcome, subtracted
        // without GetHealth's clamp.
        health -= 5;
        if (attack == "Heal")
        {
            FindObjectOfType<BossScript>().GetHealth(30);
        }
        if (attack == "Buff")
        {
            FindObjectOfType<BossScript>().GetDamage(5);
        }
        if (attack == "Damage")
        {
            FindObjectOfType<BossScript>().GetHealth(-30);
        }
        if (attack == "Debuff")
        {
            FindObjectOfType<BossScript>().GetDamage(-5);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!iFrames)
        {
            // A boss contact counts only while the boss is spinning, and a spike only while
            // spikesDamage is set; if neither applies, the Enemy tag is tried.
            if (other.gameObject.CompareTag("Boss") && bossScript.spinning == true)
            {
                health -= bossScript.bossDamage;
                feedbackLight.SetActive(true);
                // One second of immunity follows, and the feedback light is switched off when it
                // ends.
                StartCoroutine(IFrameCountdown());
            }
            else if (other.gameObject.CompareTag("Spike") && bossScript.spikesDamage == true)
            {
                health -= bossScript.bossDamage;
                feedbackLight.SetActive(true);
                StartCoroutine(IFrameCountdown());
            }
            else if (other.gameObject.CompareTag("Enemy"))
            {
                health -= 5;
                feedbackLight.SetActive(true);
                StartCoroutine(IFrameCountdown());
            }
        }
    }
    IEnumerator IFrameCountdown()
    {
        iFrames = true;
        yield return new WaitForSeconds(1);
        feedbackLight.SetActive(false);
        iFrames = false;
    }
}
