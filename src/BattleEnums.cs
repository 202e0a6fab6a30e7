/// <summary>
/// Labels a battle uses: the kind of attack, whom it targets, the damage dealt, the element and
/// three opposing number axes.
/// </summary>
public enum BattleAttackType
{
	Physical,
	Elemental,
	Moderating,
}

public enum BattleAttackRange
{
	SelectPlayer,
	All,
	AtRandom,
}

/// <summary>
/// RandomAttack picks among the first five.
/// </summary>
public enum BattleDamageType
{
	Physical,
	Rage,
	Apathy,
	Passion,
	Guarded,
	Graceful,
}

public enum BattleElement
{
	Fire,
	Lightning,
	Ice,
	Spirit,
}

public enum BattleNumberAxis
{
	CalmVsRage,
	ApathyVsPassion,
	GuardedVsGraceful,
}
