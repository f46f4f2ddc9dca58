/*
 * Clicks the title screen's buttons and checks the scene one frame later, reopening the title
 * after the Tutorial and Start buttons leave it.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    static void Click(string button, string scene)
    {
        Scenes.Click(button);
        Game.Run(0.02f);
        Assert.Equal(scene, Engine.sceneName);
    }

    [Fact]
    public void TitleButtonsLoadTheirScenesAndQuitEndsTheLoop()
    {
        Game.Open("TitleScreen");
        Click("Credits", "Credits");
        Click("Back", "TitleScreen");
        Click("Controls", "Controls");
        Click("Back", "TitleScreen");
        Click("Tutorial", "Tutorial");
        Game.Open("TitleScreen");
        Click("Start", "Garbebex_DevScene_Safe");
        Game.Open("TitleScreen");
        Scenes.Click("Quit");
        // An unchanged frame counter after Run(1) shows that no frame runs once Quit has been
        // clicked.
        int frame = Engine.frame;
        Game.Run(1);
        Assert.True(Engine.quit);
        Assert.Equal(frame, Engine.frame);
    }
}
