/// <summary>
/// Causes of death, mostly matching DamageType names, but with TimeLimit in place of OutOfTime and
/// no OutOfBounds.
/// </summary>
public enum DeathType
{
	None,
	ExplosiveChest,
	ExplosiveCrate,
	Bomb,
	Spikes,
    Crushed,
    TimeLimit
}
