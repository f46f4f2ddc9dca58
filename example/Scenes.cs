// The engine's scene loader for this game: builds each scene's objects in code and sets the
// inspector fields that the scripts read, with plain placeholder sizes and no art.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Program hands Build to Engine.buildScene, and Engine.LoadScene calls it after dropping the
/// previous scene's objects and before sending Awake. Every reference and inspector field set here
/// is therefore in place when the scripts first run.
/// </summary>
public static class Scenes
{
    public static void Build(string name)
    {
        // A name not listed builds nothing and leaves an empty scene. The menu scenes hold just a
        // GameManager, whose handlers Click reaches. The two game scenes build the floor and
        // player first and hand the controller on.
        switch (name)
        {
            case "TitleScreen":
            case "Credits":
            case "Controls":
            case "WinningScene":
            case "GameOver":
                new GameObject("GameManager").AddComponent<GameManager>();
                break;
            case "Garbebex_DevScene_Safe":
                Boss(Player());
                Wheel();
                // Placed 3 behind the player's start at the origin and turned 45 degrees about the
                // vertical axis; the rotation is set after Add, on the object's own transform.
                FixRotation levelStart = Add<FixRotation>("LevelStart", 0, 0, -3);
                levelStart.transform.rotation = Quaternion.Euler(0, 45, 0);
                break;
            case "Tutorial":
                Enemy(Player());
                break;
        }
    }

    static GameObject Make(string name, float x, float y, float z, GameObject parent = null)
    {
        // The parent is set before localPosition, so x, y and z are offsets from the parent; with
        // no parent they are world coordinates.
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    /// <summary>
    /// Makes the object through Make and returns only the new component, so callers can set its
    /// fields straight away.
    /// </summary>
    static T Add<T>(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null) where T : Component, new() => Make(name, x, y, z, parent).AddComponent<T>();

    // A box: the object's world scale is its collider's size.
    static GameObject Block(string name, float x, float y, float z, float width, float height, float depth, GameObject parent = null)
    {
        GameObject block = Make(name, x, y, z, parent);
        // Scale is local, so a Block under another Block takes on the parent's scale too.
        // BossReach's 1.2 under the 3-unit boss gives a 3.6-unit box in Physics, which sizes boxes
        // from lossyScale.
        block.transform.localScale = new Vector3(width, height, depth);
        block.AddComponent<MeshCollider>();
        return block;
    }

    // Sets an inspector field, private [SerializeField] ones too.
    public static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // Gives each Wwise event of an audio script an event named after its field.
    static void Sounds(MonoBehaviour audio)
    {
        // Only non-public instance fields of exactly type AK.Wwise.Event are filled, and private
        // fields of base classes are not returned; a public event field stays as it was.
        foreach (FieldInfo field in audio.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(AK.Wwise.Event)))
        {
            field.SetValue(audio, new AK.Wwise.Event(field.Name));
        }
    }

    /// <summary>
    /// The floor, the player with its sword, the camera rig, the HUD and the RandomStat strip.
    /// </summary>
    static PlayerController Player()
    {
        // The floor's top face is y = 0: centred at -0.5 with height 1, it spans y -1 to 0, and x
        // and z -50 to 50, so the walls and the player all stand on it.
        Block("Floor", 0, -0.5f, 0, 100, 1, 100);
        GameObject player = Make("Player", 0, 0, 0);
        player.tag = "Player";
        player.layer = LayerMask.NameToLayer("Player");
        player.AddComponent<Rigidbody>();
        player.AddComponent<CapsuleCollider>();
        Sounds(player.AddComponent<PlayerAudio>());
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.animator = player.AddComponent<Animator>();
        controller.animator.state = "Idle";
        controller.playerModel = Make("PlayerModel", 0, 0, 0, player);
        // Parented to PlayerModel, one unit ahead on local z and 1.5 long on z, so it turns with
        // the model rather than with the player root.
        controller.sword = Block("Sword", 0, 0, 1, 0.2f, 0.2f, 1.5f, controller.playerModel);
        controller.sword.tag = "Sword";
        controller.swordCollider = controller.sword.GetComponent<MeshCollider>();
        // Physics skips a disabled collider, so the sword touches nothing until something turns it
        // on; as a trigger, its contacts arrive as OnTriggerEnter.
        controller.swordCollider.isTrigger = true;
        controller.swordCollider.enabled = false;
        controller.feedbackLight = Make("PlayerFeedbackLight", 0, 1, 0, player);

        CameraScript rig = Add<CameraScript>("CameraRig");
        rig.player = player;
        // The camera is a root object placed 2 up and 5 behind the origin, matching the distance
        // of 5 set below; the camera director rides 1.5 up on the player.
        rig._camera = Make("Camera", 0, 2, -5);
        rig.cameraDirector = Make("CameraDirector", 0, 1.5f, 0, player);
        // One PlayerDirector object is shared, so the rig and the controller hold the same
        // reference.
        rig.playerDirector = controller.playerDirector = Make("PlayerDirector", 0, 0, 0);
        rig.equalizer = Make("Equalizer", 0, 0, 0);
        // distance is private, so it goes through Set; the value is 5f rather than 5, because
        // SetValue will not turn an int into a float.
        Set(rig, "distance", 5f);

        // The HUD parts are loose root objects at the origin; Status reads healthBar.fillAmount
        // and the two texts from them.
        controller.healthBar = Add<Image>("HealthBar");
        controller.damageText = Add<TextMeshProUGUI>("DamageText");
        controller.dodgeText = Add<TextMeshProUGUI>("DodgeText");
        controller.randomEffect = Add<TextMeshProUGUI>("RandomEffectText");

        RandomStat stat = Add<RandomStat>("RandomStat");
        // Engine.Prefab takes the new object out of the scene's list, so the ScrollingImage
        // template gets no Awake or Update.
        stat.scrollingPrefab = Engine.Prefab(new GameObject("ScrollingImage")).AddComponent<Image>();
        stat.statImage = Add<Image>("StatImage");
        stat.frameImage = Add<Image>("Frame");
        stat.frameAnimator = stat.frameImage.gameObject.AddComponent<Animator>();
        stat.frameAnimator.state = "New State";
        stat.normalFrame = new Sprite { name = "NormalFrame" };
        stat.enemyFrame = new Sprite { name = "EnemyFrame" };
        // Kill last, as RandomStat's comments say.
        var items = new[] { "Heal", "Buff", "Damage", "Debuff", "Kill" }.Select(a => new RandomStat.NewItem { ability = a, probability = 1, sprite = new Sprite { name = a } });
        // ToArray runs the lazy Select once, so RandomStat holds five fixed NewItem objects, each
        // of weight 1 with a sprite named after its ability; items is private, hence Set.
        Set(stat, "items", new RandomStat.NewDict { thisDictItems = items.ToArray() });
        // Returned so that Boss or Enemy can link its script to the player.
        return controller;
    }

    /// <summary>
    /// Clicks a menu button: calls the scene's GameManager handler that the button is wired to.
    /// </summary>
    public static void Click(string button)
    {
        GameManager menu = Object.FindObjectOfType<GameManager>();
        // Only the menu scenes have a GameManager, so in the game scenes a button command does
        // nothing.
        if (menu == null)
        {
            return;
        }
        // An unknown button name maps to null, and the null-conditional call below then does
        // nothing.
        Action handler = button switch
        {
            "Start" => menu.OnClickStartGame,
            "Credits" => menu.OnClickCredits,
            "Controls" => menu.OnClickControls,
            "Tutorial" => menu.OnClickTutorial,
            "Back" => menu.OnClickBackToTitle,
            "Quit" => menu.OnClickQuitGame,
            _ => null
        };
        handler?.Invoke();
    }

    /// <summary>
    /// Four walls inside +-37, the boss ahead of the player with its spikes, joined to the player.
    /// </summary>
    static void Boss(PlayerController player)
    {
        // Each wall is centred 30 out on one axis, and x == 0 picks a wall running along x, 62
        // long and 2 thick. The (0, 30) wall spans x -31 to 31 and z 29 to 31, so the inner faces
        // are at plus or minus 29. A height of 6 centred at 2 gives y -1 to 5.
        foreach ((float x, float z) in new[] { (0f, 30f), (0f, -30f), (30f, 0f), (-30f, 0f) })
        {
            GameObject wall = Block("Wall", x, 2, z, x == 0 ? 62 : 2, 6, z == 0 ? 62 : 2);
            wall.tag = "Wall";
            // Wall is index 7 in the stub's layer table, so this layer and the mask from
            // GetMask("Wall") below, 1 << 7 = 128, agree.
            wall.layer = LayerMask.NameToLayer("Wall");
        }
        // A 3-unit cube centred 1.5 up, so its bottom meets the floor's top at y 0; it stands 12
        // ahead of the player on z.
        GameObject boss = Block("Boss", 0, 1.5f, 12, 3, 3, 3);
        boss.tag = "Boss";
        boss.AddComponent<Rigidbody>();
        Sounds(boss.AddComponent<BossAudio>());
        BossScript script = boss.AddComponent<BossScript>();
        script._animator = boss.AddComponent<Animator>();
        script.bossModel = Make("BossModel", 0, 0, 0, boss);
        script.spinMoveDirector = Make("SpinMoveDirector", 0, 0, 0, boss);
        script.feedbackLight = Make("BossFeedbackLight", 0, 1, 0, boss);
        script.bossHealthBar = Add<Image>("BossHealthBar");
        Set(script, "_highlights", new[] { Make("Highlight", -1, 1, 0, boss), Make("Highlight", 1, 1, 0, boss) });
        // The cast is needed because _wallMask is a LayerMask, and FieldInfo.SetValue applies no
        // user-defined conversion from int.
        Set(script, "_wallMask", (LayerMask)LayerMask.GetMask("Wall"));
        // Moves with the boss, so that a spinning boss can touch the player.
        GameObject reach = Block("BossReach", 0, 0, 0, 1.2f, 1.2f, 1.2f, boss);
        reach.tag = "Boss";
        // Tagged Boss like the body but a trigger, and 3.6 units across against the body's 3, it
        // reaches 0.3 past each face. Contacts there come as OnTriggerEnter rather than as
        // collisions.
        reach.GetComponent<MeshCollider>().isTrigger = true;

        // The spike ring is a root object at the boss's starting point, not a child of the boss;
        // SpikePositioning is given the boss and its model to work from.
        script.spikePositioning = Add<SpikePositioning>("Spikes", 0, 1.5f, 12);
        script.spikePositioning.boss = boss;
        script.spikePositioning.bossModel = script.bossModel;
        var spikes = new GameObject[4];
        for (int i = 0; i < spikes.Length; i++)
        {
            // Turned so that backward points at a wall.
            Quaternion turn = Quaternion.Euler(0, 45 + 90 * i, 0);
            // Spike i is turned 45 + 90i degrees about y and set 2 units along its own backward
            // axis, so the four sit on the diagonals. For i = 0, (0, 0, -2) turned 45 degrees
            // gives about (-1.41, 0, -1.41).
            Vector3 place = turn * new Vector3(0, 0, -2);
            // Local y -1.2 under the ring at 1.5 puts each spike 0.3 above the floor.
            spikes[i] = Block("Spike", place.x, -1.2f, place.z, 0.3f, 0.3f, 1, script.spikePositioning.gameObject);
            spikes[i].transform.localRotation = turn;
            spikes[i].tag = "Spike";
            spikes[i].GetComponent<MeshCollider>().isTrigger = true;
            SpikeScript spike = spikes[i].AddComponent<SpikeScript>();
            // 20f, because the private _speed must be given a float.
            Set(spike, "_speed", 20f);
            spike.BossScript = script;
            spike.BossAudio = boss.GetComponent<BossAudio>();
        }
        // Set after the loop, once all four spikes exist.
        Set(script, "_spikes", spikes);
        script.playerController = player;
        // The link runs both ways: the boss script holds the controller, and the controller holds
        // the boss script.
        player.bossScript = script;
    }

    /// <summary>
    /// The wheel of events above the arena, its inactive segment template and the meteor prefab.
    /// </summary>
    static void Wheel()
    {
        // Hangs 8 above the arena centre.
        WheelScript wheel = Add<WheelScript>("Wheel", 0, 8, 0);
        wheel.triangleCount = 8;
        wheel.triangleParent = Make("Segments", 0, 0, 0, wheel.gameObject);
        wheel.triangle = Make("Segment", 0, 0, 0, wheel.gameObject);
        // The Segment template is inactive, so Engine.Live leaves it and its Tip and Label
        // children out: they get no messages and take no part in Physics.
        wheel.triangle.SetActive(false);
        wheel.triangle.AddComponent<MeshRenderer>().material = new Material { name = "SegmentMaterial" };
        // Tip sits 10 out on the template's local z and the label halfway, at 5; the Pointer below
        // is 10 out the other way from the wheel centre.
        Make("Tip", 0, 0, 10, wheel.triangle);
        wheel.triangle.AddComponent<TriangleScript>().thisTriangleEventText = Add<TextMeshProUGUI>("Label", 0, 0, 5, wheel.triangle);
        wheel.chooseTriangle = Make("Pointer", 0, 0, -10, wheel.gameObject);
        wheel.choseMaterial = new Material { name = "ChosenMaterial" };
        // Meteor and MeteorCircle are made as separate roots and taken out of the scene's list by
        // Engine.Prefab; the meteor is scaled to 2 and given a Rigidbody.
        wheel.MeteorPrefab = Engine.Prefab(new GameObject("Meteor"));
        wheel.MeteorPrefab.transform.localScale = new Vector3(2, 2, 2);
        wheel.MeteorPrefab.AddComponent<Rigidbody>();
        wheel.MeteorPrefab.AddComponent<MeteorScript>().MeteorCircleGameObject = Engine.Prefab(new GameObject("MeteorCircle"));
    }

    /// <summary>
    /// The tutorial enemy ahead of the player, its head a trigger that is off until it attacks.
    /// </summary>
    static void Enemy(PlayerController player)
    {
        // A 1-unit cube 12 ahead of the player, the same distance as the boss.
        GameObject body = Block("Enemy", 0, 0, 12, 1, 1, 1);
        body.AddComponent<Rigidbody>();
        EnemyScript enemy = body.AddComponent<EnemyScript>();
        // A transform reference, so it follows the player as the player moves.
        enemy.playerPos = player.transform;
        enemy.animator = body.AddComponent<Animator>();
        // The head is a 2-unit child 2.2 ahead of the body on its local z, so it sticks out in
        // front. Disabled below, it is skipped by Physics until it is turned on.
        GameObject head = Block("Head", 0, 0, 2.2f, 2, 2, 2, body);
        head.tag = "Enemy";
        enemy.headCollider = head.GetComponent<MeshCollider>();
        enemy.headCollider.isTrigger = true;
        enemy.headCollider.enabled = false;
        enemy.healthText = Add<TextMeshProUGUI>("EnemyHealthText");
        enemy.tutorialText = Add<TextMeshProUGUI>("TutorialText");
    }

    public static string Status()
    {
        // Invariant culture keeps the decimal point a dot whatever the machine's locale; at time
        // 1.5 in the Tutorial this gives "t=1.50 scene=Tutorial".
        string status = FormattableString.Invariant($"t={Engine.time:F2} scene={Engine.sceneName}");
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        if (player != null)
        {
            // Player() always makes a CameraScript with its camera, so this lookup finds one
            // whenever a PlayerController exists.
            Vector3 camera = Object.FindObjectOfType<CameraScript>()._camera.transform.position;
            // Vectors print through Vector3.ToString with two decimals, as (0.00, 0.00, 12.00);
            // the texts are quoted because they may hold spaces.
            status += FormattableString.Invariant($" player={player.transform.position} healthBar={player.healthBar.fillAmount:F2} \"{player.damageText.text}\" \"{player.dodgeText.text}\" camera={camera}");
        }
        BossScript boss = Object.FindObjectOfType<BossScript>();
        if (boss != null)
        {
            // spike is the world position of the Spikes object's first child.
            status += FormattableString.Invariant($" boss={boss.transform.position} bossHealthBar={boss.bossHealthBar.fillAmount:F2} bossDamage={boss.bossDamage} spike={boss.spikePositioning.transform.GetChild(0).position}");
        }
        WheelScript wheel = Object.FindObjectOfType<WheelScript>();
        // There is no wheel outside the boss scene, and nothing is added while closest is null.
        if (wheel?.closest != null)
        {
            status += " wheel=" + wheel.closest.GetComponent<TriangleScript>().thisTriangleEventText.text;
        }
        EnemyScript enemy = Object.FindObjectOfType<EnemyScript>();
        if (enemy != null)
        {
            // Only the Tutorial builds an EnemyScript.
            status += $" \"{enemy.healthText.text}\" tutorial=\"{enemy.tutorialText.text}\"";
        }
        return status;
    }
}
