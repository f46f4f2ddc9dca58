/*
 * Tests the arena's wheel events, the falling meteor, the tutorial enemy and FixRotation by
 * running frames and checking health, damage, objects and the scene. The Wheel helper switches the
 * wheel back on after Arena has switched it off.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class EventTests
{
    static WheelScript Wheel(out PlayerController player)
    {
        player = PlayerTests.Arena();
        // The wheel is found by name among all created objects, since every new GameObject joins
        // Engine.objects. Single throws unless exactly one object is named Wheel.
        WheelScript wheel = Engine.objects.Single(o => o.name == "Wheel").GetComponent<WheelScript>();
        wheel.gameObject.SetActive(true);
        return wheel;
    }

    static List<GameObject> Segments(WheelScript wheel) => Game.Field<List<GameObject>>(wheel, "allTriangles");

    [Theory]
    [InlineData("Meteor", 50, 10, 4)]
    [InlineData("Health", 60, 10, 0)]
    [InlineData("Debuff", 50, 5, 0)]
    [InlineData("Buff", 50, 15, 0)]
    public void WheelStopsOnTheSegmentAtThePointerFiresItsEventOnceAndSpinsAgain(string spinEvent, float health, float damage, int meteors)
    {
        WheelScript wheel = Wheel(out PlayerController player);
        wheel.transform.position = new Vector3(20, 8, 0);
        player.health = 50;
        Game.Run(0.1f);
        Assert.Equal(8, Segments(wheel).Count);
        Assert.All(Segments(wheel), s => Assert.Contains(s.GetComponent<TriangleScript>().thisTriangleEventText.text, wheel.spinEvents));
        // Every segment gets the same event, so the outcome is known wherever the wheel stops.
        // Starting from 50 health and 10 damage: Health gives 60, Debuff gives 5 damage and Buff
        // gives 15.
        Segments(wheel).ForEach(s => s.GetComponent<TriangleScript>().thisTriangleEvent = spinEvent);
        // The loop polls one frame at a time until the wheel reports that it has stopped.
        while (!wheel.spinFinished)
        {
            Game.Run(0.02f);
        }
        Game.Run(2);
        Assert.Equal(health, player.health);
        Assert.Equal(damage, player.damage);
        // Meteors are counted while still above y = 50. A Meteor row accepts 4 to 5 of them, and
        // the other rows require none.
        Assert.InRange(Engine.objects.Count(o => o.name == "Meteor" && o.transform.position.y > 50), meteors, meteors == 0 ? 0 : 5);
        // The nearest segment is judged by the distance from its first child to the pointer. Only
        // that segment must carry the chosen material, compared by reference.
        GameObject nearest = Segments(wheel).OrderBy(s => Vector3.Distance(s.transform.GetChild(0).position, wheel.chooseTriangle.transform.position)).First();
        Assert.Same(nearest, wheel.closest);
        Assert.All(Segments(wheel), s => Assert.Same(s == nearest ? wheel.choseMaterial : wheel.matBefore, s.GetComponent<MeshRenderer>().material));
        Game.Run(8.5f);
        // 8.5 s after the stop, the wheel must be turning again.
        Assert.True(wheel.speed > 0);
    }

    [Fact]
    public void MeteorFallsAfterFiveSecondsOntoItsCircleAndHurtsThePlayerBelow()
    {
        PlayerController player = PlayerTests.Arena();
        Engine.objects.Single(o => o.name == "Wheel").GetComponent<WheelScript>().Meteor();
        Game.Run(0.04f);
        MeteorScript meteor = Object.FindObjectOfType<MeteorScript>();
        GameObject circle = Game.Field<GameObject>(meteor, "thisMeteorCircle");
        // The meteor is placed at height 58 above the player. One frame later its circle must sit
        // under the player at y = 0.5.
        meteor.transform.position = new Vector3(-15, 58, -15);
        player.transform.position = new Vector3(-15, 0, -15);
        Game.Run(0.04f);
        Assert.True(circle.transform.position == new Vector3(player.transform.position.x, 0.5f, player.transform.position.z));
        // About 4.9 s after the spawn the meteor is still at 58. By 12 s it has fallen, taken 20
        // (100 becomes 80), and both objects are gone, so each compares equal to null.
        Game.Run(4.8f);
        Assert.Equal(58, meteor.transform.position.y);
        Game.Run(7);
        Assert.Equal(80, player.health);
        Assert.True(meteor == null && circle == null);
        Assert.Null(Object.FindObjectOfType<MeteorScript>());
    }

    [Fact]
    public void TutorialEnemyChasesAttacksAndLoadsTheArenaAfterSixHits()
    {
        Game.Open("Tutorial");
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        EnemyScript enemy = Object.FindObjectOfType<EnemyScript>();
        Game.Run(2);
        Assert.StartsWith("Your guns effects", enemy.tutorialText.text);
        // After 2 s the enemy has closed to between 3 and 3.5 units and already taken 5 from the
        // player.
        Assert.InRange(Vector3.Distance(enemy.transform.position, player.transform.position), 3, 3.5f);
        Assert.Equal(95, player.health);
        // Standing 1.5 units in front of the enemy, each swing 1.1 s apart takes 10 of its 60. The
        // sixth swing reaches 0 and loads the arena scene.
        player.transform.position = enemy.transform.position + enemy.transform.forward * 1.5f;
        for (int hit = 1; hit <= 6; hit++)
        {
            Input.Press(KeyCode.Mouse0);
            Game.Run(1.1f);
            Assert.Equal(hit < 6 ? "Tutorial" : "Garbebex_DevScene_Safe", Engine.sceneName);
            Assert.Equal("Enemy Health: " + (60 - 10 * hit), enemy.healthText.text);
        }
        Game.Open("Tutorial");
        // In a freshly opened tutorial, the text is empty after 40.1 s.
        Game.Run(40.1f);
        Assert.Equal("", Object.FindObjectOfType<EnemyScript>().tutorialText.text);
    }

    [Fact]
    public void FixRotationStartsItsObjectWithNoRotation()
    {
        PlayerTests.Arena();
        Transform levelStart = Object.FindObjectOfType<FixRotation>().transform;
        // Before any frame the object is turned (w differs from 1 at three decimals); one frame
        // sets it to identity.
        Assert.NotEqual(1, levelStart.rotation.w, 3);
        Game.Run(0.02f);
        Assert.Equal(Quaternion.identity, levelStart.rotation);
    }
}
