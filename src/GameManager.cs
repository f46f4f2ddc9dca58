/*
 * Provides menu button handlers. Each one loads a scene by name or quits the application, and is
 * meant to be wired to UI events. The Button fields are not read by any of the handlers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UIElements;

public class GameManager : MonoBehaviour
{
    public Button startGameButton;
    public Button creditsButton;
    public Button controlsButton;
    public Button startTutorialButton;
    public Button backToTitleButton;

    /// <summary>
    /// The scene name must match a scene included in the build settings, or the load fails.
    /// </summary>
    public void OnClickStartGame(){
        SceneManager.LoadScene("Garbebex_DevScene_Safe");
    }

    public void OnClickCredits(){
        SceneManager.LoadScene("Credits");
    }

    public void OnClickControls(){
        SceneManager.LoadScene("Controls");
    }
    
    public void OnClickTutorial(){
        SceneManager.LoadScene("Tutorial");
    }

    public void OnClickBackToTitle(){
        SceneManager.LoadScene("TitleScreen");
    }

    public void OnClickQuitGame(){
        // Application.Quit has no effect inside the Unity editor; it closes only built players.
        Application.Quit();
    }
}
