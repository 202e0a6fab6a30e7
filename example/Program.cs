/*
 * Drives one level from text commands read on standard input. Main builds the level and runs a
 * first frame so that live behaviours get Start, then hands each line to Execute until input ends.
 * Execute sets input through Host and advances frames. Keys, clicks and button presses are
 * followed by Settle, wait runs a chosen span, and look prints the live labels, sliders and game
 * state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the engine's part for one level, reading one command a line from standard input.
/// </summary>
public static class Program
{
	public static void Main()
	{
		Host.Echo = true;
		Level.Build();
		Host.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Execute(line, Console.Out);
		}
	}

	public static void Execute(string line, TextWriter output)
	{
		var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		var rest = string.Join(" ", words.Skip(1));
		float value;
		KeyCode key;
		switch (words[0])
		{
		case "hold":
			// The axis name is every word between the command and the last word, so "hold Mouse X
			// 0.5" sets axis "Mouse X" to 0.5; invariant culture keeps the dot as the decimal
			// point.
			if (words.Length > 2 && float.TryParse(words.Last(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
				Host.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), value);
			else output.WriteLine("Usage: hold AXIS VALUE");
			break;
		case "jump":
			// The button stays held across frames; any word but on releases it.
			Host.SetButton("Jump", rest == "on");
			break;
		// A key or a click counts for the next frame only, so Settle runs that frame at once.
		case "key":
			if (Enum.TryParse(rest, out key))
			{
				Host.PressKey(key);
				Settle();
			}
			else output.WriteLine("Unknown key: " + rest);
			break;
		case "click":
			Host.Click();
			Settle();
			break;
		case "press":
			if (Level.Press(rest)) Settle();
			else output.WriteLine("No live button shows \"" + rest + "\".");
			break;
		case "wait":
			// Run rounds the seconds over the fixed step, so "wait 1" runs 50 frames of 0.02 s.
			if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) Host.Run(value);
			else output.WriteLine("Usage: wait SECONDS");
			break;
		case "look":
			Look(output);
			break;
		default:
			output.WriteLine("Commands: hold AXIS VALUE, jump on|off, key NAME, click, press TEXT, wait SECONDS, look");
			break;
		}
	}

	/// <summary>The frame of the input, then a tenth of a second as a player takes before the next.</summary>
	static void Settle()
	{
		Host.Frame();
		// 0.1 s is five frames at 0.02 s each.
		Host.Run(0.1f);
	}

	/// <summary>What the screen shows.</summary>
	static void Look(TextWriter output)
	{
		foreach (var ui in Host.Live<MonoBehaviour>())
		{
			var label = ui as UILabel;
			var slider = ui as UISlider;
			// Empty labels are skipped, and a multi-line label prints on one line with commas.
			if (label != null && label.text != "") output.WriteLine("  " + label.text.Trim().Replace("\n", ", "));
			if (slider != null) output.WriteLine("  " + slider.name + " " + slider.value.ToString("F2", CultureInfo.InvariantCulture));
		}
		if (PlayerMover.Instance != null) output.WriteLine("Player at " + PlayerMover.Instance.transform.position);
		output.WriteLine("Cursor locked: " + Screen.lockCursor);
		output.WriteLine("Mode: " + GameManager.Instance.State + ", story: " + ProgressionManager.Me.State);
	}
}
