using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts in an empty world: the engine's state is static, as in Unity.</summary>
public abstract class World
{
	protected World()
	{
		Host.Reset();
	}

	/// <summary>Runs frames until done is true, for at most the given seconds of game time.</summary>
	protected static bool RunUntil(System.Func<bool> done, float seconds = 10)
	{
		for (int i = 0; i < seconds * 50 && !done(); i++) Host.Frame();
		return done();
	}
}

/// <summary>A receiver for signals and triggers.</summary>
public class Receiver : MonoBehaviour
{
	public int calls;
	public object value;

	[Signal]
	void Hit() { calls++; }

	[Signal]
	void Take(int v) { value = v; }
}
