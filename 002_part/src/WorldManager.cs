/*
 * Builds and runs a voxel world and coordinates the other manager objects around it. StartGame
 * turns mapSize into world dimensions, scales the pick box and bedrock to fit, and then either
 * generates a fresh map through Noise and ChunkManager or loads chunk data followed by each
 * manager's saved state from a folder. NewWorldStuff fills a new world with animals, six starting
 * units around a campfire and a random stock of materials. SaveGame rewrites the shared saves
 * index, backs up the settlement's per-manager files, asks each manager to save, and restores a
 * manager's backup when its save reports an error. Update toggles pause through Time.timeScale.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;

public class WorldManager : MonoBehaviour
{
        /// <summary>
        /// World sizes are counted in chunks and chunk sizes in voxels. StartGame sets the world
        /// sizes from mapSize. The chunk sizes are read but never assigned by this class, so they
        /// must already hold values before StartGame runs.
        /// </summary>
        public int worldSizeX, worldSizeZ, worldSizeY, chunkSizeX, chunkSizeZ, chunkSizeY;
        /// <summary>
        /// Start overwrites this with 0.2, so any value set in the inspector is replaced before
        /// StartGame uses it.
        /// </summary>
        public float voxelSize;
        public Transform newChunkObj, chunkMgrObj, designMgrObj, terrainObjMgr, resourceMgrObj, mapMgrObj, unitMgrObj;
        public Transform controllerObj, GUIMgrObj, craftMgrObj, optionsMgrObj, timeMgrObj;
        public Transform waterChunk, pickBox, bedRock;
        public Transform campfireObj, goblinFireObj;
        public float mineralCopper, mineralTin, mineralIron, mineralCoal;
        /// <summary>
        /// Each value is a per-pass probability from 0 to 1. In NewWorldStuff it is compared as
        /// Random.Range(0, 100) &lt; value * 100, so 0.25 lets rolls 0 to 24 through, which is 25
        /// out of 100.
        /// </summary>
        public float animalSheep, animalBoar, animalChicken;
        /// <summary>
        /// StartGame sets silverChance to 1 or 2, because the integer Range excludes its upper
        /// bound, and sets goldChance to 1.
        /// </summary>
        public int silverChance, goldChance;
        /// <summary>
        /// Y coordinate of the world's top layer. CreateNewWorldUnits starts its downward pick ray
        /// from this height.
        /// </summary>
        public float topHeight;
        public Vector3 pickArray;
        public string settlementName, mapSize;
        public bool paused;
        /// <summary>
        /// Scratch lists for SaveGame. They are filled from the index file and cleared at the end
        /// of each save, so they must be empty when a save starts.
        /// </summary>
        public List<string> loadSettlementNames, loadDayCounters, loadUnitCounters,loadWorldSizes, loadLastPlays;
        /// <summary>
        /// Entry count read from the first line of the saves index.
        /// </summary>
        public int numberOfLoadGames;
        /// <summary>
        /// These four settings are passed directly to Noise.NewMap when a new world is generated.
        /// </summary>
        public float mountains, trees;
        public bool river, coast;

        // Use this for initialization
        void Start ()
        {
                // Runs before the config loads, so every size that StartGame and GetEdgePosition
                // derive later is based on 0.2.
                voxelSize = 0.2f;
                optionsMgrObj.GetComponent<options>().LoadConfig();
        }
	
        // Update is called once per frame
        void Update ()
        {
                // Each frame the pause key flips between running and stopped. Only a timeScale of
                // exactly 1 counts as running, so any other value, including the 0 that a failed
                // save sets, is changed back to 1 on the next press.
                if (optionsMgrObj.GetComponent<options>().GetPauseKey()) {
                        if (Time.timeScale == 1f) {
                                GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Game paused.", null, false);
                                Time.timeScale = 0f;
                        } else {
                                GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Game resumed.", null, false);
                                Time.timeScale = 1f;
                        }
                }
        }
	
        /// <summary>
        /// An empty gameFolder starts a new world, and any other value loads that save folder. If
        /// mapSize is not "Small", "Medium" or "Large", the world sizes keep their previous values.
        /// </summary>
        public void StartGame(string gameFolder)
        {
                if (mapSize == "Small") {
                        worldSizeX = 8;
                        worldSizeZ = 8;
                        worldSizeY = 48;
                } else if (mapSize == "Medium") {
                        worldSizeX = 12;
                        worldSizeZ = 12;
                        worldSizeY = 48;
                } else if (mapSize == "Large") {
                        worldSizeX = 16;
                        worldSizeZ = 16;
                        worldSizeY = 48;
                }
		
                // Each axis is chunk size × world size × voxelSize, less one voxel. For example,
                // if chunkSizeX were 16, a Small map gives 16 × 8 × 0.2 − 0.2 = 25.4.
                pickBox.localScale = new Vector3(chunkSizeX * worldSizeX * voxelSize - voxelSize, chunkSizeY * worldSizeY * voxelSize - voxelSize, chunkSizeZ * worldSizeZ * voxelSize - voxelSize);
                // The bedrock has zero height and covers the same X/Z span as the pick box, scaled
                // down by 0.1.
                bedRock.localScale = (new Vector3(chunkSizeX * worldSizeX * voxelSize - voxelSize, 0f, chunkSizeZ * worldSizeZ * voxelSize - voxelSize))*0.1f;
                // With worldSizeY 48 this places the bedrock at y = −4.8 − 0.1 = −4.9. That
                // mirrors topHeight on the next line, which is 4.8 − 0.1 = 4.7.
                bedRock.position = new Vector3(0f, (worldSizeY * .1f) * -1f - .1f, 0f);
                topHeight = worldSizeY * .1f - .1f;
		
                // The load order matters. Chunks load first so the managers that follow have a
                // world to load into, DesignManager is initialised before its own LoadGame, and
                // OnTheHour runs only after the time state has been restored.
                if (gameFolder == string.Empty) {
                        CreateNewWorld();
                } else {
                        CreateWorldChunks(gameFolder);
                        unitMgrObj.GetComponent<UnitManager>().LoadGame(gameFolder);
                        resourceMgrObj.GetComponent<ResourceManager>().LoadGame(gameFolder);
                        terrainObjMgr.GetComponent<TerrainObjectManager>().LoadGame(gameFolder);
                        designMgrObj.GetComponent<DesignManager>().Init();
                        designMgrObj.GetComponent<DesignManager>().LoadGame(gameFolder);
                        craftMgrObj.GetComponent<CraftingManager>().LoadGame(gameFolder);
                        timeMgrObj.GetComponent<TimeManager>().LoadGame(gameFolder);
                        timeMgrObj.GetComponent<TimeManager>().OnTheHour();
                }
		
                // Both new and loaded games reach this point, so these values are re-rolled on
                // every start rather than read from the save.
                silverChance = UnityEngine.Random.Range(1, 3);
                goldChance = 1;
                controllerObj.GetComponent<ControlPlayer>().canControl = true;
                // Setting the shown level to the full world height exposes every layer when play
                // begins.
                chunkMgrObj.GetComponent<ChunkManager>().shownZLevel = worldSizeY;
		
                // Init runs here on both paths, so a loaded game calls it twice: once before its
                // LoadGame and once here.
                designMgrObj.GetComponent<DesignManager>().Init();
        }
	
        public void CreateNewWorld()
        {
                // Noise prepares the map from the terrain settings first. The empty folder
                // argument then makes CreateWorldChunks build new chunk data instead of loading
                // it.
                GetComponent<Noise>().NewMap(mountains, trees, river, coast);
                CreateWorldChunks(string.Empty);
        }
	
        public void NewWorldStuff(Vector3 startPosition)
        {
                // Range(20, 30) gives 20 to 29, and the loop runs with <=, so there are 21 to 30
                // passes. Each pass rolls boar, chicken and sheep independently, so one pass can
                // add between zero and three animals, all requested at Vector3.zero.
                int animalCount = UnityEngine.Random.Range(20, 30);
		
                for (int j = 0; j <= animalCount; j++) {
                        if (UnityEngine.Random.Range(0, 100) < animalBoar * 100f)
                                unitMgrObj.GetComponent<UnitManager>().AddAnimal("boar", Vector3.zero);
				
                        if (UnityEngine.Random.Range(0, 100) < animalChicken * 100f)
                                unitMgrObj.GetComponent<UnitManager>().AddAnimal("chicken", Vector3.zero);
				
                        if (UnityEngine.Random.Range(0, 100) < animalSheep * 100f)
                                unitMgrObj.GetComponent<UnitManager>().AddAnimal("sheep", Vector3.zero);
				
                }
		
                // Units need the world to already exist, because CreateNewWorldUnits picks the
                // ground tile under startPosition. Materials come last.
                CreateNewWorldUnits(startPosition);
                CreateStartMats();
        }
	
        public void CreateNewWorldUnits(Vector3 startPosition)
        {
                // Height is dropped, so units are requested at ground level zero with only X and Z
                // taken from the start position.
                Vector3 startPos = new Vector3(startPosition.x, 0f, startPosition.z);
                Vector3 offset = Vector3.zero;
                List<int> skillAdded = new List<int>();
		
                // Casts straight down from topHeight at the start X/Z. The first two returned
                // vectors are turned into the campfire's world position on the next line.
                Vector3[] tileDetails = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(startPosition.x, topHeight, startPosition.z), Vector3.down, false);
		
                // The structure is placed 0.1 above the picked tile. Its manager references are
                // assigned before Init, and it is registered in builtStructures before GetPosition
                // and AddBlocks are called on it.
                campfireObj = Instantiate(resourceMgrObj.GetComponent<ResourceManager>().buildObjects[7], chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(tileDetails[0], tileDetails[1]) + new Vector3(0, 0.1f, 0), Quaternion.identity) as Transform;
                campfireObj.GetComponent<BuildStructure>().GUIMgrObj = GUIMgrObj;
                campfireObj.GetComponent<BuildStructure>().chunkMgrObj = chunkMgrObj;
                campfireObj.GetComponent<BuildStructure>().craftMgrObj = craftMgrObj;
                campfireObj.GetComponent<BuildStructure>().Init(false);
                craftMgrObj.GetComponent<CraftingManager>().builtStructures.Add(campfireObj);
                campfireObj.GetComponent<BuildStructure>().GetPosition();
                campfireObj.GetComponent<BuildStructure>().AddBlocks(-98);
		
                // Six offsets form a ring around the start: x of −1, −2, −1 voxels on one side and
                // 1, 2, 1 on the other, paired with z of −2, 0 and 2 voxels.
                for (int i = 0; i < 6; i++) {
			
                        if (i == 0)
                                offset = new Vector3(-1f * voxelSize, 0, -2f * voxelSize);	
                        else if (i == 1)
                                offset = new Vector3(-2f * voxelSize, 0, 0f);		
                        else if (i == 2)
                                offset = new Vector3(-1f * voxelSize, 0, 2f * voxelSize);		
                        else if (i == 3)
                                offset = new Vector3(1f * voxelSize, 0, -2f * voxelSize);	
                        else if (i == 4)
                                offset = new Vector3(2f * voxelSize, 0, 0f);		
                        else if (i == 5)
                                offset = new Vector3(1f * voxelSize, 0, 2f * voxelSize);		
			
                        // Range(1, 16) gives 1 to 15. Values 11 to 15 are folded onto 1 to 5, so
                        // skills 1 to 5 each come up 2 times in 15 and skills 6 to 10 each 1 time
                        // in 15.
                        int skillNumber = UnityEngine.Random.Range(1, 16);
			
                        // The loop redraws until it finds a skill that is not already in
                        // skillAdded. Each redraw is folded again at the top of the loop. Six
                        // units draw from ten skills, so at least four remain free on every pass
                        // and the loop can finish.
                        while (true) {
                                bool skillIn = true;
				
                                if (skillNumber == 11)
                                        skillNumber = 1;
                                else if (skillNumber == 12)
                                        skillNumber = 2;
                                else if (skillNumber == 13)
                                        skillNumber = 3;
                                else if (skillNumber == 14)
                                        skillNumber = 4;
                                else if (skillNumber == 15)
                                        skillNumber = 5;
				
                                for (int j = 0; j < skillAdded.Count; j++) {
                                        if (skillNumber == skillAdded[j]) {
                                                skillIn = false;
                                        }
                                }
				
                                if (skillIn == true)
                                        break;
				
                                skillNumber = UnityEngine.Random.Range(1, 16);
			
                        }
			
                        skillAdded.Add(skillNumber);
			
                        Transform newPlayerUnit = null;
			
                        // After folding, skillNumber is always between 1 and 10, so exactly one of
                        // these branches runs.
                        if (skillNumber == 1)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("builder", startPos + offset, true, false);
                        else if (skillNumber == 2)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("miner", startPos + offset, true, false);
                        else if (skillNumber == 3)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("wood chopper", startPos + offset, true, false);
                        else if (skillNumber == 4)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("farmer", startPos + offset, true, false);
                        else if (skillNumber == 5)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("forager", startPos + offset, true, false);
                        else if (skillNumber == 6)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("archer", startPos + offset, true, false);
                        else if (skillNumber == 7)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("blacksmith", startPos + offset, true, false);
                        else if (skillNumber == 8)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("infantry", startPos + offset, true, false);
                        else if (skillNumber == 9)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("carpenter", startPos + offset, true, false);
                        else if (skillNumber == 10)
                                newPlayerUnit = unitMgrObj.GetComponent<UnitManager>().AddUnit("stone mason", startPos + offset, true, false);
			
                        // Each unit is initialised first and then turned to face the campfire
                        // horizontally before SquareUp is called.
                        newPlayerUnit.GetComponent<UnitController>().Init(false);
			
                        newPlayerUnit.GetComponent<UnitController>().LookAtIgnoreHeight(campfireObj.position);
                        newPlayerUnit.GetComponent<UnitController>().SquareUp(false);
                }
		
                // The player controller moves to the start point and gets a random yaw from 130 to
                // 209 degrees, since the integer Range excludes 210.
                controllerObj.GetComponent<ControlPlayer>().MoveToPosition(startPos);
                Vector3 newAngle = controllerObj.eulerAngles;
                newAngle.y = UnityEngine.Random.Range(130, 210);
                controllerObj.eulerAngles = newAngle;
        }
	
        public void CreateStartMats()
        {
		
                // Material 3 receives 18 to 35. lastFood is set from the materials count right
                // after this addition, so it matches the new total.
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, UnityEngine.Random.Range(18, 36));
                resourceMgrObj.GetComponent<ResourceManager>().lastFood = resourceMgrObj.GetComponent<ResourceManager>().materials[3];
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(1, UnityEngine.Random.Range(3, 7));
                // A 0–2 roll times a 0–3 roll gives 0 to 6. Six of the twelve equally likely pairs
                // include a zero, so half the time nothing is added.
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(2, UnityEngine.Random.Range(0, 3) * UnityEngine.Random.Range(0, 4));
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(6, UnityEngine.Random.Range(0, 3));
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(87, UnityEngine.Random.Range(8, 17));
		
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(65, UnityEngine.Random.Range(1, 3));
		
                // Each draw chooses index 61, 62 or 63 separately. If both draws match, that index
                // gets 2.
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(61, 64), 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(61, 64), 1);
		
                // Four separate picks from 68 to 86. Repeated indices stack.
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(68, 87), 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(68, 87), 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(68, 87), 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(68, 87), 1);
		
                // Index 102 always gets one. The next line adds 0 or 1 more to either 102 or 103,
                // so a second item may not appear.
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(102, 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(102, 104), UnityEngine.Random.Range(0, 2));
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(97, 99), 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(93, 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(93, 95), 1);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(UnityEngine.Random.Range(107, 109), 1);
		
                // spawnExtra is 0 to 3, so this bonus happens 3 times in 4. It adds 0–5 of index
                // 17, 0–3 of 18 and 0–1 of 20.
                int spawnExtra = UnityEngine.Random.Range(0, 4);
                int randomAmount = 0;
		
                if (spawnExtra != 0) {
                        randomAmount = UnityEngine.Random.Range(0, 6);
                        resourceMgrObj.GetComponent<ResourceManager>().AddResource(17, randomAmount);
                        randomAmount = UnityEngine.Random.Range(0, 4);
                        resourceMgrObj.GetComponent<ResourceManager>().AddResource(18, randomAmount);
                        randomAmount = UnityEngine.Random.Range(0, 2);
                        resourceMgrObj.GetComponent<ResourceManager>().AddResource(20, randomAmount);
                }
		
                // Each index from 32 to 39 gets either nothing or 4 to 7, with even odds, because
                // the 0/1 roll multiplies the amount.
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(32, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(33, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(34, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(35, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(36, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(37, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(38, randomAmount * UnityEngine.Random.Range(4, 8));
                randomAmount = UnityEngine.Random.Range(0, 2);
                resourceMgrObj.GetComponent<ResourceManager>().AddResource(39, randomAmount * UnityEngine.Random.Range(4, 8));
		
                // The sum covers indices 33 to 39 but not 32, and it reads the full materials
                // counts, not just what was added here. For example, if only 32 received 7, the
                // total is 0 and 35 gets 3 to 6 more. If 36 alone received 5, nothing is added.
                int totalWeapons = 0;
                for (int i = 33; i < 40; i++) {
                        totalWeapons += resourceMgrObj.GetComponent<ResourceManager>().materials[i];
                }
                if (totalWeapons < 4) {
                        resourceMgrObj.GetComponent<ResourceManager>().AddResource(35, UnityEngine.Random.Range(3, 7));
                }
        }
	
        /// <summary>
        /// saves/saves.sav must already exist, because File.OpenText throws when the file is
        /// missing. Its first line is an entry count and each following line is a "/"-separated
        /// record.
        /// </summary>
        public void SaveGame()
        {
                StreamReader reader = File.OpenText("saves/saves.sav");
                numberOfLoadGames = Int32.Parse(reader.ReadLine());
                for (int i1 = 0; i1 < numberOfLoadGames; i1++) {
                        // "/"[0] is the '/' character. Records for the current settlement are
                        // skipped, which removes its old entry so it can be rewritten with fresh
                        // values.
                        string[] detail = reader.ReadLine().Split("/" [0]);
                        if (detail[0] != settlementName) {
                                loadSettlementNames.Add(detail[0]);
                                loadDayCounters.Add(detail[1]);
                                loadUnitCounters.Add(detail[2]);
                                loadLastPlays.Add(detail[3]);
                                loadWorldSizes.Add(detail[4]);
                        }
                }
                reader.Close();
		
                StreamWriter w = new StreamWriter("saves/saves.sav");
		
                string save = string.Empty;
                // The new count is the other settlements plus one. The current settlement's line
                // is written first and the others follow in their original order.
                save = string.Empty + (loadSettlementNames.Count + 1);
                w.WriteLine(save);
                save = string.Empty;
                // Fields are name, day, player unit count, realtime date and map size. Each record
                // ends with a trailing "/".
                save += settlementName + "/" + timeMgrObj.GetComponent<TimeManager>().day + "/" + unitMgrObj.GetComponent<UnitManager>().playerUnits.Count + "/" + timeMgrObj.GetComponent<TimeManager>().GetRealtimeDate() + "/" + mapSize + "/";
                w.WriteLine(save);
                save = string.Empty;
                for (int i1 = 0; i1 < loadSettlementNames.Count; i1++) {
                        save = string.Empty;
                        save += loadSettlementNames[i1];
                        save += "/" + loadDayCounters[i1];
                        save += "/" + loadUnitCounters[i1];
                        save += "/" + loadLastPlays[i1];
                        save += "/" + loadWorldSizes[i1];
                        save += "/";
                        w.WriteLine(save);
                }
                // The settlement folder is created after the index is written but before any
                // manager saves into it.
                if (!Directory.Exists(Path.GetFullPath(".") + Path.DirectorySeparatorChar + "saves" + Path.DirectorySeparatorChar + settlementName)) {
                        Directory.CreateDirectory(Path.GetFullPath(".") + Path.DirectorySeparatorChar + "saves" + Path.DirectorySeparatorChar + settlementName);
                }
		
		
                w.Flush();
                w.Close();
		
                // Backups are taken only when cd.sav exists, which is not the case on a
                // settlement's first save. Each copy overwrites any earlier backup.
                if (System.IO.File.Exists("saves/" + settlementName + "/cd.sav")) {
                        System.IO.File.Copy("saves/" + settlementName + "/cd.sav", "saves/" + settlementName + "/cdbackup.sav", true);
                        System.IO.File.Copy("saves/" + settlementName + "/re.sav", "saves/" + settlementName + "/rebackup.sav", true);
                        System.IO.File.Copy("saves/" + settlementName + "/cr.sav", "saves/" + settlementName + "/crbackup.sav", true);
                        System.IO.File.Copy("saves/" + settlementName + "/ti.sav", "saves/" + settlementName + "/tibackup.sav", true);
                        System.IO.File.Copy("saves/" + settlementName + "/tr.sav", "saves/" + settlementName + "/trbackup.sav", true);
                        System.IO.File.Copy("saves/" + settlementName + "/un.sav", "saves/" + settlementName + "/unbackup.sav", true);
                        System.IO.File.Copy("saves/" + settlementName + "/de.sav", "saves/" + settlementName + "/debackup.sav", true);
                }

                // Every manager follows the same pattern. An empty returned string means success,
                // and the backup is then deleted. Any other string pauses the game, shows the
                // labelled error through escape menu 8, copies the backup back over the main file
                // if a backup exists, and deletes it. A failure does not stop the later managers
                // from saving.
                string error = chunkMgrObj.GetComponent<ChunkManager>().SaveChunkData(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/cdbackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "ChunkData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/cdbackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/cdbackup.sav", "saves/" + settlementName + "/cd.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/cdbackup.sav");
                }

                // Unit data has its own backup and restore, so an error here never touches the
                // chunk file written just before it.
                error = unitMgrObj.GetComponent<UnitManager>().SaveGame(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/unbackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "UnitData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/unbackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/unbackup.sav", "saves/" + settlementName + "/un.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/unbackup.sav");
                }

                error = resourceMgrObj.GetComponent<ResourceManager>().SaveGame(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/rebackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "ResourceData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/rebackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/rebackup.sav", "saves/" + settlementName + "/re.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/rebackup.sav");
                }

                error = terrainObjMgr.GetComponent<TerrainObjectManager>().SaveGame(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/trbackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "TerrainData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/trbackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/trbackup.sav", "saves/" + settlementName + "/tr.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/trbackup.sav");
                }

                error = designMgrObj.GetComponent<DesignManager>().SaveGame(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/debackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "DesignData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/debackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/debackup.sav", "saves/" + settlementName + "/de.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/debackup.sav");
                }

                error = craftMgrObj.GetComponent<CraftingManager>().SaveGame(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/crbackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "CraftingData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/crbackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/crbackup.sav", "saves/" + settlementName + "/cr.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/crbackup.sav");
                }

                error = timeMgrObj.GetComponent<TimeManager>().SaveGame(settlementName);
                if (error == string.Empty) {
                        System.IO.File.Delete("saves/" + settlementName + "/tibackup.sav");
                } else {
                        Time.timeScale = 0f;
                        GUIMgrObj.GetComponent<GUIManager>().saveError = "TimeData: " + error;
                        GUIMgrObj.GetComponent<GUIManager>().escapeMenu = 8;
                        if (System.IO.File.Exists("saves/" + settlementName + "/tibackup.sav"))
                                System.IO.File.Copy("saves/" + settlementName + "/tibackup.sav", "saves/" + settlementName + "/ti.sav", true);
                        System.IO.File.Delete("saves/" + settlementName + "/tibackup.sav");
                }
		
		
                // Clearing the lists is required. Otherwise the next SaveGame would append to the
                // old entries and write each other settlement twice.
                loadSettlementNames.Clear();
                loadDayCounters.Clear();
                loadUnitCounters.Clear();
                loadLastPlays.Clear();
                loadWorldSizes.Clear();
		
                // The options config is saved every time, even if a manager reported an error
                // earlier in this save.
                optionsMgrObj.GetComponent<options>().SaveConfig();
		
                GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Game saved.", null, false);
        }
	
        /// <summary>
        /// The sizes are pushed into ChunkManager before data is created or loaded, so both paths
        /// build chunks with these dimensions. The edge is set last, from the same sizes.
        /// </summary>
        public void CreateWorldChunks(string gameFolder)
        {
                chunkMgrObj.GetComponent<ChunkManager>().voxelSize = voxelSize;
                chunkMgrObj.GetComponent<ChunkManager>().chunkSize.x = chunkSizeX;
                chunkMgrObj.GetComponent<ChunkManager>().chunkSize.y = chunkSizeY;
                chunkMgrObj.GetComponent<ChunkManager>().chunkSize.z = chunkSizeZ;
                chunkMgrObj.GetComponent<ChunkManager>().worldSize.x = worldSizeX;
                chunkMgrObj.GetComponent<ChunkManager>().worldSize.y = worldSizeY;
                chunkMgrObj.GetComponent<ChunkManager>().worldSize.z = worldSizeZ;
		
                if (gameFolder == string.Empty) {
                        chunkMgrObj.GetComponent<ChunkManager>().CreateChunkData();
                } else {
                        chunkMgrObj.GetComponent<ChunkManager>().LoadChunkData(gameFolder);
                }
		
                controllerObj.GetComponent<ControlPlayer>().worldEdge = GetEdgePosition();
        }
	
        public float GetEdgePosition()
        {
                // Half the world width less half a voxel, using integer division of worldSizeX.
                // For example, Small gives 8 / 2 = 4, then 4 × 0.2 × chunkSizeX − 0.1, which is
                // 12.7 when chunkSizeX is 16. Only X is used, which matches the square presets.
                return ((((worldSizeX / 2) * voxelSize) * chunkSizeX) - (voxelSize / 2));
        }
}
