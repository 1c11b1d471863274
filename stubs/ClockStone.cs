// Stand-in for ClockStone's audio toolkit: AudioController and ObjectPoolController. There is no
// sound device here, so AudioController records and logs what it was asked to play.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AudioController
{
    /// <summary>Stand-in only: every name asked for, in order.</summary>
    public static readonly List<string> played = new List<string>();

    public static void Play(string audioID)
    {
        played.Add(audioID);
        Debug.Log("Audio: " + audioID);
    }
}

public static class ObjectPoolController
{
    private static readonly Dictionary<GameObject, GameObject> _prefabOf = new Dictionary<GameObject, GameObject>();

    /// <summary>Reuses an inactive instance of the prefab, sent Awake and Start again, else clones the prefab, active.</summary>
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        var pooled = _prefabOf.FirstOrDefault(p => p.Value == prefab && p.Key != null && !p.Key.activeSelf).Key;
        if (pooled == null)
        {
            pooled = Object.Instantiate(prefab, position, rotation);
            _prefabOf[pooled] = prefab;
            pooled.SetActive(true);
            return pooled;
        }
        pooled.transform.position = position;
        pooled.transform.rotation = rotation;
        pooled.SetActive(true);
        foreach (var g in pooled.Tree())
            foreach (var b in g.GetComponents<MonoBehaviour>())
            {
                b.started = false;
                Engine.Send(b, "Awake");
            }
        return pooled;
    }

    /// <summary>Puts a pooled instance back, inactive; destroys any other object.</summary>
    public static void Destroy(GameObject gameObject)
    {
        if (_prefabOf.ContainsKey(gameObject)) gameObject.SetActive(false);
        else Object.Destroy(gameObject);
    }
}
