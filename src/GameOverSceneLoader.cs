/*
 * The loader fills in the score and death message from the scene's settings during loading. It
 * skips this when no settings were passed. Unloading does nothing.
 */
using System;
using System.Collections;
using uFrame.Kernel;
using UnityEngine;

public class GameOverSceneLoader: SceneLoader<GameOverScene>
{

     protected override IEnumerator LoadScene(GameOverScene scene, Action<float, string> progressDelegate)
     {
         if (scene.Settings != null)
         {
             scene.DisplayScore(scene.Settings.Score);
             scene.DisplayDeathMessage(scene.Settings.deathType);
         }
         yield break;
     }

     protected override IEnumerator UnloadScene(GameOverScene scene, Action<float, string> progressDelegate)
     {
         yield break;
     }
}
