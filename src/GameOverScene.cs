/*
 * Game-over menu. The loader copies the score and death type from the settings into two text
 * meshes. The buttons load the tips or main menu scene, or quit. Closing the control mapper hides
 * the cursor and selects the leaderboards button. Choosing leaderboards shows the cursor and opens
 * the GameJolt leaderboard UI.
 */
using UnityEngine;
using GameJolt.API;
using GameJolt.API.Core;
using GameJolt.UI;
using Rewired;
using uFrame.Kernel;
using UniRx;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// GameOverSceneLoader reads Score and deathType from these settings.
/// </summary>
public class GameOverSettings : SceneSettings<GameOverScene>
{
    public DamageType deathType;
    public int Score;
    public float RemainingTime;
    public int CoalCollected;
    public int DiamondsCollected;
    public int CoinsCollected;
    public int TotalBlocksMined;
    public int depth;
}

public class GameOverScene : MenuScene
{
    public GameObject leaderboardsButtonGO; 
    public tk2dTextMesh scoreText;
    public tk2dTextMesh deathText;

    private void Awake()
    {
        // Calls the base Awake first so the inherited setup still runs.
        base.Awake();
        OnEvent<ControlMapperDisabledEvent>().Subscribe(evt =>
        {
            Cursor.visible = false;
            // Selecting a button gives keyboard or gamepad navigation a starting point.
            EventSystem.current.SetSelectedGameObject(leaderboardsButtonGO);
        }).DisposeWith(this);
    }

    /// <summary>
    /// Casts the kernel's settings object; the loader checks it for null before use.
    /// </summary>
    public GameOverSettings Settings { get { return (GameOverSettings)_SettingsObject; } }


    public void RestartButtonSelected()
    {

        // Restarting goes through TipsScene rather than straight into play.
        StartCoroutine(LoadScene("TipsScene"));
    }

    public void MainMenuButtonSelected()
    {
        StartCoroutine(LoadScene("MainMenuScene"));
    }

    public void QuitButtonSelected()
    {
        Application.Quit();
    }

    public void DisplayDeathMessage(DamageType deathType)
    {
        string message = "";
        // DamageType.None means the run ended by finding treasure. Any type not listed gets the
        // default message.
        switch (deathType)
        {
            case DamageType.None:
                message = "Treasure found!";
                break;
            case DamageType.Bomb:
                message = "Killed by your own bomb... ouch.";
                break;
            case DamageType.ExplosiveCrate:
                message = "Getting blown up is counterproductive...";
                break;
            case DamageType.ExplosiveChest:
                message = "Booby trap!";
                break;
            case DamageType.Spikes:
                message = "Spiked!";
                break;
            case DamageType.OutOfBounds:
                message = "Out of bounds :/";
                break;
            case DamageType.OutOfTime:
                message = "Out of time - the least painful way to die.";
                break;
            case DamageType.Crushed:
                message = "Squish!";
                break;
            default:
                message = "Honestly, I'm not sure how you died there... good job!";
                break;
        }
        deathText.text = message;
        deathText.Commit();
    }

    public void DisplayScore(int score)
    {
        // A score of 1250 shows as "$1250".
        scoreText.text = "$" + score.ToString();
        scoreText.Commit();
    }

    public void DisplayGameJoltLeaderboards()
    {
        Cursor.visible = true;
        // The cursor is shown so the leaderboard UI can be used with the mouse.
        MonoSingleton<Manager>.Instance.ShowLeaderboards();
    }


}
