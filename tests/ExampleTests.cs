using System.IO;
using Xunit;

public class ExampleTests : World
{
	string output;

	bool Run(string command)
	{
		var writer = new StringWriter();
		Program.Execute(command, writer);
		output = writer.ToString();
		return !output.StartsWith("No live button");
	}

	/// <summary>Plays as the README tells: walks forward, clicks through the talks, fights with the
	/// first attack on the first enemy, runs away from the Tesla battle once and comes back.</summary>
	[Fact]
	public void ANewPlayerBringsTheStoryToVictory()
	{
		Level.Build();
		UnityEngine.Host.Frame();
		Run("hold Vertical 1");
		bool ranAway = false;
		for (int i = 0; i < 5000 && ProgressionManager.Me.State != ProgressionManager.ProgressionStates.Victory; i++)
		{
			if (GameManager.Instance.State == GameManager.GameStates.Conversation)
				Run("click");
			else if (GameManager.Instance.State == GameManager.GameStates.Overworld)
				Run("wait 0.1");
			else if (!ranAway && ProgressionManager.Me.State == ProgressionManager.ProgressionStates.TeslaCoil && Run("press Run Away"))
			{
				ranAway = true;
				Run("click");
				Run("hold Vertical -1");
				Run("wait 0.5");
				Run("hold Vertical 1");
			}
			else if (!(Run("press Punch") || Run("press Kick") || Run("press Red Ninja") || Run("press Blue Ninja")
				|| Run("press Spark Ninja") || Run("press Coil Ninja") || Run("press Volt Ninja") || Run("press Continue")))
				Run("click");
		}
		Assert.True(ranAway);
		Run("look");
		Assert.Contains("THE END: the park is safe.", output);
		Assert.Contains("story: Victory", output);
	}
}
