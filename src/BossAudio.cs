/*
 * Gives the boss one method per sound cue, each posting a Wwise event with the boss's own
 * GameObject as the emitter. BossScript finds this component with GetComponent and calls these
 * methods at attack stages and on wall hits. A cue left unassigned in the inspector stays silent,
 * because the null-conditional call skips it.
 */
using UnityEngine;
using AK.Wwise;

/// <summary>
/// Every Play method posts its event; PlayBossSpinStop also stops the looping spin event first.
/// </summary>
public class BossAudio : MonoBehaviour
{
    /// <summary>
    /// Assigned in the inspector. A field left null silences only its own cue and raises no error.
    /// </summary>
    [SerializeField] private AK.Wwise.Event wallHitSound = null;
    
    [SerializeField] private AK.Wwise.Event bossAmbiance = null;
    [SerializeField] private AK.Wwise.Event bossSpikeAnticipation = null;
    [SerializeField] private AK.Wwise.Event bossSpikeHit = null;
    [SerializeField] private AK.Wwise.Event bossSpikeMiss = null;
    [SerializeField] private AK.Wwise.Event bossSpikeRecall = null;
    [SerializeField] private AK.Wwise.Event bossSpikeThrow = null;
    [SerializeField] private AK.Wwise.Event bossSpin = null;
    [SerializeField] private AK.Wwise.Event bossSpinStop = null;
    [SerializeField] private AK.Wwise.Event bossStun = null;
    [SerializeField] private AK.Wwise.Event bossTongueAnticipation = null;
    [SerializeField] private AK.Wwise.Event bossTongueHit = null;
    [SerializeField] private AK.Wwise.Event bossTongueMiss = null;
    [SerializeField] private AK.Wwise.Event wheelSpin = null;
    [SerializeField] private AK.Wwise.Event wheelStop = null;  
    /// <summary>
    /// Called from BossScript.OnCollisionEnter on every Wall contact, whether or not the boss is
    /// spinning.
    /// </summary>
    public void PlayWallHitSound()
    {
        wallHitSound?.Post(gameObject);
    }
     public void PlayBossAmbiance()
    {
        bossAmbiance?.Post(gameObject);
    }
    public void PlayBossSpikeAnticipation()
    {
        bossSpikeAnticipation?.Post(gameObject);
    }
    public void PlayBossSpikeHit()
    {
        bossSpikeHit?.Post(gameObject);
    }
    public void PlayBossSpikeMiss()
    {
        bossSpikeMiss?.Post(gameObject);
    }
    public void PlayBossSpikeRecall()
    {
        bossSpikeRecall?.Post(gameObject);
    }
    public void PlayBossSpikeThrow()
    {
        bossSpikeThrow?.Post(gameObject);
    }
     /// <summary>
     /// Posted at the start of BossScript.Spin. The matching stop in PlayBossSpinStop targets this
     /// same GameObject, so both calls must run on the same object.
     /// </summary>
     public void PlayBossSpin()
    {
        bossSpin?.Post(gameObject);
    }
     public void PlayBossSpinStop()
    {
        // Stopping first ends the spin sound on this object before the stop cue starts, so the two
        // don't overlap.
        bossSpin?.Stop(gameObject);
        bossSpinStop?.Post(gameObject);
    }
      public void PlayBossStun()
    {
        bossStun?.Post(gameObject);
    }
      public void PlayBossTongueAnticipation()
    {
        bossTongueAnticipation?.Post(gameObject);
    }
      public void PlayBossTongueHit()
    {
        bossTongueHit?.Post(gameObject);
    }
      public void PlayBossTongueMiss()
    {
        bossTongueMiss?.Post(gameObject);
    }
      public void PlayWheelSpin()
    {
        wheelSpin?.Post(gameObject);
    }
      public void PlayWheelStop()
    {
        wheelStop?.Post(gameObject);
    }
}
