// The jobs of a game in play, by keys and clicks.
using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;

public class InPlayTests
{
	/// <summary>
	/// The GUIManager lives on the scene builder's guiMgr object, which every panel and message
	/// assertion in these tests reads.
	/// </summary>
	static GUIManager Gui(SceneBuilder s) => s.guiMgr.Get<GUIManager>();

	// Clicks a world point where the main camera shows it.
	static void ClickWorld(Vector3 p, string button = "left")
	{
		// WorldToScreenPoint measures y up from the bottom, while the click command measures it
		// down from the top, so y is flipped by the screen height.
		Vector3 s = Camera.main.WorldToScreenPoint(p);
		// Invariant formatting keeps a '.' decimal point in the command whatever the machine's
		// culture is.
		Play.Do(FormattableString.Invariant($"click {s.x} {UnityEngine.Screen.height - s.y} {button}"));
	}

	// Clicks the n-th control of that kind at a fraction of its width.
	static void ClickKind(string kind, int n, float at = 0.5f)
	{
		// Host.Controls is taken in its listed order; with at = 0 the click lands on a slider's
		// left end, its minimum, and ElementAt throws if fewer than n + 1 controls of that kind
		// exist.
		Rect r = Host.Controls.Where(c => c.Kind == kind).ElementAt(n).Rect;
		Play.Do(FormattableString.Invariant($"click {r.x + r.width * at} {r.center.y}"));
	}

	/// <summary>
	/// The dot product gives the distance travelled along dir; for example, d = (2, 0, 1) and dir =
	/// (0, 0, 1) give 1.
	/// </summary>
	static float Along(Vector3 d, Vector3 dir) => d.x * dir.x + d.y * dir.y + d.z * dir.z;

	[Fact]
	public void EscapeMenuPausesSavesResumesAndQuits()
	{
		SceneBuilder s = Play.NewGame();
		// Opening the escape menu both pauses the game (timeScale 0) and saves it: seven .sav
		// files go into the settlement's folder, and saves.sav starts with "1".
		Play.Do("key Escape");
		Assert.True(Play.Shows("Resume Game") && Play.Shows("Statistics"));
		Assert.Equal(0f, Time.timeScale);
		Assert.Contains("Game saved.", Gui(s).textLines);
		string folder = Path.Combine("saves", s.world.Get<WorldManager>().settlementName);
		Assert.All(new[] { "cd", "un", "re", "tr", "de", "cr", "ti" }, f => Assert.True(File.Exists(Path.Combine(folder, f + ".sav"))));
		Assert.StartsWith("1", File.ReadAllText("saves/saves.sav"));
		Play.Do("key Escape");
		Assert.False(Play.Shows("Resume Game"));
		Assert.Equal(1f, Time.timeScale);

		// Paused before the menu opened: resuming the menu leaves the game paused.
		Play.Do("key Space", "key Escape", "click \"Resume Game\"");
		Assert.False(Play.Shows("Resume Game"));
		Assert.Equal(0f, Time.timeScale);

		// Exit Game asks for confirmation; No returns to the escape menu, and Yes sets
		// Host.Quitting.
		Play.Do("key Escape", "click \"Exit Game\"");
		Assert.True(Play.Shows("Quit Game?"));
		Play.Do("click \"No\"");
		Assert.True(Play.Shows("Resume Game"));
		Play.Do("click \"Exit Game\"", "click \"Yes\"");
		Assert.True(Host.Quitting);
	}

	[Fact]
	public void OptionsSaveChangesAndDisregardChanges()
	{
		SceneBuilder s = Play.NewGame();
		options o = s.optionsObj.Get<options>();
		Play.Do("key Escape", "click \"Options\"", "click \"Pause the game when enemies are sighted.\"", "click \"Enable vertical sync.\"");
		ClickKind("HorizontalSlider", 0, 0); // draw distance to 30
		ClickKind("HorizontalSlider", 1, 0.25f); // music
		ClickKind("HorizontalSlider", 2, 0); // sound
		Assert.Equal("True", Play.Control("Pause the game when enemies are sighted.").State);
		Play.Do("click \"Save Changes\"");
		Assert.True(Play.Shows("Resume Game"));
		// A draw distance of 30 gives a far clip of 30, with fog from 10 to 20.
		Assert.Equal(30f, Camera.main.farClipPlane);
		Assert.Equal(10f, RenderSettings.fogStartDistance);
		Assert.Equal(20f, RenderSettings.fogEndDistance);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Assert.Equal(0.25f, s.world.Get<MusicManager>().audio.volume, 2);
		string[] config = File.ReadAllLines("options.cfg");
		// The config's first seven lines are checked in order; the last three match the three
		// sliders (30, 0.25, 0).
		Assert.Equal(new[] { "True", "False", "False", "True", "30", "0.25", "0" }, config.Take(7));

		// Edits made and then disregarded give way to the saved values.
		Play.Do("click \"Options\"", "click \"Pause the game when enemies are sighted.\"");
		// The slider near its right end pushes the draw distance above 99 before Disregard Changes
		// restores 30.
		ClickKind("HorizontalSlider", 0, 0.99f);
		Assert.True(o.drawDistance > 99);
		Play.Do("click \"Disregard Changes\"");
		// The pause toggle, clicked off just before, is back on after the changes are disregarded.
		Assert.True(o.toggleOptions[0]);
		Assert.Equal(30f, o.drawDistance);
	}

	[Fact]
	public void ControlsRebindAKeyAndItsModifier()
	{
		SceneBuilder s = Play.NewGame();
		options o = s.optionsObj.Get<options>();
		Play.Do("key Escape", "click \"Controls\"");

		// The first row may not be left without a key.
		Play.Do("click \"Escape\"", "click \"None\"", "click \"Confirm\"");
		Assert.True(Play.Shows("Map Key"));
		Play.Do("click \"Cancel\"");
		Assert.Equal(KeyCode.Escape, o.keys[0]);

		// Confirm with no key pressed keeps the binding.
		Play.Do("click \"Delete\"", "click \"Confirm\"");
		// Confirming with no key pressed keeps Delete as the third binding, the cancel key used by
		// the other tests.
		Assert.Equal(KeyCode.Delete, o.keys[2]);

		Play.Do("click \"Space\"", "key P");
		Assert.True(Play.Shows("P"));
		Play.Do("click \"Confirm\"");
		Assert.True(Play.Shows("Controls") && Play.Shows("P"));
		Rect row = Play.Control("P").Rect;
		// The modifier field sits 188 px right of the row's left edge; choosing Left Shift sets
		// the modifier for the second binding.
		Play.Do(FormattableString.Invariant($"click {row.x + 188} {row.center.y}"), "click \"Left Shift\"");
		Assert.Equal(KeyCode.LeftShift, o.modifiers[1]);
		ClickKind("HorizontalSlider", 0, 0);
		ClickKind("HorizontalSlider", 1, 0.5f);
		ClickKind("HorizontalSlider", 2, 0.5f);
		// The left end of the scroll slider and the middles of the zoom and rotate sliders give
		// 0.1, 75.5 and 3.05.
		Assert.Equal(0.1f, o.scrollSpeed, 3);
		Assert.Equal(75.5f, o.zoomSpeed, 3);
		Assert.Equal(3.05f, o.rotateSpeed, 3);
		Play.Do("click \"Save Changes\"", "key Escape");
		Assert.Equal(1f, Time.timeScale);

		// Once the pause binding needs Left Shift, P alone leaves the game running and only
		// Shift+P pauses it.
		Play.Do("key Space", "key P");
		Assert.Equal(1f, Time.timeScale);
		Play.Do("down LeftShift", "key P", "up LeftShift");
		Assert.Equal(0f, Time.timeScale);

		// A rebinding disregarded goes back to the saved one.
		Play.Do("key Escape", "click \"Controls\"", "click \"P\"", "key K", "click \"Confirm\"");
		Assert.Equal(KeyCode.K, o.keys[1]);
		Play.Do("click \"Disregard Changes\"");
		Assert.Equal(KeyCode.P, o.keys[1]);
	}

	[Fact]
	public void PauseKeyStopsAndRestartsTheClock()
	{
		SceneBuilder s = Play.NewGame();
		TimeManager clock = s.timeMgr.Get<TimeManager>();
		Play.Do("key Space");
		Assert.Equal("Game paused.", Gui(s).textLines.Last());
		float t = clock.time;
		// One simulated second passes, but a paused clock does not move.
		Play.Do("seconds 1");
		Assert.Equal(t, clock.time);
		Play.Do("key Space", "seconds 1");
		Assert.Equal("Game resumed.", Gui(s).textLines.Last());
		Assert.True(clock.time > t);
	}

	[Fact]
	public void CancelKeyStepsBackOneLevel()
	{
		SceneBuilder s = Play.NewGame();
		GUIManager g = Gui(s);
		Play.Do("key Space"); // paused, so the settlers stay where they are clicked

		// Picking Chop closes the design list; each press of Delete steps back one level: first
		// the list returns, then the design panel closes.
		Play.Do("click \"Design\"", "click \"Chop\"");
		Assert.False(Play.Shows("Dig / Mine"));
		Play.Do("key Delete");
		Assert.True(Play.Shows("Dig / Mine"));
		Play.Do("key Delete");
		Assert.False(Play.Shows("Dig / Mine") || g.showDesign);

		Play.Do("click \"Resources\"");
		Assert.True(Play.Shows("Resources and Crafting"));
		Play.Do("key Delete");
		Assert.False(Play.Shows("Resources and Crafting"));

		Play.Do("click \"Structures\"");
		Assert.True(Play.Shows("Workshops"));
		Play.Do("key Delete");
		Assert.False(Play.Shows("Workshops"));

		// The right click lands 0.1 above the camp fire's origin and opens its structure panel in
		// g.structureObj.
		GameObject fire = Host.SceneObjects.First(o => o.tag == "Camp Fire");
		ClickWorld(fire.transform.position + new Vector3(0, 0.1f, 0), "right");
		Assert.NotNull(g.structureObj);
		Play.Do("key Delete");
		Assert.Null(g.structureObj);

		// The nearest tree in view, away from the panels.
		Camera cam = Camera.main;
		GameObject tree = Host.SceneObjects.Where(o => o.tag == "Tree").Where(o =>
		{
			Vector3 p = cam.WorldToScreenPoint(o.transform.position);
			// z > 0 keeps trees in front of the camera, and the x and y limits keep the click
			// clear of the panels at the screen edges.
			return p.z > 0 && p.x > 100 && p.x < 1180 && p.y > 150 && p.y < 620;
		}).OrderBy(o => Vector3.Distance(o.transform.position, cam.transform.position)).First();
		ClickWorld(tree.transform.position, "right");
		Assert.True(Play.Shows("Full Grown Tree"));
		Play.Do("key Delete");
		Assert.Null(g.treeObj);
		Assert.False(Play.Shows("Full Grown Tree"));

		Transform settler = s.unitMgr.Get<UnitManager>().playerUnits[0];
		ClickWorld(settler.position + new Vector3(0, 0.1f, 0));
		Play.Do("click 965 693"); // the selected settler's information button
		Assert.NotNull(g.unit);
		Play.Do("key Delete");
		Assert.Null(g.unit);
		Assert.DoesNotContain(Host.Controls, c => c.Text != null && c.Text.StartsWith("Unit Stats"));
	}

	[Fact]
	public void CameraMovesZoomsRotatesAndStaysInTheWorld()
	{
		SceneBuilder s = Play.NewGame();
		Transform rig = s.controller.transform;
		Transform cam = s.controller.Get<ControlPlayer>().Camera;

		Vector3 p = rig.position;
		// Holding W for 50 steps should move the rig over one unit along its forward axis; the
		// Shift run back must cover more than three times that.
		Play.Do("hold W 50");
		float walk = Along(rig.position - p, rig.forward);
		Assert.True(walk > 1);
		p = rig.position;
		Play.Do("down LeftShift", "hold S 50", "up LeftShift");
		Assert.True(Along(p - rig.position, rig.forward) > 3 * walk);

		Vector3 c = cam.localPosition;
		// The plus key lowers the camera; the minus key held for the same count returns it to
		// within 0.01 of where it began.
		Play.Do("hold KeypadPlus 10");
		Assert.True(cam.localPosition.y < c.y);
		Play.Do("hold KeypadMinus 10");
		Assert.True(Math.Abs(c.y - cam.localPosition.y) < 0.01f);
		Play.Do("mouse 640 360", "scroll 0.1");
		Assert.True(cam.localPosition.y < c.y);

		float yaw = rig.eulerAngles.y;
		Play.Do("hold Q 10");
		Assert.NotEqual(yaw, rig.eulerAngles.y);
		yaw = rig.eulerAngles.y;
		Host.Step = 0.05f; // the right button counts as held after 0.25 s
		Play.Do("drag 600 360 700 360 right");
		Host.Step = 0.02f;
		Assert.NotEqual(yaw, rig.eulerAngles.y);

		p = rig.position;
		// The middle-button drag pans the rig, and the extra 30 frames let the move take effect
		// before the distance is checked.
		Play.Do("drag 600 360 700 300 middle", "frames 30");
		Assert.True(Vector3.Distance(rig.position, p) > 1);

		float edge = s.controller.Get<ControlPlayer>().worldEdge;
		// Holding D long enough drives the rig to the edge, where the larger of |x| and |z| equals
		// worldEdge, so the world is clamped as a square.
		Play.Do("hold D 1000");
		Assert.Equal(edge, Math.Max(Math.Abs(rig.position.x), Math.Abs(rig.position.z)), 3);
	}

	[Fact]
	public void DepthLevelKeysAndAltWheelHideAndShowLayers()
	{
		SceneBuilder s = Play.NewGame();
		ChunkManager cm = s.chunkMgr.Get<ChunkManager>();
		int top = cm.shownZLevel;
		// The shown state of a layer is read from the renderer of the chunk at column (0, 0) on
		// that layer.
		bool LayerShown(int y) => cm.chunkArray[0, y, 0].chunkObj.renderer.enabled;

		Play.Do("key PageDown", "key PageDown");
		Assert.Equal(top - 2, cm.shownZLevel);
		Assert.False(LayerShown(top - 1) || LayerShown(top - 2));
		Play.Do("key PageUp");
		Assert.Equal(top - 1, cm.shownZLevel);
		Assert.True(LayerShown(top - 2));

		Vector3 c = s.controller.Get<ControlPlayer>().Camera.localPosition;
		// With Alt held, one scroll down moves the shown level from top - 1 to top - 2; three
		// scrolls up would reach top + 1 but stop at top, the starting level.
		Play.Do("mouse 640 360", "down LeftAlt", "scroll -0.1");
		Assert.Equal(top - 2, cm.shownZLevel);
		Play.Do("scroll 0.1", "scroll 0.1", "scroll 0.1", "up LeftAlt");
		Assert.Equal(top, cm.shownZLevel);
		Assert.True(LayerShown(top - 1));
		// Alt with the wheel changes only the depth level, so the camera's zoom is unchanged.
		Assert.Equal(c, s.controller.Get<ControlPlayer>().Camera.localPosition);
	}

	[Fact]
	public void ChatBoxResizesFollowsLinksAndDemotesNotifications()
	{
		SceneBuilder s = Play.NewGame();
		GUIManager g = Gui(s);
		// The notification box is found by its label, including the leading spaces.
		float Height() => Play.Control("         Notifications - Right Click to Remove Urgent Notifications").Rect.height;
		float Width() => Play.Control("         Notifications - Right Click to Remove Urgent Notifications").Rect.width;

		// The buttons in their order: taller, shorter, narrower, wider.
		float h = Height(), w = Width();
		ClickKind("Button", 0);
		Assert.Equal(h + 24, Height());
		ClickKind("Button", 1);
		ClickKind("Button", 1);
		Assert.Equal(h, Height());
		ClickKind("RepeatButton", 1);
		Assert.Equal(w + 8, Width());
		ClickKind("RepeatButton", 0);
		ClickKind("RepeatButton", 0);
		Assert.Equal(w, Width());

		Transform settler = s.unitMgr.Get<UnitManager>().playerUnits[0];
		// The game is paused and the camera moved away, so jumping back to the settler through the
		// link can be seen.
		Play.Do("key Space");
		Play.Do("hold D 200");
		g.AddTextLine("A line about a settler.", settler, false);
		g.AddTextLine("An urgent line.", null, true);
		// One frame lets the new lines be drawn as controls before one is clicked.
		Play.Do("frames 1", "click \"A line about a settler.\"");
		Vector3 rig = s.controller.transform.position;
		// Only x and z are compared, since the rig keeps its own height.
		Assert.True(Vector3.Distance(new Vector3(settler.position.x, rig.y, settler.position.z), rig) < 0.1f);

		Play.Do("click \"An urgent line.\"");
		Assert.Contains("An urgent line.", g.notificationLines);
		Rect line = Play.Control("An urgent line.").Rect;
		// A right click on the urgent line takes it out of the notifications and appends it to the
		// ordinary text lines.
		Play.Do(FormattableString.Invariant($"click {line.center.x} {line.center.y} right"));
		Assert.DoesNotContain("An urgent line.", g.notificationLines);
		Assert.Equal("An urgent line.", g.textLines.Last());
	}

	[Fact]
	public void TrackResourceShowsACounterUntilRightClicked()
	{
		SceneBuilder s = Play.NewGame();
		// The stone count is read from materials[1], the same index that Track Resource adds to
		// watchedResources.
		int stone = s.resourceMgr.Get<ResourceManager>().materials[1];
		Play.Do("click \"Resources\"", "click \"Raw Stone\"", "click \"Track Resource\"", "key Delete");
		Assert.Equal(new[] { 1 }, Gui(s).watchedResources);
		Assert.Contains(Host.Controls, c => c.Rect.x == 12 && c.Rect.y == 44 && c.Text == stone.ToString());
		// A left click on the counter keeps it, and only a right click at the same point removes
		// it.
		Play.Do("click 52 56");
		Assert.Single(Gui(s).watchedResources);
		Play.Do("click 52 56 right");
		Assert.Empty(Gui(s).watchedResources);
	}

	[Fact]
	public void LeftControlDragsThePanelButtons()
	{
		Play.NewGame();
		Rect r = Play.Control("Resources").Rect;
		Play.Do(FormattableString.Invariant($"drag {r.center.x} {r.center.y} {r.center.x} {r.center.y + 100}"));
		// Without Left Control held, a drag leaves the panel button where it was.
		Assert.Equal(r.y, Play.Control("Resources").Rect.y);

		Play.Do("down LeftControl");
		foreach (string panel in new[] { "Resources", "Structures", "Design" })
		{
			r = Play.Control(panel).Rect;
			// The release over the button that moved with the mouse clicks it, as in Unity: the cancel key closes its menu.
			Play.Do(FormattableString.Invariant($"drag {r.center.x} {r.center.y} {r.center.x - 50} {r.center.y + 200}"), "key Delete");
			Assert.Equal((r.x - 50, r.y + 200), (Play.Control(panel).Rect.x, Play.Control(panel).Rect.y));
		}
		Play.Do("up LeftControl");
	}
}
