/*
 * After a long fall, a heavy crate checks one unit below itself. Another HeavyCrate there gets the
 * same long-fall handling, so the effect passes down a stack. Anything else IDamageable takes
 * damageCausedByFalling as Crushed damage.
 */
using UnityEngine;


public class HeavyCrate : Crate
{
    public float damageCausedByFalling = 3f;

    public override void MaximumFallExceeded()
    {
        base.MaximumFallExceeded();
        var hits = Physics2D.RaycastAll(transform.position, -Vector2.up, 1, layermask);
        // A single hit is taken as the crate's own collider, with nothing underneath.
        if (hits.Length <= 1)return;
        foreach (var item in hits)
        {
            
                if (item.collider.gameObject != gameObject)
                {
                var heavyCrate = item.collider.GetComponent<HeavyCrate>();
                if (heavyCrate != null)
                {
                    // This recursion continues down through stacked heavy crates until it reaches
                    // something that is not a HeavyCrate, or nothing.
                    heavyCrate.MaximumFallExceeded();
                }
                else
                {
                    var mbs = item.collider.gameObject.GetComponents<MonoBehaviour>();
                    foreach (var mb in mbs)
                    {
                        if (mb is IDamageable)
                        {
                            var damageable = (IDamageable)mb;
                            damageable.Damage(damageCausedByFalling, DamageType.Crushed);
                        }
                    }
                }

                
            }
        }
    }
}
