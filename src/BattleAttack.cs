/*
 * Runs one attack as a coroutine and works out its effect on each target without applying it.
 * Attack spawns a particle object per target, gets a hit count from the attacker's Speed and a hit
 * chance from its Accuracy. For each landed hit it adds the sums of all subattacks' results on the
 * three axes to every target's report. Each BattleSubattack maps its damage type to an axis and a
 * sign, and gives a value clamped to -100..100. character must be set before Attack runs;
 * BattleCharacter.Init sets it for the attacks in its list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleAttack : MonoBehaviour
{
	public string attackName = "Shining Finger";

	public BattleCharacter character;

	public BattleAttackType type;
	public BattleAttackRange range;

	public List<BattleSubattack> subattacks = new List<BattleSubattack>();

	public GameObject particlePrefab;

	/// <summary>
	/// Returns 1.5 when the attacker's element beats the defender's (Fire over Lightning, Lightning
	/// over Ice, Ice over Fire, Spirit over Spirit), 0.6666 for the reverse of the first three
	/// pairs, and 1 otherwise; Fire against Ice gives 0.6666.
	/// </summary>
	public static float ElementalMod(BattleCharacter attacker, BattleCharacter defender)
	{
		BattleElement attackerElement = attacker.element;
		BattleElement defenderElement = defender.element;
		float superMod = 1.5f;
		float resistMod = 0.6666f;

		switch (attackerElement)
		{
		case BattleElement.Fire:
			if (defenderElement == BattleElement.Lightning)
				return superMod;
			else if (defenderElement == BattleElement.Ice)
				return resistMod;
			break;
		case BattleElement.Lightning:
			if (defenderElement == BattleElement.Ice)
				return superMod;
			else if (defenderElement == BattleElement.Fire)
				return resistMod;
			break;
		case BattleElement.Ice:
			if (defenderElement == BattleElement.Fire)
				return superMod;
			else if (defenderElement == BattleElement.Lightning)
				return resistMod;
			break;
		case BattleElement.Spirit:
			if (defenderElement == BattleElement.Spirit)
				return superMod;
			break;
		}
		return 1;
	}

	/// <summary>
	/// The new subattack gets a copy of this attack's current type, so a later change to type does
	/// not reach subattacks already added.
	/// </summary>
	public void AddSubattack (BattleDamageType damageType, float strength)
	{
		BattleSubattack bs = new BattleSubattack();
		bs.type = type;
		bs.damageType = damageType;
		bs.strength = strength;
		subattacks.Add(bs);
	}

	public IEnumerator Attack(BattleCharacter[] targets, List<BattleAttackReport> reports)
	{
		List<ParticleSystem> particles = new List<ParticleSystem>();
		foreach (var bc in targets)
		{
			var go = (GameObject)Instantiate(particlePrefab);
			go.transform.position = bc.transform.position;
			go.transform.eulerAngles = new Vector3(-90, 0, 0);
			particles.Add(go.GetComponent<ParticleSystem>());
		}

		// Speed 3 gives 2 hits and perHitMod 0.5 + 0.0375 = 0.5375; if every hit lands, the total
		// scale is hits * perHitMod = 1 + 0.075 * (hits - 1), here 1.075.
		int hits = 1 + Mathf.FloorToInt(character.Speed / 3f);
		float perHitMod = 1f / hits + 0.075f*(hits-1f)/hits;
		// Accuracy 3 gives a 0.65 chance per hit; at Accuracy 10 or more the chance reaches 1 and
		// every roll hits.
		float toHit = 0.5f + character.Accuracy/20f;

		// The caller's list is emptied and refilled with one zeroed report per target in target
		// order, so reports[j] belongs to targets[j] and a target missed every time still gets an
		// "unaffected" report.
		reports.Clear();
		for (int j = 0; j < targets.Length; j++)
		{
			reports.Add(new BattleAttackReport(targets[j], 0, 0, 0, 0));
		}

		for (int i = 0; i < hits; i ++)
		{
			if (Random.value <= toHit)
			{
				foreach (var ps in particles)
				{
					ps.Play();
				}
				for (int j = 0; j < targets.Length; j++)
				{
					SingleAttack(targets[j], perHitMod, reports[j]);
				}
			}
			else
			{
				// A miss adds nothing to any report, so hitCount counts only landed hits.
				BattleManager.Active.stage.PlayMisses(targets);
			}
			yield return new WaitForSeconds(1);
		}

		foreach (var ps in particles)
		{
			Destroy(ps.gameObject);
		}
	}

	/// <summary>
	/// Adds up each subattack's result on its axis, scales the sums by mod and records them as one
	/// hit in the report.
	/// </summary>
	private void SingleAttack(BattleCharacter target, float mod, BattleAttackReport report)
	{
		int cvrCh = 0;
		int avpCh = 0;
		int gvgCh = 0;
		foreach (var bs in subattacks)
		{
			if (bs.Axis == BattleNumberAxis.CalmVsRage)
			{
				cvrCh += bs.CalculateDamage(character, target);
			}
			else if (bs.Axis == BattleNumberAxis.ApathyVsPassion)
			{
				avpCh += bs.CalculateDamage(character, target);
			}
			else if (bs.Axis == BattleNumberAxis.GuardedVsGraceful)
			{
				gvgCh += bs.CalculateDamage(character, target);
			}
		}

		// FloorToInt rounds toward negative infinity, so a sum of -10 at mod 0.5375 becomes -6,
		// not -5.
		report.AddHit(Mathf.FloorToInt(cvrCh * mod), Mathf.FloorToInt(avpCh * mod), Mathf.FloorToInt(gvgCh * mod));
	}
}

[System.Serializable]
public class BattleSubattack
{
	public BattleAttackType type;
	public BattleDamageType damageType;

	public float strength = 1;
	
	public BattleNumberAxis Axis
	{
		get
		{
			if (damageType == BattleDamageType.Physical || damageType == BattleDamageType.Rage)
				return BattleNumberAxis.CalmVsRage;
			else if (damageType == BattleDamageType.Apathy || damageType == BattleDamageType.Passion)
				return BattleNumberAxis.ApathyVsPassion;
			else if (damageType == BattleDamageType.Guarded || damageType == BattleDamageType.Graceful)
				return BattleNumberAxis.GuardedVsGraceful;

			// Damage types outside the six listed fall back to the calm-vs-rage axis.
			return BattleNumberAxis.CalmVsRage;
		}
	}

	public float DamageDirection
	{
		get
		{
			// Physical, Apathy and Guarded push their axis down; every other damage type pushes it
			// up.
			if (damageType == BattleDamageType.Physical || damageType == BattleDamageType.Apathy || damageType == BattleDamageType.Guarded)
				return -1;
			else
				return 1;
		}
	}

	public int CalculateDamage(BattleCharacter user, BattleCharacter target)
	{
		float dmg = 0;
		if (type == BattleAttackType.Physical)
		{
			float attack = user.Damage;
			float def = target.Defense;
			// With Damage 3 and Defense 3: (3 - 2.4 + 8) / 1.8 - 5 = -0.22, so dmg = 35 - 0.89 =
			// 34.11 before strength and direction.
			dmg = 35 + 4 * ((attack - 0.8f*def + 8f)/1.8f - 5f);
			dmg *= strength * DamageDirection;
		}
		else if (type == BattleAttackType.Elemental)
		{
			float attack = (user.Damage + user.Elemental)/2f;
			// A higher target Elemental lowers its defence here; with all stats at 3, attack is 3,
			// def is 5 and the base comes to about 30.56.
			float def = (target.Defense + 10f - target.Elemental)/2f;
			dmg = 35 + 4 * ((attack - 0.8f*def + 8f)/1.8f - 5f);
			dmg *= BattleAttack.ElementalMod(user, target);
			dmg *= strength * DamageDirection;
		}
		else if (type == BattleAttackType.Moderating)
		{
			// Moderating ignores strength and direction and pulls the target's axis back toward
			// 50: Accuracy 3 gives n = 0.545, so a target at 80 gets 30 * -0.545 = -16.35, floored
			// to -17.
			float n = user.Accuracy/10f;
			n = 0.5f*Mathf.Pow(n,2) + 0.5f;
			dmg = target.numbers.AxisValue(Axis)*-n;
		}

		// Any other attack type leaves dmg at 0.
		return Mathf.Clamp(Mathf.FloorToInt(dmg), -100, 100);
	}
}

public class BattleAttackReport
{
	public BattleCharacter target;
	public string textResult;
	public int hitCount;
	public int cvrChange;
	public int avpChange;
	public int gvgChange;

	/// <summary>
	/// The text is built at once, so a report with no hits reads "name was unaffected."; target
	/// must not be null.
	/// </summary>
	public BattleAttackReport(BattleCharacter t, int h, int cvr, int avp, int gvg)
	{
		target = t;
		hitCount = h;
		cvrChange = cvr;
		avpChange = avp;
		gvgChange = gvg;
		MakeReportText();
	}

	public void AddHit (int cvr, int avp, int gvg)
	{
		hitCount ++;
		cvrChange += cvr;
		avpChange += avp;
		gvgChange += gvg;
		MakeReportText();
	}

	/// <summary>
	/// Phrases always follow the axis order calm-rage, apathy-passion, guarded-graceful; the sign
	/// picks the word and the magnitude is printed without it.
	/// </summary>
	public void MakeReportText()
	{
		var charName = target.characterName;
		var changes = new List<string>();

		if (cvrChange != 0)
		{
			if (cvrChange < 0)
			{
				changes.Add("calmed by " + Mathf.Abs(cvrChange).ToString());
			}
			else
			{
				changes.Add("enraged by " + Mathf.Abs(cvrChange).ToString());
			}
		}
		if (avpChange != 0)
		{
			if (avpChange < 0)
			{
				changes.Add("disinterested by " + Mathf.Abs(avpChange).ToString());
			}
			else
			{
				changes.Add("impassioned by " + Mathf.Abs(avpChange).ToString());
			}
		}
		if (gvgChange != 0)
		{
			if (gvgChange < 0)
			{
				changes.Add("made withdrawn by " + Mathf.Abs(gvgChange).ToString());
			}
			else
			{
				changes.Add("made elegant by " + Mathf.Abs(gvgChange).ToString());
			}
		}

		if (changes.Count == 0)
		{
			textResult = charName + " was unaffected.";
		}
		else if (changes.Count == 1)
		{
			textResult = charName + " was " + changes[0] + ".";
		}
		else if (changes.Count == 2)
		{
			textResult = charName + " was " + changes[0] + " and " + changes[1] + ".";
		}
		else if (changes.Count == 3)
		{
			textResult = charName + " was " + changes[0] + ", " + changes[1] + ", and " + changes[2] + ".";
		}
	}
}
