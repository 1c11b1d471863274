/*
 * Pooled bomb driven by coroutines. Start resets its scale and physics each time it comes out of
 * the pool. Throw applies an impulse, waits out the fuse, then starts Explode. Explode damages
 * every IDamageable in range over several frames, flashes its scale, and returns the bomb to the
 * pool. BombBag and ExplosiveCrate set range, fuse and damageType before starting a coroutine.
 */
using System.Collections;
using UnityEngine;
using uFrame.Kernel;

public class Bomb : uFrameComponent
{
    public LayerMask layerMask;
    public DamageType damageType;
    private Rigidbody2D _rigidbody;
    public float damage = 2;
    public float range = 2;
    public float fuse = 5;
    public int flashCount = 3;

    public void Awake()
    {
        _rigidbody = GetComponent<Rigidbody2D>();
    }

    protected override IEnumerator Start()
    {
        // This undoes the enlarged scale and kinematic state that Explode leaves on the object
        // before it is pooled.
        transform.localScale = Vector3.one;
        _rigidbody.isKinematic = false;
        var animator = GetComponentInChildren<tk2dSpriteAnimator>();
        if (animator != null)
        {
            animator.Play("Bomb");
            // Playing and then stopping resets the animator so it shows the clip's first frame
            // while idle.
            animator.StopAndResetFrame();
        }
        yield return StartCoroutine(base.Start());
    }

    public IEnumerator Throw(Vector2 force)
    {
        _rigidbody.AddForce(force, ForceMode2D.Impulse);
        var animator = GetComponentInChildren<tk2dSpriteAnimator>();
        if (animator != null)
        {
            // When an animator exists, this extra 0.2 s wait adds to the fuse, so the total delay
            // is fuse + 0.2 seconds.
            yield return new WaitForSeconds(0.2f);
            animator.Play("Bomb");
        }
        yield return new WaitForSeconds(fuse);
        StartCoroutine(Explode());
    }


    public IEnumerator Explode()
    {
        yield return null;
        if (_rigidbody != null)
        {
            _rigidbody.isKinematic = true;
        }
        // One cast runs per frame, ceil(range) times. For example, range 2 gives 2 passes and
        // range 2.5 gives 3, so a target in range with damage 2 over 2 passes takes 4.
        for (int i = 0; i < Mathf.CeilToInt(range); i++)
        {
            // With a cast distance of 0.001, the circle cast works as an overlap test at the
            // bomb's position.
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position, range, Vector2.one, 0.001f, layerMask);
            for (int c = 0; c < hits.Length; c++)
            {
                if (hits[c].collider != null)
                {
                    // Every IDamageable component on the hit object takes damage, not only the
                    // first one.
                    var mbs = hits[c].collider.gameObject.GetComponents<MonoBehaviour>();
                    foreach (var mb in mbs)
                    {
                        if (mb is IDamageable)
                        {
                            var damageable = (IDamageable)mb;
                            damageable.Damage(damage, damageType);
                        }
                    }
                }
            }
            yield return null;
        }
        for (int i = 0; i < flashCount; i++)
        {
            var animator = GetComponentInChildren<tk2dSpriteAnimator>();
            if (animator != null)
            {
                animator.Play("Explode");
            }
            // Each flash switches between 2×range and range scale, holding each for 0.01 s.
            transform.localScale = Vector3.one * range * 2;
            yield return new WaitForSeconds(0.01f);
            transform.localScale = Vector3.one * range;
            yield return new WaitForSeconds(0.01f);
        }
        transform.localScale = Vector3.one * range * 2;
        ObjectPoolController.Destroy(gameObject);
    }
}
