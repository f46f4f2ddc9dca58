/*
 * Gives the player one method per sound cue, each posting its Wwise event with the player's
 * GameObject as the emitter. Unassigned events are skipped by the null-conditional call, so a
 * missing cue is silent rather than an error.
 */
using UnityEngine;
using AK.Wwise;

public class PlayerAudio : MonoBehaviour
{
    [SerializeField] private AK.Wwise.Event _akPlayGun = null;
    [SerializeField] private AK.Wwise.Event _akPlayGunDamage = null;
    [SerializeField] private AK.Wwise.Event _akPlayJump = null;
    [SerializeField] private AK.Wwise.Event _akPlaySlashDamage = null;
    [SerializeField] private AK.Wwise.Event _akPlaySwordSwing = null;
    [SerializeField] private AK.Wwise.Event _akPlayWalk = null;
    public void PlayGun()
    {
        _akPlayGun?.Post(gameObject);
    }

    public void PlayGunDamage()
    {
        _akPlayGunDamage?.Post(gameObject);
    }

    public void PlayJump()
    {
        _akPlayJump?.Post(gameObject);
    }

    public void PlaySlashDamage()
    {
        _akPlaySlashDamage?.Post(gameObject);
    }

    public void PlaySwordSwing()
    {
        _akPlaySwordSwing?.Post(gameObject);
    }

    public void PlayWalk()
    {
        _akPlayWalk?.Post(gameObject);
    }
}
