/*
 * Plays whole battles through the built level and its HUD buttons. It covers the sculpture battle
 * won to the end, the Tesla battle's turn order and running away, and the random attack's choice
 * of damage type. Each loop is bounded, so a stuck battle fails its assertions instead of hanging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests : World
{
	/// <summary>
	/// Buttons are tried in the order given and only the first one pressed counts. When none is
	/// pressed, a click is sent instead.
	/// </summary>
	static void Play(params string[] buttons)
	{
		foreach (var b in buttons)
			if (Level.Press(b)) return;
		Host.Click();
	}

	[Fact]
	public void ABattleIsFoughtThroughTheHudToVictory()
	{
		var level = Level.Build();
		Host.Frame();
		var gm = GameManager.Instance;
		var ui = InterfaceManager.Instance.battleUI;
		var battle = level.sculptureBattle;
		var hero = battle.team1[0];

		new Signal { target = battle.gameObject, method = "StartBattle" }.Invoke();
		Assert.Equal(GameManager.GameStates.Battle, gm.State);
		Assert.False(PlayerMover.Instance.gameObject.activeSelf);
		Assert.True(ui.fightStart.activeSelf);
		Host.Click();
		Host.Frame();
		var start = hero.transform.position;
		// Within 0.9 seconds the hero steps five units along its own forward axis.
		Host.Run(0.9f);
		Assert.Equal(0, Vector3.Distance(start + hero.transform.forward * 5, hero.transform.position), 3);

		Assert.True(RunUntil(() => Level.Press("Punch")));
		Host.Frame();
		Assert.True(Level.Press("Red Ninja"));
		for (int i = 0; i < 1000 && gm.State == GameManager.GameStates.Battle; i++)
		{
			Play("Punch", "Kick", "Red Ninja", "Blue Ninja", "Continue");
			Host.Run(0.1f);
		}

		Assert.Equal(1, battle.winningTeam);
		Assert.Equal(ProgressionManager.ProgressionStates.GetMeg, level.progression.State);
		Assert.Equal(GameManager.GameStates.Overworld, gm.State);
		Assert.True(PlayerMover.Instance.gameObject.activeSelf);
		// After the victory every status, attack button and result panel is gone, and the hero
		// stands back where it started.
		Assert.Empty(Host.Live<BattleCharacterStatusUI>());
		Assert.Empty(Host.Live<BattleAttackUI>());
		Assert.Empty(Host.Live<BattleAttackResultUI>());
		Assert.False(ui.victory.activeSelf);
		Assert.Equal(0, Vector3.Distance(start, hero.transform.position), 3);
	}

	[Fact]
	public void TheFastestActsFirstAndRunningAwayEndsTheBattle()
	{
		var level = Level.Build();
		Host.Frame();
		var battle = level.teslaBattle;
		// A speed of 9 makes the enemy act first, and accuracy -20 makes the team's Thunder
		// attacks miss.
		battle.team2[0].stats.speed = 9;
		foreach (var bc in battle.team1) bc.stats.accuracy = -20;
		battle.team1[1].stats.calmVsRage = battle.team1[1].stats.apathyVsPassion = 0;

		// RequireReceiver makes a missing StartBattle log an error.
		battle.gameObject.SendMessage("StartBattle", SendMessageOptions.RequireReceiver);
		Host.Click();
		Assert.True(RunUntil(() => Host.Live<BattleAttackResultUI>().Count > 0));
		Assert.StartsWith("Spark Ninja used", Host.Live<BattleAttackResultUI>()[0].text.text);
		var seen = new List<string>();
		for (int i = 0; i < 1000 && !Level.Press("Run Away"); i++)
		{
			seen.AddRange(Host.Live<BattleAttackResultUI>().Select(r => r.text.text));
			Play("Thunder");
			Host.Run(0.1f);
		}
		// Each of Thunder's reports waits for its own click, and the knocked-out Sidekick is no target.
		Assert.Contains("Volt Ninja was unaffected.", seen);
		Assert.DoesNotContain(seen, t => t.Contains("Sidekick"));
		Host.Run(0.1f);
		Assert.True(InterfaceManager.Instance.battleUI.runAway.activeSelf);
		Host.Click();
		Host.Run(0.1f);

		// Running away leaves no winner and does not advance the story.
		Assert.Equal(0, battle.winningTeam);
		Assert.Equal(GameManager.GameStates.Overworld, GameManager.Instance.State);
		Assert.Equal(ProgressionManager.ProgressionStates.None, level.progression.State);
	}

	[Fact]
	public void RandomAttackAddsOneSubattackOfOneOfTheFirstFiveTypes()
	{
		var seen = new System.Collections.Generic.HashSet<BattleDamageType>();
		for (int i = 0; i < 50; i++)
		{
			var attack = new GameObject("Attack").AddComponent<RandomAttack>();
			// A frame is run before the subattack list is read.
			Host.Frame();
			Assert.Single(attack.subattacks);
			seen.Add(attack.subattacks[0].damageType);
		}
		Assert.Equal(5, seen.Count);
		// Fifty tries show all five allowed types and never Graceful.
		Assert.DoesNotContain(BattleDamageType.Graceful, seen);
	}
}
