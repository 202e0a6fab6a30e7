/*
 * Assembles one playable level from code. The constructor builds the prefabs under one inactive
 * root and links them, ending with the GameManager prefab that points at the rest. Build then
 * makes a second inactive root for the level and fills it: story speakers and triggers placed
 * along z, the battle stage, the characters with their attacks, and two battles. It wires the
 * signals between them and activates that root last. Press lets a host click whichever live button
 * shows a given text, and the static helpers make the objects, labels, buttons, triggers and
 * signal links.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds one level the way the engine would load it: the prefabs under an inactive holder, then the
/// level's objects with their fields set, woken together. Art is left out; labels stand for the HUD.
/// </summary>
public class Level
{
	/// <summary>
	/// Root of all prefabs; Manager hands the four private prefab fields below to each GameManager
	/// it makes.
	/// </summary>
	public Transform prefabs;
	public GameManager managerPrefab;
	/// <summary>
	/// Shared by the stage's miss effect and by every attack made through Attack.
	/// </summary>
	public GameObject particlePrefab;
	Camera camPrefab;
	Helper helperPrefab;
	InterfaceManager interfacePrefab;
	PlayerMover playerPrefab;

	/// <summary>
	/// The level's own GameManager, not the prefab; it must be set before Battle runs, because
	/// defeat and running away are wired to its object.
	/// </summary>
	public GameManager manager;
	public ProgressionManager progression;
	public BattleManager sculptureBattle, teslaBattle;

	/// <summary>The prefabs only.</summary>
	public Level()
	{
		// Made inactive, so in Unity none of the prefab components below it wake, and Host.Live
		// and Press never see them; copies start with the active flags set here.
		prefabs = Make("Prefabs", null, 0, false).transform;

		var cam = Make("Camera", prefabs);
		// Unity's Camera.main finds a camera by the MainCamera tag.
		cam.tag = "MainCamera";
		camPrefab = cam.AddComponent<Camera>();

		var box = Make("ConversationBox", prefabs);
		box.AddComponent<UIWidget>();
		var cb = box.AddComponent<ConversationBox>();
		cb.speakerName = Label("Name", box.transform, "");
		cb.bodytext = Label("Text", box.transform, "");
		// These two markers carry text so that Look shows whichever one is active.
		cb.OKSprite = Label("OK", box.transform, "(click to close)").gameObject;
		cb.ElipsisSprite = Label("Elipsis", box.transform, "(click for more)").gameObject;
		helperPrefab = Make("Helper", prefabs).AddComponent<Helper>();
		// The box prefab stays under the inactive root; the helper only holds a reference to it.
		helperPrefab.ConversationBoxPrefab = box;

		var status = Make("Status", prefabs);
		status.AddComponent<UIButton>();
		// Press skips a button whose collider is not enabled, so each button made in this class
		// gets a BoxCollider.
		status.AddComponent<BoxCollider>();
		var sui = status.AddComponent<BattleCharacterStatusUI>();
		sui.nameText = Label("Name", status.transform, "");
		sui.calmSlider = Make("Calm", status.transform).AddComponent<UISlider>();
		sui.apathySlider = Make("Apathy", status.transform).AddComponent<UISlider>();
		sui.guardedSlider = Make("Guarded", status.transform).AddComponent<UISlider>();
		sui.KOText = Label("KO", status.transform, "KO").gameObject;

		var result = Make("Result", prefabs);
		// The label and the component that writes to it sit on the same object.
		result.AddComponent<BattleAttackResultUI>().text = result.AddComponent<UILabel>();

		var attack = Make("Attack", prefabs);
		attack.AddComponent<UIButton>();
		attack.AddComponent<BoxCollider>();
		var aui = attack.AddComponent<BattleAttackUI>();
		aui.attackName = Label("Name", attack.transform, "");
		aui.attackDescription = Label("Description", attack.transform, "");

		var ui = Make("Interface", prefabs);
		var im = interfacePrefab = ui.AddComponent<InterfaceManager>();
		im.conversationBoxRoot = Make("ConversationRoot", ui.transform).transform;
		var bui = im.battleUI = Make("BattleUI", ui.transform).AddComponent<BattleUIManager>();
		var b = bui.transform;
		bui.characterStatusPrefab = status;
		bui.battleResultPrefab = result;
		bui.attackPrefab = attack;
		// The grids, the round-end row and the four banners start inactive while ResultRoot starts
		// active; copies of the interface keep these flags.
		bui.enemyStatusRoot = Make("Enemies", b, 0, false).AddComponent<UIGrid>();
		bui.ownStatusRoot = Make("Team", b, 0, false).AddComponent<UIGrid>();
		bui.attackRoot = Make("Attacks", b, 0, false).AddComponent<UIGrid>();
		bui.battleResultRoot = Make("ResultRoot", b).transform;
		bui.roundEndRoot = Make("RoundEnd", b, 0, false).transform;
		// The button text is also what Press matches, so a host types "press Continue" or "press
		// Run Away".
		bui.continueButton = Button("Continue", bui.roundEndRoot);
		bui.runAwayButton = Button("Run Away", bui.roundEndRoot);
		bui.fightStart = Label("FightStart", b, "Fight! (click to start)", false).gameObject;
		bui.victory = Label("Victory", b, "Victory! (click)", false).gameObject;
		bui.defeat = Label("Defeat", b, "Defeat... (click)", false).gameObject;
		bui.runAway = Label("RanAway", b, "You ran away. (click)", false).gameObject;

		var player = Make("Player", prefabs);
		player.tag = "Player";
		player.AddComponent<CharacterController>();
		var mover = playerPrefab = player.AddComponent<PlayerMover>();
		mover.body = Make("Body", player.transform).transform;
		mover.body.gameObject.AddComponent<Animator>();
		mover.cam = Make("ChaseCam", player.transform).AddComponent<PlayerChaseCam>();
		// Two-way link: the mover holds its chase cam and the cam holds the mover.
		mover.cam.player = mover;

		particlePrefab = Make("Particles", prefabs);
		particlePrefab.AddComponent<ParticleSystem>();

		// Built last because Manager copies the camera, helper, interface and player prefab
		// fields, which are set only by the steps above.
		managerPrefab = Manager(prefabs);
	}

	/// <summary>The prefabs and the level: its GameManager, a LevelManager at the spawn point, the
	/// story's objects along the walk forward, and two battles.</summary>
	public static Level Build()
	{
		// The constructor builds the prefabs first, because the level's GameManager and the
		// attacks reference them.
		var l = new Level();
		// Stays inactive while everything is wired; in Unity the components beneath it wake only
		// when it is activated at the end of Build.
		var level = Make("Level", null, 0, false).transform;
		// Must come before any Battle call, which wires defeat and running away to this manager's
		// object.
		l.manager = l.Manager(level);
		var lm = Make("LevelManager", level).AddComponent<LevelManager>();
		lm.managerPrefab = l.managerPrefab;
		lm.startupState = GameManager.GameStates.Overworld;

		var pm = l.progression = Make("ProgressionManager", level).AddComponent<ProgressionManager>();
		var story = pm.transform;
		// Story objects sit at increasing z along the walk forward, from 10 to 70. Of the objects
		// placed here, only MuNameConversation, ParkSculpture and MegAtWork start active. Each
		// speaker sends its signal to the progression manager's own object, since story is its
		// transform, and a '|' in the text starts a new page.
		pm.MuNameConversation = Mu(story, "MuNameConversation", 10, true, "ToMission",
			"Hi, I'm Mu, keeper of this park.|Ninjas have been sneaking around lately.");
		pm.MuBriefing = Mu(story, "MuBriefing", 20, false, "ToSculpture",
			"The ninjas are after the park sculpture!|Stop them, it's just up ahead.");
		pm.ParkSculpture = Make("ParkSculpture", story, 30, true);
		pm.NinjasBySculpture = Make("NinjasBySculpture", story, 30, false);
		pm.MegAtWork = Make("MegAtWork", story, 40, true);
		pm.MuGoGetMeg = Mu(story, "MuGoGetMeg", 40, false, "ToGetMeg",
			"You saved the sculpture!|Meg went off to play. Go find her.");
		// Meg has no Speaker: entering her trigger, once only, just sends ToTesla to the
		// progression manager.
		var meg = Trigger(story, "MegAtPlay", 50, false, true);
		Wire(meg.OnEnter, pm.gameObject, "ToTesla");
		pm.MegAtPlay = meg.gameObject;
		pm.NinjasByTesla = Make("NinjasByTesla", story, 60, false);
		pm.MuVictorySpeech = Mu(story, "MuVictorySpeech", 70, false, "ToVictory",
			"The Tesla coil is safe and Meg is back.|Thank you, hero!");
		pm.VictoryTitle = Label("VictoryTitle", story, "THE END: the park is safe.", false).gameObject;

		// Placed at x = 100, away from the story path, and inactive.
		var stage = Make("BattleStage", level, 0, false).AddComponent<BattleStage>();
		stage.transform.position = new Vector3(100, 0, 0);
		stage.missPrefab = l.particlePrefab;
		// The arguments after the element are speed, damage, accuracy and defense. The hero has 6,
		// 5, 8 and 5, against 2, 2, 2 and 3 for every ninja.
		var hero = l.Character(level, "Hero", BattleElement.Lightning, 6, 5, 8, 5);
		// Each damage type after the range becomes one subattack of amount 1, so Punch gets two
		// subattacks and Shuriken gets one.
		l.Attack<BattleAttack>(hero, "Punch", BattleAttackType.Physical, BattleAttackRange.SelectPlayer, BattleDamageType.Physical, BattleDamageType.Apathy);
		l.Attack<BattleAttack>(hero, "Thunder", BattleAttackType.Elemental, BattleAttackRange.All, BattleDamageType.Rage, BattleDamageType.Passion);
		var sidekick = l.Character(level, "Sidekick", BattleElement.Ice, 5, 4, 8, 5);
		l.Attack<BattleAttack>(sidekick, "Kick", BattleAttackType.Physical, BattleAttackRange.AtRandom, BattleDamageType.Physical, BattleDamageType.Guarded);
		// Both battles copy this list's members into their team1, so the same two characters fight
		// in each.
		var team = new List<BattleCharacter> { hero, sidekick };

		var red = l.Character(level, "Red Ninja", BattleElement.Fire, 2, 2, 2, 3);
		l.Attack<BattleAttack>(red, "Shuriken", BattleAttackType.Physical, BattleAttackRange.SelectPlayer, BattleDamageType.Rage);
		l.Attack<BattleAttack>(red, "Meditate", BattleAttackType.Moderating, BattleAttackRange.All, BattleDamageType.Rage, BattleDamageType.Graceful);
		var blue = l.Character(level, "Blue Ninja", BattleElement.Fire, 2, 2, 2, 3);
		// No damage types are passed, so Attack adds no subattacks to this one.
		l.Attack<RandomAttack>(blue, "Ninja Magic", BattleAttackType.Elemental, BattleAttackRange.AtRandom);
		l.sculptureBattle = l.Battle<SculptureLeaveBattle>(level, "SculptureBattle", stage, team, red, blue);

		var spark = l.Character(level, "Spark Ninja", BattleElement.Lightning, 2, 2, 2, 3);
		l.Attack<BattleAttack>(spark, "Zap", BattleAttackType.Elemental, BattleAttackRange.SelectPlayer, BattleDamageType.Passion);
		var coil = l.Character(level, "Coil Ninja", BattleElement.Spirit, 2, 2, 2, 3);
		l.Attack<BattleAttack>(coil, "Spin", BattleAttackType.Physical, BattleAttackRange.All, BattleDamageType.Graceful);
		var volt = l.Character(level, "Volt Ninja", BattleElement.Lightning, 2, 2, 2, 3);
		l.Attack<BattleAttack>(volt, "Shock", BattleAttackType.Elemental, BattleAttackRange.AtRandom, BattleDamageType.Apathy);
		l.teslaBattle = l.Battle<TeslaLeaveBattle>(level, "TeslaBattle", stage, team, spark, coil, volt);

		// Adds a repeating trigger under each ninja group; it is live only once the group itself
		// is activated.
		StartsBattle(pm.NinjasBySculpture, l.sculptureBattle);
		StartsBattle(pm.NinjasByTesla, l.teslaBattle);
		level.gameObject.SetActive(true);
		return l;
	}

	/// <summary>Clicks the live button that shows text, as NGUI's camera would: only where its
	/// collider is enabled.</summary>
	public static bool Press(string text)
	{
		// Searches live buttons in creation order and takes the first one that meets two tests.
		// Its collider must be enabled, and the button's own object or one of its descendants must
		// be active in the hierarchy and hold a label with exactly this text. The subtree includes
		// the button itself, so a label on the button's own object counts.
		var button = Host.Live<UIButton>().FirstOrDefault(
			x => x.collider.enabled && Subtree(x.transform).Any(t => t.gameObject.activeInHierarchy && t.GetComponent<UILabel>() != null && t.GetComponent<UILabel>().text == text));
		if (button == null) return false;
		// RequireReceiver makes Unity report an error if nothing on the object handles OnClick;
		// UIButton's OnClick runs its onClick delegates.
		button.gameObject.SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		return true;
	}

	static IEnumerable<Transform> Subtree(Transform t)
	{
		// Depth-first, each transform before its children: a button with a child label yields the
		// button, then the label.
		return new[] { t }.Concat(t.Cast<Transform>().SelectMany(Subtree));
	}

	/// <summary>
	/// Called twice, once for the prefab in the constructor and once for the level's own manager;
	/// both get the same four prefab references.
	/// </summary>
	GameManager Manager(Transform parent)
	{
		var gm = Make("GameManager", parent).AddComponent<GameManager>();
		gm.camPrefab = camPrefab;
		gm.helperPrefab = helperPrefab;
		gm.interfacePrefab = interfacePrefab;
		gm.playerPrefab = playerPrefab;
		return gm;
	}

	BattleCharacter Character(Transform parent, string name, BattleElement element, int speed, int damage, int accuracy, int defense)
	{
		// Characters start inactive, and the object name doubles as the character name.
		var bc = Make(name, parent, 0, false).AddComponent<BattleCharacter>();
		bc.characterName = name;
		bc.element = element;
		bc.stats.speed = speed;
		bc.stats.damage = damage;
		bc.stats.accuracy = accuracy;
		bc.stats.defense = defense;
		return bc;
	}

	void Attack<T>(BattleCharacter bc, string name, BattleAttackType type, BattleAttackRange range, params BattleDamageType[] damage) where T : BattleAttack, new()
	{
		// Attacks sit as components on the character's own object and are listed in the order they
		// were added.
		var a = bc.gameObject.AddComponent<T>();
		a.attackName = name;
		a.type = type;
		a.range = range;
		a.particlePrefab = particlePrefab;
		foreach (var d in damage) a.AddSubattack(d, 1);
		bc.attacks.Add(a);
	}

	/// <summary>Winning goes on with the story; losing or running away goes back to the overworld.</summary>
	BattleManager Battle<TLeave>(Transform parent, string name, BattleStage stage, List<BattleCharacter> team, params BattleCharacter[] ninjas) where TLeave : MonoBehaviour, new()
	{
		var go = Make(name, parent);
		go.AddComponent<TLeave>();
		var bm = go.AddComponent<BattleManager>();
		bm.stage = stage;
		bm.team1.AddRange(team);
		bm.team2.AddRange(ninjas);
		// Victory sends LeaveBattle to this same object, where the TLeave component was added.
		Wire(bm.OnVictory, go, "LeaveBattle");
		Wire(bm.OnDefeat, manager.gameObject, "ToOverworld");
		Wire(bm.OnRunAway, manager.gameObject, "ToOverworld");
		return bm;
	}

	/// <summary>Walking into the ninjas starts the battle, again after running away from it.</summary>
	static void StartsBattle(GameObject ninjas, BattleManager battle)
	{
		// With z at zero the trigger sits at the ninja group's own position. It is active itself,
		// but stays inactive in the hierarchy until the group is.
		var tv = Trigger(ninjas.transform, "Trigger", 0, true, false);
		Wire(tv.OnEnter, battle.gameObject, "StartBattle");
	}

	/// <summary>A Speaker whose trigger starts the conversation and moves the story on.</summary>
	static GameObject Mu(Transform story, string name, float z, bool active, string storySignal, string text)
	{
		// Fires once. Entering sends Talk to this same object, where the Speaker sits, and
		// OnEnterElsewhere carries storySignal to the progression manager.
		var tv = Trigger(story, name, z, active, true);
		var mu = tv.gameObject.AddComponent<Speaker>();
		mu.speakerName = "Mu";
		mu.text = text;
		Wire(tv.OnEnter, mu.gameObject, "Talk");
		Wire(tv.OnEnterElsewhere, story.gameObject, storySignal);
		return mu.gameObject;
	}

	static TriggerVolume Trigger(Transform parent, string name, float z, bool active, bool fireOnce)
	{
		var go = Make(name, parent, z, active);
		var box = go.AddComponent<BoxCollider>();
		box.isTrigger = true;
		// A 4 by 4 by 4 box centred on the object, so it spans 2 units either side of the given z.
		box.size = new Vector3(4, 4, 4);
		var tv = go.AddComponent<TriggerVolume>();
		tv.fireOnce = fireOnce;
		return tv;
	}

	static void Wire(Signal s, GameObject target, string method)
	{
		s.target = target;
		s.method = method;
	}

	static GameObject Make(string name, Transform parent, float z = 0, bool active = true)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		// The parent is set first, so z is local to it; for a root, local and world position are
		// the same.
		go.transform.localPosition = new Vector3(0, 0, z);
		// A child made active under an inactive parent still counts as inactive in the hierarchy;
		// its own flag takes effect once every ancestor is active.
		go.SetActive(active);
		return go;
	}

	static UILabel Label(string name, Transform parent, string text, bool active = true)
	{
		var label = Make(name, parent, 0, active).AddComponent<UILabel>();
		label.text = text;
		return label;
	}

	static UIButton Button(string text, Transform parent)
	{
		var button = Make(text, parent).AddComponent<UIButton>();
		button.gameObject.AddComponent<BoxCollider>();
		// The text serves as both the object name and the label that Press looks for.
		button.gameObject.AddComponent<UILabel>().text = text;
		return button;
	}
}
