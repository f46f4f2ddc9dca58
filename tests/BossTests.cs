/*
 * Drives the arena's boss through whole frames and checks the results. PlayerTests.Arena builds
 * each scene, and Game.Run returns the sound lines printed meanwhile. The assertions then read the
 * boss's private health by reflection, the player's health, the animator's parameters and the
 * loaded scene. The boss is found right after Arena has opened the scene.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests
{
    PlayerController player = PlayerTests.Arena();
    /// <summary>
    /// Field initializers run in the order they are declared, so this search runs only after Arena
    /// has opened the scene. xUnit builds a new instance for every test, so each test starts on a
    /// freshly opened arena.
    /// </summary>
    BossScript boss = Object.FindObjectOfType<BossScript>();

    /// <summary>
    /// Read through reflection on every access, so each assertion sees the value the boss holds at
    /// that moment.
    /// </summary>
    float BossHealth => Game.Field<float>(boss, "bossHealth");

    [Fact]
    public void SwordHitCostsTheBossThePlayersDamageOncePerHalfSecond()
    {
        // The boss starts at (0, 1.5, 12), so at z = 9.5 the swing reaches it. Its 150 health
        // drops by the player's damage of 10, to 140, and the bar shows 140/150.
        player.transform.position = new Vector3(0, 0, 9.5f);
        Input.Press(KeyCode.Mouse0);
        Assert.Contains("sound: _akPlaySwordSwing on Player", Game.Run(0.1f));
        Assert.True(player.swordCollider.enabled);
        Assert.Equal(140, BossHealth);
        Assert.True(boss.feedbackLight.activeSelf);
        Assert.Equal(140f / 150, boss.bossHealthBar.fillAmount);
        // Switching the collider off and on lets the sword touch again. Health staying at 140 for
        // the next 0.2 s shows the half-second limit blocking a second hit.
        player.swordCollider.enabled = false;
        Game.Run(0.02f);
        player.swordCollider.enabled = true;
        Game.Run(0.2f);
        Assert.Equal(140, BossHealth);
        Game.Run(1);
        Assert.False(player.swordCollider.enabled);
        Assert.False(boss.feedbackLight.activeSelf);
        Input.Press(KeyCode.Mouse0);
        Game.Run(0.1f);
        Assert.Equal(130, BossHealth);
    }

    [Fact]
    public void GunOnBossAppliesTheDrawToTheBossCostsFiveAndTurnsThePlayer()
    {
        // The weights make Damage the only possible draw.
        PlayerTests.Weights(0, 0, 1, 0, 0);
        player.transform.position = new Vector3(10, 0, 12);
        Game.Run(8);
        Input.Press(KeyCode.E);
        Game.Run(0.1f);
        Assert.Equal("EnemyFrame", Object.FindObjectOfType<RandomStat>().frameImage.sprite.name);
        // With the player at x = 10 and the boss at x = 0, the boss ends at 120 (30 below 150).
        // The player ends at 95 (the shot costs 5), and the model faces -x.
        Game.Run(12);
        Assert.Equal(120, BossHealth);
        Assert.Equal(95, player.health);
        Assert.True(player.playerModel.transform.forward.x < -0.98f);
    }

    [Fact]
    public void BossHealthAndDamageStayInTheirBounds()
    {
        // One frame runs before the calls. GetHealth(30) at full health stops at 150,
        // GetDamage(-100) stops at 1, and GetHealth(-500) stops at 0.
        Game.Run(0.02f);
        boss.GetHealth(30);
        Assert.Equal(150, BossHealth);
        boss.GetDamage(-100);
        Assert.Equal(1, boss.bossDamage);
        boss.GetHealth(-500);
        Assert.Equal(0, BossHealth);
    }

    [Fact]
    public void AttackCycleThrowsAndRecallsSpikesSpinsSixBouncesAndUsesTheTongue()
    {
        // Arena's 1000 s cooldown becomes 5 to 10 s, so 120 s covers a full attack cycle. Only
        // lines ending "on Boss" are kept.
        PlayerTests.Cooldown(5);
        string[] sounds = Game.Run(120).Split('\n').Where(s => s.EndsWith("on Boss")).ToArray();
        Assert.Contains("sound: bossSpikeThrow on Boss", sounds);
        Assert.Contains("sound: bossSpikeRecall on Boss", sounds);
        Assert.Contains("sound: bossTongueHit on Boss", sounds);
        Assert.True(boss._animator.parameters["Tongue"]);
        int spin = System.Array.IndexOf(sounds, "sound: bossSpin on Boss");
        int stop = System.Array.IndexOf(sounds, "sound: stop bossSpin on Boss");
        // The range starts after the spin line and ends before its stop line, so exactly six
        // wall-hit lines must lie between them.
        Assert.Equal(Enumerable.Repeat("sound: wallHitSound on Boss", 6), sounds[(spin + 1)..stop]);
        Assert.Equal("sound: bossSpinStop on Boss", sounds[stop + 1]);
    }

    [Fact]
    public void SpikesRideOnTheBossUntilThrownToTheWallsThenComeBack()
    {
        Game.Run(0.1f);
        Transform spike = boss.spikePositioning.transform.GetChild(0);
        Vector3 start = spike.position;
        // A 1-unit move of the boss moves the spike by 1 within three decimals, which shows the
        // spike is still carried by the boss.
        boss.transform.position += new Vector3(1, 0, 0);
        Game.Run(0.02f);
        Assert.Equal(start.x + 1, spike.position.x, 3);
        boss.transform.position = new Vector3(0, 1.5f, 12);
        boss.StartCoroutine("SpikeThrow");
        Game.Run(6);
        Assert.True(boss.spikesDamage);
        // After the throw the larger of |x| and |z| is 29, so the spike lies on the square of
        // walls 29 units from the centre.
        Assert.Equal(29, System.Math.Max(System.Math.Abs(spike.position.x), System.Math.Abs(spike.position.z)), 3);
        boss.StartCoroutine("SpikeRecall");
        Game.Run(6);
        Assert.False(boss.spikesDamage);
        Assert.True(spike.position == start);
    }

    [Fact]
    public void SpinningBossAndThrownSpikesHitOncePerSecondAndBodyContactEachSecond()
    {
        Game.Run(0.1f);
        boss.spinning = true;
        boss.transform.position = new Vector3(0, 1.5f, 2.2f);
        // With the player starting at the origin, the spinning boss 2.2 units away takes 15: 100
        // becomes 85.
        Game.Run(0.1f);
        Assert.Equal(85, player.health);
        boss.spikesDamage = true;
        boss.spikePositioning.spikesDetached = true;
        Transform spike = boss.spikePositioning.transform.GetChild(0);
        spike.position = player.transform.position;
        Game.Run(0.1f);
        // A spike touching the player 0.1 s after the spin hit takes nothing, so health stays at
        // 85. Once a second has passed, it takes another 15, leaving 70.
        Assert.Equal(85, player.health);
        spike.position = new Vector3(5, 0, 5);
        Game.Run(1);
        spike.position = player.transform.position;
        Game.Run(0.1f);
        Assert.Equal(70, player.health);
        boss.spinning = false;
        boss.transform.position = new Vector3(0, 1.5f, 1.5f);
        // Body contact at 1.5 units takes nothing within 0.9 s. After 1.1 s it takes 15 (55), then
        // another 15 a second later (40).
        Game.Run(0.9f);
        Assert.Equal(70, player.health);
        Game.Run(0.2f);
        Assert.Equal(55, player.health);
        Game.Run(1);
        Assert.Equal(40, player.health);
    }

    [Fact]
    public void BossAtZeroHealthDiesAndTheGameIsWon()
    {
        Game.Run(0.02f);
        // A loss of 150 takes the full health to 0. The next frame sets Death, frees the cursor
        // and loads WinningScene.
        boss.GetHealth(-150);
        Game.Run(0.02f);
        Assert.True(boss._animator.parameters["Death"]);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("WinningScene", Engine.sceneName);
    }

    [Fact]
    public void BossOutOfBoundsSnapsBackToItsStart()
    {
        Game.Run(0.02f);
        // Both x = 40 and y = -7 count as out of bounds, and each snaps the boss back to its start
        // at (0, 1.5, 12).
        boss.transform.position = new Vector3(40, 1.5f, 0);
        Game.Run(0.02f);
        Assert.True(boss.transform.position == new Vector3(0, 1.5f, 12));
        boss.transform.position = new Vector3(0, -7, 0);
        Game.Run(0.02f);
        Assert.True(boss.transform.position == new Vector3(0, 1.5f, 12));
    }

    [Fact]
    public void EachPlayMethodPostsItsEventAndSpinStopStopsTheSpinFirst()
    {
        foreach (MonoBehaviour audio in new MonoBehaviour[] { Object.FindObjectOfType<PlayerAudio>(), boss.GetComponent<BossAudio>() })
        {
            // Each non-public Event field is expected to carry its own field name as its event
            // name, because the expected lines are built from these names.
            var events = audio.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AK.Wwise.Event)).Select(f => f.Name);
            var played = audio.GetType().GetMethods().Where(m => m.Name.StartsWith("Play")).Select(m => Game.Output(() => m.Invoke(audio, null)).Trim()).ToList();
            // Both sides are sorted, so the Play methods may come in any order, but their count
            // must equal the number of Event fields. The bossSpinStop line expects the bossSpin
            // stop line to be printed before its own post line.
            Assert.Equal(events.Select(e => (e == "bossSpinStop" ? "sound: stop bossSpin on Boss\nsound: " : "sound: ") + e + " on " + audio.name).OrderBy(s => s), played.OrderBy(s => s));
        }
    }
}
