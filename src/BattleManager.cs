/*
 * Runs a battle between team1, driven by the player, and team2, driven by the computer, as nested
 * coroutines. Battle sets up the stage, UI and characters, waits for a click and repeats Round
 * until _exit is set. It then shows the result, tears everything down and invokes OnVictory,
 * OnDefeat or OnRunAway for winningTeam 1, 2 or 0. In each Turn one side picks an attack and
 * targets and runs it; ShowHit then applies each report and checks for knockouts. The waiting
 * coroutines poll fields each frame, which the UI callbacks at the end set.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleManager : MonoBehaviour
{
	public static BattleManager Active;
	public BattleStage stage;

	public List<BattleCharacter> team1;
	public List<BattleCharacter> team2;

	public Signal OnVictory;
	public Signal OnDefeat;
	public Signal OnRunAway;

	/// <summary>
	/// Hands this manager to GameManager, which stores it as Active and enters the Battle state,
	/// whose enter handler starts Battle.
	/// </summary>
	[Signal]
	void StartBattle()
	{
		GameManager.Instance.ToBattle(this);
	}

	private bool _exit;
	public int winningTeam;
	private BattleCharacter _selectedChar;
	private BattleAttack _selectedAttack;
	private int _continueSignal;

	public IEnumerator Battle()
	{
		// Reset so the same manager can run another battle.
		_exit = false;
		winningTeam = 0;

		stage.AddToStage(1, team1);
		stage.AddToStage(2, team2);
		stage.Init();

		InterfaceManager.Instance.battleUI.SetupOwnButtons(team1);
		InterfaceManager.Instance.battleUI.SetupEnemyButtons(team2);
		InterfaceManager.Instance.battleUI.SetupRoundEndButtons();

		foreach (var bc in team1)
		{
			bc.Init();
		}
		foreach (var bc in team2)
		{
			bc.Init();
		}

		InterfaceManager.Instance.battleUI.ShowOwnButtons(false);
		InterfaceManager.Instance.battleUI.ShowEnemyButtons(false);
		InterfaceManager.Instance.battleUI.ShowFightStart();
		while(!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		InterfaceManager.Instance.battleUI.HideOwnButtons();
		InterfaceManager.Instance.battleUI.HideEnemyButtons();
		InterfaceManager.Instance.battleUI.HideFightStart();

		while (!_exit)
		{
			// Coroutines started by name must match the method names exactly; renaming Round,
			// BattleEnd, Turn, PlayerTurn, ComputerTurn or ShowHit means updating these strings.
			yield return StartCoroutine("Round");
		}

		yield return StartCoroutine("BattleEnd");

		InterfaceManager.Instance.battleUI.Cleanup();
		stage.ClearStage();

		foreach (var bc in team1)
		{
			bc.Uninit();
		}
		foreach (var bc in team2)
		{
			bc.Uninit();
		}
		// winningTeam 0 comes from RunAway and leads to OnRunAway.
		if (winningTeam == 1)
		{
			OnVictory.Invoke();
		}
		else if (winningTeam == 2)
		{
			OnDefeat.Invoke();
		}
		else
		{
			OnRunAway.Invoke();
		}
	}

	public IEnumerator Round()
	{
		// Keys are negated Speed, so the SortedList yields the fastest first. The tiebreaker grows
		// by 0.01 per character, so equal speeds keep team1-before-team2 list order and no key
		// repeats; Add throws on a duplicate. Example: team1 speeds 5 and 5 and team2 speed 6 give
		// keys -4.99, -4.98 and -5.97, so team2's character goes first.
		float tiebreaker = 0;
		SortedList<float, BattleCharacter> turns = new SortedList<float, BattleCharacter>();
		foreach (var bc in team1)
		{
			tiebreaker += 0.01f;
			turns.Add(-bc.Speed + tiebreaker, bc);
		}
		foreach (var bc in team2)
		{
			tiebreaker += 0.01f;
			turns.Add(-bc.Speed + tiebreaker, bc);
		}

		foreach (var kvp in turns)
		{
			// KO is checked at each turn, so a character knocked out earlier in the round is
			// skipped, and _exit ends the round early.
			if (!kvp.Value.numbers.IsKO && !_exit)
			{
				yield return StartCoroutine("Turn", kvp.Value);
			}
		}
		if (!_exit)
		{
			InterfaceManager.Instance.battleUI.ShowOwnButtons(false);
			InterfaceManager.Instance.battleUI.ShowEnemyButtons(false);
			InterfaceManager.Instance.battleUI.ShowEndRound();
			Screen.lockCursor = false;
			// Cleared before waiting; ContinueRound or RunAway sets it from the UI.
			_continueSignal = 0;
			while(_continueSignal == 0)
			{
				yield return null;
			}
			Screen.lockCursor = true;
			InterfaceManager.Instance.battleUI.HideOwnButtons();
			InterfaceManager.Instance.battleUI.HideEnemyButtons();
			InterfaceManager.Instance.battleUI.HideEndRound();
		}
	}

	public IEnumerator Turn(BattleCharacter bc)
	{
		// Steps the character 5 units forward on z over 0.8 s and back afterwards; each one-second
		// wait outlasts its move.
		iTween.MoveBy(bc.gameObject, iTween.Hash("z", 5, "time", 0.8f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(1);

		if (team1.Contains(bc))
		{
			yield return StartCoroutine("PlayerTurn", bc);
		}
		else
		{
			yield return StartCoroutine("ComputerTurn", bc);
		}

		iTween.MoveBy(bc.gameObject, iTween.Hash("z", -5, "time", 0.8f, "easeType", iTween.EaseType.linear));
		yield return new WaitForSeconds(1);
	}

	public IEnumerator PlayerTurn(BattleCharacter bc)
	{
		InterfaceManager.Instance.battleUI.ShowAttacks(bc.attacks);
		Screen.lockCursor = false;

		// Cleared first so a choice from an earlier turn cannot skip this one; OnPickAttack sets
		// it.
		_selectedAttack = null;
		while(_selectedAttack == null)
		{
			yield return null;
		}
		BattleAttack attack = _selectedAttack;
		InterfaceManager.Instance.battleUI.HideAttacks();

		// Random and All targets come only from enemies not knocked out.
		BattleCharacter[] standing = Standing(team2);
		BattleCharacter[] targets;
		if (attack.range == BattleAttackRange.SelectPlayer)
		{
			InterfaceManager.Instance.battleUI.ShowEnemyButtons(true);

			_selectedChar = null;
			while (_selectedChar == null)
			{
				yield return null;
			}

			targets = new BattleCharacter[]{_selectedChar};

			InterfaceManager.Instance.battleUI.HideEnemyButtons();
			Screen.lockCursor = true;
		}
		else if (attack.range == BattleAttackRange.All)
		{
			targets = standing;
		}
		else
		{
			// Any range other than SelectPlayer or All hits one random enemy that is not knocked out.
			targets = new BattleCharacter[]{standing[UnityEngine.Random.Range(0, standing.Length)]};
		}

		yield return StartCoroutine(ShowAttack(bc, attack, targets));

		var reports = new List<BattleAttackReport>();
		yield return StartCoroutine(attack.Attack(targets, reports));

		foreach (var r in reports)
		{
			yield return StartCoroutine("ShowHit", r);
		}
	}

	public IEnumerator ComputerTurn(BattleCharacter bc)
	{
		// The computer picks an attack at random; a SelectPlayer attack also picks its target at
		// random; no attack is aimed at a knocked-out character.
		var attack = bc.attacks[UnityEngine.Random.Range(0, bc.attacks.Count)];

		BattleCharacter[] standing = Standing(team1);
		BattleCharacter[] targets;
		if (attack.range == BattleAttackRange.SelectPlayer)
		{
			// Random.Range with ints excludes its upper bound, so any standing character can be
			// picked.
			targets = new BattleCharacter[]{standing[UnityEngine.Random.Range(0, standing.Length)]};
		}
		else if (attack.range == BattleAttackRange.All)
		{
			targets = standing;
		}
		else
		{
			targets = new BattleCharacter[]{standing[UnityEngine.Random.Range(0, standing.Length)]};
		}

		yield return StartCoroutine(ShowAttack(bc, attack, targets));

		var reports = new List<BattleAttackReport>();
		yield return StartCoroutine(attack.Attack(targets, reports));

		foreach (var r in reports)
		{
			yield return StartCoroutine("ShowHit", r);
		}
	}

	public IEnumerator ShowAttack(BattleCharacter bc, BattleAttack attack, BattleCharacter[] targets)
	{
		string attackString = bc.characterName + " used " + attack.attackName;
		// All-range attacks name no target, since they hit every standing enemy.
		if (attack.range == BattleAttackRange.SelectPlayer || attack.range == BattleAttackRange.AtRandom)
		{
			attackString += " on " + targets[0].characterName;
		}
		attackString += ".";

		InterfaceManager.Instance.battleUI.ShowBattleResult(attackString);
		while(!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		InterfaceManager.Instance.battleUI.HideBattleResult();
	}

	public IEnumerator ShowHit(BattleAttackReport report)
	{
		InterfaceManager.Instance.battleUI.ShowBattleResult(report.textResult);
		// A frame first, so the click that closed the previous message does not close this one.
		yield return null;
		while(!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		InterfaceManager.Instance.battleUI.HideBattleResult();
		// The report is applied only after its message is dismissed, and TakeDamage does nothing
		// to a target already knocked out.
		report.target.TakeDamage(report);

		if (report.target.numbers.IsKO)
		{
			yield return StartCoroutine(report.target.Knockout());

			var koText = report.target.characterName + " was KOd!";
			InterfaceManager.Instance.battleUI.ShowBattleResult(koText);
			
			while(!Input.GetMouseButtonDown(0))
			{
				yield return null;
			}
			InterfaceManager.Instance.battleUI.HideBattleResult();
			// Checked after every knockout, so the battle ends as soon as one team has nobody
			// standing.
			OnKnockout();
		}
	}

	public IEnumerator BattleEnd()
	{
		InterfaceManager.Instance.battleUI.ShowOwnButtons(false);
		InterfaceManager.Instance.battleUI.ShowEnemyButtons(false);

		if (winningTeam == 1)
		{
			InterfaceManager.Instance.battleUI.ShowVictory();
		}
		else if (winningTeam == 2)
		{
			InterfaceManager.Instance.battleUI.ShowDefeat();
		}
		else
		{
			InterfaceManager.Instance.battleUI.ShowRunAway();
		}

		while(!Input.GetMouseButtonDown(0))
		{
			yield return null;
		}

		yield return null;
	}

	public void OnKnockout()
	{
		bool success1 = false;
		foreach (var p1 in team1)
		{
			if (!p1.numbers.IsKO)
			{
				success1 = true;
			}
		}
		bool success2 = false;
		foreach (var p2 in team2)
		{
			if (!p2.numbers.IsKO)
			{
				success2 = true;
			}
		}
		// team1 is checked first, so if both teams are down at once, team2 wins.
		if (!success1)
		{
			_exit = true;
			winningTeam = 2;
		}
		else if (!success2)
		{
			_exit = true;
			winningTeam = 1;
		}
	}

	/// <summary>
	/// The members of team that are not knocked out.
	/// </summary>
	BattleCharacter[] Standing(List<BattleCharacter> team)
	{
		return team.FindAll(bc => !bc.numbers.IsKO).ToArray();
	}

	/// <summary>
	/// Reads the target from the clicked button's BattleCharacterStatusUI; PlayerTurn waits on
	/// _selectedChar.
	/// </summary>
	public void OnPickCharacter()
	{
		_selectedChar = UIButton.current.GetComponent<BattleCharacterStatusUI>().target;
	}

	public void OnPickAttack()
	{
		_selectedAttack = UIButton.current.GetComponent<BattleAttackUI>().attack;
	}

	public void ContinueRound()
	{
		_continueSignal = 1;
	}

	/// <summary>
	/// Releases the end-of-round wait and sets _exit, so Battle runs no further rounds and reports
	/// a run away.
	/// </summary>
	public void RunAway()
	{
		_continueSignal = 1;
		winningTeam = 0;
		_exit = true;
	}
}
