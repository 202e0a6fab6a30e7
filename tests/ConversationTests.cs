/*
 * Checks talking: an empty speaker closes on one click, walking into Mu opens her talk, each click
 * shows the next page, and the last click closes the box and gives the player back to the
 * overworld.
 */
using UnityEngine;
using Xunit;

public class ConversationTests : World
{
	[Fact]
	public void WalkingIntoASpeakerTalksPageByPageThenGoesBackToTheOverworld()
	{
		var level = Level.Build();
		Host.Frame();
		var gm = GameManager.Instance;

		// A speaker with no text: the first click closes the box.
		var quiet = new GameObject("Quiet").AddComponent<Speaker>();
		quiet.text = "";
		new Signal { target = quiet.gameObject, method = "Talk" }.Invoke();
		Assert.Equal(GameManager.GameStates.Conversation, gm.State);
		Host.Click();
		Host.Frame();
		Assert.Equal(GameManager.GameStates.Overworld, gm.State);

		// Holding forward is what walks the player into Mu.
		Host.SetAxis("Vertical", 1);
		Assert.True(RunUntil(() => gm.State == GameManager.GameStates.Conversation));
		var box = Host.Live<ConversationBox>()[0];
		Assert.Equal("Mu", box.speakerName.text);
		Assert.Equal("Hi, I'm Mu, keeper of this park.", box.bodytext.text);

		Host.Click();
		Host.Frame();
		Assert.Equal("Ninjas have been sneaking around lately.", box.bodytext.text);
		// Starting another conversation is refused while Mu's talk is open.
		Assert.False(gm.ToConversation(level.progression.MuBriefing.GetComponent<Speaker>()));

		var z = PlayerMover.Instance.transform.position.z;
		Host.Click();
		Host.Frame();
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal(GameManager.GameStates.Overworld, gm.State);
		Host.Run(0.2f);
		// The forward axis is still held, so the player walks on at once once the box closes.
		Assert.True(PlayerMover.Instance.transform.position.z > z + 1);
	}
}
