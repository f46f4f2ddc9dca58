/*
 * Drives the boss fight. MoveCooldown loops forever: after a random pause it starts one of three
 * attack coroutines. Each attack sets _attacking while it runs, so only one attack is active at a
 * time. Spike throw and recall alternate through _spikesOut. The spin speeds the model up, then
 * drives the boss along spinMoveDirector until enough wall bounces have been counted, then returns
 * it to its start point. Sword triggers cost health, followed by half a second of immunity. Player
 * contact deals bossDamage once per second. Update refreshes the health bar, resets a boss that
 * leaves the arena, and loads the winning scene at zero health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BossScript : MonoBehaviour
{

    /// <summary>
    /// Starting health. Start copies it into maxBossHealth, which becomes the health bar's full
    /// value and GetHealth's upper clamp.
    /// </summary>
    [SerializeField] private float bossHealth = 150f;
    private float maxBossHealth;
    public int bossDamage = 15;


    [Space]

    [SerializeField] private float maxCooldown = 10f;
    [SerializeField] private float minCooldown = 5f;

    /// <summary>
    /// Degrees per second that Update turns spinMoveDirector. Spin sets it to 0 during the bounce
    /// phase and afterwards restores it to 60, not to the inspector value.
    /// </summary>
    [SerializeField] float directorSpinSpeed = 60f;
    private int _attackRandom;
    private float _spinSpeed = 15f;
    private bool _attacking;
    [Space]

    [SerializeField] private float _startingSpinSpeed = 30f;
    /// <summary>
    /// Spin acceleration in degrees per second squared. With the defaults, going from 30 to 270 at
    /// 60 per second squared takes (270 − 30) / 60 = 4 seconds.
    /// </summary>
    [SerializeField] private float _spinSpeedIncrease = 60f;
    [SerializeField] private float _maxSpinSpeed = 270f;
    [SerializeField] private float _moveSpeed = 10f;
    [Space]
    [SerializeField] private int _maxBounces = 6;

    /// <summary>
    /// True from the start of SpikeThrow until SpikeRecall begins. MoveCooldown uses it to choose
    /// between throwing and recalling when it rolls 0.
    /// </summary>
    private bool _spikesOut;
    public GameObject bossModel;

    private int _randomDirectionChoice;
    /// <summary>
    /// Its forward axis is the boss's direction of travel during the spin. Update rotates it
    /// continuously, and wall hits turn it further.
    /// </summary>
    public GameObject spinMoveDirector;
    private int _bounces;
    /// <summary>
    /// Recorded once in Start. It is used as the reset point for out-of-bounds positions and as the
    /// point Spin returns to.
    /// </summary>
    private Vector3 _startingPos;
    
    [Space][SerializeField] private GameObject[] _spikes;
    
    /// <summary>
    /// Switched on one at a time, 0.1 seconds apart, as the spike-throw warning, then switched off
    /// before the spikes fly.
    /// </summary>
    [SerializeField] private GameObject[] _highlights;
    public Animator _animator;
    private Rigidbody _rb;
    [Space]
    [SerializeField] private LayerMask _wallMask;

    /// <summary>
    /// Reassigned to each spike in turn during throw and recall, so afterwards it refers to the
    /// last spike handled.
    /// </summary>
    public SpikeScript spikeScript;

    public SpikePositioning spikePositioning;

    private BossAudio bossAudio;
    public PlayerController playerController;

    /// <summary>
    /// True only during Spin's bounce and return phases.
    /// </summary>
    public bool spinning;

    /// <summary>
    /// Set when the spikes launch. Cleared once SpikeRecall has started every spike's recall, not
    /// when the spikes arrive back.
    /// </summary>
    public bool spikesDamage;
	public Image bossHealthBar;
	private bool bossIFrame;
    bool dead;

    /// <summary>
    /// Seconds left until the next contact hit. OnCollisionEnter sets it to 1, so the first damage
    /// lands after one second of continuous contact.
    /// </summary>
    private float damageTimer;

	public GameObject feedbackLight;
    private void Start()
    {
        bossAudio = GetComponent<BossAudio>();
        _rb = GetComponent<Rigidbody>();
        _bounces = 0;
        _startingPos = transform.position;
        _spinSpeed = _startingSpinSpeed;
        _spikesOut = false;
        _attacking = false;
        // Starts the endless attack loop. It runs until the boss's health is zero after a cooldown
        // wait.
        StartCoroutine(MoveCooldown());
        maxBossHealth = bossHealth;
		feedbackLight.SetActive(false);
    }
    private void Update()
    {
        spinMoveDirector.transform.Rotate(Vector3.up, directorSpinSpeed * Time.deltaTime);

		// The fill is a ratio of current to maximum health. For example, 75 of 150 fills half the
		// bar.
		bossHealthBar.fillAmount = bossHealth / maxBossHealth;

        // The dead flag makes sure Death is started only once, even though this check runs every
        // frame.
        if (bossHealth <= 0f && !dead)
        {
            StartCoroutine(Death());
        }

         // If the boss gets past ±37 on x or z, or drops below y −6, it is snapped back to its
         // starting position.
         if (transform.position.z < -37f || transform.position.z > 37f || transform.position.x > 37f || transform.position.x < -37f || transform.position.y < -6f)
        {
            transform.position = _startingPos;
        }

        // Frees the cursor and switches to the winning scene once health reaches zero.
        if(bossHealth <=0)
        {
            Cursor.lockState = CursorLockMode.None;
            SceneManager.LoadScene("WinningScene");
        }
    }

     IEnumerator MoveCooldown()
    {

        while (true)
        {
			// While an attack runs, the else branch yields one frame per pass. The attack
			// coroutines set _attacking before their first yield, so the next cooldown begins only
			// after the attack clears the flag.
			if(!_attacking)
            {
                yield return new WaitForSeconds(Random.Range(minCooldown, maxCooldown));
            if(bossHealth <= 0)
            {
                yield break;
            }
            // The int overload excludes the upper bound, so 0, 1 and 2 are equally likely.
            _attackRandom = Random.Range(0, 3);

            if (_attackRandom == 0)
            {
                if (!_spikesOut)
                {
                    StartCoroutine(SpikeThrow());
                    yield return null;
                }
                else if (_spikesOut)
                {
                    StartCoroutine(SpikeRecall());
                    yield return null;
                }
            }
            else if (_attackRandom == 1)
            {
                StartCoroutine(Spin());
                yield return null;
            }
            else if (_attackRandom == 2)
            {
                StartCoroutine(Tentacle());
                yield return null;
            }
            }else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Marks the spikes as out immediately, so the next roll of 0 recalls them. Each spike then
    /// raycasts backwards along its own forward axis against _wallMask. The hit point becomes that
    /// spike's target, and the spike's "spikeAttack" coroutine is started by name, one spike per
    /// frame.
    /// </summary>
    IEnumerator SpikeThrow()
    {
        _attacking = true;
        _spikesOut = true;

        bossAudio.PlayBossSpikeAnticipation();
        for (int i = 0; i < _highlights.Length; i++)
        {
            _highlights[i].SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(Random.Range(0.25f, 0.75f));

        for (int i = 0; i < _highlights.Length; i++)
        {
            _highlights[i].SetActive(false);
            yield return null;
        }
        yield return new WaitForSeconds(Random.Range(0.25f, 0.75f));

        // Tells SpikePositioning the spikes are detached. SpikeRecall clears this flag.
        spikePositioning.spikesDetached = true;
        bossAudio.PlayBossSpikeThrow();
        spikesDamage = true;

        for (int i = 0; i < _spikes.Length; i++)
        {
            
            spikeScript = _spikes[i].GetComponent<SpikeScript>();

            
            RaycastHit target;

            Physics.Raycast(_spikes[i].transform.position, _spikes[i].transform.forward * -1, out target, Mathf.Infinity, _wallMask);

            spikeScript._target = target.point;
            spikeScript.StartCoroutine("spikeAttack");
            yield return null;
        }
        // Holds _attacking for 2 seconds after the last launch, so no other attack starts while
        // the spikes are in flight.
        yield return new WaitForSeconds(2);
        _attacking = false;
    }

    /// <summary>
    /// Starts each spike's "SpikeRecall" coroutine, one spike per frame. Damage and the attacking
    /// flag are cleared as soon as the last recall has been started.
    /// </summary>
    IEnumerator SpikeRecall()
    {
        _spikesOut = false;
        _attacking = true;
        spikePositioning.spikesDetached = false;
        bossAudio.PlayBossSpikeRecall();
       for(int i = 0; i < _spikes.Length; i++)
        {

            spikeScript = _spikes[i].GetComponent<SpikeScript>();

            
            spikeScript.StartCoroutine("SpikeRecall");
            yield return null;
        }
        spikesDamage = false;
       _attacking = false;
    }

    /// <summary>
    /// Runs in three phases. First it spins in place until _spinSpeed reaches _maxSpinSpeed. Next
    /// it freezes the director and travels until the bounce count is reached. Finally it resets the
    /// spin speed and moves back to _startingPos. _spinSpeed keeps its value between calls; it is
    /// reset only after the travel phase.
    /// </summary>
    IEnumerator Spin()
    {
        bossAudio.PlayBossSpin();
        _attacking = true;

        while (_spinSpeed < _maxSpinSpeed)
        {
            bossModel.transform.Rotate(Vector3.up, _spinSpeed * Time.deltaTime);
            _spinSpeed += _spinSpeedIncrease * Time.deltaTime;
            
            yield return null;
        }
        // With the director frozen, the direction of travel changes only when a wall hit in
        // OnCollisionEnter turns it.
        directorSpinSpeed = 0;
        spinning = true;
        while (_bounces < _maxBounces)
        {
           
            bossModel.transform.Rotate(Vector3.up, _spinSpeed * Time.deltaTime);
            // Moves through the Rigidbody at _moveSpeed units per second along the director's
            // forward axis, so walls register collisions.
            _rb.MovePosition(transform.position + spinMoveDirector.transform.forward * _moveSpeed * Time.deltaTime);
            yield return null;
        }
        _spinSpeed = _startingSpinSpeed;
        while (transform.position != _startingPos)
        {
            bossModel.transform.Rotate(Vector3.up, _spinSpeed * Time.deltaTime);
            // The return speed is a tenth of _moveSpeed; the default 10 gives 1 unit per second.
            // MoveTowards lands exactly on the target, which lets the inequality check end the
            // loop.
            transform.position = Vector3.MoveTowards(transform.position, _startingPos, _moveSpeed / 10 * Time.deltaTime);
            yield return null;
        }
        spinning = false;
        bossAudio.PlayBossSpinStop();
        // Resets the bounce count so the next spin starts counting from zero.
        _bounces = 0;
        directorSpinSpeed = 60;

        _attacking = false;
    }

    /// <summary>
    /// Plays the anticipation cue, waits 0.2 seconds, fires the "Tongue" animation trigger, then
    /// plays the hit cue 0.8 seconds later, about one second in total. The hit cue plays whether or
    /// not anything was struck.
    /// </summary>
    IEnumerator Tentacle()
    {
        _attacking = true;
        
        bossAudio.PlayBossTongueAnticipation();
        yield return new WaitForSeconds(0.2f);
        _animator.SetTrigger("Tongue");

        yield return new WaitForSeconds(0.8f);
        bossAudio.PlayBossTongueHit();

        _attacking = false;
    }

    private void OnCollisionEnter(Collision other)
    {
         if (other.gameObject.CompareTag("Wall"))
        {
            bossAudio.PlayWallHitSound(); 

            // Random.Range(0, 2) yields 0 or 1. The int ranges below give turns of −140 to −80 or
            // 80 to 140 degrees, applied on top of the director's current rotation.
            _randomDirectionChoice = Random.Range(0, 2);
            
            if (_randomDirectionChoice == 0)
            {
                spinMoveDirector.transform.rotation *= Quaternion.Euler(0, Random.Range(-140, -79), 0);
            }
            else
            {
                spinMoveDirector.transform.rotation *= Quaternion.Euler(0, Random.Range(80, 141), 0);
            }
            // Every wall contact counts, including hits outside a spin. This means a later spin
            // can start partway toward _maxBounces.
            _bounces++;
            
        }

        if (other.gameObject.CompareTag ("Player"))
        {
            // Arms the contact timer at one second when the player first touches the boss.
            damageTimer = 1;
        }
    }
    
    private void OnCollisionStay(Collision collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // Counts down while contact lasts. For example, with bossDamage 15 the player loses 15
            // health per second of continuous contact.
            damageTimer -= Time.deltaTime;

            if (damageTimer <= 0)
            {
                collision.gameObject.GetComponent<PlayerController>().GetHealth(-bossDamage);
                damageTimer = 1;
            }
            
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // The 0.5-second window from IFrameCountdown keeps one sword swing that enters the trigger
        // again from hitting more than once.
        if(!bossIFrame)
        {
            if (other.gameObject.CompareTag("Sword"))
            {
                bossHealth -= playerController.damage;
                feedbackLight.SetActive(true);
                StartCoroutine(IFrameCountdown());
            }
        }
    }

        IEnumerator Death()
        {
            dead = true;

            
            // Sets dead before any yield, so Update's check cannot start this coroutine again.
            _animator.SetTrigger("Death");

            yield return new WaitForSeconds(0.5f);
        }

        IEnumerator IFrameCountdown()
        {
            bossIFrame = true;
            yield return new WaitForSeconds(0.5f);
            feedbackLight.SetActive(false);
            bossIFrame = false;
        }
        public void GetHealth(float amount)
	{
		// Negative amounts act as damage. The result is clamped to 0..maxBossHealth; for example,
		// 140 + 20 caps at 150.
		bossHealth += amount;

		bossHealth = Mathf.Clamp(bossHealth, 0, maxBossHealth);
	}

	public void GetDamage(int amount)
	{
		// Changes the contact damage, with a floor of 1. For example, 15 + (−20) gives −5, which
		// is clamped to 1. The float clamp has no upper limit and is converted back to int.
		bossDamage += amount;

		bossDamage = System.Convert.ToInt32(Mathf.Clamp(bossDamage, 1, Mathf.Infinity));
	}

}
