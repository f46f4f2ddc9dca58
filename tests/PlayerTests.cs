/*
 * Holds shared helpers and the player tests. Arena opens the arena scene and is used by the other
 * test classes. Cooldown sets the boss's wait between attacks. Weights sets the odds of each
 * RandomStat item, and Strip reads the strip's images. The tests cover walking, the camera rig,
 * dodges, the gun's draws, the HUD, health limits and death.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests
{
    // The arena with the wheel off and a boss that attacks only when told to.
    public static PlayerController Arena()
    {
        Game.Open("Garbebex_DevScene_Safe");
        Object.FindObjectOfType<WheelScript>().gameObject.SetActive(false);
        // The boss then waits between 1000 and 2000 s before an attack.
        Cooldown(1000);
        return Object.FindObjectOfType<PlayerController>();
    }

    public static void Cooldown(float seconds)
    {
        BossScript boss = Object.FindObjectOfType<BossScript>();
        Scenes.Set(boss, "minCooldown", seconds);
        // The maximum is always twice the minimum: Cooldown(5) gives 5 to 10 s.
        Scenes.Set(boss, "maxCooldown", seconds * 2);
    }

    // Gives the RandomStat items Heal, Buff, Damage, Debuff and Kill these weights.
    public static RandomStat Weights(params float[] weights)
    {
        RandomStat stat = Object.FindObjectOfType<RandomStat>();
        RandomStat.NewItem[] items = Game.Field<RandomStat.NewDict>(stat, "items").thisDictItems;
        // Weights are written by index, so the array needs at least as many entries as there are
        // items, or the loop throws.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].probability = weights[i];
        }
        return stat;
    }

    // The strip's images, the one in view first.
    public static IEnumerable<Image> Strip(RandomStat stat) => Game.Field<List<Transform>>(stat.statImage.transform, "children").Select(child => child.GetComponent<Image>()).OrderBy(image => System.Math.Abs(image.transform.localPosition.y));

    [Fact]
    public void WalkMovesAtMoveSpeedAwayFromTheCameraFacingTheWayWithSteps()
    {
        PlayerController player = Arena();
        Input.SetAxis("Vertical", 1);
        string sounds = Game.Run(1);
        // An axis keeps its value until it is changed, so it is reset here. Moving at 5 per second
        // for 1 s brings z close to 5, with two step sounds along the way.
        Input.SetAxis("Vertical", 0);
        Assert.InRange(player.transform.position.z, 4.9f, 5.1f);
        Assert.InRange(player.transform.position.x, -0.1f, 0.1f);
        Assert.True(player.playerModel.transform.forward.z > 0.99f);
        Assert.Equal(2, sounds.Split('\n').Count(line => line == "sound: _akPlayWalk on Player"));
        Assert.Equal("Walk", player.animator.state);
        Game.Run(0.1f);
        Assert.Equal("Idle", player.animator.state);
    }

    [Fact]
    public void MouseOrbitsTheRigAroundThePlayerAndTheCameraFollows()
    {
        PlayerController player = Arena();
        CameraScript rig = Object.FindObjectOfType<CameraScript>();
        Game.Run(1);
        Vector3 before = rig.transform.position;
        Input.SetAxis("Mouse X", 1);
        Game.Run(0.5f);
        Input.SetAxis("Mouse X", 0);
        Assert.True(rig.transform.position.x > before.x + 1);
        // Half a second at Mouse X = 1 swings the rig more than 1 unit in x. It stays 5 units from
        // the player, and the director stays level.
        Assert.Equal(5, Vector3.Distance(rig.transform.position, player.transform.position), 2);
        Assert.Equal(0, player.playerDirector.transform.forward.y, 2);
        Assert.True(Vector3.Distance(rig._camera.transform.position, rig.transform.position) < 1);
    }

    [Theory]
    [InlineData(0.5f, 2)]
    [InlineData(1.5f, 5)]
    [InlineData(2.5f, 7)]
    [InlineData(3.5f, 8)]
    public void CameraHeightSetsTheRigDistance(float height, float distance)
    {
        Arena();
        CameraScript rig = Object.FindObjectOfType<CameraScript>();
        // The rows give camera heights 0.5, 1.5, 2.5 and 3.5, mapping to distances 2, 5, 7 and 8.
        // One frame is enough to apply them.
        rig._camera.transform.position = new Vector3(0, height, -5);
        Game.Run(0.02f);
        Assert.Equal(distance, Game.Field<float>(rig, "distance"));
    }

    [Fact]
    public void DodgeSpendsAChargeAndDoublesSpeedAndBlocksDamageForHalfASecond()
    {
        PlayerController player = Arena();
        Input.Press(KeyCode.Space);
        Assert.Contains("sound: _akPlayJump on Player", Game.Run(0.1f));
        // A dodge uses one of 3 charges and doubles moveSpeed from 5 to 10 with iFrames on. Both
        // are undone by 0.6 s, and the charge is back by 2.6 s.
        Assert.Equal("Dodges - 2", player.dodgeText.text);
        Assert.Equal(10f, Game.Field<float>(player, "moveSpeed"));
        Assert.True(Game.Field<bool>(player, "iFrames"));
        Game.Run(0.5f);
        Assert.Equal(5f, Game.Field<float>(player, "moveSpeed"));
        Assert.False(Game.Field<bool>(player, "iFrames"));
        Assert.Equal("Dodges - 2", player.dodgeText.text);
        Game.Run(2);
        Assert.Equal("Dodges - 3", player.dodgeText.text);
    }

    [Fact]
    public void NoDodgeWithoutChargesAndAChargeComesBackEveryTwoSecondsUpToThree()
    {
        PlayerController player = Arena();
        // Starting with one charge, the second press 0.1 s later finds none and prints no Jump.
        // One charge returns after 2.1 s, the count is at 3 by 6.3 s, and it stays at 3 four
        // seconds later.
        Scenes.Set(player, "dodgeCounter", 1);
        Input.Press(KeyCode.Space);
        Game.Run(0.1f);
        Input.Press(KeyCode.Space);
        Assert.DoesNotContain("Jump", Game.Run(0.1f));
        Game.Run(2.1f);
        Assert.Equal("Dodges - 1", player.dodgeText.text);
        Game.Run(4.2f);
        Assert.Equal("Dodges - 3", player.dodgeText.text);
        Game.Run(4);
        Assert.Equal("Dodges - 3", player.dodgeText.text);
    }

    [Theory]
    [InlineData(0, 80, 10)]
    [InlineData(1, 50, 15)]
    [InlineData(2, 20, 10)]
    [InlineData(3, 50, 5)]
    [InlineData(4, 0, 10)]
    public void GunOnSelfStopsTheStripOnTheDrawAndAppliesIt(int drawn, float health, float damage)
    {
        PlayerController player = Arena();
        float[] weights = new float[5];
        // Only the drawn item gets weight 1, so the strip must stop on it.
        weights[drawn] = 1;
        RandomStat stat = Weights(weights);
        player.health = 50;
        Game.Run(8);
        Input.Press(KeyCode.Q);
        Game.Run(1);
        player.animator.state = "Idle";
        // A second Q while the first draw is running leaves the animator in Idle, so no new shot
        // starts.
        Input.Press(KeyCode.Q);
        Game.Run(0.1f);
        Assert.Equal("Idle", player.animator.state);
        while (!stat.coroutineFinished)
        {
            Game.Run(0.02f);
        }
        // From 50 health and 10 damage: Heal gives 80, Buff gives 15 damage, Damage gives 20
        // health, Debuff gives 5 damage and Kill gives 0 and loads GameOver. Only Heal and Buff
        // play the winning frame.
        Assert.Equal(new[] { "Heal", "Buff", "Damage", "Debuff", "Kill" }[drawn], Strip(stat).First().sprite.name);
        Assert.Equal(drawn < 2 ? "ScrollingScreenWin" : "New State", stat.frameAnimator.state);
        Game.Run(0.3f);
        Assert.Equal(health, player.health);
        Assert.Equal(damage, player.damage);
        Assert.Equal(drawn == 4 ? "GameOver" : "Garbebex_DevScene_Safe", Engine.sceneName);
    }

    [Fact]
    public void WeightedPickFollowsTheWeights()
    {
        Arena();
        RandomStat stat = Weights(3, 1, 0, 0, 0);
        // With weights 3 and 1, Heal should come about 3000 times out of 4000. The seed set by
        // Game.Open makes the count repeat between runs.
        var draws = Enumerable.Range(0, 4000).Select(_ => stat.GetRandomStat()).ToList();
        Assert.InRange(draws.Count(d => d == "Heal"), 2800, 3200);
        Assert.Equal(4000, draws.Count(d => d == "Heal" || d == "Buff"));
    }

    [Fact]
    public void EnemyDrawNeverKillsAndItsStripNeverShowsTheLastItem()
    {
        Arena();
        // Kill holds 100 of the 104 weight, yet the enemy draw must give Heal. The images newly
        // shown while the strip scrolls must never include Kill.
        RandomStat stat = Weights(1, 1, 1, 1, 100);
        Game.Run(8);
        var earlier = Strip(stat).ToList();
        Assert.Equal("Heal", stat.GetRandomStat(true));
        Assert.Equal("EnemyFrame", stat.frameImage.sprite.name);
        Assert.False(stat.frameAnimator.enabled);
        var shown = new HashSet<string>();
        while (!stat.coroutineFinished)
        {
            Game.Run(0.02f);
            shown.UnionWith(Strip(stat).Except(earlier).Select(image => image.sprite.name));
        }
        Assert.Equal(new[] { "Buff", "Damage", "Debuff", "Heal" }, shown.OrderBy(s => s));
    }

    [Fact]
    public void HudShowsHealthDamageAndDodges()
    {
        PlayerController player = Arena();
        player.health = 40;
        player.damage = 15;
        Game.Run(0.02f);
        // A health of 40 fills the bar to 0.4, so the bar divides health by 100.
        Assert.Equal(0.4f, player.healthBar.fillAmount);
        Assert.Equal("Damage - 15", player.damageText.text);
        Assert.Equal("Dodges - 3", player.dodgeText.text);
    }

    [Fact]
    public void HealthAndDamageStayInTheirBounds()
    {
        PlayerController player = Arena();
        // A heal of 30 at 100 stops at 100, and damage stops at 1. From -5, a heal of 10 leaves 0
        // in the normal state but gives 5 while the animator is in "jump aside".
        player.GetHealth(30);
        Assert.Equal(100, player.health);
        player.GetDamage(-100);
        Assert.Equal(1, player.damage);
        player.health = -5;
        player.GetHealth(10);
        Assert.Equal(0, player.health);
        player.health = -5;
        player.animator.state = "jump aside";
        player.GetHealth(10);
        Assert.Equal(5, player.health);
    }

    [Fact]
    public void DeathUnlocksTheCursorAndLoadsGameOver()
    {
        PlayerController player = Arena();
        Game.Run(0.1f);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // A loss of 100 takes full health to 0. The next frames free the cursor and load GameOver.
        player.GetHealth(-100);
        Game.Run(0.1f);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("GameOver", Engine.sceneName);
    }
}
