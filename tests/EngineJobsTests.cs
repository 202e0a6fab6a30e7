/*
 * Checks the overworld mechanics: walking, turning, falling and jumping with the animator's
 * values, the chase camera's pitch limits and who holds the camera, trigger volumes, and typed
 * signals.
 */
using UnityEngine;
using Xunit;

public class EngineJobsTests : World
{
	[Fact]
	public void PlayerWalksTurnsFallsAndJumps()
	{
		Level.Build();
		Host.Frame();
		var player = PlayerMover.Instance;
		var animator = player.body.GetComponent<Animator>();

		Host.SetAxis("Vertical", 1);
		Host.Run(0.5f);
		// Half a second of forward input moves the player about 5 units, which matches the Speed
		// value of 10.
		Assert.InRange(player.transform.position.z, 4.5f, 5.5f);
		Assert.Equal(10, animator.GetFloat("Speed"), 3);
		// The body faces -z while the player walks toward +z.
		Assert.True(player.body.forward.z < -0.99f);

		Host.SetAxis("Vertical", 0);
		Host.SetAxis("Mouse X", 1);
		Host.Frame();
		// One frame of Mouse X at 1 turns the player 10 degrees.
		Assert.Equal(10, player.transform.eulerAngles.y, 2);
		Host.SetAxis("Mouse X", 0);

		player.transform.position = new Vector3(0, 5, 0);
		Host.Frame();
		Assert.False(player.grounded);
		Assert.True(RunUntil(() => player.grounded));
		// The player lands exactly at 0 because the ground is the plane y = 0.
		Assert.Equal(0, player.transform.position.y);

		Host.SetButton("Jump", true);
		Host.Frame();
		Host.SetButton("Jump", false);
		// Holding Jump for one frame is enough to lift off.
		Assert.True(player.transform.position.y > 0);
		Assert.True(animator.GetBool("Jumping"));
		Assert.True(RunUntil(() => player.grounded));
		Host.Frame();
		Assert.False(animator.GetBool("Jumping"));
	}

	[Fact]
	public void ChaseCamPitchIsClampedAndHoldsTheCameraInTheOverworldOnly()
	{
		Level.Build();
		Host.Frame();
		var chase = PlayerMover.Instance.cam;
		Assert.Equal(chase.transform, GameManager.Instance.cam.transform.parent);

		Host.SetAxis("Mouse Y", 100);
		Host.Frame();
		Assert.Equal(80, chase.yAngle);
		Host.SetAxis("Mouse Y", -100);
		Host.Frame();
		// Pitch is clamped to 80 upward and -60 downward.
		Assert.Equal(-60, chase.yAngle);

		GameManager.Instance.ToConversation(null);
		// In a conversation the camera is detached and the chase camera disabled.
		Assert.Null(GameManager.Instance.cam.transform.parent);
		Assert.False(chase.enabled);
	}

	[Fact]
	public void TriggerVolumeFiresForThePlayerOnlyAndOnceWhenSet()
	{
		var receiver = new GameObject("Receiver").AddComponent<Receiver>();
		var trigger = new GameObject("Trigger");
		trigger.AddComponent<BoxCollider>().isTrigger = true;
		var tv = trigger.AddComponent<TriggerVolume>();
		tv.OnEnter.target = receiver.gameObject;
		tv.OnEnter.method = "Hit";
		tv.OnLeave.target = receiver.gameObject;
		tv.OnLeave.method = "Hit";

		var stranger = new GameObject("Stranger").AddComponent<CharacterController>();
		stranger.transform.position = new Vector3(0, 0, -2);
		stranger.Move(new Vector3(0, 0, 2));
		// A controller without the Player tag enters the box without firing.
		Assert.Equal(0, receiver.calls);

		var player = new GameObject("Player") { tag = "Player" }.AddComponent<CharacterController>();
		player.transform.position = new Vector3(0, 0, -2);
		player.Move(new Vector3(0, 0, 2));
		Assert.Equal(1, receiver.calls);
		player.Move(new Vector3(0, 0, -2));
		player.Move(new Vector3(0, 0, 2));
		// With fireOnce left as it is, leaving and re-entering fire nothing more.
		Assert.Equal(1, receiver.calls);

		tv.fireOnce = false;
		player.Move(new Vector3(0, 0, -2));
		// With fireOnce off, leaving fires OnLeave and entering fires OnEnter again.
		Assert.Equal(2, receiver.calls);
		player.Move(new Vector3(0, 0, 2));
		Assert.Equal(3, receiver.calls);
	}

	[Fact]
	public void SignalWithAnArgumentTypeRefusesAnotherType()
	{
		var receiver = new GameObject("Receiver").AddComponent<Receiver>();
		var signal = new Signal(typeof(int)) { target = receiver.gameObject, method = "Take" };

		signal.Invoke(7);
		Assert.Equal(7, receiver.value);

		signal.Invoke("seven");
		// A string is refused: the value stays 7 and an error is logged.
		Assert.Equal(7, receiver.value);
		Assert.Contains(Host.Log, l => l.StartsWith("Error: Incorrect parameter type"));
	}
}
