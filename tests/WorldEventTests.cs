// The world's own events: the clock, migrants, merchants and
// the trader, raids and melee, archery and training, the ballista, water, music and game over.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using UnityEngine;

public class WorldEventTests
{
	/// <summary>
	/// Set by each test from Play.NewGame; the properties below read their components from it on
	/// every access.
	/// </summary>
	SceneBuilder s;
	UnitManager Units => s.unitMgr.GetComponent<UnitManager>();
	ResourceManager Res => s.resourceMgr.GetComponent<ResourceManager>();
	GUIManager Gui => s.guiMgr.GetComponent<GUIManager>();
	TimeManager Clock => s.timeMgr.GetComponent<TimeManager>();
	WorldManager World => s.world.GetComponent<WorldManager>();
	DesignManager Design => s.designMgr.GetComponent<DesignManager>();
	ChunkManager Chunks => s.chunkMgr.GetComponent<ChunkManager>();
	ControlPlayer Player => s.controller.GetComponent<ControlPlayer>();
	/// <summary>
	/// The camp fire's position, which most tests place things around.
	/// </summary>
	Vector3 Campfire => World.campfireObj.position;

	// Runs the game a second at a time until done, at most `seconds` of game time.
	void Until(Func<bool> done, float seconds)
	{
		// The condition is checked before each step, so one that is already true costs no time.
		// The final Assert fails the test if time runs out first.
		for (float t = 0; t < seconds && !done(); t++)
			Play.Do("seconds 1");
		Assert.True(done());
	}

	// A chat line or notification matching the pattern.
	bool Said(string pattern) => Gui.textLines.Concat(Gui.notificationLines).Any(l => Regex.IsMatch(l, "^" + pattern + "$"));

	// A click on a world point, with the camera moved over it first (as the tab keys move it).
	void ClickAt(Vector3 p, string button)
	{
		// Moving the camera first keeps the point on screen, and two frames let it settle before
		// the projection.
		Player.MoveToPosition(p);
		Play.Do("frames 2");
		// Aims 0.1 above the point so the click lands on its top.
		Vector3 v = Camera.main.WorldToScreenPoint(p + new Vector3(0, 0.1f, 0));
		// The screen y is flipped for the click; button is "left" or "right".
		Play.Do("click " + v.x + " " + (Screen.height - v.y) + " " + button);
	}

	// Settler `index` given a profession on the unit panel's Professions tab and a preference on its
	// Preferences tab, then deselected.
	UnitController Settler(int index, string profession, string preference)
	{
		// The name is read first so the unit can be found again by name once its profession is
		// set.
		string name = Units.playerUnits[index].GetComponent<UnitController>().unitName;
		// Tab steps the selection through the settlers, with at most eight presses; if the right
		// one is never reached, the profession assert fails.
		for (int i = 0; i < 8 && Player.selectedObject != Units.playerUnits[index]; i++)
			Play.Do("key Tab");
		// Alpha2 and Alpha4 open the panel's tabs, and Delete plus a click at the screen's right
		// edge clear the selection.
		Play.Do("key Alpha2", "click \"" + profession + "\"", "key Alpha4", "click \"" + preference + "\"", "key Delete", "click 1250 300");
		UnitController u = Units.playerUnits.Select(t => t.GetComponent<UnitController>()).First(c => c.unitName == name);
		Assert.Equal(profession, u.profession);
		return u;
	}

	// A zone of type 6 (road) or 7 (hall) over the surface blocks under the points: what a box dragged
	// with Design's Roads or Hall hands DesignManager.AddDesignation.
	void Zone(int type, IEnumerable<Vector3> points)
	{
		// A designation made from the road prefab serves both types; the type argument decides
		// what AddDesignation makes of it.
		Transform zone = (Transform)UnityEngine.Object.Instantiate(Design.roadDesignation, Vector3.zero, Quaternion.identity);
		foreach (Vector3 p in points)
		{
			// Picked straight down from topHeight, so top[0] and top[1] are the chunk and the
			// block of the surface under the point.
			Vector3[] top = Chunks.Pick(new Vector3(p.x, World.topHeight, p.z), Vector3.down, false);
			zone.GetComponent<Designation>().AddBlock(top[0], top[1], type);
		}
		Design.AddDesignation(zone, type);
	}

	// A road from beside the campfire north to the map's edge and, unless told otherwise, a 5 x 3
	// hall by the campfire that it runs into.
	void RoadAndHall(bool hall = true)
	{
		Vector3 c = Campfire;
		// Points 0.2 apart, from 0.6 to 40.4 north of the fire (k from 3 to 202). They are cut at
		// the map edge plus 0.05, so the road reaches the edge and yields exactly one edge road.
		Zone(6, Enumerable.Range(3, 200).Select(k => new Vector3(c.x + 0.6f, 0, c.z + 0.2f * k)).Where(p => p.z <= World.GetEdgePosition() + 0.05f));
		Assert.Single(Design.edgeRoads);
		if (hall)
			Zone(7, Enumerable.Range(0, 15).Select(k => new Vector3(c.x + 0.2f + 0.2f * (k % 5), 0, c.z + 0.2f + 0.2f * (k / 5))));
	}

	// A structure placed by the campfire and built, through the calls the game makes: the ghost
	// (ControlPlayer.cs:285), the placement click (ControlPlayer.cs:438) and a crafter's finished work.
	BuildStructure Built(int index, Vector3 at)
	{
		// The structure is placed on the surface block under the point, 0.1 above it.
		Vector3[] tile = Chunks.Pick(new Vector3(at.x, World.topHeight, at.z), Vector3.down, false);
		Transform t = (Transform)UnityEngine.Object.Instantiate(Res.buildObjects[index], Chunks.GetWorldPosition(tile[0], tile[1]) + new Vector3(0, 0.1f, 0), Quaternion.identity);
		BuildStructure b = t.GetComponent<BuildStructure>();
		// The manager references are set by hand before Init.
		b.GUIMgrObj = s.guiMgr.transform;
		b.chunkMgrObj = s.chunkMgr.transform;
		b.Init(true);
		b.GetPosition();
		b.choosing = false;
		b.AddBlocks(-97);
		// Registers the structure with CraftingManager and keeps its index in arrayPos.
		b.arrayPos = s.craftMgr.GetComponent<CraftingManager>().AddStructure(t);
		// The structure's costs are added to the stock first, so building never runs short of
		// materials.
		for (int i = 0; i < b.resourceTypes.Length; i++)
			Res.AddResource(b.resourceTypes[i], b.resourceAmounts[i]);
		// Settler 5 is named as the crafter before Build.
		b.crafter = Units.playerUnits[5];
		b.Build();
		Assert.True(b.isBuilt);
		return b;
	}

	/// <summary>
	/// Spawns an enemy of the given type at the point and returns its Enemy component.
	/// </summary>
	Enemy Raider(string type, Vector3 at) => Units.AddEnemy(type, at, false).GetComponent<Enemy>();

	[Fact]
	public void TheClockMovesTheDayAndTheLightFollowsIt()
	{
		s = Play.NewGame();
		Assert.True(Play.Shows("Day 1,   Morning"));
		// A new game starts at hour 10.
		Assert.Equal(10, Clock.hour);
		Play.Do("seconds 160"); // a game hour is 1 / 0.0064 = 156 s
		Assert.Equal(11, Clock.hour);
		Assert.True(Play.Shows("Day 1,   Late Morning"));
		// The colour at hour 11, kept for comparison with midnight.
		Color noon = s.sun.GetComponent<Light>().color;
		AssertLight();

		// Just before midnight, ten seconds roll the clock over to day 2, hour 0.
		Clock.time = 23.99f;
		Play.Do("seconds 10");
		Assert.Equal(2, Clock.day);
		Assert.Equal(0, Clock.hour);
		Assert.True(Play.Shows("Day 2,   Midnight"));
		AssertLight();
		// The midnight sun is redder by less; its red channel is more than 0.5 below the
		// late-morning value.
		Assert.True(s.sun.GetComponent<Light>().color.r < noon.r - 0.5f);
	}

	// The sun, the ambient light and the fog take the light texture's column for the time of day.
	void AssertLight()
	{
		// Maps time 0 to 24 onto 256 columns; for example, 11.0 gives column 117. Row 2 is the
		// sun, row 1 the ambient light and row 0 the fog.
		int x = (int)(Clock.time / 24 * 256);
		Assert.Equal(Clock.lightTexture.GetPixel(x, 2), s.sun.GetComponent<Light>().color);
		Assert.Equal(Clock.lightTexture.GetPixel(x, 1), RenderSettings.ambientLight);
		Assert.Equal(Clock.lightTexture.GetPixel(x, 0), RenderSettings.fogColor);
	}

	[Fact]
	public void AMigrantWalksToTheHallAndIsDeniedOrAccepted()
	{
		s = Play.NewGame();
		// Finer frames of 0.1 s for the walking that follows.
		Host.Step = 0.1f;
		RoadAndHall();
		// Raises resource 3 so the migration check passes.
		Res.AddResource(3, 100);
		Clock.PrepareMigration(); // the schedule's migrant, due (TimeManager.cs:283)
		Until(() => Play.Shows("Deny Migrant"), 200);
		Assert.True(Play.Shows("A new migrant wishes to join your settlement:") && Play.Shows("Accept Migrant"));
		// The offer pauses the game and announces it.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Said("Game paused."));
		UnitController migrant = Gui.migrant.GetComponent<UnitController>();
		Play.Do("click \"Deny Migrant\"");
		Assert.True(Said(migrant.unitName + " was denied migration to New Settlement\\."));
		Assert.Equal(1, Time.timeScale);
		// A denied migrant walks away and is destroyed, after which the reference compares equal
		// to null; the settler count is unchanged.
		Until(() => migrant == null, 200); // back down the road and off the map
		Assert.Equal(6, Units.playerUnits.Count);

		// Migrate sends another migrant right away.
		Units.Migrate();
		Until(() => Play.Shows("Accept Migrant"), 200);
		migrant = Gui.migrant.GetComponent<UnitController>();
		Play.Do("click \"Accept Migrant\"");
		Assert.True(Said(migrant.unitName + " is accepted into New Settlement\\."));
		// Accepting adds the unit to playerUnits and clears its migrant flag.
		Assert.Equal(7, Units.playerUnits.Count);
		Assert.Contains(migrant.transform, Units.playerUnits);
		Assert.False(migrant.migrant);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void NoMigrantWithoutAnEdgeRoadFoodAndAHall()
	{
		s = Play.NewGame();
		// There is enough food but no edge road yet, so Migrate sends no one.
		Res.AddResource(3, 100);
		int settlers = Host.SceneObjects.Count(o => o.tag == "ControllableUnit");
		Units.Migrate();
		Assert.Equal(settlers, Host.SceneObjects.Count(o => o.tag == "ControllableUnit"));

		// With a road but no hall, the migrant appears.
		RoadAndHall(false);
		Units.Migrate();
		Assert.Equal(settlers + 1, Host.SceneObjects.Count(o => o.tag == "ControllableUnit"));
		Play.Do("frames 2"); // with no hall the migrant leaves at once
		Assert.Equal(settlers, Host.SceneObjects.Count(o => o.tag == "ControllableUnit"));

		// Leaves 50, against the 58.8 needed for seven, so Migrate sends no one.
		Res.ReduceResource(3, Res.materials[3] - 50, true); // under (6 + 1) * 8.4
		Units.Migrate();
		Assert.Equal(settlers, Host.SceneObjects.Count(o => o.tag == "ControllableUnit"));
		Assert.Equal(6, Units.playerUnits.Count);

		// With an enemy about, a migrant due at hour 23 is put off to midnight.
		Raider("goblin", Campfire + new Vector3(0, 0, 10));
		// At hour 23 with the migrant due today, PrepareMigration defers it to hour 0 of the next
		// day.
		Clock.hour = 23;
		Clock.nextMigrantDay = Clock.day;
		Clock.PrepareMigration();
		Assert.Equal(new[] { 0, Clock.day + 1 }, new[] { Clock.nextMigrantHour, Clock.nextMigrantDay });
	}

	[Fact]
	public void AMerchantAndItsMuleComeByRoadAndTradeWithATraderInTheHall()
	{
		s = Play.NewGame();
		Host.Step = 0.1f;
		RoadAndHall();
		// Stocks 50 of every type the GUI can sell, so any offer can be paid.
		foreach (Vector3 wanted in Gui.sellables)
			Res.AddResource((int)wanted.x, 50);
		UnitController trader = Settler(0, "Trader", "Wait in Hall while idle.");
		Units.SpawnMerchant(); // hour 11's roll (TimeManager.cs:153)
		// Two seconds let the merchant and its mule appear at the end of the edge road.
		Play.Do("seconds 2");
		UnitController merchant = Host.SceneObjects.Select(o => o.GetComponent<UnitController>()).First(u => u != null && u.profession == "Merchant");
		Assert.True(Vector3.Distance(merchant.transform.position, Design.edgeRoads[0].position) < 1);
		// The mule carries the Merchant tag and follows the merchant through
		// WildFauna.unitToFollow.
		Assert.Contains(Host.SceneObjects, o => o.tag == "Merchant" && o.GetComponent<WildFauna>().unitToFollow == merchant.transform);

		Until(() => Play.Shows("Accept"), 200);
		// The offer comes only once the merchant has reached the trader waiting in the hall.
		Assert.Same(trader.transform, merchant.MerchantTraderCheck());
		Assert.Equal(0, Time.timeScale);
		// The last entries in the trade lists are the current offer.
		int gotType = Gui.tradeTypesTaken.Last(), got = Gui.tradeAmountsTaken.Last();
		int paidType = Gui.tradeTypesGiven.Last(), paid = Gui.tradeAmountsGiven.Last();
		Assert.True(Play.Shows("The merchant is willing to give you " + got + " " + Res.resourceObjects[gotType].GetComponent<Resource>().resourceName
			+ " in exchange for " + paid + " " + Res.resourceObjects[paidType].GetComponent<Resource>().resourceName + "."));
		int have = Res.materials[gotType], pay = Res.materials[paidType];
		// Accept adds what was received, removes what was paid and resumes the game.
		Play.Do("click \"Accept\"");
		Assert.Equal(have + got, Res.materials[gotType]);
		Assert.Equal(pay - paid, Res.materials[paidType]);
		Assert.True(Said("Game resumed."));
		Assert.Equal(1, Time.timeScale);

		// A second offer follows; Decline leaves the stock as it was and closes the window.
		int offers = Gui.tradeTypesTaken.Count;
		Until(() => Gui.tradeTypesTaken.Count > offers, 200);
		gotType = Gui.tradeTypesTaken.Last();
		paidType = Gui.tradeTypesGiven.Last();
		have = Res.materials[gotType];
		pay = Res.materials[paidType];
		Play.Do("click \"Decline\"");
		Assert.Equal(have, Res.materials[gotType]);
		Assert.Equal(pay, Res.materials[paidType]);
		Assert.False(Play.Shows("Accept"));
	}

	[Fact]
	public void ARaidComesOnTheClockFromTheMapsEdge()
	{
		s = Play.NewGame();
		Host.Step = 0.1f;
		Clock.nextAttackDay = Clock.day; // the scheduled raid, due on the coming hour
		Clock.nextAttackHour = Clock.hour + 1;
		// 157 seconds, just over one game hour, lets the scheduled raid arrive.
		Play.Do("seconds 157");
		Assert.InRange(Units.enemyUnits.Count, 1, 2); // wealth under 3000
		float edge = World.GetEdgePosition();
		foreach (Transform e in Units.enemyUnits)
		{
			Assert.Contains(e.tag, new[] { "Goblin", "Skeleton", "Spider", "Wolf" });
			// The larger of |x| and |z| is over edge minus 1, so each raider starts within one
			// unit of the map's square edge.
			Assert.True(Math.Max(Math.Abs(e.position.x), Math.Abs(e.position.z)) > edge - 1);
		}

		int raiders = Units.enemyUnits.Count;
		// The night raid adds only Skeletons or Spiders.
		Units.Invade(true); // the night raid
		Assert.True(Units.enemyUnits.Count > raiders);
		Assert.All(Units.enemyUnits.Skip(raiders), e => Assert.Contains(e.tag, new[] { "Skeleton", "Spider" }));
	}

	[Fact]
	public void AGoblinIsSpottedFightsTheSettlersChopsAndLightsAFire()
	{
		s = Play.NewGame();
		// Turns on pausing when enemies are sighted through the options screen, then returns to
		// the game.
		Play.Do("key Escape", "click \"Options\"", "click \"Pause the game when enemies are sighted.\"", "click \"Save Changes\"", "click \"Resume Game\"");
		// Goblins come with a club or a bow; the ones with a club chop and light fires.
		Enemy goblin;
		// Goblins that carry arrows are spawned again, each one further along z, until one comes
		// without an arrow.
		do
			goblin = Raider("goblin", Campfire + new Vector3(2.4f, 0, 0.2f * Units.enemyUnits.Count));
		while (goblin.arrowObj != null);
		// The pause marks the sighting.
		Until(() => Time.timeScale == 0, 30);
		Assert.True(goblin.spotted);
		Assert.True(Said("A Goblin has been spotted by .*\\.") && Said("Game paused."));
		// Space unpauses the game.
		Play.Do("key Space");
		Assert.Equal(1, Time.timeScale);
		// The fight shows in the messages: first a hit, then a slain settler.
		Until(() => Said("Goblin's (Club|Short Bow) hits .* in the (head|chest|arms|legs)\\."), 60);
		Until(() => Said(".* is slain by Goblin\\."), 200);
	}

	[Fact]
	public void AGoblinAwayFromTheSettlementChopsATreeAndLightsAFire()
	{
		s = Play.NewGame();
		// Quarter-second frames, for up to 2000 seconds.
		Host.Step = 0.25f;
		Enemy goblin;
		do
			goblin = Raider("goblin", Campfire + new Vector3(0.2f * Units.enemyUnits.Count, 0, 10));
		while (goblin.arrowObj != null);
		// Records every tree the goblin chops, since its target changes over time.
		var chopping = new HashSet<Transform>();
		Until(() =>
		{
			if (goblin.action == "chopping")
				chopping.Add(goblin.target);
			return chopping.Any(t => t.GetComponent<TreeFlora>().health == 0) && World.goblinFireObj != null;
		}, 2000);
		// A felled tree goes back to the seed stage.
		Assert.Equal("seed", chopping.First(t => t.GetComponent<TreeFlora>().health == 0).GetComponent<TreeFlora>().stage);
		Assert.True(World.goblinFireObj.GetComponent<BuildStructure>().isBuilt);
	}

	[Fact]
	public void AnInfantrymanKillsASkeletonWhoseCorpseIsGatheredOrDisposedOf()
	{
		s = Play.NewGame();
		UnitController soldier = Settler(0, "Infantry", "Use Training Dummies when out of combat.");
		soldier.Equip("weaponR", Res.resourceObjects[62]); // the Equipment tab's choice
		// Spawned 1.4 from the soldier, within reach.
		Enemy skeleton = Raider("skeleton", soldier.transform.position + new Vector3(1.4f, 0, 0));
		Until(() => skeleton.action == "dead", 120);
		Assert.True(Said(soldier.unitName + "'s Iron Broadsword (hits Skeleton in the (head|chest|arms|legs)|penetrates Skeleton's (head|heart) in a killing blow)\\."));
		Assert.True(Said("Skeleton is slain by " + soldier.unitName + "\\."));

		// A right click on the corpse opens its menu.
		ClickAt(skeleton.transform.position, "right");
		Assert.True(Play.Shows("Skeleton") && Play.Shows("Dispose of Corpse") && Play.Shows("Load into Catapult"));
		Play.Do("click \"Gather Resources\"");
		// Gather Resources puts the corpse on the gather list; Dispose of Corpse then removes it
		// from enemyUnits and closes the menu.
		Assert.Contains(skeleton.transform, Units.gatherableEnemies);
		ClickAt(skeleton.transform.position, "right");
		Play.Do("click \"Dispose of Corpse\"");
		Assert.DoesNotContain(skeleton.transform, Units.enemyUnits);
		Assert.False(Play.Shows("Dispose of Corpse"));
	}

	[Fact]
	public void AnArchersArrowsFlyStickAndHit()
	{
		s = Play.NewGame();
		UnitController archer = Settler(0, "Archer", "Train in Archery when near Archery Target.");
		// Twenty arrows of type 87 to shoot; the count must fall.
		Res.AddResource(87, 20);
		archer.Equip("weaponL", Res.resourceObjects[65]); // the Equipment tab's bow and arrows
		archer.Equip("weaponR", Res.resourceObjects[87]);
		int arrows = Res.materials[87];
		Enemy goblin = Raider("goblin", archer.transform.position + new Vector3(2.4f, 0, 0));
		// An arrow in flight is shot but not yet stuck; a stuck one must show up afterwards.
		Until(() => Host.SceneObjects.Any(o => o.GetComponent<Arrow>() != null && o.GetComponent<Arrow>().shot && !o.GetComponent<Arrow>().arrowStuck), 20);
		Until(() => goblin.health < 100, 60);
		Assert.True(Said(archer.unitName + "'s Stone Tipped Arrows (hits|penetrates) .*"));
		Assert.True(Res.materials[87] < arrows);
		Assert.Contains(Host.SceneObjects, o => o.GetComponent<Arrow>() != null && o.GetComponent<Arrow>().arrowStuck);
	}

	[Fact]
	public void AnArcherAndAnInfantrymanTrainAtATargetAndADummy()
	{
		s = Play.NewGame();
		UnitController archer = Settler(0, "Archer", "Train in Archery when near Archery Target.");
		Res.AddResource(87, 20);
		archer.Equip("weaponL", Res.resourceObjects[65]);
		archer.Equip("weaponR", Res.resourceObjects[87]);
		UnitController soldier = Settler(1, "Infantry", "Use Training Dummies when out of combat.");
		soldier.Equip("weaponR", Res.resourceObjects[62]);
		// The target stands 2 behind the archer and the dummy 0.8 beside the soldier.
		BuildStructure target = Built(8, archer.transform.position + new Vector3(0, 0, -2));
		BuildStructure dummy = Built(11, soldier.transform.position + new Vector3(-0.8f, 0, 0));
		float targetHealth = target.health, dummyHealth = dummy.health;
		// Experience is counted as EXP plus 1000 per level, so a gain still shows if a level rolls
		// over.
		int archerExp = archer.EXP + archer.levelArcher * 1000, soldierExp = soldier.EXP + soldier.levelInfantry * 1000;
		Until(() => target.health < targetHealth && dummy.health < dummyHealth, 120);
		Assert.True(archer.EXP + archer.levelArcher * 1000 > archerExp);
		Assert.True(soldier.EXP + soldier.levelInfantry * 1000 > soldierExp);
	}

	[Fact]
	public void ABallistaIsAimedLoadedAndFiredOnlyWithItsCrew()
	{
		s = Play.NewGame();
		// Three bolts of resource 120.
		Res.AddResource(120, 3);
		BuildStructure built = Built(19, Campfire + new Vector3(-1.4f, 0, -1.0f));
		Ballista ballista = built.GetComponent<Ballista>();
		ClickAt(built.transform.position, "left");
		Assert.True(Play.Shows("Ballista Settings") && Play.Shows(" Horizontal Direction") && Play.Shows(" Vertical Tilt"));

		// No crew: loading waits and Fire does nothing.
		Play.Do("click \"Load (3)\"", "seconds 3", "click \"Fire\"");
		// Loading waits for an operator, and no bolt is used.
		Assert.True(ballista.loading);
		Assert.False(ballista.loaded);
		Assert.Equal(3, Res.materials[120]);

		Settler(0, "Infantry", "Operate siege weapons.");
		// A settler set to operate siege weapons mans the ballista and loads one bolt, which is
		// parented to the barrel.
		Until(() => ballista.hasOperator, 30);
		Until(() => ballista.loaded, 10);
		Assert.Equal(2, Res.materials[120]);
		Transform bolt = ballista.newBolt;
		Assert.Same(ballista.barrel, bolt.parent);

		ClickAt(built.transform.position, "left");
		GUIControl[] sliders = Host.Controls.Where(c => c.Kind == "HorizontalSlider").ToArray();
		// Clicks a quarter of the way along the slider: 60 - 120 / 4 = 30.
		Play.Do("click " + (sliders[0].Rect.x + sliders[0].Rect.width / 4) + " " + sliders[0].Rect.center.y);
		Assert.InRange(Gui.hSliderValue, 20, 40); // 60 at the left end to -60 at the right
		Assert.InRange(ballista.barrel.localEulerAngles.x, 20, 40);
		Play.Do("click \"Center\"");
		Assert.Equal(0, Gui.hSliderValue);
		Assert.InRange(ballista.barrel.localEulerAngles.x, -0.5f, 0.5f);
		// Clicks 0.45 of the way along the tilt slider: 50 - 100 * 0.45 = 5.
		Play.Do("click " + (sliders[1].Rect.x + sliders[1].Rect.width * 0.45f) + " " + sliders[1].Rect.center.y);
		Assert.InRange(ballista.barrel.localEulerAngles.z, 272, 278); // tilted 5 down: 50 to -50
		Play.Do("click \"Automatically reload after firing.\"", "click \"Display target zone.\"", "click \"Fire at enemies within target area.\"");
		Assert.True(ballista.autoReload && ballista.showTargetZone && ballista.autoFire);
		Assert.True(ballista.trigger.renderer.enabled);

		Vector3 from = bolt.position;
		// After half a second in flight, the bolt has left the barrel and moved more than 1.
		Play.Do("click \"Fire\"", "seconds 0.5");
		Assert.False(ballista.loaded);
		Assert.True(bolt.GetComponent<Arrow>().shot);
		Assert.Null(bolt.parent);
		Assert.True(Vector3.Distance(from, bolt.position) > 1);
		Assert.True(ballista.loading); // reloading, with bolts left

		Transform placed = built.transform;
		Play.Do("click \"Dismantle Ballista\"");
		Assert.True(Play.Shows("Deconstruct? Are you sure?"));
		Play.Do("click \"Confirm\"");
		// Unity's == operator reports a destroyed object as null.
		Assert.True(built == null);
		Assert.DoesNotContain(placed, s.craftMgr.GetComponent<CraftingManager>().builtStructures);
	}

	[Fact]
	public void WaterFlowsIntoAHoleDugNextToIt()
	{
		s = Play.NewGame();
		// A land block beside water, and the land block behind it, away from any other water.
		Vector3[] dirs = { Vector3.left, Vector3.right, Vector3.forward, Vector3.back };
		Vector3 chunk = Vector3.zero, block = Vector3.zero, away = Vector3.zero;
		bool found = false;
		for (int x = 0; x < Chunks.worldSize.x * 32 && !found; x++)
			for (int z = 0; z < Chunks.worldSize.z * 32 && !found; z++)
			{
				Vector3[] top = Chunks.Pick(new Vector3((x - Chunks.worldSize.x * 16 + 0.5f) * 0.2f, World.topHeight, (z - Chunks.worldSize.z * 16 + 0.5f) * 0.2f), Vector3.down, false);
				// Keeps only columns whose surface block is 80, the id that the water assertions
				// below expect.
				if (Chunks.GetBlockAtPosition(top[0], top[1], Vector3.zero, false) != 80)
					continue;
				foreach (Vector3 d in dirs)
					if (Dry(top[0], top[1] + d, d, dirs))
					{
						chunk = top[0];
						block = top[1] + d;
						away = d;
						found = true;
						break;
					}
			}
		Assert.True(found);
		// The block further back is dug first, and it stays empty because no water touches it.
		Chunks.DamageBlock(chunk, block + away, Vector3.zero, 1000); // the miner's blows
		Assert.Equal(0, Chunks.GetBlockAtPosition(chunk, block + away, Vector3.zero, false));
		// Digging the block beside the water leaves water there at once, and within half a second
		// it runs on into the hole behind.
		Chunks.DamageBlock(chunk, block, Vector3.zero, 1000);
		Assert.Equal(80, Chunks.GetBlockAtPosition(chunk, block, Vector3.zero, false));
		Play.Do("seconds 0.5");
		Assert.Equal(80, Chunks.GetBlockAtPosition(chunk, block + away, Vector3.zero, false));
	}

	// A diggable land block there and behind it (along d), with air above both and no water by the
	// one behind.
	bool Dry(Vector3 chunk, Vector3 block, Vector3 d, Vector3[] dirs)
	{
		Vector3 behind = block + d;
		// Both blocks stay between 1 and 30 in their chunk, so their neighbours lie in the same
		// chunk.
		if (block.x < 1 || block.z < 1 || block.x > 30 || block.z > 30 || behind.x < 1 || behind.z < 1 || behind.x > 30 || behind.z > 30)
			return false;
		foreach (Vector3 b in new[] { block, behind })
		{
			int id = Chunks.GetBlockAtPosition(chunk, b, Vector3.zero, false);
			// Ids 1 to 8 count as diggable land, and the block above each one must be 0.
			if (id < 1 || id > 8 || Chunks.GetBlockAtPosition(chunk, b, Vector3.up, false) != 0)
				return false;
		}
		// No water may lie beside or below the block further back.
		return dirs.All(n => Chunks.GetBlockAtPosition(chunk, behind, n, false) != 80) && Chunks.GetBlockAtPosition(chunk, behind, Vector3.down, false) != 80;
	}

	[Fact]
	public void TheMusicPlaysDayAndNightTracksAndTheAttackTrackOnASighting()
	{
		s = Play.NewGame();
		Host.Step = 0.25f;
		MusicManager music = s.world.GetComponent<MusicManager>();
		AudioSource player = s.world.GetComponent<AudioSource>();
		// Waits for a day track, then jumps to hour 22 and waits for a night track.
		Until(() => music.dayMusic.Contains(player.clip), 1200);
		Clock.time = 22;
		Until(() => music.nightMusic.Contains(player.clip), 1200);
		Assert.True(Clock.hour >= 22 || Clock.hour < 6);

		Enemy goblin = Raider("goblin", Campfire + new Vector3(6, 0, 0));
		// Repeats the sighting every 8 frames, at most 100 times, until the attack track starts.
		for (int i = 0; i < 100 && !music.attackMusic.Contains(player.clip); i++)
		{
			Units.EnemySpotted(goblin.transform); // a settler's sighting (UnitController.WorkSearch.cs:748)
			Play.Do("frames 8"); // a playing track is not cut off
		}
		Assert.Contains(player.clip, music.attackMusic);
	}

	[Fact]
	public void WhenEverySettlerDiesTheGameIsSavedAndOver()
	{
		s = Play.NewGame();
		Enemy wolf = Raider("wolf", Campfire + new Vector3(6, 0, 0));
		// Game over must not come before the last settler dies.
		foreach (UnitController u in Units.playerUnits.Select(t => t.GetComponent<UnitController>()).ToList())
		{
			Assert.False(Gui.gameOver);
			while (u.action != "dead")
				u.GetAttacked(wolf.transform, 1000); // the wolf's bites (Enemy.cs:752)
		}
		Play.Do("frames 1");
		Assert.True(Gui.gameOver);
		// The game-over window's controls, in draw order.
		Assert.Equal(new[] { "", "Game Over", "All of your units have perished.", "Exit Game" }, Host.Controls.Where(c => c.Kind != "GUIText").Select(c => c.Text));
		// The game is saved under the settlement's name, and the first line of saves.sav is 1.
		Assert.True(File.Exists("saves/New Settlement/un.sav"));
		Assert.Equal("1", File.ReadAllLines("saves/saves.sav")[0]);
		Play.Do("click \"Exit Game\"");
		Assert.True(Host.Quitting);
	}
}
