/*
 * Tests for the game's items and props: thrown bombs and the bomb bag, the pickaxe, spikes,
 * collection and cleanup triggers, timed removal, the round clock, the following camera, the score
 * ticker and player death. Each test builds objects in code and steps time with Engine.Run. It
 * then checks velocities, durability, shown text, colours, played sounds and the events read back
 * through Published. Trigger, Pooled and ColorsOver are shared set-up and sampling helpers. Pooled
 * objects count as returned when they turn inactive. An object counts as destroyed when it
 * compares equal to null.
 */
using System.Collections.Generic;
using System.Linq;
using GameJolt.API;
using GameJolt.API.Objects;
using UnityEngine;
using Xunit;

public class ItemTests : World
{
    /// <summary>
    /// Builds an object at (x, y) with a BoxCollider2D whose isTrigger field is set to true, so
    /// objects placed on it overlap it instead of being blocked.
    /// </summary>
    private static GameObject Trigger(float x, float y)
    {
        var gameObject = At(x, y);
        Add<BoxCollider2D>(gameObject, "isTrigger", true);
        return gameObject;
    }

    /// <summary>
    /// Makes the prefab at (5, 5) but returns the pool's instance at the origin, so the instance
    /// overlaps a Trigger built at (0, 0). The arguments are field name/value pairs such as
    /// "PointValue", 25. With no pairs no Pickup is added, so Pooled("Pickup") gives a tagged
    /// object with no Pickup component.
    /// </summary>
    private static GameObject Pooled(string tag, params object[] pickupFields)
    {
        var prefab = At(5, 5, tag);
        Add<BoxCollider2D>(prefab);
        if (pickupFields.Length > 0) Add<Pickup>(prefab, pickupFields);
        return ObjectPoolController.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
    }

    /// <summary>
    /// Steps the engine one 1/60 s frame at a time while frame &lt; seconds * 60 and gathers the
    /// distinct colours the mesh showed. A steady mesh yields one colour and a flashing one yields
    /// more.
    /// </summary>
    private static HashSet<Color> ColorsOver(tk2dTextMesh mesh, float seconds)
    {
        var colors = new HashSet<Color>();
        for (int frame = 0; frame < seconds * 60; frame++)
        {
            Engine.Run(1 / 60f);
            colors.Add(mesh.color);
        }
        return colors;
    }

    /// <summary>
    /// Range 2.5 with a 1 s fuse. The near player at distance 2 is inside the range and the far one
    /// at distance 4 is outside it.
    /// </summary>
    [Fact]
    public void ThrownBombDamagesEverythingInRangeEachPassThenReturnsToThePool()
    {
        var prefab = BombPrefab("range", 2.5f, "fuse", 1f);
        Add<tk2dSpriteAnimator>(prefab);
        var bomb = ObjectPoolController.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity).GetComponent<Bomb>();
        Player near = Player(2, 0, 100), far = Player(4, 0, 100);
        bomb.StartCoroutine(bomb.Throw(new Vector2(3, 4)));
        Assert.Equal(new Vector2(3, 4), bomb.GetComponent<Rigidbody2D>().velocity);
        // The 1.15 s mark is past the fuse, yet the near player is still unhurt. The blast
        // therefore lands between 1.15 s and 1.65 s.
        Engine.Run(1.15f);
        Assert.Equal(100, near.Durability);
        Engine.Run(0.5f);
        Assert.Equal((94f, 100f), (near.Durability, far.Durability));
        Assert.Equal("Explode", bomb.GetComponent<tk2dSpriteAnimator>().clipName);
        // An inactive bomb means the bomb went back to the pool instead of being destroyed.
        Assert.False(bomb.gameObject.activeSelf);
    }

    [Fact]
    public void BombBagThrowsAPooledBombWithItsRangeAndFuse()
    {
        // One throw takes the count from 5 to 4. The velocity (10, 10) comes from aiming with
        // Vector2.zero while facing right.
        var bag = Bag(out var count);
        Assert.True(bag.Use(Vector3.right, Vector2.zero));
        var bomb = Active<Bomb>().Single();
        Assert.Equal((3f, 1f), (bomb.range, bomb.fuse));
        Assert.Equal(new Vector2(10, 10), bomb.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal("4", count.shownText);
        Assert.Contains("bomb_throw", AudioController.played);
    }

    [Fact]
    public void BombBag_RefillsStopAtMax_AimingDownDrops_AndAnEmptyBagThrowsNothing()
    {
        var bag = Bag(out var count);
        // The bag is already full, so the refill leaves the count at 5.
        Probe.Publish(new BombsRefilledEvent());
        Assert.Equal("5", count.shownText);
        // Aiming straight down (-Vector2.up) drops the bomb with zero velocity instead of throwing
        // it.
        Assert.True(bag.Use(Vector3.right, -Vector2.up));
        Assert.Equal(Vector2.zero, Active<Bomb>().Single().GetComponent<Rigidbody2D>().velocity);
        for (int i = 0; i < 4; i++) bag.Use(Vector3.right, Vector2.zero);
        // After five throws the bag is empty, and Use returns false without spawning a bomb. No
        // time passes, so all five bombs are still active.
        Assert.False(bag.Use(Vector3.right, Vector2.zero));
        Assert.Equal(5, Active<Bomb>().Count);
        Assert.Equal("0", count.shownText);
    }

    [Fact]
    public void PickaxeHitsTheFirstDamageableInReachAndSwingsBack()
    {
        // A layer mask of ~0 has every bit set, so the pickaxe's checks cover every layer.
        var pickaxe = Scenes.Make<Pickaxe>(null, "Pickaxe", "layerMask", (LayerMask)~0);
        Tile right = Tile<Tile>(1, 0), above = Tile<Tile>(0, 1);
        Engine.Run(0.1f);
        // Facing right with no aim hits the tile on the right, and the pickaxe is left rotated to
        // 60 degrees until time runs. Aiming up hits the tile above. Each tile ends at durability
        // 1.
        Assert.True(pickaxe.Use(Vector3.right, Vector2.zero));
        Assert.Equal(60f, pickaxe.transform.rotation.eulerAngles.z);
        Assert.True(pickaxe.Use(Vector3.right, Vector2.up));
        Assert.Equal((1f, 1f), (right.Durability, above.Durability));
        // A hit plays no "swing" sound. The miss to the left, where nothing is in reach, does play
        // it.
        Assert.DoesNotContain("swing", AudioController.played);
        Assert.True(pickaxe.Use(Vector3.left, Vector2.zero));
        Assert.Equal("swing", AudioController.played.Last());
        Engine.Run(0.3f);
        Assert.Equal(0f, pickaxe.transform.rotation.eulerAngles.z);
    }

    [Fact]
    public void SpikesShowOneVariantAndSpikeWhatEnters()
    {
        // Three variant objects are handed to the spikes, and exactly one is left active.
        var spikes = Trigger(0, 0);
        var variants = new[] { new GameObject("A"), new GameObject("B"), new GameObject("C") };
        Live(Add<Spikes>(spikes, "_spikes", variants));
        Assert.Single(variants, variant => variant.activeSelf);
        // The player starts at x = 3, outside the trigger, and a step passes before the move to x
        // = 0.5. The spikes therefore see the player enter. With durability 5 the player is still
        // killed, with DamageType.Spikes, and "kill_spikes" is the only sound played.
        var player = Player(3, 0, 5);
        Engine.Run(0.1f);
        player.transform.position = new Vector3(0.5f, 0, 0);
        Engine.Run(0.1f);
        Assert.Equal(DamageType.Spikes, Published<PlayerKilledEvent>().Single().DamageType);
        Assert.Equal(new[] { "kill_spikes" }, AudioController.played);
    }

    [Fact]
    public void CollectionTakesATaggedPickup()
    {
        // The pickup is pooled at the origin, inside the trigger. After one step it is reported
        // with its PointValue of 25 and is no longer active.
        Live(Add<Collection>(Trigger(0, 0)));
        var pickup = Pooled("Pickup", "PointValue", 25);
        Engine.Run(0.1f);
        Assert.Equal(25, Published<CollectablePickedUpEvent>().Single().PointValue);
        Assert.False(pickup.activeSelf);
    }

    [Fact]
    public void Collection_PoolsATaggedObjectWithoutPickup_AndIgnoresAnUntaggedOne()
    {
        // A "Pickup" tag alone is enough to be pooled, but it publishes no
        // CollectablePickedUpEvent. An "Untagged" object is left active.
        Live(Add<Collection>(Trigger(0, 0)));
        var tagged = Pooled("Pickup");
        var untagged = Pooled("Untagged");
        Engine.Run(0.1f);
        Assert.Empty(Published<CollectablePickedUpEvent>());
        Assert.False(tagged.activeSelf);
        Assert.True(untagged.activeSelf);
    }

    [Fact]
    public void ContentCleanupPoolsWhatEnters()
    {
        Live(Add<ContentCleanup>(Trigger(0, 0)));
        var item = Pooled("Untagged");
        Engine.Run(0.1f);
        Assert.False(item.activeSelf);
        // Unity's == reports a destroyed object as null. A false result here shows the object was
        // only deactivated into the pool, not destroyed.
        Assert.False(item == null);
    }

    [Fact]
    public void DestroyAfterDelayPoolsTheObjectAfterItsDelay()
    {
        var prefab = At(0, 0);
        Add<DestroyAfterDelay>(prefab, "_delay", 1f);
        var item = ObjectPoolController.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity);
        // With a delay of 1 s, the object is still active at 0.95 s and gone at 1.05 s.
        Engine.Run(0.95f);
        Assert.True(item.activeSelf);
        Engine.Run(0.1f);
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void ClockCountsDownFlashesUnderTenSecondsAndTimesUpOnce()
    {
        // The clock starts at 12 s. After 1.5 s, 10.5 s remain and show as "0:" and "10", so the
        // fraction is dropped.
        var seconds = Clock(12f, out var minutes);
        Probe.Publish(new BeginGameEvent());
        Engine.Run(1.5f);
        Assert.Equal(("0:", "10"), (minutes.shownText, seconds.shownText));
        // Over the next 0.4 s the time goes from 10.5 down to 10.1, still at or above ten, so the
        // seconds mesh stays white.
        Assert.Equal(new[] { Color.white }, ColorsOver(seconds, 0.4f));
        Engine.Run(0.2f);
        // Another 0.2 s brings the time to 9.9, and the minutes mesh now alternates between white
        // and gray.
        Assert.Equal(new[] { Color.white, Color.gray }.ToHashSet(), ColorsOver(minutes, 0.5f));
        // Running 11 s more passes zero. The clock stops at "0:00" rather than going negative, and
        // TimesUpEvent is published only once.
        Engine.Run(11);
        Assert.Equal(("0:", "00"), (minutes.shownText, seconds.shownText));
        Assert.Single(Published<TimesUpEvent>());
    }

    [Fact]
    public void Clock_StopsOnGameOver()
    {
        var seconds = Clock(30f, out _);
        Probe.Publish(new BeginGameEvent());
        Engine.Run(1.5f);
        Probe.Publish(new GameOverEvent());
        Engine.Run(2);
        // 28.5 s remained at GameOverEvent and show as "28". The 2 s run after it changes nothing,
        // so the clock has stopped.
        Assert.Equal("28", seconds.shownText);
    }

    [Fact]
    public void CameraDescendsFollowsTheTargetDownOnly_PausesOnGameOver_AndStopsAtMinHeight()
    {
        var target = new GameObject("Target").transform;
        // Descent rate 1 and a minimum height of -10. The camera descends from BeginGameEvent on
        // without the target moving.
        var camera = Scenes.Make<CameraFollow>(null, "Camera", "_target", target, "descentRate", 1f, "minHeight", -10f).transform;
        Probe.Publish(new BeginGameEvent());
        Engine.Run(0.05f);
        Assert.Equal(-0.0625f, camera.position.y);
        Engine.Run(1);
        Assert.Equal(-0.125f, camera.position.y);
        target.position = new Vector3(0, -3.03f, 0);
        Engine.Run(0.05f);
        // The target at -3.03 pulls the camera down to -3.
        Assert.Equal(-3f, camera.position.y);
        target.position = new Vector3(0, 2, 0);
        Engine.Run(0.05f);
        // The target rising to 2 leaves the camera at -3, so it only follows downward.
        Assert.Equal(-3f, camera.position.y);
        Probe.Publish(new GameOverEvent());
        target.position = new Vector3(0, -30, 0);
        Engine.Run(3);
        // After GameOverEvent the camera holds still for 3 s, even with the target at -30.
        Assert.Equal(-3f, camera.position.y);
        Probe.Publish(new BeginGameEvent());
        Engine.Run(3);
        // After BeginGameEvent again the camera reaches -5.5 in 3 s. That is still above both the
        // target and the minimum height of -10.
        Assert.Equal(-5.5f, camera.position.y);
    }

    [Fact]
    public void CameraFollow_OutOfBoundsTimerRestartsWhenTheTargetComesBack_AndFiresOnce()
    {
        var target = new GameObject("Target").transform;
        Scenes.Make<CameraFollow>(null, "Camera", "_target", target);
        // The target spends 1 s out of bounds at y = 6, comes back for 0.1 s, then goes out again
        // for 1 s. No event fires, so coming back resets the timer. A further 2 s out then fires
        // the event exactly once.
        target.position = new Vector3(0, 6, 0);
        Engine.Run(1);
        target.position = new Vector3(0, 0, 0);
        Engine.Run(0.1f);
        target.position = new Vector3(0, 6, 0);
        Engine.Run(1);
        Assert.Empty(Published<PlayerOutOfBoundsEvent>());
        Engine.Run(2);
        Assert.Single(Published<PlayerOutOfBoundsEvent>());
    }

    [Fact]
    public void TickerShowsTheTopTenScoresAndScrollsLeftWrapping()
    {
        // This ticker is created and run before any scores exist. The final assert shows it keeps
        // empty text and never moves.
        var still = Live(Add<TickerText>(Add<tk2dTextMesh>(At(0, 0)).gameObject));
        Engine.Run(0.1f);
        // Twelve scores are added, but only the first ten appear. Each is shown as "N. name text "
        // after a "top scores: " prefix.
        Scores.table.AddRange(Enumerable.Range(1, 12).Select(i => new Score() { PlayerName = "P" + i, Text = i + "$" }));
        var ticker = Live(Add<TickerText>(Add<tk2dTextMesh>(At(0, 0)).gameObject, "tickerSpeed", 60f));
        Engine.Run(1 / 60f);
        var text = ticker.GetComponent<tk2dTextMesh>().shownText;
        Assert.StartsWith("top scores: 1. P1 1$ 2. P2 2$ ", text);
        Assert.EndsWith("10. P10 10$ ", text);
        var xs = Enumerable.Range(0, 200).Select(frame =>
        {
            Engine.Run(1 / 60f);
            return ticker.transform.position.x;
        }).ToList();
        Assert.True(xs[1] < xs[0]);
        Assert.Contains(5.5f, xs);
        Assert.True(xs.Min() >= -5.5f - text.Length * 0.5f - 1);
        Assert.Equal(("", 0f), (still.GetComponent<tk2dTextMesh>().shownText, still.transform.position.x));
    }

    [Fact]
    public void PlayerDiesAtZeroDurabilityOrWhenCrushed()
    {
        var player = Player(0, 0, 2);
        // With durability 2, the first hit of 1 kills no one and the second does. Crush afterwards
        // publishes a second kill, so the two events come in order: Bomb, then Crushed.
        player.Damage(1, DamageType.Bomb);
        Assert.Empty(Published<PlayerKilledEvent>());
        player.Damage(1, DamageType.Bomb);
        player.Crush();
        Assert.Equal(new[] { DamageType.Bomb, DamageType.Crushed }, Published<PlayerKilledEvent>().Select(killed => killed.DamageType));
    }
}
