/*
 * Loader for the control-mapping scene. Loading only switches off that scene's audio listener and
 * finishes in the same step. Unloading does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using uFrame.Kernel;
using UniRx;
using UnityEngine;

public class ControlMapSceneLoader: SceneLoader<ControlMapScene>
{

    protected override IEnumerator LoadScene(ControlMapScene scene, Action<float, string> progressDelegate)
    {
        scene.EnableAudioListener(false);
        // Ending the coroutine right away completes the load without waiting a frame.
        yield break;
    }

    protected override IEnumerator UnloadScene(ControlMapScene scene, Action<float, string> progressDelegate)
    {
        yield break;
    }
}
