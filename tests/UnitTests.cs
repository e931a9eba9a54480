// The settlers: selecting one, its panel,
// move orders, and the work and needs that run without orders.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using UnityEngine;

public class UnitTests
{
	SceneBuilder s;
	UnitManager Units => s.unitMgr.Get<UnitManager>();
	ResourceManager Res => s.resourceMgr.Get<ResourceManager>();
	GUIManager Gui => s.guiMgr.Get<GUIManager>();
	ControlPlayer Player => s.controller.Get<ControlPlayer>();
	UnitController Selected => Player.selectedObject.GetComponent<UnitController>();


	void Until(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t++)
			Play.Do("seconds 1");
		Assert.True(done());
	}

	// Tab until the unit is the selected one.
	void Select(Transform unit)
	{
		for (int i = 0; i < 8 && Player.selectedObject != unit; i++)
			Play.Do("key Tab");
		Assert.Same(unit, Player.selectedObject);
	}

	// A selected settler of that profession: the first one who has it, else the first settler changed on
	// the Professions tab.
	UnitController Settler(string profession)
	{
		Transform unit = Units.playerUnits.FirstOrDefault(t => t.GetComponent<UnitController>().profession == profession) ?? Units.playerUnits[0];
		Select(unit);
		if (Selected.profession != profession)
			Play.Do("key Alpha2", "click \"" + profession + "\"");
		Assert.Equal(profession, Selected.profession);
		return Selected;
	}

	// A slot of the Equipment tab (0 main hand ... 4 boots), then an item of its picker.
	void Equip(int slot, string item)
	{
		Play.Do("key Alpha3", "click " + (Screen.width / 2 + 66) + " " + (228 + slot * 40), "click \"" + item + "\"");
	}

	// The name on the Information tab, a new one typed over it, and "Confirm".
	void Rename(string name)
	{
		Play.Do("key Alpha1", "click " + (Screen.width / 2 - 98) + " 193");
		GUIControl field = Host.Controls.First(c => c.Kind == "TextField");
		Play.Do("click " + field.Rect.center.x + " " + field.Rect.center.y);
		Host.Type(new string('\b', 18) + name);
		Play.Do("frames 1", "click \"Confirm\"");
	}

	static int[] Levels(UnitController u) => new[] { u.levelMiner, u.levelBuilder, u.levelWoodChopper, u.levelFarmer, u.levelForager, u.levelCarpenter,
		u.levelBlacksmith, u.levelStoneMason, u.levelArcher, u.levelInfantry, u.levelEngineer, u.levelFisherman, u.levelTrader, u.levelTailor, u.levelHerder };

	bool Said(string pattern) => Gui.textLines.Concat(Gui.notificationLines).Any(l => Regex.IsMatch(l, pattern));

	[Fact]
	public void ASettlerIsSelectedByClickOrTabAndItsKeysOpenThePanelAndHaltIt()
	{
		s = Play.NewGame();
		Play.Do("click " + Play.At(Units.playerUnits[0].position + new Vector3(0, 0.1f, 0)));
		UnitController first = Selected;
		Assert.True(first.selected);
		Assert.True(Play.Shows(first.unitName + " - " + first.profession));

		Select(Units.playerUnits.First(t => t != first.transform));
		UnitController unit = Selected;
		Assert.False(first.selected);
		Assert.InRange(s.controller.transform.position.x - unit.transform.position.x, -0.1f, 0.1f);
		Assert.InRange(s.controller.transform.position.z - unit.transform.position.z, -0.1f, 0.1f);

		Play.Do("key Alpha1");
		Assert.True(Play.Shows("Unit Stats - " + unit.unitName) && Play.Shows("Lv. " + unit.currentLevel + " " + unit.profession));
		foreach (string label in new[] { "Health:", "Fatigue:", "Level " + unit.currentLevel + ":", "Morale:", "Hunger:" })
			Assert.True(Play.Shows(label));
		// The bars, 138 pixels full: health 100 of 100, fatigue 1.5 less its level, morale 1, hunger 0.
		Func<float, float, float> bar = (x, y) => Host.Controls.Single(c => c.Kind == "DrawTexture" && c.Rect.x == Screen.width / 2 - 234 + x && c.Rect.y == y).Rect.width;
		Assert.Equal(138f, bar(86, 238));
		Assert.InRange(bar(86, 268) - 138 * (1.5f - unit.fatigueLevel), -0.5f, 0.5f);
		Assert.Equal(138f, bar(312, 238));
		Assert.Equal(0f, bar(312, 268));
		Play.Do("key Alpha2");
		Assert.True(Play.Shows("Wood Chopper") && Play.Shows("Stone Mason"));
		Play.Do("key Alpha3");
		Assert.True(Play.Shows("Main Hand") && Play.Shows("Equip Optimal Armor"));
		Play.Do("key Alpha4");
		Assert.True(Play.Shows("Sleep autonomously based on fatigue."));
		Play.Do("click \"Information\"");
		Assert.Equal(0, Gui.unitMenu);

		Play.Do("key Delete", "key Alpha5", "key C");
		Assert.True(unit.stopped);
		Assert.True(Play.Shows("I've been told to stop working."));
		float fatigue = unit.fatigueLevel;
		Play.Do("seconds 5");
		Assert.Equal("idle", unit.action);
		Assert.Equal(fatigue, unit.fatigueLevel);
		// The HUD's stop icon resumes it.
		Play.Do("click " + (Screen.width - 131) + " " + (Screen.height - 27), "seconds 1");
		Assert.False(unit.stopped);
		Assert.NotEqual(fatigue, unit.fatigueLevel);
	}

	[Fact]
	public void ASettlerIsRenamedAndChangesProfessionKeepingItsNameHealthLevelsAndPreferences()
	{
		s = Play.NewGame();
		Play.Do("key Tab");
		UnitController unit = Selected;
		Rename("Bob");
		Assert.Equal("Bob", unit.unitName);
		Assert.True(Play.Shows("Unit Stats - Bob"));
		Rename("Bo/b");
		Assert.Equal("Bob", unit.unitName);
		Assert.False(Gui.showUnitRename);

		// The same profession: nothing happens.
		Play.Do("key Alpha2", "click \"" + unit.profession + "\"");
		Assert.Same(unit, Selected);

		Play.Do("key Alpha4", "click \"Scheduled sleep.\"");
		int[] levels = Levels(unit);
		float health = unit.health;
		string to = unit.profession == "Tailor" ? "Trader" : "Tailor";
		Play.Do("key Alpha2", "click \"" + to + "\"");
		UnitController changed = Selected;
		Assert.True(unit == null);
		Assert.Equal(to, changed.profession);
		Assert.Equal("Bob", changed.unitName);
		Assert.Equal(health, changed.health);
		Assert.Equal(levels, Levels(changed));
		Assert.True(changed.preferences[21] && !changed.preferences[20]);
		Assert.InRange(changed.moralLevel, 0.85f, 0.975f);
		Assert.Contains(changed.transform, Units.playerUnits);
		Assert.Equal(6, Units.playerUnits.Count);
		Assert.True(Play.Shows("Bob - " + to));
	}

	[Fact]
	public void TheEquipmentTabEquipsFromStockAndThePreferencesTabSetsPreferences()
	{
		s = Play.NewGame();
		int[] stock = (int[])Res.materials.Clone();
		UnitController unit = Settler("Wood Chopper");
		// Armour slots open only for archers and infantry.
		Play.Do("key Alpha3", "click " + (Screen.width / 2 + 66) + " 308");
		Assert.False(Play.Shows("Choose Helmet"));

		unit = Settler("Infantry");
		int index = Enumerable.Range(61, 4).First(i => Res.materials[i] > 0);
		string sword = Res.resourceObjects[index].GetComponent<Equipment>().equipmentName;
		Equip(0, sword);
		Assert.Equal(sword, unit.weaponR.GetComponent<Equipment>().equipmentName);
		Assert.Equal(stock[index] - 1, Res.materials[index]);
		Assert.True(Play.Shows(sword));

		int armour = Enumerable.Range(68, 19).Sum(i => Res.materials[i]);
		Play.Do("click \"Equip Optimal Armor\"");
		int worn = new[] { unit.armorHelm, unit.armorChest, unit.armorBoots }.Count(a => a != null);
		Assert.True(worn > 0);
		Assert.Equal(armour - worn, Enumerable.Range(68, 19).Sum(i => Res.materials[i]));
		Play.Do("click \"Un-Equip All\"");
		Assert.True(unit.weaponR == null && unit.armorHelm == null && unit.armorChest == null && unit.armorBoots == null);
		Assert.Equal(stock.Skip(61).Take(26), Res.materials.Skip(61).Take(26));

		Play.Do("key Alpha4", "click \"Operate siege weapons.\"", "click \"Use Training Dummies when out of combat.\"");
		Assert.True(unit.preferences[42] && unit.preferences[8]);
		Play.Do("click \"Fatigued\"", "click \"Winded\"", "click \"Well Rested\"", "click \"Energetic\"");
		Assert.Equal(new[] { true, false, false, false, false, true }, unit.preferences.Skip(22).Take(6).ToArray());
		Play.Do("click \"Scheduled sleep.\"", "click \"Midnight\"");
		Assert.True(unit.preferences[21] && !unit.preferences[20] && unit.preferences[28]);
		Assert.True(Play.Shows("Night") && !Play.Shows("Sleep when: "));
		Play.Do("click \"Sleep autonomously based on fatigue.\"");
		Assert.True(unit.preferences[20] && !unit.preferences[21]);
	}

	// A 3 x 3 block of stone three high on flat ground a few steps from the unit, too high to step on.
	Vector3 Tower(UnitController unit)
	{
		ChunkManager chunks = s.chunkMgr.Get<ChunkManager>();
		Func<float, float, Vector3[]> ground = (x, z) => chunks.Pick(new Vector3(x, 4.7f, z), Vector3.down, false);
		for (int a = 0; a < 16; a++)
		{
			Vector3 c = unit.transform.position + Quaternion.Euler(new Vector3(0, a * 22.5f, 0)) * new Vector3(0, 0, 2.2f);
			Vector3[] g = ground(c.x, c.z);
			bool flat = true;
			for (int dx = -2; dx <= 2; dx++)
				for (int dz = -2; dz <= 2; dz++)
					flat &= ground(c.x + dx * 0.2f, c.z + dz * 0.2f)[0].y == g[0].y && chunks.GetBlockAtPosition(g[0] + Vector3.up, g[1] + new Vector3(dx, 0, dz)) == 0;
			if (!flat)
				continue;
			for (int y = 1; y <= 3; y++)
				for (int dx = -1; dx <= 1; dx++)
					for (int dz = -1; dz <= 1; dz++)
						chunks.AddBlock(g[0] + Vector3.up * y, g[1] + new Vector3(dx, 0, dz), 8, true);
			return chunks.GetWorldPosition(g[0] + Vector3.up * 3, g[1]) + new Vector3(0, 0.1f, 0);
		}
		throw new Exception("no flat ground near " + unit.unitName);
	}

	[Fact]
	public void ARightClickWalksTheSelectedSettlerThereClimbingWithItsLadder()
	{
		s = Play.NewGame();
		UnitController unit = Settler("Builder");
		Play.Do("key Delete"); // its panel closes, it stays selected
		Vector3 start = unit.transform.position;
		for (int a = 0; a < 8 && unit.action != "walking"; a++)
			Play.Do("click " + Play.At(start + Quaternion.Euler(new Vector3(0, a * 45, 0)) * new Vector3(0, 0, 0.8f)) + " right");
		Assert.Equal("walking", unit.action);
		Until(() => unit.action != "walking", 10);
		Assert.True(Vector3.Distance(start, unit.transform.position) > 0.5f);

		// A ladder in the stores, set directly (crafting one is the carpenter's work).
		Res.materials[112] = 1;
		Equip(1, "Ladder");
		Assert.Equal("Ladder", unit.weaponL.GetComponent<Equipment>().equipmentName);
		Play.Do("key Delete");
		Vector3 top = Tower(unit);
		Play.Do("click " + Play.At(top) + " right");
		Until(() => unit.myLadder != null, 20);
		// On the ladder the profession stays.
		Play.Do("key Alpha2", "click \"Miner\"");
		Assert.Same(unit, Selected);
		Assert.Equal("Builder", unit.profession);
		Play.Do("key Delete");
		Until(() => unit.action != "walking" && unit.action != "placingLadder" && unit.action != "removingLadder", 30);
		Assert.True(unit.transform.position.y > top.y && Mathf.Abs(unit.transform.position.x - top.x) < 0.35f && Mathf.Abs(unit.transform.position.z - top.z) < 0.35f);

		// With the camera at the world's edge, a right click past it sends the settler nowhere.
		Assert.Empty(Play.Errors("down LeftShift", "hold W 200", "up LeftShift", "click 640 100 right"));
		Assert.NotEqual("walking", unit.action);
	}

	[Fact]
	public void AForagerGathersBerriesAndHuntsWithABow()
	{
		s = Play.NewGame();
		UnitController unit = Settler("Forager");
		Play.Do("key Alpha4", "click \"Gather berries for food.\"", "key Delete");
		int food = Res.materials[3];
		Until(() => Said(unit.unitName + @" gathers \d Food\. \(Berries\)"), 90);
		Assert.True(Res.materials[3] > food);

		int arrows = Res.materials[87], bows = Res.materials[65];
		Equip(0, "Stone Tipped Arrows");
		Equip(1, "Short bow");
		Assert.Equal(bows - 1, Res.materials[65]);
		Play.Do("key Alpha4", "click \"Gather berries for food.\"", "click \"Hunt chicken for food and other resources.\"", "click \"Hunt boar for food and other resources.\"", "key Delete");
		// Arrows fly and stick in what they hit.
		bool flew = false, hit = false;
		for (int i = 0; i < 480 && !(hit && Said(unit.unitName + @" gathers \d Food\. \((Pork|Poultry)\)")); i++)
		{
			Play.Do("seconds 0.25");
			flew |= Host.SceneObjects.Any(o => o.GetComponent<Arrow>() != null && o.GetComponent<Arrow>().shot && !o.GetComponent<Arrow>().arrowStuck);
			hit |= Units.wildFaunaUnits.Any(f => f.GetComponent<WildFauna>().action == "dead" && f.GetComponentsInChildren<Arrow>().Any(a => a.arrowStuck));
		}
		Assert.True(flew && hit);
		Assert.True(Res.materials[87] < arrows);
		Assert.True(Said(unit.unitName + @" gathers \d Food\. \((Pork|Poultry)\)"));

		// A knife and a bow are not held together: the bow goes back to the stores.
		Res.materials[60] = 1; // set directly
		Equip(0, "Hunting Knife");
		Assert.Equal("Hunting Knife", unit.weaponR.GetComponent<Equipment>().equipmentName);
		Assert.Null(unit.weaponL);
		Assert.Equal(bows, Res.materials[65]);
		Equip(1, "Short bow"); // nor the other way round: the knife goes back
		Assert.Null(unit.weaponR);

		// A bush regrows after two hours, and once picked waits the two hours again.
		Shrub bush = s.terrainMgr.Get<TerrainObjectManager>().shrubObjects.Select(b => b.GetComponent<Shrub>()).First(b => !b.beingGathered);
		bush.berryCount = 0;
		bush.berryCounter = 7199.99f; // set directly
		Play.Do("frames 2");
		Assert.Equal(8, bush.berryCount);
		bush.Gather(unit.transform);
		Play.Do("frames 2");
		Assert.Equal(0, bush.berryCount);
	}

	[Fact]
	public void AFishermanFishesAtTheWater()
	{
		s = Play.NewGame();
		UnitController unit = Settler("Fisherman");
		Play.Do("key Delete", "seconds 1");
		Assert.Equal("I need a fishing pole.", unit.bubbleText);
		Res.materials[115] = 1; // set directly, as the herder's tools below
		Equip(0, "Fishing Pole");
		Assert.Equal(0, Res.materials[115]);
		int food = Res.materials[3];
		Play.Do("key Delete");
		Until(() => Said(unit.unitName + @" gathers \d Food\. \(Fish\)"), 150);
		Assert.True(Res.materials[3] > food);
	}

	static bool OnScreen(Vector3 p)
	{
		Vector3 v = Camera.main.WorldToScreenPoint(p);
		return v.z > 0 && v.x > 0 && v.x < Screen.width && v.y > 100 && v.y < Screen.height - 100;
	}

	// A right click on the animal, else on the walking one on screen nearest the unit, with nothing selected.
	WildFauna Animal(string tag, UnitController near, WildFauna animal = null)
	{
		Play.Do("key Delete", "click 1250 300");
		for (int i = 0; i < 100 && (animal ??= Units.wildFaunaUnits.Where(f => f.tag == tag && f.GetComponent<WildFauna>().action == "walking" && OnScreen(f.position))
				.OrderBy(f => Vector3.Distance(f.position, near.transform.position)).FirstOrDefault()?.GetComponent<WildFauna>()) == null; i++)
			Play.Do("frames 5");
		Play.Do("click " + Play.At(animal.transform.position + new Vector3(0, 0.1f, 0)) + " right");
		Assert.Same(animal.transform, Gui.faunaObj);
		return animal;
	}

	[Fact]
	public void AHerderTamesAndSlaughtersWhatTheFaunaMenuMarks()
	{
		s = Play.NewGame();
		// A crook and a knife in the stores, set directly: the start has neither.
		Res.materials[125] = 1;
		Res.materials[60] = 1;
		UnitController unit = Settler("Herder");
		Equip(0, "Shepherd's Crook");
		WildFauna chicken = Animal("Chicken", unit);
		Assert.True(Play.Shows("Chicken - Wild"));
		Assert.Equal("walking", chicken.action); // its menu moves with it
		Play.Do("click \"Herd\"");
		Assert.True(chicken.taggedDomesticated);
		Until(() => chicken.unitToFollow == unit.transform, 90);

		Animal("Chicken", unit, chicken);
		Assert.True(Play.Shows("Chicken - Herding"));
		Play.Do("click \" Release & Domesticate\"");
		Assert.True(chicken.domesticated && chicken.unitToFollow == null);
		Animal("Chicken", unit, chicken);
		Play.Do("click \"Slaughter\"");
		Assert.True(chicken.slaughter);

		// Till the herder has a knife, it tends the chicken: with no Wheat to eat, it lives on its prefab's
		// hunger, lays and the herder collects the eggs.
		Host.Step = 0.1f;
		Until(() => Said(unit.unitName + @" collects \d+ Food \(Eggs\)\."), 1000);
		Host.Step = 0.02f;

		Select(unit.transform);
		Equip(0, "Hunting Knife");
		Play.Do("key Delete", "click 1250 300");
		Until(() => chicken == null || chicken.action == "dead", 60);
		Until(() => Said(unit.unitName + @" gathers \d Food\. \(Poultry\)"), 30);
	}

	[Fact]
	public void SettlersEatEveryHourAndStarveWithoutFood()
	{
		s = Play.NewGame();
		Host.Step = 0.5f;
		int food = Res.materials[3];
		Play.Do("seconds 400");
		Assert.True(Res.materials[3] < food);
		Assert.All(Units.playerUnits, u => Assert.Equal(0f, u.GetComponent<UnitController>().hungerLevel));

		// The stores emptied: a missed meal makes a settler hungrier each time, from half hungry on it says so.
		Res.materials[3] = 0;
		Until(() => Gui.notificationLines.Any(l => l.EndsWith(" has died due to starvation.")), 8000);
		string name = Gui.notificationLines.First(l => l.EndsWith(" has died due to starvation.")).Replace(" has died due to starvation.", "");
		Assert.Contains(name + " is hungry.", Gui.textLines);
		Assert.Contains(name + " is nearly starved.", Gui.notificationLines);
		Assert.Equal("dead", Units.playerUnits.Select(t => t.GetComponent<UnitController>()).First(u => u.unitName == name).action);
	}

	[Fact]
	public void SettlersSleepOnTheGroundOrInABedAndWake()
	{
		s = Play.NewGame();
		UnitController unit = Settler("Carpenter");
		float fatigue = unit.fatigueLevel;
		Play.Do("seconds 5");
		Assert.True(unit.fatigueLevel < fatigue);

		// Scheduled for the hour it is (10 o'clock): asleep on the ground, awake once the hour is struck out.
		Play.Do("key Alpha4", "click \"Automatically re-equip the best quality hammer.\"", "click \"Scheduled sleep.\"", "mouse 640 400", "scroll -0.3", "click \"Late Morning\"");
		Until(() => unit.action == "sleeping", 5);
		Assert.Null(unit.workingDesignation);
		fatigue = unit.fatigueLevel;
		Play.Do("seconds 5");
		Assert.True(unit.fatigueLevel > fatigue);
		Play.Do("click \"Late Morning\"", "seconds 1");
		Assert.NotEqual("sleeping", unit.action);

		// A bed: placed from the Structures menu, built by the carpenter with a hammer from the stores.
		Play.Do("key Delete", "click 1250 300");
		Res.materials[2] = 1; // a log, set directly
		Play.Do("click \"Structures\"", "click \"Furniture\"", "click \"Bed\"");
		BuildStructure bed = Player.currentSelectBox.GetComponent<BuildStructure>();
		string spot = Enumerable.Range(3, 6).SelectMany(r => Enumerable.Range(0, 8).Select(a => unit.transform.position + Quaternion.Euler(new Vector3(0, a * 45, 0)) * new Vector3(0, 0, r * 0.2f)))
			.Select(Play.At).First(p => { Play.Do("mouse " + p, "frames 1"); return bed.canBuild; });
		Play.Do("click " + spot, "click \"Structures\"");
		Until(() => bed.isBuilt, 60);
		// A new bed is nobody's until its menu says whose.
		Play.Do("click " + Play.At(bed.transform.position + new Vector3(0, 0.1f, 0)) + " right", "click \"Ownership\"", "click \"Free for anyone to use.\"", "click 1250 300");
		Assert.True(bed.bedFree);

		Select(unit.transform);
		Play.Do("key Alpha4", "click \"Late Morning\"");
		Until(() => unit.action == "sleeping", 30);
		Assert.Same(bed.transform, unit.workingDesignation);
		Assert.True(bed.beingUsed);
		fatigue = unit.fatigueLevel;
		Play.Do("seconds 5");
		Assert.True(unit.fatigueLevel > fatigue); // a bed rests too
		Play.Do("click \"Late Morning\"", "seconds 1");
		Assert.NotEqual("sleeping", unit.action);
		Assert.False(bed.beingUsed);
	}

	[Fact]
	public void ASettlerWithoutItsToolTakesOneFromTheStoresOrSaysThereIsNone()
	{
		s = Play.NewGame();
		// Set directly: a sword the only tool in the stores a miner takes.
		Res.materials[102] = 1;
		for (int i = 103; i <= 106; i++)
			Res.materials[i] = 0;
		UnitController miner = Settler("Miner");
		Play.Do("key Alpha4", "click \"Automatically re-equip the best quality pickaxe.\"", "key Delete");
		Until(() => miner.weaponR != null, 10);
		Assert.Equal("Sword", miner.weaponR.GetComponent<Equipment>().equipmentName);
		Assert.Equal(0, Res.materials[102]);

		Select(Units.playerUnits.First(t => t != miner.transform));
		Play.Do("key Alpha2", "click \"Miner\"");
		UnitController second = Selected;
		Play.Do("key Alpha4", "click \"Automatically re-equip the best quality pickaxe.\"", "key Delete");
		Until(() => Gui.notificationLines.Contains(second.unitName + " wishes to equip a pickaxe, but there are none available."), 10);
		Assert.Null(second.weaponR);
	}
}
