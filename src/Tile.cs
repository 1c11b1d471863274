/*
 * Base destructible grid tile. Awake caches the sprite parts. Start, which also runs when reused
 * from the pool, resets scale, tweens and durability and sets the draw order from position. Damage
 * lowers durability, plays a bounce and a sound, and at zero goes through DurabilityReachedZero to
 * DestroyTile. DestroyTile publishes TileDestroyedEvent, spawns particles and returns the object
 * to the pool.
 */
using UnityEngine;
using System.Collections;
using uFrame.Kernel;

public class Tile : uFrameComponent, IDamageable
{
    public string hitFX;
    public string onDestroyFX;
    public int PointValue;
    public int x;
    public int y;
    public Fade fade;
    public GameObject destructionParticlesPrefab;
    public tk2dSpriteAnimation hitAnimation;
    protected tk2dSprite _sprite;
    protected tk2dSpriteAnimator _spriteAnimator;

    [SerializeField]
    protected float _initialDurability = 2;

    /// <summary>
    /// The live durability value, restored from _initialDurability in Start.
    /// </summary>
    protected float _durability = 2;
    /// <summary>
    /// Tile.Damage does not read this flag; Crate sets it and ExplosiveCrate.Damage checks it.
    /// </summary>
    protected bool _ignoreDamage;

    public void Awake()
    {
        _sprite = GetComponentInChildren<tk2dSprite>();
        _spriteAnimator = GetComponentInChildren<tk2dSpriteAnimator>();
    }

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        transform.localScale = Vector3.one;
        LeanTween.cancel(gameObject);
        _ignoreDamage = false;
        _durability = _initialDurability;
        // Tile (2,-3) gets ceil(3 - 2) = 1. Tiles lower down and further left get higher values,
        // so they draw in front.
        _sprite.SortingOrder = Mathf.CeilToInt(-transform.position.y - transform.position.x);
    }

    public virtual void SetTileXY(int X, int Y)
    {
        x = X;
        y = Y;
    }

    public virtual float Durability
    {
        get
        {
            return _durability;
        }
    }

    public virtual void Damage(float damage, DamageType damageType)
    {
        _durability -= damage;
        // The tile pops to 1.25 scale, then springs back to normal over 0.225 s.
        transform.localScale = Vector3.one * 1.25f;
        LeanTween.scale(gameObject, Vector3.one, 0.225f).setEase(LeanTweenType.easeSpring);
        if (hitFX != string.Empty)
        {
            AudioController.Play(hitFX);
        }
        // With durability 2, hits of 1 leave 1 and then 0, so the tile is destroyed on the second
        // hit.
        if (_durability <= 0f) DurabilityReachedZero();
    }

    protected virtual void DurabilityReachedZero()
    {
        if (onDestroyFX != string.Empty)
        {
            AudioController.Play(onDestroyFX);
        }
        DestroyTile();
    }

    protected virtual void DestroyTile()
    {
        var t = new TileDestroyedEvent();
        t.X = x;
        t.Y = y;
        t.PointValue = PointValue;
        Publish(t);
        SpawnDestructionParticles();
        ObjectPoolController.Destroy(gameObject);
    }

    public virtual void SpawnDestructionParticles()
    {
        ObjectPoolController.Instantiate(destructionParticlesPrefab, transform.position, Quaternion.identity);
    }
}
