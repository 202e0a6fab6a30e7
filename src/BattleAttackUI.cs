/*
 * Fills one attack entry of the battle menu: SetAttackInfo keeps the attack and shows its name
 * plus a description built line by line from its range, its type and each subattack's damage type.
 */
using UnityEngine;

public class BattleAttackUI : MonoBehaviour {
	
	public UILabel attackName;
	public UILabel attackDescription;

	public BattleAttack attack;

	public void SetAttackInfo(BattleAttack ba)
	{
		attack = ba;
		this.attackName.text = ba.attackName;

		// Each matched case appends one newline-ended line and unmatched values add nothing; for
		// example SelectPlayer, Physical and subattacks Rage then Apathy give "Single
		// Target\nNormal Attack\nEnraging\nApathizing\n".
		string desc = string.Empty;

		switch(ba.range)
		{
			case BattleAttackRange.SelectPlayer: desc+="Single Target\n"; break;
			case BattleAttackRange.All: desc+="All Enemies\n"; break;
			case BattleAttackRange.AtRandom: desc+="Random Enemy\n"; break;
		}

		switch(ba.type)
		{
			case BattleAttackType.Physical: desc+="Normal Attack\n"; break;
			case BattleAttackType.Elemental: desc+="Elemental Attack\n"; break;
			case BattleAttackType.Moderating: desc+="Centering\n"; break;
		}

		foreach(BattleSubattack subattack in ba.subattacks)
		{
			switch(subattack.damageType)
			{
				case BattleDamageType.Physical: desc+="Calming\n"; break;
				case BattleDamageType.Rage: desc+="Enraging\n"; break;
				case BattleDamageType.Apathy: desc+="Apathizing\n"; break;
				case BattleDamageType.Passion: desc+="Empassioning\n"; break;
				case BattleDamageType.Guarded: desc+="Making Guarded\n"; break;
				case BattleDamageType.Graceful: desc+="Making Graceful\n"; break;
			}
		}
		
		this.attackDescription.text = desc;
	}
	
}
