// The host's part, as Unity's scene files and player would do it: builds each scene with the
// stand-ins' calls, loads GameScene and runs frames until the round has ended on the game-over screen.
using System;
using uFrame.Kernel;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Scenes
{
    /// <summary>The last GameOverScene built.</summary>
    public static GameOverScene GameOver;

    /// <summary>Adds component T with its fields set as name, value pairs, as a scene file holds them.</summary>
    public static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new()
    {
        var component = gameObject.AddComponent<T>();
        for (int i = 0; i < fields.Length; i += 2) Engine.Set(component, (string)fields[i], fields[i + 1]);
        return component;
    }

    /// <summary>A new object under parent with component T, its fields set before it wakes.</summary>
    public static T Make<T>(Transform parent, string name, params object[] fields) where T : Component, new()
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        gameObject.transform.SetParent(parent);
        var component = Add<T>(gameObject, fields);
        gameObject.SetActive(true);
        return component;
    }

    /// <summary>A scene root named after its scene, with its AudioListener child.</summary>
    public static T Root<T>(string sceneName) where T : BaseScene, new()
    {
        var scene = Make<T>(null, sceneName);
        Make<AudioListener>(scene.transform, "AudioListener");
        return scene;
    }

    public static void Register()
    {
        Engine.Scenes["KernelScene"] = () =>
        {
            var kernel = new GameObject("KernelScene");
            kernel.AddComponent<uFrameKernel>();
            kernel.AddComponent<GameOverSceneLoader>();
            kernel.AddComponent<ControlMapSceneLoader>();
        };
        Engine.Scenes["GameScene"] = () =>
        {
            var root = Root<GameScene>("GameScene").transform;
            var player = Make<Player>(root, "Player");
            var camera = Make<CameraFade>(root, "Camera", "_renderMaterial", new Material()).gameObject;
            camera.SetActive(false);
            Add<CameraFollow>(camera, "_target", player.transform, "minHeight", -100f);
            camera.SetActive(true);
            var minutes = Make<tk2dTextMesh>(root, "Minutes");
            var seconds = Make<tk2dTextMesh>(root, "Seconds");
            Make<Clock>(root, "Clock", "_minutes", minutes, "_seconds", seconds);
        };
        Engine.Scenes["GameOverScene"] = () =>
        {
            GameOver = Root<GameOverScene>("GameOverScene");
            GameOver.scoreText = Make<tk2dTextMesh>(GameOver.transform, "ScoreText");
            GameOver.deathText = Make<tk2dTextMesh>(GameOver.transform, "DeathText");
            GameOver.leaderboardsButtonGO = new GameObject("LeaderboardsButton");
            GameOver.leaderboardsButtonGO.transform.SetParent(GameOver.transform);
            Make<EventSystem>(GameOver.transform, "EventSystem");
        };
    }

    public static void Main()
    {
        Register();
        Engine.LoadScene("GameScene");
        for (int i = 0; i < 120 && GameOver?.Name == null; i++) Engine.Run(0.5f);
        Console.WriteLine("Score: " + GameOver.scoreText.shownText);
        Console.WriteLine("Death: " + GameOver.deathText.shownText);
    }
}
