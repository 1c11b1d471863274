// Stand-in for 2D Toolkit: text meshes, sprites and sprite animation that keep their state; nothing
// is drawn.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;

    /// <summary>Stand-in only: the text that the last Commit made the shown one.</summary>
    public string shownText { get; private set; } = "";

    public void Commit() => shownText = text;

    /// <summary>A width of half a unit for each character.</summary>
    public Bounds GetEstimatedMeshBoundsForString(string str) => new Bounds { size = new Vector3(str.Length * 0.5f, 1, 0) };
}

public class tk2dSprite : MonoBehaviour
{
    public int SortingOrder;
}

public class tk2dSpriteAnimationClip
{
    public string name;
}

public class tk2dSpriteAnimation
{
    public tk2dSpriteAnimationClip[] clips;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    public string clipName;
    public bool isPlaying;

    public void Play(string name)
    {
        clipName = name;
        isPlaying = true;
    }

    public void Play(tk2dSpriteAnimationClip clip) => Play(clip.name);

    public void StopAndResetFrame()
    {
        // Stopped on the clip's first frame.
        isPlaying = false;
    }
}
