// The tests' way into the game: a fresh scene in a fresh working folder, driven by the start
// program's own commands, as a player drives it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	// A fresh scene (the main menu on the next frame) in an empty working folder holding saves/saves.sav.
	public static SceneBuilder Scene(int seed = 0)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(dir, "saves"));
		File.WriteAllText(Path.Combine(dir, "saves", "saves.sav"), "0\n");
		Directory.SetCurrentDirectory(dir);
		Host.Step = 0.02f;
		Host.SetScreen(1280, 720);
		SceneBuilder scene = SceneBuilder.Build(Path.Combine(AppContext.BaseDirectory, "prefabs.txt"));
		UnityEngine.Random.seed = seed;
		Host.MoveMouse(640, 360);
		Do("frames 2");
		return scene;
	}

	// A new game taken from the main menu to play, as start/newgame.txt does: a Small map, the
	// settlement "New Settlement", six settlers around the campfire.
	public static SceneBuilder NewGame(int seed = 0)
	{
		SceneBuilder scene = Scene(seed);
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "newgame.txt")))
			if (!line.StartsWith("screen") && !line.StartsWith("objects"))
				Program.Do(line);
		return scene;
	}

	// Runs start-program commands, one a line.
	public static void Do(params string[] lines)
	{
		foreach (string line in lines)
			Program.Do(line);
	}

	// Runs start-program commands and returns the uncaught exceptions that the host reported meanwhile.
	public static string Errors(params string[] lines)
	{
		TextWriter console = Console.Error;
		var errors = new StringWriter();
		Console.SetError(errors);
		try { Do(lines); }
		finally { Console.SetError(console); }
		return errors.ToString();
	}

	// The texts of the controls of the last GUI pass.
	public static string[] Screen() => Host.Controls.Select(c => c.Text).ToArray();

	public static bool Shows(string text) => Host.Controls.Any(c => c.Text == text);

	// The first control of the last GUI pass with that text.
	public static GUIControl Control(string text) => Host.Controls.FirstOrDefault(c => c.Text == text);

	// Where a world point shows on the screen, in GUI coordinates, as the start program's `at` prints it.
	public static string At(Vector3 p)
	{
		Vector3 v = Camera.main.WorldToScreenPoint(p);
		return v.x.ToString("0", CultureInfo.InvariantCulture) + " " + (UnityEngine.Screen.height - v.y).ToString("0", CultureInfo.InvariantCulture);
	}

	public static T Get<T>(this GameObject go) where T : Component => go.GetComponent<T>();
}
