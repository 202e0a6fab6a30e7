/*
 * Checks startup and the story flow on the emulated engine. Spawn places a LevelManager at (3, 0,
 * 4) with the level's manager prefab and runs one frame, after which a GameManager must exist in
 * the chosen startup state. The Overworld test then calls Init and runs a second frame before
 * checking for one camera, helper, interface and player. The story test drives ProgressionManager
 * through named messages and direct calls, checking state and which story objects are active after
 * each step.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The World base resets the host before each test, so each one starts in an empty world.
/// </summary>
public class StartTests : World
{
	static LevelManager Spawn(GameManager.GameStates state)
	{
		var lm = new GameObject("LevelManager").AddComponent<LevelManager>();
		lm.managerPrefab = new Level().managerPrefab;
		lm.startupState = state;
		lm.transform.position = new Vector3(3, 0, 4);
		Host.Frame();
		return lm;
	}

	[Fact]
	public void LevelManagerMakesTheGameManagerAndSpawnsThePlayer()
	{
		var lm = Spawn(GameManager.GameStates.Overworld);
		// Instance must be a live copy, not the prefab object that was assigned to the
		// LevelManager.
		Assert.True(GameManager.Instance != null && GameManager.Instance != lm.managerPrefab);
		Assert.True(GameManager.Instance.gameObject.activeInHierarchy);
		GameManager.Instance.Init();
		Host.Frame();
		Assert.Single(Host.Live<Camera>());
		Assert.Single(Host.Live<Helper>());
		Assert.Single(Host.Live<InterfaceManager>());
		// The player appears at the LevelManager's position, to three decimal places.
		Assert.Equal(0, Vector3.Distance(lm.transform.position, PlayerMover.Instance.transform.position), 3);
		Assert.Equal(GameManager.GameStates.Overworld, GameManager.Instance.State);
		Assert.True(Screen.lockCursor);

		// Each BackQuote press toggles the cursor lock, and the change shows only after the next
		// frame.
		Host.PressKey(KeyCode.BackQuote);
		Host.Frame();
		Assert.False(Screen.lockCursor);
		Host.PressKey(KeyCode.BackQuote);
		Host.Frame();
		Assert.True(Screen.lockCursor);
	}

	[Fact]
	public void TitleStartupGoesToTitle()
	{
		Spawn(GameManager.GameStates.Title);
		Assert.Equal(GameManager.GameStates.Title, GameManager.Instance.State);
		Assert.True(PlayerMover.Instance == null);
	}

	[Fact]
	public void StorySignalsShowAndHideTheStoryObjects()
	{
		var pm = Level.Build().progression;
		Host.Frame();
		Assert.Equal(ProgressionManager.ProgressionStates.None, pm.State);

		// With RequireReceiver, a missing handler counts as an error, which the final log check
		// catches; handlers act at once, with no frame between send and assert.
		pm.gameObject.SendMessage("ToMission", SendMessageOptions.RequireReceiver);
		Assert.True(pm.MuBriefing.activeSelf);
		Assert.False(pm.MuNameConversation.activeSelf);

		pm.gameObject.SendMessage("ToSculpture", SendMessageOptions.RequireReceiver);
		Assert.True(pm.NinjasBySculpture.activeSelf);

		pm.GotSculpture();
		Assert.Equal(ProgressionManager.ProgressionStates.GetMeg, pm.State);
		Assert.False(pm.NinjasBySculpture.activeSelf || pm.ParkSculpture.activeSelf || pm.MuBriefing.activeSelf || pm.MegAtWork.activeSelf);
		Assert.True(pm.MuGoGetMeg.activeSelf && pm.MegAtPlay.activeSelf);

		pm.gameObject.SendMessage("ToGetMeg", SendMessageOptions.RequireReceiver);
		pm.gameObject.SendMessage("ToTesla", SendMessageOptions.RequireReceiver);
		Assert.Equal(ProgressionManager.ProgressionStates.TeslaCoil, pm.State);
		Assert.True(pm.NinjasByTesla.activeSelf);

		pm.GotTesla();
		Assert.Equal(ProgressionManager.ProgressionStates.Lunch, pm.State);
		Assert.False(pm.NinjasByTesla.activeSelf || pm.MegAtPlay.activeSelf);
		Assert.True(pm.MuVictorySpeech.activeSelf);

		pm.gameObject.SendMessage("ToVictory", SendMessageOptions.RequireReceiver);
		Assert.Equal(ProgressionManager.ProgressionStates.Victory, pm.State);
		Assert.True(pm.VictoryTitle.activeSelf && pm.MuNameConversation.activeSelf);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Error"));
	}
}
