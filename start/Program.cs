// The start program: builds the scene, then runs the engine loop on commands read from standard input
// (ENGINE.md, "The start (start/) and its commands") and prints a transcript.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static int Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		int seed = 0, width = 1280, height = 720;
		string scene = "";
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			string v = args[i + 1];
			switch (args[i])
			{
				case "--seed": seed = int.Parse(v); break;
				case "--step": Host.Step = float.Parse(v); break;
				case "--width": width = int.Parse(v); break;
				case "--height": height = int.Parse(v); break;
				case "--scene": scene = v; break;
				default: Console.Error.WriteLine("usage: [--seed N] [--step S] [--width W --height H] [--scene TerrainGen3] < commands"); return 2;
			}
		}
		Host.SetScreen(width, height);
		if (scene == "TerrainGen3")
			SceneBuilder.BuildTerrainGen3();
		else
			SceneBuilder.Build();
		UnityEngine.Random.seed = seed;
		Host.MoveMouse(width / 2f, height / 2f); // a resting mouse, off the screen edges that scroll the camera

		string line;
		while (!Host.Quitting && (line = Console.ReadLine()) != null && Do(line))
		{
		}
		if (Host.Quitting)
			Console.WriteLine("(the game quit)");
		return 0;
	}

	// Runs one line of commands (the tests drive the game through it too); false ends the run.
	public static bool Do(string line)
	{
		int hash = line.IndexOf('#');
		line = (hash >= 0 ? line.Substring(0, hash) : line).Trim();
		if (line == "")
			return true;
		Console.WriteLine("> " + line);
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		try
		{
			return Run(cmd, rest, rest.Split(' ', StringSplitOptions.RemoveEmptyEntries));
		}
		catch (Exception e)
		{
			Console.WriteLine("bad command: " + e.Message);
			return true;
		}
	}

	// Runs one command; false ends the run.
	static bool Run(string cmd, string rest, string[] a)
	{
		switch (cmd)
		{
			case "frames":
				Frames(int.Parse(a[0]));
				break;
			case "seconds":
				float s = F(a[0]), end = Time.time + s;
				int limit = (int)Math.Ceiling(s / Host.Step) + 1, n = 0; // the frames S takes unpaused
				while (Time.time < end - 1e-4f && n < limit && !Host.Quitting)
				{
					Host.Frame();
					n++;
				}
				if (Time.time < end - 1e-4f)
					Console.WriteLine("stopped after " + n + " frames, game time " + N(Time.time) + " (timeScale " + Time.timeScale + ")");
				break;
			case "click":
				if (rest.StartsWith("\""))
				{
					string text = rest.Trim('"');
					GUIControl c = Find(text);
					if (c == null)
						Console.WriteLine("no control \"" + text + "\"");
					else
						Click(c.Rect.center.x, c.Rect.center.y, 0);
				}
				else
					Click(F(a[0]), F(a[1]), a.Length > 2 ? Button(a[2]) : 0);
				break;
			case "drag":
				int b = a.Length > 4 ? Button(a[4]) : 0;
				float x1 = F(a[0]), y1 = F(a[1]), x2 = F(a[2]), y2 = F(a[3]);
				Move(x1, y1);
				Host.SetMouseButton(b, true);
				Host.Frame();
				for (int i = 1; i <= 10; i++)
					Move(x1 + (x2 - x1) * i / 10, y1 + (y2 - y1) * i / 10);
				Release(b);
				break;
			case "mouse":
				Move(F(a[0]), F(a[1]));
				break;
			case "key":
			case "hold":
				KeyCode key = Enum.Parse<KeyCode>(a[0], true);
				Host.SetKey(key, true);
				Frames(cmd == "hold" ? int.Parse(a[1]) : 1);
				Host.SetKey(key, false);
				Host.Frame();
				break;
			case "down": // a key held across the next commands (Shift, Alt, Control) until "up"
			case "up":
				Host.SetKey(Enum.Parse<KeyCode>(a[0], true), cmd == "down");
				break;
			case "type":
				Host.Type(rest);
				Host.Frame();
				break;
			case "scroll":
				Host.AddAxis("Mouse ScrollWheel", F(a[0]));
				Host.Frame();
				break;
			case "screen":
				foreach (GUIControl c in Host.Controls)
					Console.WriteLine(c.Kind + " (" + N(c.Rect.x) + ", " + N(c.Rect.y) + ", " + N(c.Rect.width) + ", " + N(c.Rect.height) + ") \"" + c.Text + "\" " + c.State);
				foreach (GameObject go in Host.SceneObjects) // the GUITexts on screen, drawn outside OnGUI
					if (go.GetComponent<GUIText>() is GUIText g && g.enabled)
						Console.WriteLine("GUIText " + go.name + " \"" + g.text + "\"");
				break;
			case "objects":
				foreach (GameObject go in Host.SceneObjects)
					if (go.tag == rest)
					{
						string lit = ""; // the intensity of each light it shows
						foreach (Light l in go.GetComponentsInChildren<Light>())
							if (l.enabled)
								lit += " light " + N(l.intensity);
						Console.WriteLine(go.name + " " + V(go.transform.position) + " screen " + OnScreen(go.transform.position) + lit);
					}
				break;
			case "at":
				Console.WriteLine(OnScreen(new Vector3(F(a[0]), F(a[1]), F(a[2]))));
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + cmd);
				break;
		}
		return true;
	}

	static void Frames(int n)
	{
		for (int i = 0; i < n && !Host.Quitting; i++)
			Host.Frame();
	}

	// GUI coordinates (y from the top) to the mouse's (y from the bottom); one frame.
	static void Move(float x, float y)
	{
		Host.MoveMouse(x, Screen.height - y);
		Host.Frame();
	}

	// The mouse moves there, the button goes down, then up: one frame each; then one frame more, so
	// the last pass shows what the click did (a GUI button acts in the pass of the release).
	static void Click(float x, float y, int button)
	{
		Move(x, y);
		Host.SetMouseButton(button, true);
		Host.Frame();
		Release(button);
	}

	static void Release(int button)
	{
		Host.SetMouseButton(button, false);
		Host.Frame();
		Frames(1);
	}

	static GUIControl Find(string text)
	{
		foreach (GUIControl c in Host.Controls)
			if (c.Text == text)
				return c;
		return null;
	}

	static int Button(string name) => name == "right" ? 1 : name == "middle" ? 2 : name == "left" ? 0 : throw new ArgumentException("button " + name);

	static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	static string N(float v) => v.ToString("0.##");

	static string V(Vector3 v) => "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")";

	// Where a world point shows through the main camera, in GUI coordinates, so it can be clicked.
	static string OnScreen(Vector3 p)
	{
		Camera cam = Camera.main;
		if (cam == null)
			return "(no camera)";
		Vector3 s = cam.WorldToScreenPoint(p);
		if (s.z <= 0)
			return "(behind the camera)";
		return "(" + s.x.ToString("0") + ", " + (Screen.height - s.y).ToString("0") + ")";
	}
}
