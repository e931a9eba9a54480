// Designations and the settlers who carry them out:
// each designation drawn with the "Design" menu and mouse clicks on the world, as a player does, then
// the settler whose work it is.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;

public class DesignationTests
{
	SceneBuilder s;
	DesignManager Design => s.designMgr.Get<DesignManager>();
	ResourceManager Res => s.resourceMgr.Get<ResourceManager>();
	ChunkManager Chunks => s.chunkMgr.Get<ChunkManager>();
	ControlPlayer Player => s.controller.Get<ControlPlayer>();
	GUIManager Gui => s.guiMgr.Get<GUIManager>();
	TerrainObjectManager Flora => s.terrainMgr.Get<TerrainObjectManager>();
	Vector3 Camp => s.world.Get<WorldManager>().campfireObj.position;
	static readonly Vector3 Up = new Vector3(0, 0.2f, 0);


	UnitController Unit(string name) => s.unitMgr.Get<UnitManager>().playerUnits.First(u => u.GetComponent<UnitController>().unitName == name).GetComponent<UnitController>();

	bool Said(string part) => Gui.textLines.Any(l => l.Contains(part));

	void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t++)
			Play.Do("seconds 1");
		Assert.True(done());
	}

	// A settler of that profession who picks up a tool from stock: the first one who has it, else
	// settler `index` changed on the unit panel's Professions tab; then `pref` ("Automatically re-equip
	// the best quality …") on its Preferences tab, and a click on open ground to deselect it.
	string Settler(string profession, int index, string pref)
	{
		UnitManager units = s.unitMgr.Get<UnitManager>();
		Transform u = units.playerUnits.FirstOrDefault(t => t.GetComponent<UnitController>().profession == profession) ?? units.playerUnits[index];
		string name = u.GetComponent<UnitController>().unitName;
		for (int i = 0; i < 8 && Player.selectedObject != u; i++)
			Play.Do("key Tab");
		Play.Do("key Alpha2", "click \"" + profession + "\"", "key Alpha4", "click \"" + pref + "\"", "key Delete", "click 1250 300");
		Assert.Equal(profession, Unit(name).profession);
		return name;
	}

	// The top block of the column at world x, z.
	(Vector3 chunk, Vector3 block, int code) Column(float x, float z)
	{
		Vector3[] r = Chunks.Pick(new Vector3(x, 4.7f, z), Vector3.down, false);
		return (r[0], r[1], Chunks.GetBlockAtPosition(r[0], r[1], Vector3.zero));
	}

	// The middle of the top face of the column at world x, z.
	Vector3 Top(float x, float z)
	{
		var c = Column(x, z);
		return Chunks.GetWorldPosition(c.chunk, c.block) + new Vector3(0, 0.1f, 0);
	}

	// A point on that top face for the picks that take the cell in front of the face (build, chop):
	// ChunkManager.Pick backs 0.8 of a block towards the camera to find the face, so the point lies
	// a little away from the camera, for the step back to stay over the block.
	static Vector3 Aim(Vector3 top)
	{
		Vector3 d = (top - Camera.main.transform.position).normalized;
		return top + new Vector3(d.x, 0, d.z) * 0.09f;
	}

	// The block code of the cell at world point p.
	int Block(Vector3 p)
	{
		Vector3[] r = Chunks.Pick(p);
		return Chunks.GetBlockAtPosition(r[0], r[1], Vector3.zero);
	}

	// The corners (top faces) of an n x n square of open dirt or grass at one level, clear of trees,
	// bushes, settlers and the campfire, the nearest such square at least `away` from the campfire.
	(Vector3 a, Vector3 b) Flat(int n, float away)
	{
		var things = Flora.treeObjects.Concat(Flora.shrubObjects).Concat(s.unitMgr.Get<UnitManager>().playerUnits).Select(t => t.position).ToList();
		for (float r = away; r < 8; r += 0.2f)
			for (int k = 0; k < 16; k++)
			{
				float x0 = Mathf.Round((Camp.x + r * (float)Math.Cos(k * Math.PI / 8)) / 0.2f) * 0.2f + 0.1f;
				float z0 = Mathf.Round((Camp.z + r * (float)Math.Sin(k * Math.PI / 8)) / 0.2f) * 0.2f + 0.1f;
				float level = Column(x0, z0).chunk.y;
				bool ok = true;
				for (int i = 0; i < n && ok; i++)
					for (int j = 0; j < n && ok; j++)
					{
						float x = x0 + i * 0.2f, z = z0 + j * 0.2f;
						var c = Column(x, z);
						ok = c.chunk.y == level && c.code >= 1 && c.code <= 6 && Chunks.GetBlockAtPosition(c.chunk, c.block, Vector3.up) == 0
							&& !things.Any(p => Mathf.Abs(p.x - x) < 0.3f && Mathf.Abs(p.z - z) < 0.3f);
					}
				if (ok)
					return (Top(x0, z0), Top(x0 + (n - 1) * 0.2f, z0 + (n - 1) * 0.2f));
			}
		throw new Exception("no flat ground");
	}

	// The "Design" menu opened, the buttons clicked in turn and a box drawn from a to b: a click starts
	// it, the mouse drags it out, the next click closes it. Closing starts the next box at once; two
	// right clicks drop that one and leave designing, and "Design" closes the menu.
	void Designate(Vector3 a, Vector3 b, params string[] buttons)
	{
		Play.Do("click \"Design\"");
		foreach (string button in buttons)
			Play.Do("click \"" + button + "\"");
		Play.Do("click " + Play.At(a), "mouse " + Play.At(b), "click " + Play.At(b), "click " + Play.At(b) + " right", "click " + Play.At(b) + " right", "click \"Design\"");
	}

	// The chunk of the top block at world x, z of p.
	ChunkData Ground(Vector3 p)
	{
		Vector3 c = Column(p.x, p.z).chunk;
		return Chunks.chunkArray[(int)c.x, (int)c.y, (int)c.z];
	}

	// A flag (isFarm, isRoad, isHall) of the top block under p.
	bool Flag(Vector3 p, Func<ChunkData, bool[,,]> flags)
	{
		Vector3 b = Column(p.x, p.z).block;
		return flags(Ground(p))[(int)b.x, 0, (int)b.z];
	}

	[Fact]
	public void DigMineBoxIsDesignatedThenDugByAMiner()
	{
		s = Play.NewGame();
		string miner = Settler("Miner", 0, "Automatically re-equip the best quality pickaxe.");
		var (a, b) = Flat(3, 1.5f);
		Designate(a, b, "Dig / Mine");
		Assert.Equal(9, Design.mineBlocks.Count);
		Mesh marks = Design.mineObject.GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(9 * 20, marks.vertices.Length);

		// Alt with Shift held takes a row back out.
		Play.Do("down LeftAlt", "down LeftShift");
		Designate(a, a + new Vector3(0, 0, 0.4f), "Dig / Mine");
		Play.Do("up LeftAlt", "up LeftShift");
		Assert.Equal(6, Design.mineBlocks.Count);
		Assert.Equal(6 * 20, marks.vertices.Length);

		ChunkData chunk = Ground(b);
		Vector3[] before = chunk.chunkObj.GetComponent<MeshFilter>().mesh.vertices;
		int dirt = Res.materials[0];
		Until(() => Design.mineBlocks.Count == 0 && Said(miner + " mines "), 150);
		Assert.Equal(dirt + 6, Res.materials[0]);
		Assert.Contains(Gui.textLines, l => l.StartsWith(miner + " mines ") && l.EndsWith(" Dirt."));
		Assert.Equal(0, Block(b - new Vector3(0, 0.1f, 0)));
		Assert.Empty(marks.vertices);
		Assert.False(before.SequenceEqual(chunk.chunkObj.GetComponent<MeshFilter>().mesh.vertices));
	}

	// A block dug beside the sea takes the water in (ChunkManager.DamageBlock, WaterManager).
	[Fact]
	public void ABlockDugBesideTheSeaFillsWithWater()
	{
		s = Play.NewGame();
		Settler("Miner", 0, "Automatically re-equip the best quality pickaxe.");
		Play.Do("hold D 330", "frames 100"); // the camera goes west to the coast
		Vector3 rig = Player.transform.position, shore = Vector3.zero;
		Vector3[] sides = { new Vector3(0.2f, 0, 0), new Vector3(-0.2f, 0, 0), new Vector3(0, 0, 0.2f), new Vector3(0, 0, -0.2f) };
		for (float dz = -2; dz < 2 && shore == Vector3.zero; dz += 0.2f)
			for (float dx = -4; dx < 4 && shore == Vector3.zero; dx += 0.2f)
			{
				float x = Mathf.Round((rig.x + dx) / 0.2f) * 0.2f + 0.1f, z = Mathf.Round((rig.z + dz) / 0.2f) * 0.2f + 0.1f;
				var c = Column(x, z);
				if (c.code >= 1 && c.code <= 6 && sides.Any(d => Column(x + d.x, z + d.z) is var n && n.code == 80 && n.chunk.y == c.chunk.y))
					shore = Top(x, z);
			}
		Assert.NotEqual(Vector3.zero, shore);
		int water = s.waterMgr.Get<WaterManager>().waterBlocks.Count;
		Designate(shore, shore, "Dig / Mine");
		Assert.Single(Design.mineBlocks);
		Until(() => Design.mineBlocks.Count == 0, 150);
		Assert.Equal(80, Column(shore.x, shore.z).code);
		Assert.Equal(water + 1, s.waterMgr.Get<WaterManager>().waterBlocks.Count);
	}

	[Fact]
	public void BuildBoxTakesHeightAndShapesThenABuilderBuildsItWhileTheStoneLasts()
	{
		s = Play.NewGame();
		string builder = Settler("Builder", 3, "Automatically re-equip the best quality hammer.");
		var (a, b) = Flat(3, 1.5f);
		Play.Do("click \"Design\"", "click \"Build\"", "click \"Raw Stone\"", "click " + Play.At(Aim(a)), "mouse " + Play.At(Aim(b)));
		// selectedBlocks[0] is the start's world position; the rest are the cells.
		Assert.Equal(9, Design.selectedBlocks.Count - 1);
		Play.Do("key UpArrow", "mouse " + Play.At(Aim(b)));
		Assert.Equal(18, Design.selectedBlocks.Count - 1);
		Play.Do("key DownArrow", "mouse " + Play.At(b), "down LeftAlt", "mouse " + Play.At(b));
		Assert.Equal(8, Design.selectedBlocks.Count - 1); // hollow
		Play.Do("up LeftAlt", "down LeftShift", "mouse " + Play.At(b));
		Assert.Equal(3, Design.selectedBlocks.Count - 1); // a wall
		Play.Do("up LeftShift", "down LeftControl", "mouse " + Play.At(b));
		Assert.Equal(2, Design.selectedBlocks.Count - 1); // every other cell
		Play.Do("up LeftControl", "down LeftAlt", "click " + Play.At(b), "up LeftAlt");
		Play.Do("click " + Play.At(b) + " right", "click " + Play.At(b) + " right", "click \"Design\"");
		Assert.Equal(8, Design.buildBlocks.Count);
		Assert.Equal(8 * 20, Design.buildObject.GetComponent<MeshFilter>().sharedMesh.vertices.Length);

		int stone = Res.materials[1]; // 3 to 6 at the start: fewer than the 8 blocks
		Assert.InRange(stone, 1, 7);
		Until(() => Res.materials[1] == 0 && Unit(builder).bubbleText == "We don't have enough building material.", 120);
		Assert.Equal(8 - stone, Design.buildBlocks.Count);
		var ring = new List<Vector3>();
		for (int i = 0; i < 3; i++)
			for (int j = 0; j < 3; j++)
				if (i != 1 || j != 1)
					ring.Add(a + Up + new Vector3(i * 0.2f, 0, j * 0.2f));
		Assert.Equal(stone, ring.Count(p => Block(p) == 8));
		Assert.Contains(Block(a + Up + new Vector3(0.2f, 0, 0.2f)), new[] { 0, -99 }); // no block: empty, or the builder's mark

		// The builder's bubble shows on "C" with it selected.
		for (int i = 0; i < 8 && Player.selectedObject != Unit(builder).transform; i++)
			Play.Do("key Tab");
		Play.Do("key C");
		Assert.True(Play.Shows("We don't have enough building material."));
	}

	[Fact]
	public void ChopBoxQueuesATreeAWoodChopperFellsItAndTheTreeMenusQueueTheRest()
	{
		s = Play.NewGame();
		string chopper = Settler("Wood Chopper", 1, "Automatically re-equip the best quality axe.");
		TreeFlora[] trees = Flora.treeObjects.Select(t => t.GetComponent<TreeFlora>()).OrderBy(t => Vector3.Distance(t.transform.position, Camp)).Take(2).ToArray();
		TreeFlora first = trees[0], second = trees[1];
		Vector3 p = first.transform.position;
		Designate(Aim(Top(p.x - 0.2f, p.z - 0.2f)), Top(p.x + 0.2f, p.z + 0.2f), "Chop");
		Assert.Equal(new[] { first.treeIndex }, Flora.chopQue);
		Assert.True(first.inChopQue);

		int wood = Res.materials[2];
		Until(() => Said(chopper + " collects "), 90);
		Assert.Contains(Gui.textLines, l => l.StartsWith(chopper + " collects ") && l.EndsWith(" Wood."));
		Assert.True(Res.materials[2] > wood);
		Assert.True(first.health < 1);
		Assert.Equal("seed", first.stage);
		Assert.True(first.transform.Find("treestump").renderer.enabled);
		Assert.Empty(Flora.chopQue);

		// The menu of a grown tree: "Chop Tree", then "Do Not Chop", then "Chop Tree" for good.
		string menuTree = Play.At(second.transform.position + new Vector3(0, 0.3f, 0));
		Play.Do("click " + menuTree + " right");
		Assert.True(Play.Shows("Full Grown Tree"));
		Play.Do("click \"Chop Tree\"", "click " + menuTree + " right", "click \"Do Not Chop\"");
		Assert.False(second.inChopQue);
		Play.Do("click " + menuTree + " right", "click \"Chop Tree\"");
		Assert.True(second.inChopQue);

		// The stump's menu queues it; the chopper clears it and leaves dirt.
		Play.Do("click " + Play.At(p + new Vector3(0, 0.05f, 0)) + " right");
		Assert.True(Play.Shows("Tree Stump"));
		Play.Do("click \"Remove Stump\"");
		Assert.Contains(first.treeIndex, Flora.chopQue);
		Until(() => first == null && second.stage == "seed", 180);
		Assert.Equal(4, Column(p.x, p.z).code);

		// A bush: "Remove Bush", then "Cancel Removing Bush".
		Shrub bush = Flora.shrubObjects.Select(t => t.GetComponent<Shrub>()).OrderBy(t => Vector3.Distance(t.transform.position, Camp)).First();
		string menuBush = Play.At(bush.transform.position + new Vector3(0, 0.1f, 0));
		Play.Do("click " + menuBush + " right", "click \"Remove Bush\"");
		Assert.Contains(bush.shrubIndex, Flora.deBushQue);
		Play.Do("click " + menuBush + " right", "click \"Cancel Removing Bush\"");
		Assert.DoesNotContain(bush.shrubIndex, Flora.deBushQue);
		Assert.False(bush.inChopQue);

		// The second stump grows a sapling after 6000 s; its menu has "Chop Sapling".
		Host.Step = 10;
		Play.Do("seconds 6100");
		Host.Step = 0.02f;
		Assert.Equal("sapling", second.stage);
		Play.Do("click " + menuTree + " right");
		Assert.True(Play.Shows("Tree Sapling"));
		Play.Do("click \"Chop Sapling\"");
		Assert.True(second.inChopQue);
	}

	[Fact]
	public void FarmZoneIsSeededAndHarvestedByAFarmerAndItsMenuReseedsAndRemovesIt()
	{
		s = Play.NewGame();
		string farmer = Settler("Farmer", 2, "Automatically re-equip the best quality hoe.");
		int crop = 0;
		Res.materials[32] = 6; // cotton seeds, set directly: the start's seeds are random, and the list shows its first rows unscrolled
		string seed = Res.resourceObjects[32 + crop].GetComponent<Resource>().resourceName;
		var (a, b) = Flat(2, 1.5f);
		Designate(a, b, "Farm", seed);
		Designation farm = Assert.Single(Design.farmZones).GetComponent<Designation>();
		Assert.Equal(crop, farm.crop);
		Assert.Equal(4, farm.blocks.Count);
		Assert.True(Flag(a, c => c.isFarm) && Flag(b, c => c.isFarm));

		int seeds = Res.materials[32 + crop];
		Until(() => farm.farmState.Any(st => st != -99), 60);
		Assert.Equal(seeds - farm.farmState.Count(st => st != -99), Res.materials[32 + crop]);
		Host.Step = 0.1f; // growing takes minutes
		Until(() => Said(farmer + " harvests "), 400);
		Host.Step = 0.02f;

		// Right click on the farm: its menu.
		string cropName = seed.Replace(" Seed", "");
		Play.Do("click " + Play.At(a) + " right");
		Assert.True(Play.Shows(cropName + " Farm") && Play.Shows("Farmers will reseed after harvest."));
		Play.Do("click \"Do Not Reseed\"");
		Assert.False(farm.replant);
		Play.Do("click \"Reseed\"");
		Assert.True(farm.replant);
		Play.Do("click \"Remove " + cropName + " Farm\"", "click \"Confirm\"");
		Assert.Empty(Design.farmZones);
		Assert.True(farm == null);
		Assert.False(Flag(a, c => c.isFarm));
		Assert.Equal(4, Column(a.x, a.z).code);
	}

	[Fact]
	public void RoadsMeetTheMapEdgeTheHallIsOneZoneAndARoadsMenuRemovesIt()
	{
		s = Play.NewGame();
		var (a, b) = Flat(3, 1.5f);
		Designate(a, b, "Roads");
		Designation road = Assert.Single(Design.roadZones).GetComponent<Designation>();
		Assert.Equal(9, road.blocks.Count);
		Assert.True(Flag(a, c => c.isRoad) && Flag(b, c => c.isRoad));
		Assert.Empty(Design.edgeRoads);

		var (h1, h2) = Flat(2, 3f);
		Designate(h1, h2, "Hall");
		Assert.NotNull(Design.hallZone);
		Assert.Equal(4, Design.hallRoads.Count);
		Assert.True(Flag(h1, c => c.isHall) && Flag(h2, c => c.isRoad));

		// To the map's south edge (z -25.5): a road there gets an edge marker, where migrants and
		// merchants come in.
		Play.Do("hold W 480", "frames 100");
		float x0 = Player.transform.position.x;
		Vector3 e1 = Vector3.zero, e2 = Vector3.zero;
		for (float dx = 0; dx < 4 && e1 == Vector3.zero; dx += 0.2f)
		{
			float x = Mathf.Round((x0 - dx) / 0.2f) * 0.2f + 0.1f;
			var c = Column(x, -25.5f);
			if (c.code >= 1 && c.code <= 39 && Column(x, -25.3f).chunk.y == c.chunk.y && Column(x, -25.1f).chunk.y == c.chunk.y)
			{
				e1 = Top(x, -25.1f);
				e2 = Top(x, -25.5f) + new Vector3(0, 0, 0.05f);
			}
		}
		Designate(e1, e2, "Roads");
		Assert.Equal(2, Design.roadZones.Count);
		Transform edge = Assert.Single(Design.edgeRoads);
		Assert.Equal(-25.5f, edge.position.z, 2);

		Play.Do("click " + Play.At(e1) + " right");
		Assert.True(Play.Shows("Road Designation"));
		Play.Do("click \"Remove This Road\"");
		Assert.Single(Design.roadZones);
		Assert.Empty(Design.edgeRoads);
		Assert.False(Flag(e1, c => c.isRoad));
	}

	// ParseRoad and ParseFarmZone refuse a zone at its first bad block, with a chat line, and destroy it.
	[Fact]
	public void RoadsAndFarmsRefuseBadGroundRoadsAndOtherFarms()
	{
		s = Play.NewGame();
		// A step between two levels: the box keeps the level it starts on.
		Vector3 high = Vector3.zero, low = Vector3.zero;
		for (float dx = 1.5f; dx < 6 && high == Vector3.zero; dx += 0.2f)
			for (float dz = -3; dz < 3 && high == Vector3.zero; dz += 0.2f)
			{
				float x = Mathf.Round((Camp.x + dx) / 0.2f) * 0.2f + 0.1f, z = Mathf.Round((Camp.z + dz) / 0.2f) * 0.2f + 0.1f;
				var c = Column(x, z);
				var n = Column(x + 0.2f, z);
				if (c.code >= 1 && c.code <= 6 && n.code >= 1 && n.code <= 6 && n.chunk.y == c.chunk.y - 1)
				{
					high = Top(x, z);
					low = Top(x + 0.2f, z);
				}
			}
		Assert.NotEqual(Vector3.zero, high);
		Designate(high, low, "Roads");
		Assert.Empty(Design.roadZones);
		Assert.Equal("Invalid road designation.", Gui.textLines.Last());
		string seed = Res.resourceObjects[32].GetComponent<Resource>().resourceName;
		Designate(high, low, "Farm", seed);
		Assert.Empty(Design.farmZones);
		Assert.Equal("Farms can only be built on dirt and grass.", Gui.textLines.Last());

		var (a, b) = Flat(3, 1.5f);
		Designate(a, a, "Roads");
		Assert.Single(Design.roadZones);
		Designate(a, b, "Farm", seed);
		Assert.Empty(Design.farmZones);
		Assert.Equal("Farms cannot be built in road designations.", Gui.textLines.Last());

		Vector3 mid = a + new Vector3(0.2f, 0, 0.2f);
		Designate(mid, b, "Farm", seed);
		Assert.Single(Design.farmZones);
		Designate(b, b + new Vector3(0.2f, 0, 0.2f), "Farm", seed);
		Assert.Single(Design.farmZones);
		Assert.Equal("Farming designations cannot overlap.", Gui.textLines.Last());
		Assert.Equal(1, Host.SceneObjects.Count(o => o.GetComponent<Designation>() != null && o.GetComponent<Designation>().designType == 3));
	}

	// ParseDesignation keeps 1000 mine or build blocks at most.
	[Fact]
	public void DigAndBuildBoxesAreCutTo1000Blocks()
	{
		s = Play.NewGame();
		// About 40 x 35 cells, started on the lower level for digging and the higher one for building.
		Vector3 low = Top(Camp.x + 4, Camp.z + 1), high = Top(Camp.x - 4, Camp.z - 6);
		Assert.True(Column(low.x, low.z).chunk.y < Column(high.x, high.z).chunk.y);
		Designate(low, high, "Dig / Mine");
		Assert.Equal("Designation cannot exceed 1000 blocks. Designation truncated.", Gui.textLines.Last());
		Assert.Equal(1000, Design.mineBlocks.Count);
		Designate(high, low, "Build", "Wood Logs");
		Assert.Equal(1000, Design.buildBlocks.Count);
		Assert.Equal(1000 * 20, Design.buildObject.GetComponent<MeshFilter>().sharedMesh.vertices.Length);

		// The camera at the world's edge: a mouse past it picks nothing, and a click there starts the drag
		// from the last cell picked.
		Play.Do("click \"Design\"", "click \"Dig / Mine\"");
		Assert.Empty(Play.Errors("mouse 640 360", "down LeftShift", "hold W 200", "up LeftShift", "mouse 640 100", "click 640 100", "mouse 640 80"));
		Assert.True(Player.designing && Player.selecting);
	}

	// Right click, the section buttons, "Design" and the cancel key each step back out of designing.
	[Fact]
	public void DesigningIsCancelledByRightClickSectionButtonsDesignAndTheCancelKey()
	{
		s = Play.NewGame();
		var (a, b) = Flat(2, 1.5f);
		Play.Do("click \"Design\"", "click \"Dig / Mine\"", "click " + Play.At(a), "mouse " + Play.At(b));
		Transform box = Player.currentSelectBox;
		Assert.True(Player.selecting);
		Play.Do("click " + Play.At(b) + " right"); // drops the box being dragged, a new one waits
		Assert.False(Player.selecting);
		Assert.True(Player.designing);
		Assert.DoesNotContain(box.gameObject, Host.SceneObjects);
		box = Player.currentSelectBox;
		Play.Do("click " + Play.At(b) + " right"); // leaves designing
		Assert.False(Player.designing);
		Assert.DoesNotContain(box.gameObject, Host.SceneObjects);
		Assert.Empty(Design.mineBlocks);

		// The section button goes back to the design list and drops the box.
		Play.Do("click \"Design\"", "click \"Design\"", "click \"Dig / Mine\"", "click " + Play.At(a), "mouse " + Play.At(b));
		box = Player.currentSelectBox;
		Play.Do("click \"Dig / Mine\"");
		Assert.False(Player.selecting);
		Assert.Null(Player.currentSelectBox);
		Assert.DoesNotContain(box.gameObject, Host.SceneObjects);
		Assert.True(Play.Shows("Hall"));

		// "Design" closes the menu and designing.
		Play.Do("click \"Chop\"");
		box = Player.currentSelectBox;
		Play.Do("click \"Design\"");
		Assert.False(Player.designing || Gui.showDesign);
		Assert.DoesNotContain(box.gameObject, Host.SceneObjects);

		// The cancel key: first the mode, then the menu.
		Play.Do("click \"Design\"", "click \"Build\"", "click \"Raw Stone\"", "click " + Play.At(a), "mouse " + Play.At(b));
		box = Player.currentSelectBox;
		Play.Do("key Delete");
		Assert.False(Player.selecting || Gui.showBuild);
		Assert.DoesNotContain(box.gameObject, Host.SceneObjects);
		Assert.True(Gui.showDesign && Play.Shows("Hall"));
		Transform tree = Flora.treeObjects.OrderBy(t => Vector3.Distance(t.position, Camp)).First();
		Play.Do("click " + Play.At(tree.position + new Vector3(0, 0.3f, 0)) + " right"); // the world takes a right click again
		Assert.Same(tree, Gui.treeObj);
		Play.Do("key Delete");
		Assert.False(Player.designing || Gui.showDesign);
		Assert.Empty(Design.buildBlocks);
	}
}
