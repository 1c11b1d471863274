/*
 * Damage records the size of the last hit before running Tile's durability logic. When durability
 * reaches zero, Explode skips its delay if that hit was over 5. Explode stops further damage,
 * hides the collider, and spawns a pooled Bomb that deals the actual blast. It then calls the
 * PostExplosion hook and returns the crate to the pool.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// A crate that explodes, through a spawned Bomb, after a delay when broken, or at once after a
/// heavy hit or a long fall.
/// </summary>
public class ExplosiveCrate : Crate
{
    public GameObject bombPrefab;
    private float lastDamageReceived;
    public float range = 3;
    public float _explodeDelay = 1.5f;
    public int flashCount = 3;
    public DamageType explodeDamageType = DamageType.ExplosiveCrate;

    protected override IEnumerator Start()
    {
        yield return StartCoroutine(base.Start());
        // Undoes Explode's changes, turning damage and the collider back on for a crate reused
        // from the pool.
        _ignoreDamage = false;
        base.GetComponent<Collider2D>().enabled = true;
    }

    public override void Damage(float damage, DamageType damageType)
    {
        if (!_ignoreDamage)
        {
            lastDamageReceived = damage;
            base.Damage(damage, damageType);
        }
    }

    protected override void DurabilityReachedZero()
    {
        // A pickaxe hit of 1, a bomb's default 2 and spikes' 5 all give the delayed explosion,
        // because 5 is not greater than 5.
        StartCoroutine(Explode(lastDamageReceived > 5f));
    }

    IEnumerator Explode(bool immediately)
    {
        if (_spriteAnimator != null && hitAnimation != null)
        {
            _spriteAnimator.Play(hitAnimation.clips[0]);
        }
        // Blocks further hits, so DurabilityReachedZero cannot start a second explosion during the
        // delay.
        _ignoreDamage = true;

        if (!immediately)
        {
            yield return new WaitForSeconds(_explodeDelay);
        }

        if (_spriteAnimator != null && hitAnimation != null)
        {
            _spriteAnimator.StopAndResetFrame();
        }

        var collider = GetComponent<Collider2D>();
        collider.enabled = false;
        yield return null;
        var bombGO = ObjectPoolController.Instantiate(bombPrefab, transform.position, Quaternion.identity);
        var bomb = bombGO.GetComponent<Bomb>();
        bomb.range = range;
        // The fuse is not used on this path, because Explode is started directly instead of Throw.
        bomb.fuse = 0;
        bomb.damageType = explodeDamageType;
        bomb.StartCoroutine(bomb.Explode());
        PostExplosion();
        ObjectPoolController.Destroy(gameObject);
    }

    public virtual void PostExplosion()
    {

    }

    public override void MaximumFallExceeded()
    {
        base.MaximumFallExceeded();
        // A long fall skips the delay and explodes at once.
        StartCoroutine(Explode(true));
    }
}
