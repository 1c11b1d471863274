/*
 * Drives scene transitions from the kernel's scene-loaded events. When the loaded scene is this
 * one, it runs a fade-in coroutine. When a different scene loads, it passes the active audio
 * listener to that scene and asks the kernel to unload this one. Subclasses can override the fade
 * and hand-off steps.
 */
using System.Collections;
using UnityEngine;
using uFrame.Kernel;
using UniRx;


public class BaseScene : Scene
{

    public override string DefaultKernelScene
    {
        get { return Globals.DefaultKernelSceneName; }
    }

    protected virtual void Awake()
    {
        Cursor.visible = true;
        // Only events in the Loaded state get through, and the subscription is disposed together
        // with this component.
        OnEvent<SceneLoaderEvent>().Where(e => e.State == SceneState.Loaded).Subscribe(evt =>
        {
            if (evt.SceneRoot.Name == Name)
            {
                StartCoroutine(OnSceneLoaded(evt));
            }
            else
            {
                HandleSceneLoad(evt);
            }
        }).DisposeWith(this);
    }

    public void BaseOnSceneLoaded(SceneLoaderEvent evt)
    {
        StartCoroutine(OnSceneLoaded(evt));
    }

    protected virtual IEnumerator OnSceneLoaded(SceneLoaderEvent evt)
    {
        // Type is not set, so it keeps its default, FadeIn, which is the enum's first member.
        Publish(new CameraFadeEvent() { Duration = 0.5f });
        yield return new WaitForSeconds(0.5f);
    }

    protected virtual IEnumerator FadeOut(float duration)
    {
        Publish(new CameraFadeEvent() { Type = CameraFadeEvent.CameraFadeType.FadeOut, Duration = duration });
        yield return new WaitForSeconds(duration);
    }



    protected virtual void HandleSceneLoad(SceneLoaderEvent evt)
    {
        var sceneRoot = evt.SceneRoot as BaseScene;
        // This scene's listener is switched off before the new scene's listener is switched on, so
        // only one listener is active at a time.
        EnableAudioListener(false);

        sceneRoot.EnableAudioListener(true);
        Debug.LogWarning("UNLOAD SCENE: " + gameObject.name);
        // The unload request uses this GameObject's name as the scene name.
        Publish(new UnloadSceneCommand() { SceneName = gameObject.name });

    }

    public void EnableAudioListener(bool enabled)
    {
        // Only the first AudioListener found among the children is toggled.
        var audioListener = GetComponentInChildren<AudioListener>();
        audioListener.enabled = enabled;
    }
}
