// The engine's scene loader for this game: builds each scene's objects in code and sets the
// inspector fields that the scripts read, with plain placeholder sizes and no art.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
    public static void Build(string name)
    {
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
                Player();
                break;
        }
    }

    static GameObject Make(string name, float x, float y, float z, GameObject parent = null)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        return made;
    }

    static T Add<T>(string name, float x = 0, float y = 0, float z = 0, GameObject parent = null) where T : Component, new() => Make(name, x, y, z, parent).AddComponent<T>();

    // A box: the object's world scale is its collider's size.
    static GameObject Block(string name, float x, float y, float z, float width, float height, float depth, GameObject parent = null)
    {
        GameObject block = Make(name, x, y, z, parent);
        block.transform.localScale = new Vector3(width, height, depth);
        block.AddComponent<MeshCollider>();
        return block;
    }

    // Sets an inspector field, private [SerializeField] ones too.
    static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    // Gives each Wwise event of an audio script an event named after its field.
    static void Sounds(MonoBehaviour audio)
    {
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
        controller.sword = Block("Sword", 0, 0, 1, 0.2f, 0.2f, 1.5f, controller.playerModel);
        controller.sword.tag = "Sword";
        controller.swordCollider = controller.sword.GetComponent<MeshCollider>();
        controller.swordCollider.isTrigger = true;
        controller.swordCollider.enabled = false;
        controller.feedbackLight = Make("PlayerFeedbackLight", 0, 1, 0, player);

        CameraScript rig = Add<CameraScript>("CameraRig");
        rig.player = player;
        rig._camera = Make("Camera", 0, 2, -5);
        rig.cameraDirector = Make("CameraDirector", 0, 1.5f, 0, player);
        rig.playerDirector = controller.playerDirector = Make("PlayerDirector", 0, 0, 0);
        rig.equalizer = Make("Equalizer", 0, 0, 0);
        Set(rig, "distance", 5f);

        controller.healthBar = Add<Image>("HealthBar");
        controller.damageText = Add<TextMeshProUGUI>("DamageText");
        controller.dodgeText = Add<TextMeshProUGUI>("DodgeText");
        controller.randomEffect = Add<TextMeshProUGUI>("RandomEffectText");

        RandomStat stat = Add<RandomStat>("RandomStat");
        stat.scrollingPrefab = Engine.Prefab(new GameObject("ScrollingImage")).AddComponent<Image>();
        stat.statImage = Add<Image>("StatImage");
        stat.frameImage = Add<Image>("Frame");
        stat.frameAnimator = stat.frameImage.gameObject.AddComponent<Animator>();
        stat.frameAnimator.state = "New State";
        stat.normalFrame = new Sprite { name = "NormalFrame" };
        stat.enemyFrame = new Sprite { name = "EnemyFrame" };
        // Kill last, as RandomStat's comments say.
        var items = new[] { "Heal", "Buff", "Damage", "Debuff", "Kill" }.Select(a => new RandomStat.NewItem { ability = a, probability = 1, sprite = new Sprite { name = a } });
        Set(stat, "items", new RandomStat.NewDict { thisDictItems = items.ToArray() });
        return controller;
    }

    /// <summary>
    /// Clicks a menu button: calls the scene's GameManager handler that the button is wired to.
    /// </summary>
    public static void Click(string button)
    {
        GameManager menu = Object.FindObjectOfType<GameManager>();
        if (menu == null)
        {
            return;
        }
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

    public static string Status()
    {
        string status = FormattableString.Invariant($"t={Engine.time:F2} scene={Engine.sceneName}");
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        if (player != null)
        {
            Vector3 camera = Object.FindObjectOfType<CameraScript>()._camera.transform.position;
            status += FormattableString.Invariant($" player={player.transform.position} healthBar={player.healthBar.fillAmount:F2} \"{player.damageText.text}\" \"{player.dodgeText.text}\" camera={camera}");
        }
        return status;
    }
}
