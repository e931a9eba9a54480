using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;

public class SaveLoadTests
{
	static readonly string[] parts = { "cd", "un", "re", "tr", "de", "cr", "ti" };

	[Fact]
	public void SaveAndLoadBringTheSettlementBack()
	{
		SceneBuilder s = Play.NewGame();
		// A player's work: a mine designation, a Masonry Bench placed, a Fence queued for crafting.
		Play.Do("click \"Design\"", "click \"Dig / Mine\"", "click 578 294", "mouse 451 315", "click 451 315", "click \"Design\"",
			"click \"Structures\"", "click \"Workshops\"", "click \"Masonry Bench\"", "mouse 760 420", "frames 2", "click 760 420", "frames 2",
			"click \"Structures\"", "click \"Resources\"", "click \"Building\"", "click \"Fence\"", "click \"Add to Queue\"", "click \"Resources\"");
		// A goblin that has worked 10 s at its fire (Enemy.CreateGoblinFire).
		Enemy goblin = s.unitMgr.Get<UnitManager>().AddEnemy("goblin", new Vector3(10f, -2f, 10f), false).GetComponent<Enemy>();
		goblin.workingPace = 11f;
		goblin.CreateGoblinFire();
		CraftingManager cm = s.craftMgr.Get<CraftingManager>();
		Assert.True(s.designMgr.Get<DesignManager>().mineBlocks.Count > 0 && cm.structuresQue.Count == 1 && cm.craftingQue.Count == 1 && s.world.Get<WorldManager>().goblinFireObj != null);
		File.WriteAllText("saves/saves.sav", "1\nOld Town/12/9/May 01 1:00 PM/Large/\n");

		Play.Do("key Escape"); // opens the menu: pauses and saves
		string name = s.world.Get<WorldManager>().settlementName;
		string[] index = File.ReadAllLines("saves/saves.sav");
		Assert.Equal("2", index[0]);
		Assert.StartsWith(name + "/1/6/", index[1]);
		Assert.EndsWith("/Small/", index[1]);
		Assert.Equal("Old Town/12/9/May 01 1:00 PM/Large/", index[2]);
		Play.Do("key Escape", "key Escape"); // closed and opened again: the second save
		Assert.Empty(Directory.GetFiles("saves/" + name, "*backup.sav"));
		string[] saved = Files(name);
		string state = State(s);
		int[] materials = (int[])s.resourceMgr.Get<ResourceManager>().materials.Clone();

		// A new run on the same saves folder; no game time passes between the load and the next save.
		string folder = Directory.GetCurrentDirectory();
		s = Play.Scene();
		foreach (string f in Directory.GetFiles(Path.Combine(folder, "saves"), "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine("saves", Path.GetRelativePath(Path.Combine(folder, "saves"), f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to, true);
		}
		Host.Step = 0;
		Play.Do("click \"Load Game\"");
		Assert.True(Play.Shows("Old Town") && Play.Shows("Day 1.   6 Units.") && Play.Shows("WorldSize:  Small"));
		Play.Do("click \"" + name + "\"");
		Assert.Equal(state, State(s));
		// Loading runs the hour again (WorldManager.cs:93), so the settlers eat once more.
		materials[3] -= 1;
		Assert.Equal(materials, s.resourceMgr.Get<ResourceManager>().materials);
		Play.Do("key Escape");
		string[] again = Files(name);
		// The loader reads the marks of queued structures (-97) and of walking units' next cells
		// (-99) as air (ChunkManager.cs:2698); they mark them again as they go. re.sav holds the
		// food eaten on load, cr.sav the campfire's start block in SetStartPositions' form
		// (BuildStructure.cs:392).
		Func<string, string> unmarked = cd => cd.Replace((char)(97 + 128), (char)128).Replace((char)(99 + 128), (char)128);
		Assert.True(unmarked(saved[0]) == unmarked(again[0]), "cd.sav differs");
		foreach (int i in new[] { 1, 3, 4, 6 })
			Assert.True(saved[i] == again[i], parts[i] + ".sav differs");

		// Play goes on, and a manager's save error shows the window and puts its backup back: a
		// count below -128 has no character in re.sav.
		Host.Step = 0.02f;
		float hours = s.timeMgr.Get<TimeManager>().time;
		Play.Do("key Escape", "seconds 3");
		Assert.True(s.timeMgr.Get<TimeManager>().time > hours);
		s.resourceMgr.Get<ResourceManager>().AddResource(5, -200);
		Play.Do("key Escape");
		Assert.True(Play.Shows("Save Error"));
		Assert.Contains(Host.Controls, c => c.Text.StartsWith("ResourceData: "));
		Assert.Equal(again[2], File.ReadAllText("saves/" + name + "/re.sav"));
		Assert.Empty(Directory.GetFiles("saves/" + name, "*backup.sav"));
	}

	[Fact]
	public void LoadGameListsEverySettlementOfTheIndex()
	{
		Play.Scene();
		File.WriteAllText("saves/saves.sav", "3\nRiverside/4/7/March 02 9:15 AM/Medium/\nHill/30/15/March 01 8:00 PM/Large/\nCove/1/6/February 27 7:30 AM/Small/\n");
		Play.Do("click \"Load Game\"");
		string[] texts = Play.Screen();
		Assert.Equal(new[] { "Riverside", "Day 4.   7 Units.", "WorldSize:  Medium", "Last Played: March 02 9:15 AM",
			"Hill", "Day 30.   15 Units.", "WorldSize:  Large", "Last Played: March 01 8:00 PM",
			"Cove", "Day 1.   6 Units.", "WorldSize:  Small", "Last Played: February 27 7:30 AM" },
			texts.Where(t => t != "").SkipWhile(t => t != "Riverside").Take(12));
		Assert.True(Play.Control("Cove").Rect.y > Play.Control("Hill").Rect.y && Play.Control("Hill").Rect.y > Play.Control("Riverside").Rect.y);
	}

	[Fact]
	public void BackToMainLeavesTheLoadList()
	{
		Play.Scene();
		File.WriteAllText("saves/saves.sav", "1\nCove/1/6/February 27 7:30 AM/Small/\n");
		Play.Do("click \"Load Game\"", "click \"Back To Main\"");
		Assert.True(Play.Shows("New Game") && !Play.Shows("Cove"));
		Play.Do("click \"Load Game\"");
		Assert.Single(Host.Controls, c => c.Text == "Cove");
	}

	static string[] Files(string name) => parts.Select(p => File.ReadAllText("saves/" + name + "/" + p + ".sav")).ToArray();

	// What a player sees of a settlement, materials apart: settlers, animals and enemies, structures
	// built and queued, the crafting queue, designations, trees and shrubs, the goblin fire, day and hour.
	static string State(SceneBuilder s)
	{
		UnitManager um = s.unitMgr.Get<UnitManager>();
		CraftingManager cm = s.craftMgr.Get<CraftingManager>();
		DesignManager dm = s.designMgr.Get<DesignManager>();
		TerrainObjectManager tm = s.terrainMgr.Get<TerrainObjectManager>();
		TimeManager time = s.timeMgr.Get<TimeManager>();
		Transform fire = s.world.Get<WorldManager>().goblinFireObj;
		return string.Join("\n", new[] {
			string.Join(", ", um.playerUnits.Select(u => u.GetComponent<UnitController>().unitName + " - " + u.GetComponent<UnitController>().profession + " " + u.position)),
			string.Join(", ", um.wildFaunaUnits.Select(u => u.tag + " " + u.position)),
			string.Join(", ", um.enemyUnits.Select(u => u.tag + " " + u.position)),
			"built " + string.Join(", ", cm.builtStructures.Select(t => t.tag + " " + t.position)),
			"queued " + string.Join(", ", cm.structuresQue.Select(t => t.tag + " " + t.position)),
			"crafting " + string.Join(", ", cm.craftingQue.Select(t => t.name)),
			"mine " + string.Join(" ", dm.mineBlocks), "trees " + tm.treeObjects.Count + " shrubs " + tm.shrubObjects.Count,
			"fire " + (fire == null ? "none" : fire.position.ToString()),
			"day " + time.day + " hour " + time.hour,
		});
	}
}
