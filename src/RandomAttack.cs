/*
 * On Start, adds one strength-1 subattack with one of the first five damage types, picked at
 * random.
 */
using UnityEngine;

public class RandomAttack : BattleAttack
{
	void Start ()
	{
		AddSubattack((BattleDamageType)Random.Range(0, 5), 1);
	}
}
