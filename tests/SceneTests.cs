/*
 * Tests for scene flow through the uFrame kernel. Scenes are loaded and unloaded by publishing
 * LoadSceneCommand and UnloadSceneCommand. Engine.Scenes maps a scene name to a builder.
 * StartTests runs without a kernel to check that a scene brings the kernel scene in first, fades
 * in and hands over to the next scene. SceneTests cover the game-over screen's texts, buttons and
 * control mapper, the control-map scene, and a game scene's start, scoring and single ending.
 */
using System;
using System.Linq;
using GameJolt.API.Core;
using GameJolt.UI;
using uFrame.Kernel;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class StartTests : World
{
    /// <summary>
    /// Without the kernel up front, a scene's Start has to load the kernel scene itself before it
    /// can load.
    /// </summary>
    public StartTests() : base(withKernel: false) { }

    [Fact]
    public void TheExampleRoundEndsOnTheGameOverScreen()
    {
        Scenes.Main();
        Assert.Equal("$0", Scenes.GameOver.scoreText.shownText);
        Assert.Equal("Out of time - the least painful way to die.", Scenes.GameOver.deathText.shownText);
    }

    [Fact]
    public void SceneLoadsTheKernelFirstFadesInAndIsHandedOver()
    {
        var material = new Material();
        MenuScene first = null, second = null;
        // Each builder runs when Engine.LoadScene asks for that name. The builders store the roots
        // so the test can check them after the scenes are destroyed.
        Engine.Scenes["First"] = () =>
        {
            first = Scenes.Root<MenuScene>("First");
            Scenes.Make<CameraFade>(first.transform, "Camera", "_renderMaterial", material);
        };
        Engine.Scenes["Second"] = () => second = Scenes.Root<MenuScene>("Second");
        Engine.LoadScene("First");
        // Right after the load, the kernel is not up yet and the fade material is still black.
        Assert.False(uFrameKernel.IsKernelLoaded);
        Assert.Equal(Color.black, material.color);
        Engine.Run(0.25f);
        Assert.True(uFrameKernel.IsKernelLoaded);
        // Once the kernel is up, the scene's Name is taken from its GameObject name. The fade is
        // about halfway at 0.25 s and fully white by 0.55 s.
        Assert.Equal("First", first.Name);
        Assert.InRange(material.color.r, 0.3f, 0.7f);
        Engine.Run(0.3f);
        Assert.Equal(Color.white, material.color);

        Probe.Publish(new LoadSceneCommand() { SceneName = "Second" });
        Engine.Run(0.1f);
        Assert.False(first.GetComponentInChildren<AudioListener>().enabled);
        Assert.True(second.GetComponentInChildren<AudioListener>().enabled);
        // Loading "Second" turns off First's AudioListener and publishes an UnloadSceneCommand for
        // "First". First's root is then destroyed, which Unity's == reports as null.
        Assert.Equal("First", Published<UnloadSceneCommand>().Single().SceneName);
        Assert.True(first == null);
        Assert.False(second == null);
    }
}

public class SceneTests : World
{
    /// <summary>
    /// The settings travel with the command. The kernel keeps them under the scene name and gives
    /// them to the scene when it loads. The 0.1 s run lets the scene's Start coroutine finish.
    /// </summary>
    private GameOverScene LoadGameOverScene(GameOverSettings settings)
    {
        Probe.Publish(new LoadSceneCommand() { SceneName = "GameOverScene", Settings = settings });
        Engine.Run(0.1f);
        return Scenes.GameOver;
    }

    [Fact]
    public void GameOverSceneShowsScoreAndDeathFromItsSettings()
    {
        var scene = LoadGameOverScene(new GameOverSettings() { Score = 150, deathType = DamageType.Spikes });
        Assert.Equal("$150", scene.scoreText.shownText);
        Assert.Equal("Spiked!", scene.deathText.shownText);
    }

    [Fact]
    public void GameOverScene_KeepsTextsWithoutSettings_AndGivesEachDeathItsOwnMessage()
    {
        // With null settings both texts stay empty.
        var scene = LoadGameOverScene(null);
        Assert.Equal(("", ""), (scene.scoreText.shownText, scene.deathText.shownText));
        // Every DamageType value and the out-of-range value 42 each give a different message. The
        // last one, for 42, is the fallback text.
        var messages = Enum.GetValues<DamageType>().Select(type =>
        {
            scene.DisplayDeathMessage(type);
            return scene.deathText.shownText;
        }).ToList();
        scene.DisplayDeathMessage((DamageType)42);
        messages.Add(scene.deathText.shownText);
        Assert.Equal("Honestly, I'm not sure how you died there... good job!", messages.Last());
        Assert.Equal(messages.Count, messages.Distinct().Count());
    }

    [Fact]
    public void RestartFadesOutThenLoadsTheTipsSceneAndUnloadsGameOver()
    {
        MenuScene tips = null;
        Engine.Scenes["TipsScene"] = () => tips = Scenes.Root<MenuScene>("TipsScene");
        var scene = LoadGameOverScene(new GameOverSettings());
        scene.RestartButtonSelected();
        // Restart first publishes a fade-out. The tips scene has not loaded at 0.4 s and has
        // loaded by 0.6 s, with the game-over scene destroyed.
        Assert.Equal(CameraFadeEvent.CameraFadeType.FadeOut, Published<CameraFadeEvent>().Last().Type);
        Engine.Run(0.4f);
        Assert.Null(tips);
        Engine.Run(0.2f);
        Assert.Equal("TipsScene", tips.Name);
        Assert.True(scene == null);
    }

    [Fact]
    public void QuitReachesTheApplicationAndLeaderboardsShowWithTheCursor()
    {
        var scene = LoadGameOverScene(new GameOverSettings());
        // The flag is cleared first, so the assert shows that QuitButtonSelected set it.
        Application.quitRequested = false;
        scene.QuitButtonSelected();
        Assert.True(Application.quitRequested);
        Cursor.visible = false;
        scene.DisplayGameJoltLeaderboards();
        Assert.True(Cursor.visible);
        Assert.True(MonoSingleton<Manager>.Instance.leaderboardsShown);
    }

    [Fact]
    public void ClosingTheControlMapperHidesTheCursorAndSelectsLeaderboards()
    {
        var scene = LoadGameOverScene(new GameOverSettings());
        var controlMapper = Scenes.Make<DisableEventSender>(null, "ControlMapper");
        Cursor.visible = true;
        // Deactivating the ControlMapper object publishes ControlMapperDisabledEvent. The
        // game-over scene responds by hiding the cursor and selecting its leaderboards button.
        controlMapper.gameObject.SetActive(false);
        Assert.Single(Published<ControlMapperDisabledEvent>());
        Assert.False(Cursor.visible);
        Assert.Same(scene.leaderboardsButtonGO, EventSystem.current.currentSelectedGameObject);
    }

    [Fact]
    public void ControlMapSceneLoaderSwitchesItsListenerOff()
    {
        ControlMapScene scene = null;
        Engine.Scenes["ControlMapScene"] = () => scene = Scenes.Root<ControlMapScene>("ControlMapScene");
        Probe.Publish(new LoadSceneCommand() { SceneName = "ControlMapScene" });
        Engine.Run(0.1f);
        Assert.Equal("ControlMapScene", scene.Name);
        // The control-map scene's loader leaves its AudioListener disabled.
        Assert.False(scene.GetComponentInChildren<AudioListener>().enabled);
    }

    [Fact]
    public void GameSceneBeginsAfterItsFadeInAddsPointsAndEndsOnGameOver()
    {
        Engine.LoadScene("GameScene");
        // GameScene publishes BeginGameEvent only after its fade-in: not by 0.4 s, but by 0.6 s.
        Engine.Run(0.4f);
        Assert.Empty(Published<BeginGameEvent>());
        Engine.Run(0.2f);
        Assert.Single(Published<BeginGameEvent>());
        // 100 from a tile plus 50 from a pickup shows as "$150" on the game-over screen. The
        // kill's Spikes type selects "Spiked!".
        Probe.Publish(new TileDestroyedEvent() { PointValue = 100 });
        Probe.Publish(new CollectablePickedUpEvent() { PointValue = 50 });
        Probe.Publish(new PlayerKilledEvent() { DamageType = DamageType.Spikes });
        Assert.Single(Published<GameOverEvent>());
        Engine.Run(0.6f);
        Assert.Equal("$150", Scenes.GameOver.scoreText.shownText);
        Assert.Equal("Spiked!", Scenes.GameOver.deathText.shownText);
    }

    [Fact]
    public void GameScene_EndsTheRoundOnceWhenTwoEndingsComeTogether()
    {
        Engine.LoadScene("GameScene");
        Engine.Run(0.6f);
        // Two endings arrive in the same frame, but only one GameOverEvent and one
        // LoadSceneCommand follow. The first ending, out of bounds, chooses the death message.
        Probe.Publish(new PlayerOutOfBoundsEvent());
        Probe.Publish(new TimesUpEvent());
        Engine.Run(0.6f);
        Assert.Single(Published<GameOverEvent>());
        Assert.Single(Published<LoadSceneCommand>());
        Assert.Equal("Out of bounds :/", Scenes.GameOver.deathText.shownText);
    }
}
