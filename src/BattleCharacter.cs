/*
 * Pairs fixed base stats with three mood numbers from 0 to 100 that attacks move, and derives the
 * working stats from both. Init activates the character, binds its attacks to it, resets the
 * numbers from stats and raises OnStart; Uninit deactivates it and drops both callbacks.
 * TakeDamage applies a report's three changes, clamped, unless the character is already knocked
 * out, then raises OnDamage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleCharacter : MonoBehaviour
{
	public string characterName;
	public BattleStats stats = new BattleStats();
	public BattleNumbers numbers = new BattleNumbers();
	public List<BattleAttack> attacks = new List<BattleAttack>();
	public BattleElement element;

	public System.Action OnDamage;
	public System.Action OnStart;

	public void Init()
	{
		gameObject.SetActive(true);
		foreach (var a in attacks)
		{
			a.character = this;
		}
		numbers.Reset(stats.calmVsRage, stats.apathyVsPassion, stats.guardedVsGraceful);

		if (OnStart != null)
			OnStart();
	}

	public void Uninit()
	{
		gameObject.SetActive(false);
		OnStart = null;
		OnDamage = null;
	}

	public void TakeDamage(BattleAttackReport rep)
	{
		if (numbers.IsKO)
			return;

		numbers.Change(rep.cvrChange, rep.avpChange, rep.gvgChange);

		if (OnDamage != null)
			OnDamage();
	}

	public IEnumerator Knockout()
	{
		yield return null;
	}

	/// <summary>
	/// Each working stat is its base plus a modifier from how far one number sits from 50:
	/// calmVsRage 80 gives Damage +2 (RageMod of 30) and Accuracy -1 (CalmMod of -30). Speed and
	/// AttackCount share GracefulMod.
	/// </summary>
	public int Speed { get { return stats.speed + numbers.GracefulMod; } }
	public int AttackCount { get { return stats.attackCount + numbers.GracefulMod; } }
	public int Damage { get { return stats.damage + numbers.RageMod; } }
	public int Accuracy { get { return stats.accuracy + numbers.CalmMod; } }
	public int Evasion { get { return stats.evasion + numbers.ApathyMod; } }
	public int Defense { get { return stats.defense + numbers.GuardedMod; } }
	public int Elemental { get { return stats.elemental + numbers.PassionMod; } }
}

[System.Serializable]
public class BattleNumbers
{
	public int calmVsRage = 50;
	public int apathyVsPassion = 50;
	public int guardedVsGraceful = 50;

	public void Reset(int calm, int apathy, int guarded)
	{
		calmVsRage = calm;
		apathyVsPassion = apathy;
		guardedVsGraceful = guarded;
	}

	public void Change(int cvr, int avp, int gvg)
	{
		calmVsRage = Mathf.Clamp(calmVsRage + cvr, 0, 100);
		apathyVsPassion = Mathf.Clamp(apathyVsPassion + avp, 0, 100);
		guardedVsGraceful = Mathf.Clamp(guardedVsGraceful + gvg, 0, 100);
	}

	public bool IsKO
	{
		get
		{
			int extremes = 0;
			int low = 15;
			int high = 85;
			// The comparisons are strict, so 15 and 85 do not count as extreme; two or more
			// extreme numbers out of three mean knocked out.
			if (calmVsRage < low || calmVsRage > high) extremes++;
			if (apathyVsPassion < low || apathyVsPassion > high) extremes++;
			if (guardedVsGraceful < low || guardedVsGraceful > high) extremes++;

			return extremes >= 2;
		}
	}

	public int CalmMod { get { return StatScore(50 - calmVsRage); } }
	public int RageMod { get { return StatScore(calmVsRage - 50); } }

	public int ApathyMod { get { return StatScore(50 - apathyVsPassion); } }
	public int PassionMod { get { return StatScore(apathyVsPassion - 50); } }

	public int GuardedMod { get { return StatScore(50 - guardedVsGraceful); } }
	public int GracefulMod { get { return StatScore(guardedVsGraceful - 50); } }

	/// <summary>
	/// The bands are asymmetric: -40 or less gives -2, -39 to -15 gives -1, -14 to 10 gives 0, 11
	/// to 25 gives 1, 26 to 40 gives 2, above 40 gives 3, so a number at 0 or 100 gives +3 on one
	/// side and -2 on the other.
	/// </summary>
	private int StatScore(int score)
	{
		if (score <= -40)
		{
			return -2;
		}
		else if (score <= -15)
		{
			return -1;
		}
		else if (score <= 10)
		{
			return 0;
		}
		else if (score <= 25)
		{
			return 1;
		}
		else if (score <= 40)
		{
			return 2;
		}
		else
		{
			return 3;
		}
	}

	/// <summary>
	/// Signed distance from 50, as used by moderating attacks.
	/// </summary>
	public float AxisValue(BattleNumberAxis axis)
	{
		switch (axis)
		{
		case BattleNumberAxis.CalmVsRage:
			return calmVsRage - 50;
		case BattleNumberAxis.ApathyVsPassion:
			return apathyVsPassion - 50;
		case BattleNumberAxis.GuardedVsGraceful:
			return guardedVsGraceful - 50;
		default:
			return 0;
		}
	}
}

[System.Serializable]
public class BattleStats
{
	public int speed = 3;
	public int attackCount = 3;
	public int damage = 3;
	public int accuracy = 3;
	public int evasion = 3;
	public int defense = 3;
	public int elemental = 3;

	/// <summary>
	/// Starting numbers that BattleCharacter.Init copies into BattleNumbers.
	/// </summary>
	public int calmVsRage = 50;
	public int apathyVsPassion = 50;
	public int guardedVsGraceful = 50;
}
