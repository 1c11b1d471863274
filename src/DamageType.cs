/// <summary>
/// Kinds of damage passed with an amount to IDamageable.Damage; None is the enum's default value.
/// </summary>
public enum DamageType
{
	None,
	Bomb,
	ExplosiveChest,
	ExplosiveCrate,
	Spikes,
	Crushed,
	OutOfBounds,
	OutOfTime
}
