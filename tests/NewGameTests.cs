// A new settlement from the main menu to the first settlers at work.
using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;

/// <summary>
/// Each test builds a fresh scene through Play.Scene, drives it only with start-program commands
/// through Play.Do, and then reads what the last GUI pass drew from Host.Controls or reads the
/// managers' fields directly.
/// </summary>
public class NewGameTests
{
	// The main menu's path to the world map with that map size.
	static void ToWorldMap(string size) => Play.Do("click \"New Game\"", "click \"Confirm\"", "click \"Continue\"", "click \"" + size + "\"");

	/// <summary>
	/// Takes the first TextField of the last GUI pass and throws if none is drawn, so it works only
	/// while the name dialog is on screen.
	/// </summary>
	static GUIControl NameField() => Host.Controls.First(c => c.Kind == "TextField");

	// The name field emptied and the name typed, as the player's Backspace key and typing do.
	static void Name(string name)
	{
		// The click focuses the field so that the typed keys reach it.
		Play.Do("click " + NameField().Rect.center.x + " " + NameField().Rect.center.y);
		// Eighteen backspaces empty the field whatever it holds, because the field keeps at most
		// 18 characters, as the test below checks; Host.Frame then runs a GUI pass so the controls
		// show the new text.
		Host.Type(new string('\b', 18) + name);
		Host.Frame();
	}

	// The text drawn right after a label: the value of a "Selected Location" row.
	static string After(string label) => Host.Controls.SkipWhile(c => c.Text != label).Skip(1).First().Text;

	/// <summary>
	/// The bands are 0.2 wide and the comparisons are strict: 0.45 fails the first two tests and
	/// passes v &lt; 0.6, giving "Frequent", and exactly 0.2 gives "Occasional".
	/// </summary>
	static string Band(float v) => v < 0.2f ? "Rare" : v < 0.4f ? "Occasional" : v < 0.6f ? "Frequent" : v < 0.8f ? "Common" : "Abundant";

	// The top cell of a world-map column.
	static MapData Surface(mapManager mm, int x, int z)
	{
		// Climbs while the cell above is land and stops at 31 so that y + 1 stays inside the
		// array; with land at 0 to 7 and none at 8 it returns y = 7. A column with no land above 0
		// returns cell 0.
		int y = 0;
		while (y < 31 && mm.mapArray[x, y + 1, z].land)
			y++;
		return mm.mapArray[x, y, z];
	}

	// Clicks the middle of a map cell as the map camera shows it.
	static void ClickCell(mapManager mm, MapData cell)
	{
		// Each map cell is 0.05 world units wide from a fixed origin, so x = 100 lands at 993.625
		// + 5 = 998.625; the camera then projects that point to the screen.
		Vector3 p = mm.mapCamera.camera.WorldToScreenPoint(new Vector3(993.625f + cell.position.x * 0.05f, 1.6f, -6.375f + cell.position.z * 0.05f));
		// WorldToScreenPoint counts y from the bottom, while click commands use GUI coordinates
		// from the top.
		Play.Do("click " + p.x + " " + (Screen.height - p.y));
	}

	/// <summary>
	/// Scans x from 100 to 155 in the outer loop and z in the inner loop, so the match with the
	/// lowest x, then the lowest z, wins; First throws if no cell matches.
	/// </summary>
	static MapData FirstCell(mapManager mm, Func<MapData, bool> which) =>
		Enumerable.Range(100, 56).SelectMany(x => Enumerable.Range(100, 56).Select(z => Surface(mm, x, z))).First(which);

	/// <summary>
	/// Returns null once no scene object carries a StartSelector, which the settling test relies on
	/// after Start Game.
	/// </summary>
	static StartSelector Selector() => Host.SceneObjects.Select(o => o.GetComponent<StartSelector>()).FirstOrDefault(c => c != null);

	/// <summary>
	/// Clones carry the "(Clone)" suffix in their names, so the callers count by that exact name.
	/// </summary>
	static int Count(string name) => Host.SceneObjects.Count(o => o.name == name);

	[Fact]
	public void NameChecksRefuseBadNamesAndAskBeforeOverwriting()
	{
		// The spacing inside this message must match the game's text exactly, since Shows compares
		// whole strings.
		const string refused = "Settlement name cannot contain the following characters:  / \\ : * ? \" \' < > | ";
		SceneBuilder s = Play.Scene();
		var wm = s.world.Get<WorldManager>();
		Play.Do("click \"New Game\"");
		Assert.Equal("New Settlement", NameField().Text);
		foreach (char bad in "\\/:?*\"'<>|")
		{
			// The "a" prefix keeps the name non-empty, so only the bad character can cause the
			// refusal; Confirm must then leave the dialog in place.
			Name("a" + bad);
			Assert.True(Play.Shows(refused), "refused " + bad);
			Play.Do("click \"Confirm\"");
			Assert.True(Play.Shows("Name your new settlement."), "confirmed " + bad);
		}
		// An empty name also blocks Confirm, but without the character message.
		Name("");
		Play.Do("click \"Confirm\"");
		Assert.True(Play.Shows("Name your new settlement.") && !Play.Shows(refused));
		Name(new string('x', 20));
		Assert.Equal(new string('x', 18), NameField().Text);

		// Play.Scene made an empty working folder, so this directory is the only existing save the
		// name can collide with.
		Directory.CreateDirectory("saves/Town");
		Name("Town");
		Play.Do("click \"Confirm\"");
		Assert.True(Play.Shows("Overwrite existing save?") && Play.Shows("Yes") && Play.Shows("No"));
		// The name is stored only once the overwrite is accepted.
		Assert.Equal("", wm.settlementName);
		Play.Do("click \"No\"");
		Assert.Equal("Town", NameField().Text);
		Play.Do("click \"Confirm\"", "click \"Yes\"");
		Assert.True(Play.Shows("Disclaimer ") && Play.Shows("Continue"));
		Assert.Equal("Town", wm.settlementName);
	}

	[Fact]
	public void WorldMapShowsThePickedLocationAndRefusesTheSea()
	{
		SceneBuilder s = Play.Scene();
		ToWorldMap("Small");
		Assert.True(Play.Shows("World Map - Choose Starting Location"));
		Assert.Equal("Small", s.world.Get<WorldManager>().mapSize);
		var mm = s.map.Get<mapManager>();
		// The map comes from the noise: land and sea, heights and mineral values that vary.
		MapData[] tops = Enumerable.Range(0, 64).SelectMany(x => Enumerable.Range(0, 64).Select(z => Surface(mm, x * 4, z * 4))).ToArray();
		Assert.Contains(tops, c => c.biome == "Marine");
		Assert.Contains(tops, c => c.biome == "Grassland");
		Assert.True(tops.Select(c => c.position.y).Distinct().Count() > 5);
		Assert.True(tops.Select(c => c.mine_iron).Distinct().Count() > 20);
		Assert.True(Enumerable.Range(0, 64).Select(i => mm.terrainHeightmap.GetPixel(i * 4, i * 4)).Distinct().Count() > 3);
		Assert.True(mm.mapMesh.Sum(m => m.GetComponent<MeshFilter>().mesh.vertices.Length) > 0);

		// Beside the map the ray misses the pick plane: no location.
		Play.Do("click 200 360");
		Assert.False(Play.Shows("Selected Location"));

		MapData sea = FirstCell(mm, c => c.biome == "Marine");
		ClickCell(mm, sea);
		Assert.Same(sea, s.guiMgr.Get<GUIManager>().selectedBlock);
		Assert.Equal("Marine", After("Biome: "));
		Assert.Equal("Water", After("Typography: "));
		Play.Do("click \"Confirm\"");
		Assert.True(Play.Shows("World Map - Choose Starting Location") && Play.Shows("Selected Location"));
		// Confirming on sea builds no chunks: the world map and the selection stay.
		Assert.Equal(0, Count("Chunk(Clone)"));
		Play.Do("click \"Cancel\"");
		Assert.False(Play.Shows("Selected Location"));

		MapData land = FirstCell(mm, c => c.biome == "Grassland" && c.river);
		ClickCell(mm, land);
		Assert.Same(land, s.guiMgr.Get<GUIManager>().selectedBlock);
		Assert.Equal("Grassland", After("Biome: "));
		// The thresholds are strict, so y = 21 gives Mountainous, y from 13 to 20 gives Hills, and
		// y = 12 or lower gives Flat.
		Assert.Equal(land.position.y > 20 ? "Mountainous" : land.position.y > 12 ? "Hills" : "Flat", After("Typography: "));
		Assert.Equal(land.coast ? "Coastal, River" : "River", After("Water: "));
		Assert.Equal(new[] { Band(land.mine_tin), Band(land.mine_copper), Band(land.mine_iron), Band(land.mine_coal), Band(land.animals_boar), Band(land.animals_sheep), Band(land.animals_chicken) },
			new[] { "Tin: ", "Copper: ", "Iron: ", "Coal: ", "Boar: ", "Sheep: ", "Chicken: " }.Select(After));
		Assert.True(Play.Shows("Wildlife  (Grassland)") && After("Fish: ") == "Abundant");
	}

	[Fact]
	public void ConfirmGeneratesTheLocalWorldAndFindNewLocationGoesBack()
	{
		SceneBuilder s = Play.Scene();
		ToWorldMap("Medium");
		var mm = s.map.Get<mapManager>();
		ClickCell(mm, FirstCell(mm, c => c.biome == "Grassland" && c.river));
		Play.Do("click \"Confirm\"");
		Assert.True(Play.Shows("Settle Here") && Play.Shows("Find New Location"));
		Assert.False(mm.mapCamera.camera.enabled);
		var wm = s.world.Get<WorldManager>();
		// A Medium world is 12 chunks on each side and 48 chunks high, which gives 6912 chunks and
		// one water chunk per column, 144 in all.
		Assert.Equal(12, wm.worldSizeX);
		Assert.Equal(12 * 48 * 12, Count("Chunk(Clone)"));
		Assert.Equal(12 * 12, Count("WaterChunk(Clone)"));
		Assert.Contains(Host.SceneObjects, o => o.name == "Chunk(Clone)" && o.GetComponent<MeshFilter>().mesh.vertices.Length > 0);
		Assert.True(Host.SceneObjects.Where(o => o.name == "WaterChunk(Clone)").Sum(o => o.GetComponent<MeshFilter>().mesh.vertices.Length) > 0);
		Assert.True(Host.SceneObjects.Count(o => o.tag == "Tree") > 10 && Host.SceneObjects.Count(o => o.tag == "Shrub") > 10);
		Texture2D height = s.world.Get<Noise>().texture;
		Assert.True(Enumerable.Range(0, 64).Select(i => height.GetPixel(i * 6, i * 5)).Distinct().Count() > 3);

		Play.Do("click \"Find New Location\"");
		Assert.True(Play.Shows("World Map - Choose Starting Location"));
		Assert.True(mm.mapCamera.camera.enabled);
		// Going back to the map destroys every chunk, water chunk and tree clone, and a click at
		// the centre selects a location again.
		Assert.Equal(0, Count("Chunk(Clone)") + Count("WaterChunk(Clone)") + Count("Tree(Clone)"));
		Play.Do("click 640 360");
		Assert.True(Play.Shows("Selected Location"));
	}

	[Fact]
	public void SettlingAndStartGameBringSixSettlersToWork()
	{
		SceneBuilder s = Play.Scene();
		ToWorldMap("Small");
		// With the default seed 0, the screen centre of the Small map is a location that can be
		// settled.
		Play.Do("click 640 360", "click \"Confirm\"", "click \"Settle Here\"");
		Assert.True(Play.Shows("Select Settling Point"));
		StartSelector sel = Selector();

		// Over a tree the selector sits on the tree's column and the spot is bad: a click there does nothing.
		Camera cam = Camera.main;
		// Keeps only trees in front of the camera (z > 0) and inside a screen margin, then picks
		// the one nearest screen point (640, 300), which is measured from the bottom.
		Vector3 treeAt = Host.SceneObjects.Where(o => o.tag == "Tree").Select(o => o.transform.position)
			.Where(p => cam.WorldToScreenPoint(p) is var q && q.z > 0 && q.x > 100 && q.x < 1180 && q.y > 100 && q.y < 480)
			.OrderBy(p => Vector3.Distance(cam.WorldToScreenPoint(p), new Vector3(640, 300, 0))).First();
		Vector3 tree = cam.WorldToScreenPoint(treeAt);
		// The screen is 1280 by 720, as Play.Scene sets it, so 720 minus y converts to GUI
		// coordinates.
		Play.Do("mouse " + tree.x + " " + (720 - tree.y));
		Assert.False(sel.goodPosition);
		Assert.Same(sel.badTex, sel.renderer.material);
		Vector3 onTree = sel.transform.position;
		Assert.True(Mathf.Abs(onTree.x - treeAt.x) < 0.2f && Mathf.Abs(onTree.z - treeAt.z) < 0.2f);
		Play.Do("click " + tree.x + " " + (720 - tree.y));
		Assert.True(Play.Shows("Select Settling Point"));

		Play.Do("mouse 640 500");
		Assert.True(sel.goodPosition);
		Assert.Same(sel.goodTex, sel.renderer.material);
		Vector3 spot = sel.transform.position;
		Assert.NotEqual(onTree, spot);
		Play.Do("click 640 500");
		Assert.True(Play.Shows("Position Choosen") && Play.Shows("Start Game"));
		// Once a point is chosen the selector stays put; Go Back frees it to follow the mouse
		// again.
		Play.Do("mouse " + tree.x + " " + (720 - tree.y));
		Assert.Equal(spot, sel.transform.position);
		Play.Do("click \"Go Back\"", "mouse " + tree.x + " " + (720 - tree.y));
		Assert.True(Play.Shows("Select Settling Point"));
		Assert.Equal(onTree, sel.transform.position);
		// From a good spot to deep sea, which has a floor: bad, and a click there does nothing.
		Play.Do("mouse 640 500", "hold A 150", "mouse 120 373", "click 120 373");
		Assert.False(sel.goodPosition);
		Assert.True(Play.Shows("Select Settling Point"));
		// Moving back by the same key hold returns near the good spot, so the spot is read again
		// before it is chosen.
		Play.Do("hold D 150", "mouse 640 500");
		spot = sel.transform.position;
		Play.Do("click 640 500", "click \"Start Game\"");

		var gui = s.guiMgr.Get<GUIManager>();
		Assert.True(gui.inGame && !gui.inStartMenu && Time.timeScale == 1);
		Assert.Null(Selector());
		Assert.Equal("New Settlement", s.world.Get<WorldManager>().settlementName);
		Assert.True(Play.Shows("Day 1,   Morning"));
		Transform fire = Host.SceneObjects.Single(o => o.tag == "Camp Fire").transform;
		// The campfire stands on the chosen column within 0.2.
		Assert.True(Mathf.Abs(fire.position.x - spot.x) < 0.2f && Mathf.Abs(fire.position.z - spot.z) < 0.2f);
		GameObject[] settlers = Host.SceneObjects.Where(o => o.tag == "ControllableUnit").ToArray();
		Assert.Equal(6, settlers.Length);
		Assert.Equal(6, settlers.Select(u => u.Get<UnitController>().profession).Distinct().Count());
		foreach (GameObject u in settlers)
		{
			Vector3 toFire = fire.position - u.transform.position;
			// Zeroing y compares only the horizontal facing; both directions are unit length, so
			// 0.01 is a tight match.
			toFire.y = 0;
			Assert.True(Vector3.Distance(u.transform.forward, toFire.normalized) < 0.01f, u.name + " faces the fire");
		}
		int animals = Host.SceneObjects.Count(o => o.tag == "Boar" || o.tag == "Chicken" || o.tag == "Sheep");
		Assert.True(animals > 0);
		// Every boar, chicken and sheep in the scene must also be listed in wildFaunaUnits.
		Assert.Equal(s.unitMgr.Get<UnitManager>().wildFaunaUnits.Count, animals);

		// WorldManager.CreateStartMats
		int[] m = s.resourceMgr.Get<ResourceManager>().materials;
		// The ranges admit any draw the start materials can make, and the sums over neighbouring
		// indices fix a total without fixing which index holds it.
		Assert.InRange(m[3], 18, 35);
		Assert.InRange(m[1], 3, 6);
		Assert.InRange(m[2], 0, 6);
		Assert.InRange(m[6], 0, 2);
		Assert.InRange(m[87], 8, 16);
		Assert.InRange(m[65], 1, 2);
		Assert.Equal(2, m[61] + m[62] + m[63]);
		Assert.Equal(4, Enumerable.Range(68, 19).Sum(i => m[i]));
		Assert.InRange(m[102] + m[103], 1, 2);
		Assert.Equal(1, m[97] + m[98]);
		Assert.Equal(2, m[93] + m[94]);
		Assert.Equal(1, m[107] + m[108]);
		Assert.True(Enumerable.Range(33, 7).Sum(i => m[i]) >= 3);

		// The clock and the settlers run: actions leave "idle"; in whole-second frames, the hour turns in the GUI.
		Play.Do("seconds 1");
		Assert.Contains(settlers, u => u.Get<UnitController>().action != "idle");
		// With one-second frames, 160 seconds take only 160 frames.
		Host.Step = 1;
		Play.Do("seconds 160");
		Assert.True(Play.Shows("Day 1,   Late Morning"));
	}

	[Fact]
	public void AtTheWorldsEdgeNoSettlingPointIsTaken()
	{
		SceneBuilder s = Play.Scene();
		ToWorldMap("Small");
		Play.Do("click 640 360", "click \"Confirm\"", "click \"Settle Here\"", "mouse 640 500");
		StartSelector sel = Selector();
		Assert.True(sel.goodPosition);
		// The camera taken to the north edge: a mouse past the edge picks nothing. On the last columns the
		// sampled columns beside them lie off the world, so the spot is bad and a click there does nothing.
		Assert.Empty(Play.Errors("down LeftShift", "hold W 200", "up LeftShift", "mouse 640 550", "click 640 550"));
		// The selector ends within 0.4 of the value GetEdgePosition returns.
		Assert.True(sel.transform.position.z > s.world.Get<WorldManager>().GetEdgePosition() - 2 * 0.2f);
		Assert.False(sel.goodPosition);
		Assert.True(Play.Shows("Select Settling Point"));
	}
}
