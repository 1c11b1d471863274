/*
 * Each use restarts a swing tween and hits the first collider within 0.625 units in the aimed
 * direction, dealing one point of damage.
 */
using UnityEngine;
using uFrame.Kernel;

public class Pickaxe : uFrameComponent, UsableItem
{
    public LayerMask layerMask;

    public bool Use(Vector2 facingDirection, Vector2 secondaryDirection)
    {
        // Cancelling the running tween lets repeated uses restart the swing from 60 degrees.
        LeanTween.cancel(gameObject);
        transform.rotation = Quaternion.Euler(0f, 0f, 60f);
        // Rotates to -90 over 0.25 s, then ResetRotation snaps the pickaxe back to upright.
        LeanTween.rotateZ(gameObject, -90, 0.25f).setEase(LeanTweenType.easeOutBounce).setOnComplete(ResetRotation);
        Vector2 direction = facingDirection;
        // Any non-zero secondary direction overrides the facing, so holding down digs downward.
        if (secondaryDirection != Vector2.zero)
        {
            direction = secondaryDirection;
        }
        // The reach of 1 - 0.375 = 0.625 units matches Crate's support ray.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, 1 - 0.375f, layerMask);

        if (hit.collider != null)
        {
            var mbs = hit.collider.gameObject.GetComponents<MonoBehaviour>();
            foreach (var mb in mbs)
            {
                if (mb is IDamageable)
                {
                    var damageable = (IDamageable)mb;
                    // With Tile's default durability of 2, a tile needs two pickaxe hits.
                    damageable.Damage(1, DamageType.None);
                }
            }
        }
        else AudioController.Play("swing");

        // Every use, hit or miss, returns true.
        return true;
    }

    private void ResetRotation()
    {
        transform.rotation = Quaternion.identity;
    }
}
