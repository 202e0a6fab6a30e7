/*
 * Unit checks of the battle rules: the elemental modifier table, signed damage per attack and
 * damage type, hits and misses, report wording, knockouts and stat modifiers, the winner after a
 * knockout, and the HUD's attack text and status bars. Most tests build characters with the
 * Character and Damage helpers on new objects. Their expected figures therefore rest on the
 * component defaults plus only the fields each test sets. The attack and HUD tests also need a
 * live BattleManager with a stage, or the built level, before they run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleRulesTests : World
{
	/// <summary>
	/// Only the name and element are set; stats and numbers stay at the defaults AddComponent
	/// gives, and the expected figures below depend on those.
	/// </summary>
	static BattleCharacter Character(BattleElement element = BattleElement.Fire)
	{
		var bc = new GameObject("Ann").AddComponent<BattleCharacter>();
		bc.characterName = "Ann";
		bc.element = element;
		return bc;
	}

	/// <summary>
	/// Strength is 1 unless given. The result is signed: the expectations below show a Physical
	/// damage type giving a negative value where Rage gives a positive one.
	/// </summary>
	static int Damage(BattleAttackType type, BattleDamageType damage, BattleCharacter user, BattleCharacter target, float strength = 1)
	{
		return new BattleSubattack { type = type, damageType = damage, strength = strength }.CalculateDamage(user, target);
	}

	[Fact]
	public void ElementalTable()
	{
		// The local function makes two new characters on each call, so no state carries over
		// between cases.
		float Mod(BattleElement a, BattleElement d) => BattleAttack.ElementalMod(Character(a), Character(d));
		Assert.Equal(1.5f, Mod(BattleElement.Fire, BattleElement.Lightning));
		Assert.Equal(1.5f, Mod(BattleElement.Lightning, BattleElement.Ice));
		Assert.Equal(1.5f, Mod(BattleElement.Ice, BattleElement.Fire));
		// Exact float equality is asserted, so the reverse modifier must come out as exactly
		// 0.6666, not two thirds.
		Assert.Equal(0.6666f, Mod(BattleElement.Fire, BattleElement.Ice));
		Assert.Equal(0.6666f, Mod(BattleElement.Lightning, BattleElement.Fire));
		Assert.Equal(0.6666f, Mod(BattleElement.Ice, BattleElement.Lightning));
		// Spirit gains only against Spirit. Any pairing of Spirit with another element, and any
		// element against itself, stays at 1.
		Assert.Equal(1.5f, Mod(BattleElement.Spirit, BattleElement.Spirit));
		Assert.Equal(1f, Mod(BattleElement.Fire, BattleElement.Spirit));
		Assert.Equal(1f, Mod(BattleElement.Spirit, BattleElement.Fire));
		Assert.Equal(1f, Mod(BattleElement.Ice, BattleElement.Ice));
	}

	[Fact]
	public void DamagePerAttackType()
	{
		var user = Character();
		var target = Character(BattleElement.Lightning);
		Assert.Equal(34, Damage(BattleAttackType.Physical, BattleDamageType.Rage, user, target));
		Assert.Equal(-35, Damage(BattleAttackType.Physical, BattleDamageType.Physical, user, target));
		// Ten times the strength gives 100, not 10 × 34 = 340, so damage does not grow in
		// proportion to strength.
		Assert.Equal(100, Damage(BattleAttackType.Physical, BattleDamageType.Rage, user, target, 10));
		Assert.Equal(45, Damage(BattleAttackType.Elemental, BattleDamageType.Passion, user, target));
		// Against a Fire target the same attack gives 30. The Lightning target's 45 is 30 × 1.5,
		// the Fire-against-Lightning factor from the table.
		Assert.Equal(30, Damage(BattleAttackType.Elemental, BattleDamageType.Passion, user, Character()));
		target.numbers.calmVsRage = 80;
		// With the target's calmVsRage at 80, a Moderating attack gives -17 for either damage
		// type. Raising the user's accuracy to 10 moves it to -30.
		Assert.Equal(-17, Damage(BattleAttackType.Moderating, BattleDamageType.Rage, user, target));
		Assert.Equal(-17, Damage(BattleAttackType.Moderating, BattleDamageType.Physical, user, target));
		user.stats.accuracy = 10;
		Assert.Equal(-30, Damage(BattleAttackType.Moderating, BattleDamageType.Rage, user, target));
	}

	[Fact]
	public void HitsComeFromSpeedAndMissesFromAccuracy()
	{
		var user = Character();
		var target = Character();
		var particles = new GameObject("Particles");
		particles.AddComponent<ParticleSystem>();
		var attack = user.gameObject.AddComponent<BattleAttack>();
		attack.particlePrefab = particles;
		attack.AddSubattack(BattleDamageType.Rage, 1);
		user.attacks.Add(attack);
		// Init runs after the attack is added to the list. A static active battle and a stage with
		// a miss prefab are also set before any attack starts.
		user.Init();
		BattleManager.Active = new GameObject("Battle").AddComponent<BattleManager>();
		BattleManager.Active.stage = new GameObject("Stage").AddComponent<BattleStage>();
		BattleManager.Active.stage.missPrefab = particles;

		var reports = new List<BattleAttackReport>();
		user.stats.accuracy = 10;
		user.StartCoroutine(attack.Attack(new[] { target }, reports));
		Host.Run(3);
		// At accuracy 10 one Rage subattack lands twice, and the calmVsRage change summed over
		// both hits is 36.
		Assert.Equal(2, reports[0].hitCount);
		Assert.Equal(36, reports[0].cvrChange);

		user.stats.accuracy = -20;
		user.stats.speed = 0;
		user.StartCoroutine(attack.Attack(new[] { target }, reports));
		Host.Run(2);
		// Even after a second attack the list holds exactly one report, and it shows no effect.
		Assert.Single(reports);
		Assert.Equal("Ann was unaffected.", reports[0].textResult);
	}

	[Fact]
	public void ReportWording()
	{
		var bc = Character();
		// Negative calmVsRage reads as calmed and positive as enraged. Negative apathyVsPassion
		// reads as disinterested, positive as impassioned. Negative guardedVsGraceful reads as
		// made withdrawn.
		Assert.Equal("Ann was unaffected.", new BattleAttackReport(bc, 0, 0, 0, 0).textResult);
		Assert.Equal("Ann was calmed by 5.", new BattleAttackReport(bc, 1, -5, 0, 0).textResult);
		Assert.Equal("Ann was enraged by 5 and disinterested by 3.", new BattleAttackReport(bc, 1, 5, -3, 0).textResult);
		var report = new BattleAttackReport(bc, 1, 5, 3, 0);
		report.AddHit(0, 0, -2);
		// Two effects are joined by "and"; three take commas and ", and". The last scale here
		// comes only from AddHit.
		Assert.Equal("Ann was enraged by 5, impassioned by 3, and made withdrawn by 2.", report.textResult);
	}

	[Fact]
	public void ScalesKnockoutsAndStatModifiers()
	{
		var n = new BattleNumbers();
		n.Change(-80, 70, 0);
		// The scales end at 0 and 100 whatever the size of the change, and the scale changed by 0
		// stays at 50.
		Assert.Equal((0, 100, 50), (n.calmVsRage, n.apathyVsPassion, n.guardedVsGraceful));
		Assert.True(n.IsKO);
		n.Reset(15, 85, 50);
		Assert.False(n.IsKO);
		// 15/85/50 and 14/50/50 stand while 14/50/90 is knocked out, so no single scale decides a
		// knockout.
		n.Reset(14, 50, 90);
		Assert.True(n.IsKO);
		n.Reset(14, 50, 50);
		Assert.False(n.IsKO);

		var bc = Character();
		bc.numbers.Reset(80, 10, 50);
		Assert.Equal((5, 2, 1, 5), (bc.Damage, bc.Accuracy, bc.Elemental, bc.Evasion));

		var battle = new GameObject("Battle").AddComponent<BattleManager>();
		var other = Character();
		battle.team1.Add(bc);
		battle.team2.Add(other);
		other.numbers.Reset(0, 0, 50);
		battle.OnKnockout();
		Assert.Equal(1, battle.winningTeam);
		bc.numbers.Reset(0, 0, 50);
		// With both teams knocked out, team 2 is declared the winner.
		battle.OnKnockout();
		Assert.Equal(2, battle.winningTeam);
	}

	[Fact]
	public void HudDescribesAttacksAndShowsStatusBarsOrKnockout()
	{
		// The level build and one frame provide InterfaceManager.Instance and its battle UI
		// prefabs.
		Level.Build();
		Host.Frame();
		var ui = InterfaceManager.Instance.battleUI;
		var bc = Character();
		bc.stats.calmVsRage = 25;

		var attack = bc.gameObject.AddComponent<BattleAttack>();
		attack.AddSubattack(BattleDamageType.Physical, 1);
		attack.AddSubattack(BattleDamageType.Apathy, 1);
		var button = ((GameObject)Object.Instantiate(ui.attackPrefab)).GetComponent<BattleAttackUI>();
		button.SetAttackInfo(attack);
		// The text has a line for the target and one for the attack kind, then one line per
		// subattack in order. Physical reads "Calming" and Apathy reads "Apathizing", and every
		// line ends in a newline.
		Assert.Equal("Single Target\nNormal Attack\nCalming\nApathizing\n", button.attackDescription.text);

		var status = ((GameObject)Object.Instantiate(ui.characterStatusPrefab)).GetComponent<BattleCharacterStatusUI>();
		status.SetTarget(bc);
		bc.Init();
		// SetTarget comes before Init; after Init a stat of 25 shows as 0.75 on the calm slider.
		Assert.Equal(0.75f, status.calmSlider.value);
		Assert.False(status.KOText.activeSelf);
		// From 25, a change of -20 calm and +40 passion knocks the character out: the KO text
		// shows and the slider is hidden.
		bc.TakeDamage(new BattleAttackReport(bc, 1, -20, 40, 0));
		Assert.True(status.KOText.activeSelf);
		Assert.False(status.calmSlider.gameObject.activeSelf);
	}
}
