// The engine's scene loader for this game: builds each scene's objects in code and sets the
// inspector fields that the scripts read, with plain placeholder sizes and no art.
using System;
using UnityEngine;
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
        }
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
        return FormattableString.Invariant($"t={Engine.time:F2} scene={Engine.sceneName}");
    }
}
