// Builds in code what the game's Unity scene held: the manager objects, the references and numbers
// the inspector set, blank art, and the prefab templates that carry no data (SceneBuilder.Prefabs.cs
// makes the data-carrying ones from start/prefabs.txt). Also the TerrainGen3 test scene.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public partial class SceneBuilder
{
	// The scene's manager objects (SCENE.md section 1).
	public GameObject world, chunkMgr, waterMgr, designMgr, terrainMgr, resourceMgr, unitMgr, controller, guiMgr, craftMgr, timeMgr, map, optionsObj;
	public GameObject pickBox, bedRock, sun, fps, terrainGen;

	// The game's scene and prefabs; dataPath defaults to start/prefabs.txt. Host.Frame() then runs it.
	public static SceneBuilder Build(string dataPath = null)
	{
		Host.Reset();
		var b = new SceneBuilder();
		b.BuildScene();
		b.BuildPrefabs(dataPath ?? DataPath());
		return b;
	}

	// Where prefabs.txt is: under the working folder (the repo root or start/), else beside the program.
	public static string DataPath()
	{
		foreach (string p in new[] { "start/prefabs.txt", "prefabs.txt" })
			if (File.Exists(p))
				return p;
		return Path.Combine(AppContext.BaseDirectory, "prefabs.txt");
	}

	void BuildScene()
	{
		optionsObj = Obj("Options");
		resourceMgr = Obj("ResourceManager");
		guiMgr = Obj("GUIManager");
		world = Obj("World");
		controller = Obj("Controller");
		timeMgr = Obj("TimeManager");
		map = Obj("Map");
		chunkMgr = Obj("ChunkManager");
		waterMgr = Obj("WaterManager");
		designMgr = Obj("DesignManager");
		craftMgr = Obj("CraftingManager");
		terrainMgr = Obj("TerrainObjectManager");
		unitMgr = Obj("UnitManager");

		// Components are created, and so started, in the order SCENE.md section 4 asks for.
		optionsObj.AddComponent<options>();
		resourceMgr.AddComponent<ResourceManager>();
		var gui = guiMgr.AddComponent<GUIManager>();
		var wm = world.AddComponent<WorldManager>();
		var cp = controller.AddComponent<ControlPlayer>();
		var tm = timeMgr.AddComponent<TimeManager>();
		var noise = world.AddComponent<Noise>();
		var mm = map.AddComponent<mapManager>();
		var cm = chunkMgr.AddComponent<ChunkManager>();
		var wat = waterMgr.AddComponent<WaterManager>();
		var dm = designMgr.AddComponent<DesignManager>();
		var craft = craftMgr.AddComponent<CraftingManager>();
		var tom = terrainMgr.AddComponent<TerrainObjectManager>();
		var music = world.AddComponent<MusicManager>();
		var um = unitMgr.AddComponent<UnitManager>();
		world.AddComponent<AudioSource>();

		Transform W = world.transform, CM = chunkMgr.transform, WA = waterMgr.transform, DM = designMgr.transform,
			TO = terrainMgr.transform, RM = resourceMgr.transform, UM = unitMgr.transform, CP = controller.transform,
			GM = guiMgr.transform, CR = craftMgr.transform, TM = timeMgr.transform, MM = map.transform, OP = optionsObj.transform;

		// Chunks are 32 x 1 x 32 blocks: the code wraps block offsets at 32 (DesignManager.ParseRoad,
		// Designation.GetWorldRoads, BuildStructure.cs:401), a Large world (16 chunks) fills the 512 noise
		// maps, raids spawn along +-25.6 of a Small one (UnitManager.Invade). One block level a chunk
		// (ChunkManager.cs:9), 48 levels of 0.2 between StartGame's bedrock (-4.9) and topHeight (4.7).
		// 8 x 48 x 8 chunks until StartGame sizes the world from mapSize; voxelSize is set again in
		// WorldManager.Start.
		wm.chunkSizeX = wm.chunkSizeZ = 32;
		wm.chunkSizeY = 1;
		wm.worldSizeX = wm.worldSizeZ = 8;
		wm.worldSizeY = 48;
		wm.voxelSize = 0.2f;
		wm.chunkMgrObj = CM; wm.designMgrObj = DM; wm.terrainObjMgr = TO; wm.resourceMgrObj = RM; wm.mapMgrObj = MM;
		wm.unitMgrObj = UM; wm.controllerObj = CP; wm.GUIMgrObj = GM; wm.craftMgrObj = CR; wm.optionsMgrObj = OP;
		wm.timeMgrObj = TM; wm.waterChunk = WA;

		// The box the camera rays hit first (tag PickPlane); layer 8 keeps it out of the click rays
		// (ControlPlayer.cs:154,219). StartGame scales it to the world.
		pickBox = Obj("PickBox");
		pickBox.AddComponent<BoxCollider>();
		pickBox.tag = "PickPlane";
		pickBox.layer = 8;
		pickBox.transform.localScale = new Vector3(25.4f, 9.4f, 25.4f);
		wm.pickBox = pickBox.transform;
		// A 10 x 10 plane that StartGame scales and moves under the world; out of sight until then.
		bedRock = MeshObj("Bedrock");
		bedRock.transform.position = new Vector3(0, 200, 0);
		wm.bedRock = bedRock.transform;

		// Coast masks are 512 x 512 (Noise.CreateNoiseMaps), subtracted from the height: a sea along the
		// map's low-x edge; rivers where the ridge noise is near its crest (0.25 at most), sand a little wider.
		noise.coastal = new[] { CoastMask() };
		noise.riverCurve = RiverCurve(0.2f);
		noise.riverSandCurve = RiverCurve(0.19f);
		music.dayMusic = Clips();
		music.nightMusic = Clips();
		music.attackMusic = Clips();
		music.stings = Clips();
		music.optionsMgrObj = OP;

		cm.worldMgrObj = W; cm.terrainObjMgr = TO; cm.waterChunk = WA;
		cm.fullStoneMesh = new Mesh();
		wat.worldMgrObj = W; wat.chunkMgrObj = CM;
		dm.chunkMgrObj = CM; dm.resourceMgrObj = RM; dm.worldMgrObj = W; dm.terrainMgrObj = TO;
		dm.chunkSizeX = dm.chunkSizeZ = 32;
		dm.buildObject = MeshObj("BuildObject", DM).transform;
		dm.mineObject = MeshObj("MineObject", DM).transform;
		dm.buildSelector = MeshObj("BuildSelector", DM).transform;
		dm.mineSelector = MeshObj("MineSelector", DM).transform;
		Art(dm);
		tom.worldObjMgr = W; tom.unitMgr = UM;
		craft.GUIMgrObj = GM; craft.designMgrObj = DM; craft.resourceMgrObj = RM; craft.chunkMgrObj = CM; craft.unitMgrObj = UM;

		um.GUIMgrObj = GM; um.worldMgrObj = W; um.chunkMgrObj = CM; um.terrainObjMgr = TO; um.designMgrObj = DM;
		um.resourceMgrObj = RM; um.craftingMgrObj = CR; um.optionsMgrObj = OP; um.timeMgrObj = TM; um.controllerObj = CP;
		// The marker a selected unit's walk target shows (UnitController.ReEquipAndFindPath.cs:352), hidden until then.
		GameObject dest = MeshObj("Destination");
		dest.GetComponent<MeshRenderer>().enabled = false;
		um.destination = dest.transform;

		// The camera rig: ControlPlayer moves this object; its child camera looks down on it.
		CP.position = new Vector3(0.1f, 2, -0.1f);
		cp.worldMgrObj = W; cp.chunkMgrObj = CM; cp.craftMgrObj = CR; cp.designMgrObj = DM; cp.GUIMgrObj = GM;
		cp.optionsMgrObj = OP; cp.resourceMgrObj = RM;
		cp.topHeight = 10; // above the world top (4.8): the start of downward picks (ControlPlayer.cs:92)
		GameObject cam = Obj("Camera", CP);
		cam.AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.localPosition = new Vector3(0, 4, -4);
		cam.transform.localEulerAngles = new Vector3(45, 0, 0);
		cp.Camera = cam.transform;

		gui.controllerObj = CP; gui.resourceMgrObj = RM; gui.designMgrObj = DM; gui.craftMgrObj = CR;
		gui.optionsMgrObj = OP; gui.unitMgrObj = UM; gui.worldMgrObj = W;
		GameObject loading = Obj("Loading", GM);
		loading.AddComponent<GUIText>();
		gui.loadingObj = loading.transform;
		// The top bar (GUIManager.InGame.cs:39) spans the three 24 px high buttons drawn at y 32: Design,
		// Structures and Resources, 240 wide and 16 apart (GUIManager.cs:262-267).
		gui.topTotal = 3;
		gui.topStartY = 32;
		gui.topButtonHeight = 24;
		gui.topButtonWidth = 240;
		gui.topXSpacing = 16;
		gui.skin = new GUISkin();
		Art(gui);

		sun = Obj("Sun");
		sun.AddComponent<Light>();
		sun.transform.eulerAngles = new Vector3(50, -30, 0);
		tm.unitMgrObj = UM; tm.GUIMgrObj = GM; tm.resourceMgrObj = RM; tm.worldMgrObj = W;
		tm.sunLight = tm.sun = sun.transform;
		tm.lightTexture = LightTexture();

		BuildMap(mm, OP, W);

		fps = Obj("FPS");
		fps.AddComponent<GUIText>();
		fps.AddComponent<FPS>();

		// Prefab templates that carry no data.
		cm.chunkObject = Template(MeshObj("Chunk")).transform;
		GameObject waterChunk = MeshObj("WaterChunk");
		waterChunk.AddComponent<WaterChunk>();
		wat.waterChunkObj = Template(waterChunk).transform;
		cm.tree = tom.treeObject = MakeTree();
		cm.shrub = tom.shrubObject = MakeShrub();
		cm.fence = MakeFence();
		cm.fullWheat = MakeCrop("FullWheat"); cm.halfWheat = MakeCrop("HalfWheat");
		cm.fullCorn = MakeCrop("FullCorn"); cm.halfCorn = MakeCrop("HalfCorn");
		cm.fullPumpkin = MakeCrop("FullPumpkin"); cm.halfPumpkin = MakeCrop("HalfPumpkin");
		cm.fullPotato = MakeCrop("FullPotato"); cm.halfPotato = MakeCrop("HalfPotato");
		cm.fullTurnip = MakeCrop("FullTurnip"); cm.halfTurnip = MakeCrop("HalfTurnip");
		cm.fullCarrot = MakeCrop("FullCarrot"); cm.halfCarrot = MakeCrop("HalfCarrot");
		cm.fullFlax = MakeCrop("FullFlax"); cm.halfFlax = MakeCrop("HalfFlax");
		cm.fullCotton = MakeCrop("FullCotton"); cm.halfCotton = MakeCrop("HalfCotton");
		dm.debugGizmo = Template(Rend("DebugGizmo")).transform;
		cp.selector = MakeDesignation("Selector", dm.debugGizmo);
		dm.farmDesignation = MakeDesignation("FarmDesignation", dm.debugGizmo);
		dm.roadDesignation = MakeDesignation("RoadDesignation", dm.debugGizmo);
		cp.targetBox = Template(Rend("TargetBox")).transform;
		GameObject startSel = MeshObj("StartSelector");
		var ss = startSel.AddComponent<StartSelector>();
		ss.voxelSize = 0.2f;
		Art(ss);
		gui.mapSelector = Template(startSel).transform;
	}

	// The world map: the map object is the map camera's rig (moved by MapControls); the 25 mesh pieces,
	// the pick plane and the selector stay where mapManager's pick maths puts the map: 256 x 32 x 256
	// voxels of 0.05 from (993.6, 0, -6.4).
	void BuildMap(mapManager mm, Transform opt, Transform worldObj)
	{
		mm.optionsMgrObj = opt;
		mm.worldMgr = worldObj;
		mm.sun = sun.transform;
		map.transform.position = new Vector3(1000, 0, 0);
		GameObject cam = Obj("MapCamera", map.transform);
		Camera c = cam.AddComponent<Camera>();
		c.enabled = false;
		c.orthographic = true;
		c.orthographicSize = 6.4f; // the whole map (View2D zooms to 2)
		c.farClipPlane = 2000;
		cam.transform.localPosition = new Vector3(0, 950, 0);
		cam.transform.localEulerAngles = new Vector3(90, 0, 0);
		mm.mapCamera = cam.transform;
		GameObject meshes = Obj("WorldMap");
		meshes.transform.position = new Vector3(993.6f, 0, -6.4f);
		mm.mapMesh = new Transform[25];
		for (int i = 0; i < 25; i++)
			mm.mapMesh[i] = MeshObj("MapMesh" + i, meshes.transform).transform;
		GameObject plane = Obj("MapPickPlane");
		BoxCollider box = plane.AddComponent<BoxCollider>();
		box.size = new Vector3(12.8f, 0, 12.8f);
		plane.tag = "PickPlane";
		plane.layer = 8;
		plane.transform.position = new Vector3(1000, 1.6f, 0);
		mm.selector = MeshObj("MapSelector").transform;
		mm.colorMaterial = Mat();
		mm.terrainColors = Tex(65, 16); // rows 11 (forest) and 15 (land) read at x = 64 * height
		mm.riverCurve = RiverCurve(0.2f);
		// One continent in the middle of the 256 map, about 40% of it, found in a few dozen rerolls.
		mm.continentFrequency = 0.004f;
		mm.continentPersistence = 0.5f;
		// Ridges that lift some land into hills (level > 12) and mountains (> 20), most of it lowland.
		mm.mountainFrequency = 0.01f;
		mm.mountainPersistence = 1;
		mm.mountainOffset = 0.8f;
		mm.mountainGain = 2;
	}

	// Rows fog, ambient and sun, read at x = hour / 24 * 256: grey from black at midnight to white at noon.
	static Texture2D LightTexture()
	{
		Texture2D t = Tex(257, 3);
		for (int x = 0; x < 257; x++)
		{
			float day = 0.5f - 0.5f * (float)Math.Cos(x / 256.0 * 2 * Math.PI);
			for (int row = 0; row < 3; row++)
				t.SetPixel(x, row, new Color(day, day, day, 1));
		}
		return t;
	}

	// 0 below `start`, rising to 0.3 at the ridge crest (0.25): the 0.065 and 0.02 river marks of
	// mapManager.cs:291,385 fall a little inside the crest, and a river cuts 0.6 into the height map.
	static AnimationCurve RiverCurve(float start)
	{
		return new AnimationCurve(new Keyframe(0, 0), new Keyframe(start, 0), new Keyframe(0.25f, 0.3f));
	}

	// White at the edge, fading to black 48 pixels in (the land of a Small world is 256 pixels wide).
	static Texture2D CoastMask()
	{
		Texture2D t = Tex(512, 512);
		for (int x = 0; x < 48; x++)
			for (int y = 0; y < 512; y++)
				t.SetPixel(x, y, Color.white * (1 - x / 48f));
		return t;
	}

	static Transform MakeTree()
	{
		GameObject tree = Obj("Tree");
		tree.tag = "Tree";
		var flora = tree.AddComponent<TreeFlora>();
		flora.health = 100; // grown: new trees never get a health (ChunkManager.cs:836)
		Art(flora);
		var box = tree.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 0.4f, 0);
		box.size = new Vector3(0.2f, 0.8f, 0.2f);
		foreach (string part in new[] { "treestump", "sapling1", "sapling2" })
			Rend(part, tree.transform);
		for (int i = 1; i <= 6; i++)
		{
			Rend("treeround" + i, tree.transform);
			Rend("treepine" + i, tree.transform);
		}
		return Template(tree).transform;
	}

	static Transform MakeShrub()
	{
		GameObject shrub = Obj("Shrub");
		shrub.tag = "Shrub";
		var box = shrub.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 0.1f, 0);
		box.size = new Vector3(0.2f, 0.2f, 0.2f);
		for (int i = 1; i <= 3; i++)
			Rend("shrub" + i, shrub.transform);
		GameObject particles = Obj("ShrubParticles");
		particles.AddComponent<ParticleSystem>();
		particles.AddComponent<particleDestroy>();
		particles.tag = "Particles";
		shrub.AddComponent<Shrub>().shrubParticles = Template(particles).transform;
		return Template(shrub).transform;
	}

	static Transform MakeFence()
	{
		GameObject fence = Obj("Fence");
		fence.tag = "Fence";
		fence.AddComponent<Fence>();
		Rend("FENCE01", fence.transform);
		Rend("FENCE03", fence.transform);
		return Template(fence).transform;
	}

	static Transform MakeCrop(string name)
	{
		GameObject crop = Rend(name);
		crop.tag = "Crop";
		return Template(crop).transform;
	}

	// The box ControlPlayer drags out and the farm and road zones: one cell (0.2) from its corner
	// pivot, scaled by cell counts. Layer 9 keeps zones out of the left-click ray that selects units.
	static Transform MakeDesignation(string name, Transform gizmo)
	{
		GameObject go = MeshObj(name);
		go.tag = "Designation";
		go.layer = 9;
		var box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(0.1f, 0.1f, 0.1f);
		box.size = new Vector3(0.2f, 0.2f, 0.2f);
		var d = go.AddComponent<Designation>();
		d.growthRate = 10; // a farm tick every 4 s (Designation.cs:148)
		d.replant = true; // a new farm is seeded only while set (Designation.cs:436); its menu offers "Do Not Reseed"
		d.debugGizmo = gizmo;
		Art(d);
		return Template(go).transform;
	}

	// TerrainGen3's own scene: its object, the cube it fills the terrain with, a camera over it.
	public static SceneBuilder BuildTerrainGen3()
	{
		Host.Reset();
		var b = new SceneBuilder();
		GameObject cube = MeshObj("cube");
		cube.AddComponent<BoxCollider>();
		b.terrainGen = Obj("TerrainGen3");
		b.terrainGen.AddComponent<TerrainGen3>().cube = Template(cube);
		GameObject cam = Obj("Camera");
		cam.AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(32, 60, -30);
		cam.transform.LookAt(new Vector3(32, 8, 32));
		return b;
	}

	public static GameObject Obj(string name, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			go.transform.localScale = new Vector3(1, 1, 1);
		}
		return go;
	}

	static GameObject Rend(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>().material = Mat();
		return go;
	}

	static GameObject MeshObj(string name, Transform parent = null)
	{
		GameObject go = Rend(name, parent);
		go.AddComponent<MeshFilter>();
		return go;
	}

	public static Texture2D Tex(int w = 1, int h = 1) => new Texture2D(w, h);
	public static Material Mat() => new Material();
	public static AudioClip Clip() => new AudioClip();

	public static AudioClip[] Clips(int n = 1)
	{
		var clips = new AudioClip[n];
		for (int i = 0; i < n; i++)
			clips[i] = Clip();
		return clips;
	}

	public static GameObject Template(GameObject go)
	{
		Host.MakePrefab(go);
		return go;
	}

	// The art slots the inspector filled: each still-empty texture, material, clip, skin or font
	// field of c gets a blank placeholder.
	static void Art(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (f.GetValue(c) != null)
				continue;
			Type t = f.FieldType;
			object art = t == typeof(Texture2D) ? Tex() : t == typeof(Material) ? Mat() : t == typeof(AudioClip) ? Clip()
				: t == typeof(GUISkin) ? new GUISkin() : t == typeof(Font) ? (object)new Font() : null;
			if (art != null)
				f.SetValue(c, art);
		}
	}
}
