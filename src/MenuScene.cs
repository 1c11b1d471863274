using System.Collections;
using uFrame.Kernel;

/// <summary>
/// A scene whose buttons lead to other scenes.
/// </summary>
public class MenuScene : BaseScene
{
    /// <summary>
    /// Fades out over 0.5 s, like the fade-in, then asks the kernel to load the scene.
    /// </summary>
    protected IEnumerator LoadScene(string sceneName)
    {
        yield return StartCoroutine(FadeOut(0.5f));
        Publish(new LoadSceneCommand() { SceneName = sceneName });
    }
}
