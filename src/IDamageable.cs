/*
 * Contract for objects that take an amount of damage tagged with a DamageType and expose a
 * Durability value.
 */
using UnityEngine;

public interface IDamageable
{
	float Durability { get; }
	void Damage(float damage, DamageType damageType);
}
