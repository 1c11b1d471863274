using UnityEngine;
using uFrame.Kernel;

/// <summary>
/// The digger. It dies when its durability reaches zero or when a crate crushes it.
/// </summary>
public class Player : uFrameComponent, IDamageable, ICrushable
{
    [SerializeField]
    private float _durability = 1;

    public float Durability
    {
        get { return _durability; }
    }

    public void Damage(float damage, DamageType damageType)
    {
        _durability -= damage;
        if (_durability <= 0f) Kill(damageType);
    }

    public void Crush()
    {
        Kill(DamageType.Crushed);
    }

    private void Kill(DamageType damageType)
    {
        Publish(new PlayerKilledEvent() { DamageType = damageType });
    }
}
