/*
 * Tests for tiles and crates: damage and breaking into the pool, content spilled under the tile's
 * parent, crates that refill bombs or add clock time, falling crates that crush and report long
 * falls, heavy crates passing an impact down a stack, and explosive crates. Tiles are built from
 * field name/value pairs, and time advances through Engine.Run. CountingCrate records each
 * MaximumFallExceeded call so the fall tests can count long falls.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TileTests : World
{
    /// <summary>
    /// Counts each call and then runs the base method, so the crate still behaves as a normal
    /// Crate.
    /// </summary>
    public class CountingCrate : Crate
    {
        public int fallsExceeded;

        public override void MaximumFallExceeded()
        {
            fallsExceeded++;
            base.MaximumFallExceeded();
        }
    }

    [Fact]
    public void TileTakesDamageBreaksIntoThePoolAndComesBackWhole()
    {
        // "x" and "y" are set to 3 and 4 while the instance sits at (2, 3). The destroyed event
        // reports the fields, not the position.
        var prefab = TilePrefab<Tile>(0, 0, "hitFX", "hit", "onDestroyFX", "break", "PointValue", 10, "x", 3, "y", 4).gameObject;
        var tile = ObjectPoolController.Instantiate(prefab, new Vector3(2, 3, 0), Quaternion.identity).GetComponent<Tile>();
        Engine.Run(0.1f);
        Assert.Equal(-5, tile.GetComponent<tk2dSprite>().SortingOrder);
        tile.Damage(1, DamageType.None);
        // A hit of 1 takes durability from 2 to 1 and scales the tile up to 1.25. It is back to 1
        // after 0.25 s.
        Assert.Equal((1f, 1.25f), (tile.Durability, tile.transform.localScale.x));
        Engine.Run(0.25f);
        Assert.Equal(1f, tile.transform.localScale.x);
        tile.Damage(1, DamageType.None);
        // The breaking hit plays "hit" before "break".
        Assert.Equal(new[] { "hit", "hit", "break" }, AudioController.played);
        var destroyed = Published<TileDestroyedEvent>().Single();
        Assert.Equal((3, 4, 10), (destroyed.X, destroyed.Y, destroyed.PointValue));
        Assert.Contains(Engine.objects, g => g.activeSelf && g.name == tile.destructionParticlesPrefab.name);
        Assert.False(tile.gameObject.activeSelf);

        // Instantiating the prefab again gives back the same pooled object. After one frame it is
        // whole again, with durability 2 and scale 1.
        Assert.Same(tile.gameObject, ObjectPoolController.Instantiate(prefab, new Vector3(0, 0, 0), Quaternion.identity));
        Engine.Run(1 / 60f);
        Assert.Equal((2f, 1f), (tile.Durability, tile.transform.localScale.x));
    }

    [Fact]
    public void ChestAndContentTileSpillPooledContentUnderTheirParent()
    {
        var level = new GameObject("Level").transform;
        var content = At(0, 0, "Pickup");
        Add<Pickup>(content);
        var chest = TilePrefab<Chest>(0, 0, "contentPrefab", content, "minContentSpawn", 2, "maxContentSpawn", 2);
        var tile = TilePrefab<ContentTile>(3, 0, "contentPrefab", content, "maxContentSpawn", 2);
        chest.transform.SetParent(level);
        tile.transform.SetParent(level);
        // The chest's minimum and maximum are both 2, so it spills 2. Three pickups in all means
        // the content tile added 1. Each pickup is parented to "Level", the tiles' parent.
        Live(chest).Damage(2, DamageType.None);
        Live(tile).Damage(2, DamageType.None);
        var spilled = Active<Pickup>();
        Assert.Equal(3, spilled.Count);
        Assert.All(spilled, item => Assert.Same(level, item.transform.parent));
        Engine.Run(1 / 60f);
        // Unlike a pooled tile, the chest is destroyed after a frame.
        Assert.True(chest == null);
    }

    [Fact]
    public void BombRefillCrateAddsABombToTheBag()
    {
        var bag = Bag(out var count);
        // Two throws leave 3 bombs. The refill crate raises the count to 4.
        bag.Use(Vector3.right, Vector2.zero);
        bag.Use(Vector3.right, Vector2.zero);
        Tile<BombRefillCrate>(0, 0).Damage(2, DamageType.None);
        Assert.Single(Published<BombsRefilledEvent>());
        Assert.Equal("4", count.shownText);
    }

    [Fact]
    public void BonusTimeCrateAddsItsSecondsToTheClock()
    {
        var seconds = Clock(30f, out _);
        Probe.Publish(new BeginGameEvent());
        Engine.Run(1.5f);
        // About 28.4 s remain when the crate breaks. With the crate's seconds added, the clock
        // shows "31".
        Tile<BonusTimeCrate>(0, 0).Damage(2, DamageType.None);
        Engine.Run(0.1f);
        Assert.Equal("31", seconds.shownText);
    }

    [Fact]
    public void CrateFallsCrushesWhatItLandsOnAndReportsOnlyLongFalls()
    {
        // Floor tiles sit at (0, 0) and (5, 0). The crate at (0, 3) falls two rows onto the floor
        // at y = 1 and counts one long fall. The crate at (5, 3) drops one row onto the player at
        // (5, 1), stops at y = 2 and counts none. That player is killed only with
        // DamageType.Crushed.
        Tile<Tile>(0, 0);
        Tile<Tile>(5, 0);
        var twoRows = Tile<CountingCrate>(0, 3);
        Player(5, 1, 1);
        var oneRow = Tile<CountingCrate>(5, 3);
        Engine.Run(2);
        Assert.Equal((1f, 2f), (twoRows.transform.position.y, oneRow.transform.position.y));
        Assert.Equal((1, 0), (twoRows.fallsExceeded, oneRow.fallsExceeded));
        Assert.NotEmpty(Published<PlayerKilledEvent>());
        Assert.All(Published<PlayerKilledEvent>(), killed => Assert.Equal(DamageType.Crushed, killed.DamageType));

        // Moving the crate with SetTileXY publishes a TileDestroyedEvent with the new coordinates
        // and 0 points.
        twoRows.SetTileXY(7, 8);
        var moved = Published<TileDestroyedEvent>().Single();
        Assert.Equal((7, 8, 0), (moved.X, moved.Y, moved.PointValue));
    }

    [Fact]
    public void HeavyCrateLongFallPassesTheImpactDownTheStack()
    {
        // The floor starts at durability 5. The crate at (0, 4) falls onto the crate at (0, 1),
        // and the floor ending at 2 shows the impact went through the stacked crate.
        var floor = Tile<Tile>(0, 0, "_initialDurability", 5f);
        var stacked = Tile<HeavyCrate>(0, 1);
        Tile<HeavyCrate>(0, 4);
        Engine.Run(2);
        Assert.Equal((2f, 2f), (floor.Durability, stacked.Durability));
    }

    [Fact]
    public void BrokenExplosiveCrateExplodesOnceThroughAPooledBombAfterItsDelay()
    {
        // The floor has durability 100, so it survives the explosion.
        Tile<Tile>(0, 0, "_initialDurability", 100f);
        var crate = Tile<ExplosiveCrate>(0, 1, "bombPrefab", BombPrefab());
        var player = Player(2, 1, 6);
        Engine.Run(0.1f);
        // Two hits of 2 break the crate. At 1.5 s its collider is still on and the player two
        // tiles away is unhurt. By 2.0 s the collider is off and the player has been killed with
        // DamageType.ExplosiveCrate.
        crate.Damage(2, DamageType.Bomb);
        crate.Damage(2, DamageType.Bomb);
        Engine.Run(1.4f);
        Assert.True(crate.GetComponent<Collider2D>().enabled);
        Assert.Equal(6, player.Durability);
        Engine.Run(0.5f);
        Assert.False(crate.GetComponent<Collider2D>().enabled);
        Assert.Equal(DamageType.ExplosiveCrate, Published<PlayerKilledEvent>().Single().DamageType);
    }

    [Fact]
    public void ExplosiveCrate_IgnoresHitsWhileFalling_AndExplodesAfterALongFall()
    {
        var floor = Tile<Tile>(0, 0, "_initialDurability", 100f);
        var crate = Tile<ExplosiveCrate>(0, 3, "bombPrefab", BombPrefab());
        Engine.Run(0.2f);
        // 0.2 s after it is created, the crate at (0, 3) is mid-fall, and a hit of 5 leaves its
        // durability at 2. After landing, its long fall makes it explode and takes the floor from
        // 100 to 94.
        crate.Damage(5, DamageType.Bomb);
        Assert.Equal(2, crate.Durability);
        Engine.Run(3);
        Assert.Equal(94, floor.Durability);
    }
}
