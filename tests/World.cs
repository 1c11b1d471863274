using System;
using System.Collections.Generic;
using System.Linq;
using uFrame.Kernel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on an empty engine with the example's scenes registered and the kernel loaded,
/// and records every event published.
/// </summary>
public abstract class World
{
    protected readonly List<object> Events = new List<object>();
    protected readonly uFrameComponent Probe;

    protected World(bool withKernel = true)
    {
        Engine.Reset();
        Engine.Scenes.Clear();
        Scenes.Register();
        AudioController.played.Clear();
        GameJolt.API.Scores.table.Clear();
        Scenes.GameOver = null;
        if (withKernel) Engine.LoadScene("KernelScene");
        Probe = Scenes.Make<uFrameComponent>(null, "Probe");
        Probe.OnEvent<object>().Subscribe(Events.Add);
    }

    protected IEnumerable<T> Published<T>() => Events.OfType<T>();

    /// <summary>A new object at (x, y), inactive until Live, so its fields can be set before it wakes.</summary>
    protected static GameObject At(float x, float y, string tag = "Untagged")
    {
        var gameObject = new GameObject("At" + x + "," + y) { tag = tag };
        gameObject.SetActive(false);
        gameObject.transform.position = new Vector3(x, y, 0);
        return gameObject;
    }

    protected static T Add<T>(GameObject gameObject, params object[] fields) where T : Component, new() => Scenes.Add<T>(gameObject, fields);

    protected static T Live<T>(T component) where T : Component
    {
        component.gameObject.SetActive(true);
        return component;
    }

    /// <summary>A tile with its box and sprite at (x, y), not yet active: a prefab until Live.</summary>
    protected static T TilePrefab<T>(float x, float y, params object[] fields) where T : Tile, new()
    {
        var gameObject = At(x, y);
        Add<BoxCollider2D>(gameObject);
        Add<tk2dSprite>(gameObject);
        var tile = Add<T>(gameObject, fields);
        tile.destructionParticlesPrefab = At(0, 0);
        if (tile is Crate crate) crate.layermask = ~0;
        return tile;
    }

    protected static T Tile<T>(float x, float y, params object[] fields) where T : Tile, new() => Live(TilePrefab<T>(x, y, fields));

    protected static Player Player(float x, float y, float durability) => Live(Add<Player>(Add<BoxCollider2D>(At(x, y)).gameObject, "_durability", durability));

    /// <summary>Active components of type T, prefabs and pooled instances left out.</summary>
    protected static List<T> Active<T>() => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();

    protected static GameObject BombPrefab(params object[] fields)
    {
        var prefab = At(0, 0);
        Add<Rigidbody2D>(prefab);
        Add<Bomb>(prefab, new object[] { "layerMask", (LayerMask)~0 }.Concat(fields).ToArray());
        return prefab;
    }

    /// <summary>A clock of the given duration; returns its seconds digits.</summary>
    protected static tk2dTextMesh Clock(float duration, out tk2dTextMesh minutes)
    {
        minutes = Scenes.Make<tk2dTextMesh>(null, "Minutes");
        var seconds = Scenes.Make<tk2dTextMesh>(null, "Seconds");
        Scenes.Make<Clock>(null, "Clock", "_minutes", minutes, "_seconds", seconds, "_gameDuration", duration);
        return seconds;
    }

    /// <summary>A bag of range 3 and fuse 1 with its count display.</summary>
    protected static BombBag Bag(out tk2dTextMesh count)
    {
        count = Scenes.Make<tk2dTextMesh>(null, "Count");
        return Scenes.Make<BombBag>(null, "Bag", "_bombCountDisplay", count, "bombPrefab", BombPrefab(), "range", 3f, "fuse", 1f);
    }
}
