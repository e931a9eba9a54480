// Structures and crafting: placing a structure,
// its building by a crafter, the structure menus, the crafting window's queue and the crafters' work.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using UnityEngine;

public class StructureTests
{
	SceneBuilder s;
	ResourceManager Res => s.resourceMgr.Get<ResourceManager>();
	CraftingManager Crafting => s.craftMgr.Get<CraftingManager>();
	GUIManager Gui => s.guiMgr.Get<GUIManager>();
	ControlPlayer Player => s.controller.Get<ControlPlayer>();
	Transform Campfire => Crafting.builtStructures[0];
	readonly List<Vector3> used = new List<Vector3>();


	UnitController Unit(string name) => s.unitMgr.Get<UnitManager>().playerUnits.First(u => u.GetComponent<UnitController>().unitName == name).GetComponent<UnitController>();

	// A settler of that profession with a hammer to come: the first one who has it, else settler `index`
	// changed on the unit panel's Professions tab; then "Automatically re-equip the best quality hammer."
	// on its Preferences tab, and a click on open ground to deselect it.
	string Settler(string profession, int index)
	{
		UnitManager units = s.unitMgr.Get<UnitManager>();
		Transform u = units.playerUnits.FirstOrDefault(t => t.GetComponent<UnitController>().profession == profession) ?? units.playerUnits[index];
		string name = u.GetComponent<UnitController>().unitName;
		for (int i = 0; i < 8 && Player.selectedObject != u; i++)
			Play.Do("key Tab");
		Play.Do("key Alpha2", "click \"" + profession + "\"", "key Alpha4", "click \"Automatically re-equip the best quality hammer.\"", "key Delete", "click 1250 300");
		Assert.Equal(profession, Unit(name).profession);
		return name;
	}

	// The ghost of a structure from the Structures menu.
	BuildStructure Ghost(string category, string name)
	{
		Play.Do("click \"Structures\"", "click \"" + category + "\"", "click \"" + name + "\"");
		return Player.currentSelectBox.GetComponent<BuildStructure>();
	}

	// The ghost moved over the ground around the campfire until it shows it can stand there, away from
	// the structures placed before; returns the mouse position.
	string FreeSpot(BuildStructure ghost)
	{
		for (int r = 3; r < 9; r++)
			for (int a = 0; a < 8; a++)
			{
				Vector3 p = Campfire.position + Quaternion.Euler(new Vector3(0, a * 45, 0)) * new Vector3(0, 0, r * 0.2f);
				if (used.Any(q => Vector3.Distance(p, q) < 0.7f))
					continue;
				string at = Play.At(p);
				Play.Do("mouse " + at, "frames 1");
				if (ghost.canBuild)
				{
					used.Add(p);
					return at;
				}
			}
		throw new Exception("no free spot for " + ghost.structureName);
	}

	// A structure placed with a left click on a free spot, the Structures menu closed again.
	BuildStructure Place(string category, string name)
	{
		BuildStructure ghost = Ghost(category, name);
		Play.Do("click " + FreeSpot(ghost), "click \"Structures\"");
		Assert.Contains(ghost.transform, Crafting.structuresQue);
		return ghost;
	}

	void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t++)
			Play.Do("seconds 1");
		Assert.True(done());
	}

	// The structure's right-click menu.
	void Menu(Transform t) => Play.Do("click " + Play.At(t.position + new Vector3(0, 0.1f, 0)) + " right");

	void Rename(string button, string name)
	{
		Play.Do("click \"" + button + "\"");
		GUIControl field = Host.Controls.First(c => c.Kind == "TextField");
		Play.Do("click " + field.Rect.center.x + " " + field.Rect.center.y);
		Host.Type(new string('\b', 18) + name);
		Play.Do("frames 1", "click \"Confirm\"");
	}

	[Fact]
	public void AForgeIsPlacedBuiltAndWorkedFromItsMenu()
	{
		s = Play.NewGame();
		string mason = Settler("Stone Mason", 0);
		BuildStructure forge = Ghost("Workshops", "Forge");
		string spot = FreeSpot(forge);
		Vector3 there = forge.transform.position;
		Play.Do("mouse " + Play.At(there + new Vector3(0.6f, 0, 0)), "frames 1");
		Assert.NotEqual(there, forge.transform.position);
		Play.Do("mouse " + spot, "key R");
		Assert.Equal(90, forge.rotation);
		Assert.Equal(90, Mathf.RoundToInt(forge.transform.eulerAngles.y));
		Assert.True(forge.canBuild);
		Assert.True(forge.GetComponentsInChildren<Renderer>().All(r => r.material == forge.transBlue));
		int stone = Res.materials[1];
		Play.Do("click " + spot, "click \"Structures\"");
		Assert.Equal(new[] { forge.transform }, Crafting.structuresQue);
		Assert.False(Player.designing);

		Play.Do("seconds 1.1"); // the stock is checked once a second
		Menu(forge.transform);
		Assert.True(Play.Shows("Forge - Not Yet Built") && Play.Shows("Ready For Construction") && Play.Shows("Stone Mason") && Play.Shows("Cancel Construction"));
		Play.Do("click 1250 300");
		Until(() => forge.isBuilt, 30);
		Assert.Equal(stone - 1, Res.materials[1]);
		Assert.Empty(Crafting.structuresQue);
		Assert.Contains(forge.transform, Crafting.workshops);
		Assert.Contains(forge.transform, Crafting.builtStructures);
		Assert.NotNull(Unit(mason).weaponR);

		// Fuel: coal with none in stock clears the choice; wood takes a log and lights the forge.
		// The log is set directly: chopping one takes minutes of play.
		Res.materials[2] = 1;
		Menu(forge.transform);
		Play.Do("click \"Coal   0\"");
		Assert.False(forge.coalFuel || forge.hasFuel);
		Play.Do("click \"Wood  1\"");
		Assert.True(forge.woodFuel && forge.hasFuel && forge.transform.Find("Point light").light.enabled);
		Assert.Equal(1f, forge.fuelLevel);
		Assert.Equal(0, Res.materials[2]);
		Play.Do("click \"Allow use by Blacksmith.\"", "click \"Allow use by Stonemason.\"");
		Assert.True(forge.blacksmith && forge.stonemason);
		Rename("Rename Forge", "Hot Forge");
		Assert.Equal("Hot Forge", forge.givenName);
		Assert.True(Play.Shows("Hot Forge - Forge"));
		Play.Do("click \"Deconstruct Forge\"");
		Assert.True(Play.Shows("Deconstruct? Are you sure?"));
		Play.Do("click \"Confirm\"");
		Assert.True(forge == null);
		Assert.Empty(Crafting.workshops);
		Assert.Single(Crafting.builtStructures);
	}

	[Fact]
	public void PlacementAndCampfireRefusals()
	{
		s = Play.NewGame();
		// One log, set directly: the campfire and the stock check below need a known count.
		Res.materials[2] = 1;
		BuildStructure table = Ghost("Furniture", "Table");
		string spot = FreeSpot(table);
		Play.Do("click " + spot, "click \"Structures\"");
		BuildStructure second = Ghost("Furniture", "Chair");
		Play.Do("mouse " + spot, "frames 1");
		Assert.False(second.canBuild);
		Assert.True(second.GetComponentsInChildren<Renderer>().All(r => r.material == second.transRed));
		Play.Do("click " + spot);
		Assert.Equal(new[] { table.transform }, Crafting.structuresQue);
		Assert.True(Player.designing);
		Play.Do("click " + spot + " right");
		Assert.True(second == null);
		Assert.False(Player.designing);

		// Not enough logs once placed: yellow, and the menu lists the need against the stock.
		Res.materials[2] = 0;
		Play.Do("click \"Structures\"", "seconds 2");
		Assert.True(table.GetComponentsInChildren<Renderer>().All(r => r.material == table.transYellow));
		Menu(table.transform);
		Assert.True(Play.Shows("Table - Not Yet Built") && Play.Shows("Required Resources:") && Play.Shows("Wood Logs") && Play.Shows("1   (0)"));
		Play.Do("click \"Cancel Construction\"");
		Assert.Empty(Crafting.structuresQue);
		Assert.True(table == null);

		Res.materials[2] = 1;
		Play.Do("click 1250 300");
		Menu(Campfire);
		float fire = Campfire.GetComponent<BuildStructure>().fire;
		int lines = Gui.textLines.Count;
		Play.Do("click \"Add 2 Logs (1)\"");
		Assert.Equal(1, Res.materials[2]);
		Assert.True(Campfire.GetComponent<BuildStructure>().fire <= fire);
		Assert.Equal(lines, Gui.textLines.Count);
		Assert.True(Play.Shows("Starting Campfire"));
	}

	[Fact]
	public void FurnitureAndLightsAreBuiltAndWorkedFromTheirMenus()
	{
		s = Play.NewGame();
		// Logs set directly: three structures and the campfire's two logs, more than chopping gives soon.
		Res.materials[2] = 5;
		string carpenter = Settler("Carpenter", 1);
		BuildStructure bed = Place("Furniture", "Bed");
		BuildStructure lamp = Place("Lighting", "Lamp Post");
		BuildStructure fire = Place("Lighting", "Campfire");
		Until(() => bed.isBuilt && lamp.isBuilt && fire.isBuilt, 60);
		Assert.Equal(2, Res.materials[2]);
		Assert.Equal(new[] { bed.transform }, Crafting.bedStructures);
		Assert.True(lamp.transform.Find("Point light").light.enabled);
		Assert.True(fire.fire > 4 && fire.transform.Find("Point light").light.enabled && fire.transform.Find("FIRE").particleSystem.isPlaying);

		Menu(lamp.transform);
		Play.Do("click \"Put Out Lamp\"");
		Assert.False(lamp.transform.Find("Point light").light.enabled);
		Play.Do("click \"Light Lamp\"");
		Assert.True(lamp.transform.Find("Point light").light.enabled);

		Menu(bed.transform);
		Play.Do("click \"Ownership\"", "click \"Assigned to profession.\"", "click \"Carpenter\"");
		Assert.True(bed.bedAssigned && bed.carpenter && !bed.bedFree);
		Play.Do("click \"Owned by unit.\"", "click \"Choose Owner\"");
		Rect owners = Host.Controls.First(c => c.Kind == "ScrollView").Rect; // the list, scrolled to its last names
		Play.Do(FormattableString.Invariant($"mouse {owners.center.x} {owners.center.y}"), "scroll -0.1", "click \"" + carpenter + "\"");
		Assert.True(bed.bedOwned && !bed.bedAssigned);
		Assert.Equal(carpenter, bed.ownerName);
		Assert.True(Play.Shows(carpenter));
		Play.Do("click \"Free for anyone to use.\"");
		Assert.True(bed.bedFree && !bed.bedOwned);
		Play.Do("click 1250 300");
		Menu(bed.transform);
		Rename("Rename Bed", "Cot");
		Assert.Equal("Cot", bed.givenName);
		Play.Do("click \"Deconstruct Bed\"", "click \"Confirm\"");
		Assert.Empty(Crafting.bedStructures);
		Assert.True(bed == null);

		Play.Do("click 1250 300");
		Menu(Campfire);
		Play.Do("click \"Add 2 Logs (2)\"");
		Assert.Equal(0, Res.materials[2]);
		Assert.Equal(5f, Campfire.GetComponent<BuildStructure>().fire, 2);
		Assert.True(Campfire.Find("Point light").light.enabled);
		Assert.Equal("2 wood logs have been added to the campfire.", Gui.textLines.Last());
		Assert.Null(Gui.structureObj);
	}

	[Fact]
	public void ADoorIsBuiltAndOpensForAUnitWalkingThrough()
	{
		s = Play.NewGame();
		// Logs set directly, as above.
		Res.materials[2] = 1;
		string carpenter = Settler("Carpenter", 1);
		BuildStructure door = Place("Doors", "Door");
		Until(() => door.isBuilt, 30);
		Door hinge = door.transform.Find("HingeObject").GetComponent<Door>();
		Assert.True(hinge.isBuilt);

		// A move order through the doorway (the door is three cells wide, its middle open).
		Transform unit = Unit(carpenter).transform;
		for (int i = 0; i < 8 && Player.selectedObject != unit; i++)
			Play.Do("key Tab");
		Vector3 d = unit.position - door.transform.position, f = door.transform.forward;
		float side = d.x * f.x + d.z * f.z < 0 ? 1 : -1;
		Play.Do("click " + Play.At(door.transform.position + door.transform.forward * 0.6f * side) + " right");
		bool opened = false;
		for (int i = 0; i < 150 && !opened; i++)
		{
			Play.Do("frames 2");
			opened = hinge.occupied && door.animation.IsPlaying("open");
		}
		Assert.True(opened);
		Play.Do("seconds 3");
		Assert.False(hinge.occupied);
		Assert.True(door.animation.IsPlaying("shut"));

		Play.Do("click 1250 300");
		Menu(door.transform);
		Play.Do("click \"Deconstruct Door\"", "click \"Confirm\"");
		Assert.True(door == null);
		Assert.Single(Crafting.builtStructures);
	}

	// The queue rows of the crafting window, "grey" where tinted.
	static string[] Rows()
	{
		Rect queue = Host.Controls.First(c => c.Kind == "ScrollView" && c.Rect.x > 800).Rect;
		return Host.Controls.Where(c => c.Kind == "Label" && queue.Contains(new Vector2(c.Rect.x, c.Rect.y)))
			.Select(c => c.Text + (c.State == null ? "" : " grey")).ToArray();
	}

	void ClickRow(int row)
	{
		GUIControl queue = Host.Controls.First(c => c.Kind == "ScrollView" && c.Rect.x > 800);
		Play.Do("click " + (queue.Rect.x + 100) + " " + (queue.Rect.y + 22 + row * 36));
	}

	[Fact]
	public void TheCraftingWindowQueuesAndReordersRecipes()
	{
		s = Play.NewGame();
		Play.Do("click \"Resources\"", "click \"Building\"", "click \"Stone Block 4\"");
		Assert.True(Play.Shows("Recipe 1") && Play.Shows("Stone Mason") && Play.Shows("Masonry Bench") && Play.Shows("Raw Stone"));
		Play.Do("click \"Add to Queue\"", "click \"Add 5 to Queue\"", "click \"Add 20 to Queue\"");
		Assert.Equal(26, Crafting.craftingQue.Count);
		Assert.Equal(26, Crafting.workersQue.Count);
		Play.Do("click \"Fence\"", "click \"Add to Queue\"", "click \"Crafting\"", "click \"Cloth\"", "click \"Add to Queue\"");
		// Grey: no Masonry Bench or Carpentry Bench yet, no Tailor and no Loom.
		Assert.Equal(new[] { "Stone Block 4 x26 grey", "Fence grey", "Cloth grey" }, Rows());

		ClickRow(2);
		Play.Do("click \"Move Up\"");
		Assert.Equal(new[] { "Stone Block 4 x26 grey", "Cloth grey", "Fence grey" }, Rows());
		Play.Do("click \"Move To Top\"");
		Assert.Equal(new[] { "Cloth grey", "Stone Block 4 x26 grey", "Fence grey" }, Rows());
		Assert.True(Play.Shows("Crafting Queue, Position 1"));
		Play.Do("click \"Move Down\"");
		Assert.Equal(new[] { "Stone Block 4 x26 grey", "Cloth grey", "Fence grey" }, Rows());
		// A run moved down to the end of the queue stays there.
		ClickRow(0);
		Play.Do("click \"Move Down\"", "click \"Move Down\"");
		Assert.Empty(Play.Errors("click \"Move Down\""));
		Assert.Equal(new[] { "Cloth grey", "Fence grey", "Stone Block 4 x26 grey" }, Rows());
		ClickRow(2);
		Play.Do("click \"Remove from Queue\"");
		Assert.Equal(new[] { "Cloth grey", "Fence grey" }, Rows());
		Assert.Equal(2, Crafting.craftingQue.Count);
		Play.Do("click 1250 650");
		Assert.False(Gui.showCrafting);
	}

	[Fact]
	public void AStoneMasonCraftsTheQueueAtItsWorkshop()
	{
		s = Play.NewGame();
		string mason = Settler("Stone Mason", 0);
		Until(() => Unit(mason).bubbleText == "There is nothing queued for me to craft.", 5);
		BuildStructure forge = Place("Workshops", "Forge");
		Until(() => forge.isBuilt, 30);
		Play.Do("click \"Resources\"", "click \"Building\"", "click \"Stone Block 4\"", "click \"Add to Queue\"", "click 1250 650");
		Until(() => Unit(mason).bubbleText == "There are no available workshops.", 10);

		BuildStructure bench = Place("Workshops", "Masonry Bench");
		Until(() => bench.isBuilt, 30);
		// Set directly: one raw stone (the start's may be gone to the two builds), the recipe's
		// difficulty 0 (the data's 1 fails about one craft in eleven), a club that breaks at this
		// craft (the data gives 1 in 300) and a hammer in stock to take its place.
		Res.materials[1] = 1;
		Res.resourceObjects[44].GetComponent<Resource>().difficulty = 0;
		GameObject club = Unit(mason).weaponR;
		club.GetComponent<Equipment>().chanceToBreak = 300;
		Res.materials[96] = 1;
		Play.Do("click \"Resources\"", "click \"Building\"");
		Assert.Equal(new[] { "Stone Block 4" }, Rows());
		Play.Do("click 1250 650");
		Until(() => Crafting.craftingQue.Count == 0, 30);
		Assert.Equal(1, Res.materials[44]);
		Assert.Equal(0, Res.materials[1]);
		Assert.Contains(mason + " successfully crafts Stone Block 4.", Gui.textLines);
		Assert.Contains(Gui.notificationLines, l => l.StartsWith(mason + "'s ") && l.EndsWith(" has broken."));
		Assert.True(club == null);
		Until(() => Unit(mason).weaponR != null, 10);
		Assert.Equal(0, Res.materials[96]);

		// A hard recipe (difficulty 4, set directly) fails often; each failure loses what its chat
		// lines say, each success turns one stone into one block.
		Res.materials[1] = 40;
		Res.resourceObjects[44].GetComponent<Resource>().difficulty = 4;
		int lines = Gui.textLines.Count;
		Play.Do("click \"Resources\"", "click \"Building\"", "click \"Stone Block 4\"", "click \"Add 20 to Queue\"", "click 1250 650");
		Until(() => Crafting.craftingQue.Count == 0, 200);
		string[] said = Gui.textLines.Skip(lines).ToArray();
		Assert.Contains(mason + " failed at crafting Stone Block 4.", said);
		int lost = said.Where(l => l.StartsWith("The loss in resources are ") || l.StartsWith("The only loss in resource is "))
			.Sum(l => int.Parse(l.Split(' ').First(w => char.IsDigit(w[0]))));
		Assert.Equal(40 - lost - (Res.materials[44] - 1), Res.materials[1]);
	}
}
