/*
 * Turns a unit's state into one slash-separated text line and rebuilds it from that line, releases
 * whatever job or object the unit holds when its work stops, draws the unit's on-screen panel and
 * overhead labels, and decides between fighting and running for non-combat workers. GetSaveData
 * and ParseSaveData must agree field by field: small integers travel as single characters offset
 * by 128, while flags and floats travel as plain text. StopAllWork, WorkerAttack and Flee read and
 * reset shared fields such as workingDesignation, target, action and craftType, so what one leaves
 * behind is what the others see next.
 */
using UnityEngine;
using System;

public partial class UnitController : MonoBehaviour {
	
	
	// Save Utility
	public string GetSaveData() {
		string returnString = string.Empty;
		// Index 0 is profession and indexes 1 to 3 are the x, y and z position, written with
		// default float formatting.
		returnString += profession;
		returnString += "/" + transform.position.x + "/" + transform.position.y + "/" + transform.position.z;
		returnString += "/" + unitName;
		returnString += "/";
		
		// Each level is stored as one character whose code is the level plus 128, so level 5
		// becomes character 133 and reads back as 133 - 128 = 5; all fifteen share index 5 and are
		// told apart by their position inside it.
		returnString += Convert.ToChar(levelArcher + 128);
		returnString += Convert.ToChar(levelBlacksmith + 128);
		returnString += Convert.ToChar(levelBuilder + 128);
		returnString += Convert.ToChar(levelCarpenter + 128);
		returnString += Convert.ToChar(levelEngineer + 128);
		returnString += Convert.ToChar(levelFarmer + 128);
		returnString += Convert.ToChar(levelFisherman + 128);
		returnString += Convert.ToChar(levelForager + 128);
		returnString += Convert.ToChar(levelInfantry + 128);
		returnString += Convert.ToChar(levelMiner + 128);
		returnString += Convert.ToChar(levelStoneMason + 128);
		returnString += Convert.ToChar(levelWoodChopper + 128);
		returnString += Convert.ToChar(levelTailor + 128);
		returnString += Convert.ToChar(levelTrader + 128);
		returnString += Convert.ToChar(levelHerder + 128);
		
		returnString += "/";
		// Index 6 is EXP, one character with the same +128 offset.
		returnString += Convert.ToChar(EXP + 128);
		// Flags are written as text and read back with Convert.ToBoolean, so the written form must
		// parse as a boolean; the order here is not the array order and must match the reader.
		returnString += "/" + preferences[9];
		returnString += "/" + preferences[5];
		returnString += "/" + preferences[6];
		returnString += "/" + preferences[7];
		returnString += "/" + preferences[1];
		returnString += "/" + preferences[2];
		// Index 13 is only the yaw; the reader keeps the other two angles of the transform it
		// already has.
		returnString += "/" + transform.localRotation.eulerAngles.y;
		// Indexes 14 to 18 are the five equipment slots, each the item's resourceIndex plus 128,
		// or character 255 when the slot is empty, which is the value the reader tests for.
		if (weaponR) {
			returnString += "/" + Convert.ToChar(weaponR.GetComponent<Equipment>().resourceIndex + 128);
		}
		else { returnString += "/" + Convert.ToChar(255); }
		if (weaponL) {
			returnString += "/" + Convert.ToChar(weaponL.GetComponent<Equipment>().resourceIndex + 128);
		}
		else { returnString += "/" + Convert.ToChar(255); }
		
		if (armorHelm) {
			returnString += "/" + Convert.ToChar(armorHelm.GetComponent<Equipment>().resourceIndex + 128);
		}
		else { returnString += "/" + Convert.ToChar(255); }
		if (armorChest) {
			returnString += "/" + Convert.ToChar(armorChest.GetComponent<Equipment>().resourceIndex + 128);
		}
		else { returnString += "/" + Convert.ToChar(255); }
		if (armorBoots) {
			returnString += "/" + Convert.ToChar(armorBoots.GetComponent<Equipment>().resourceIndex + 128);
		}
		else { returnString += "/" + Convert.ToChar(255); }
		
		// A negative health is clamped on the unit itself, not just in the output, so saving also
		// changes the live value to 0.
		if (health < 0) {
			health = 0;
		}
		// Index 19 is health rounded to a whole number plus 128, so 87.6 becomes 88 and is written
		// as character 216.
		returnString += "/" + Convert.ToChar(Mathf.RoundToInt(health) + 128);
		returnString += "/" + preferences[3];
		returnString += "/" + preferences[4];
		returnString += "/" + preferences[10];
		returnString += "/" + preferences[11];
		returnString += "/" + preferences[12];
		returnString += "/" + preferences[13];
		returnString += "/" + preferences[14];
		returnString += "/" + preferences[15];
		returnString += "/" + preferences[16];
		returnString += "/" + preferences[17];
		returnString += "/" + preferences[18];
		returnString += "/" + preferences[19];
		returnString += "/" + preferences[20];
		returnString += "/" + preferences[21];
		returnString += "/" + preferences[22];
		returnString += "/" + preferences[23];
		returnString += "/" + preferences[24];
		returnString += "/" + preferences[25];
		returnString += "/" + preferences[26];
		returnString += "/" + preferences[27];
		returnString += "/" + preferences[28];
		returnString += "/" + preferences[29];
		returnString += "/" + preferences[30];
		returnString += "/" + preferences[31];
		returnString += "/" + preferences[32];
		returnString += "/" + preferences[33];
		returnString += "/" + preferences[34];
		returnString += "/" + preferences[35];
		returnString += "/" + preferences[36];
		returnString += "/" + preferences[37];
		returnString += "/" + preferences[38];
		returnString += "/" + preferences[39];
		returnString += "/" + preferences[40];
		returnString += "/" + preferences[41];
		returnString += "/" + preferences[42];
		returnString += "/" + preferences[43];
		returnString += "/" + preferences[44];
		returnString += "/" + preferences[45];
		returnString += "/" + preferences[46];
		returnString += "/" + preferences[47];
		returnString += "/" + preferences[48];
		returnString += "/" + preferences[49];
		returnString += "/" + preferences[50];
		returnString += "/" + preferences[51];
		returnString += "/" + preferences[52];
		returnString += "/" + preferences[53];
		returnString += "/" + preferences[54];
		returnString += "/" + preferences[55];
		returnString += "/" + preferences[56];
		returnString += "/" + preferences[57];
		returnString += "/" + preferences[58];
		returnString += "/" + preferences[59];
		// Indexes 72 to 75 carry the eating timer and the morale, fatigue and hunger values as
		// plain numbers.
		returnString += "/" + timeToEat;
		returnString += "/" + moralLevel;
		returnString += "/" + fatigueLevel;
		returnString += "/" + hungerLevel;
		returnString += "/" + preferences[8];
		returnString += "/" + preferences[60];
		returnString += "/" + preferences[61];
		returnString += "/" + preferences[62];
		returnString += "/" + preferences[63];
		returnString += "/" + preferences[64];
		returnString += "/" + preferences[65];
		returnString += "/" + preferences[66];
		returnString += "/" + preferences[67];
		returnString += "/" + preferences[68];
		returnString += "/" + preferences[69];
		// The closing '/' leaves an empty last field after the split, which the reader ignores.
		returnString += "/";
		
		return returnString;
	}
	

	/// <summary>
	/// Fills the unit from a line made by GetSaveData. Fields 0 to 3 are not read, so profession
	/// and position are whatever the unit already holds; profession matters at the end, where it
	/// picks currentLevel. A line with too few fields or a level string shorter than fifteen
	/// characters makes indexing throw.
	/// </summary>
	public void ParseSaveData(string line) {
		// "/"[0] is the '/' character, so this is a plain split on the separator.
		string[] temp = line.Split("/"[0]);
		
		unitName = temp[4];
		
		string tempString = temp[5];
		

		// Reverses the +128 offset: the character's code minus 128 gives the level back.
		levelArcher = (Convert.ToInt16(tempString[0]) - 128);
		levelBlacksmith = (Convert.ToInt16(tempString[1]) - 128);
		levelBuilder = (Convert.ToInt16(tempString[2]) - 128);
		levelCarpenter = (Convert.ToInt16(tempString[3]) - 128);
		levelEngineer = (Convert.ToInt16(tempString[4]) - 128);
		levelFarmer = (Convert.ToInt16(tempString[5]) - 128);
		levelFisherman = (Convert.ToInt16(tempString[6]) - 128);
		levelForager = (Convert.ToInt16(tempString[7]) - 128);
		levelInfantry = (Convert.ToInt16(tempString[8]) - 128);
		levelMiner = (Convert.ToInt16(tempString[9]) - 128);
		levelStoneMason = (Convert.ToInt16(tempString[10]) - 128);
		levelWoodChopper = (Convert.ToInt16(tempString[11]) - 128);
		levelTailor = (Convert.ToInt16(tempString[12]) - 128);
		levelTrader = (Convert.ToInt16(tempString[13]) - 128);
		levelHerder = (Convert.ToInt16(tempString[14]) - 128);
		EXP = (Convert.ToInt16(temp[6][0]) - 128);
		
		preferences[9] = Convert.ToBoolean(temp[7]);
		preferences[5] = Convert.ToBoolean(temp[8]);
		preferences[6] = Convert.ToBoolean(temp[9]);
		preferences[7] = Convert.ToBoolean(temp[10]);
		preferences[1] = Convert.ToBoolean(temp[11]);
		preferences[2] = Convert.ToBoolean(temp[12]);
		
		// Only the y angle is replaced; x and z come from the transform's current rotation.
		Vector3 newRotY = transform.eulerAngles;
		newRotY.y = float.Parse(temp[13]);
		transform.eulerAngles = newRotY;
		
		
		// Character 255 means the slot was empty; any other code minus 128 indexes
		// ResourceManager.resourceObjects, and the item is handed to Equip under the slot's name.
		int tempInt = Convert.ToInt16(temp[14][0]);
		if (tempInt != 255) {
			Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tempInt-128]);
		}
		
		tempInt = Convert.ToInt16(temp[15][0]);
		if (tempInt != 255) {
			Equip("weaponL", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tempInt-128]);
		}	
		
		tempInt = Convert.ToInt16(temp[16][0]);
		if (tempInt != 255) {
			Equip("helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tempInt-128]);
		}	
		
		tempInt = Convert.ToInt16(temp[17][0]);
		if (tempInt != 255) {
			Equip("chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tempInt-128]);
		}	
		
		tempInt = Convert.ToInt16(temp[18][0]);
		if (tempInt != 255) {
			Equip("boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tempInt-128]);
		}	
		
		// Health comes back as a whole number, since the writer rounded it.
		health = Convert.ToInt16(temp[19][0]) - 128;
		
		preferences[3] = Convert.ToBoolean(temp[20]);
		preferences[4] = Convert.ToBoolean(temp[21]);
		preferences[10] = Convert.ToBoolean(temp[22]);
		preferences[11] = Convert.ToBoolean(temp[23]);
		preferences[12] = Convert.ToBoolean(temp[24]);
		preferences[13] = Convert.ToBoolean(temp[25]);
		preferences[14] = Convert.ToBoolean(temp[26]);
		preferences[15] = Convert.ToBoolean(temp[27]);
		preferences[16] = Convert.ToBoolean(temp[28]);
		preferences[17] = Convert.ToBoolean(temp[29]);
		preferences[18] = Convert.ToBoolean(temp[30]);
		preferences[19] = Convert.ToBoolean(temp[31]);
		preferences[20] = Convert.ToBoolean(temp[32]);
		preferences[21] = Convert.ToBoolean(temp[33]);
		preferences[22] = Convert.ToBoolean(temp[34]);
		preferences[23] = Convert.ToBoolean(temp[35]);
		preferences[24] = Convert.ToBoolean(temp[36]);
		preferences[25] = Convert.ToBoolean(temp[37]);
		preferences[26] = Convert.ToBoolean(temp[38]);
		preferences[27] = Convert.ToBoolean(temp[39]);
		preferences[28] = Convert.ToBoolean(temp[40]);
		preferences[29] = Convert.ToBoolean(temp[41]);
		preferences[30] = Convert.ToBoolean(temp[42]);
		preferences[31] = Convert.ToBoolean(temp[43]);
		preferences[32] = Convert.ToBoolean(temp[44]);
		preferences[33] = Convert.ToBoolean(temp[45]);
		preferences[34] = Convert.ToBoolean(temp[46]);
		preferences[35] = Convert.ToBoolean(temp[47]);
		preferences[36] = Convert.ToBoolean(temp[48]);
		preferences[37] = Convert.ToBoolean(temp[49]);
		preferences[38] = Convert.ToBoolean(temp[50]);
		preferences[39] = Convert.ToBoolean(temp[51]);
		preferences[40] = Convert.ToBoolean(temp[52]);
		preferences[41] = Convert.ToBoolean(temp[53]);
		preferences[42] = Convert.ToBoolean(temp[54]);
		preferences[43] = Convert.ToBoolean(temp[55]);
		preferences[44] = Convert.ToBoolean(temp[56]);
		preferences[45] = Convert.ToBoolean(temp[57]);
		preferences[46] = Convert.ToBoolean(temp[58]);
		preferences[47] = Convert.ToBoolean(temp[59]);
		preferences[48] = Convert.ToBoolean(temp[60]);
		preferences[49] = Convert.ToBoolean(temp[61]);
		preferences[50] = Convert.ToBoolean(temp[62]);
		preferences[51] = Convert.ToBoolean(temp[63]);
		preferences[52] = Convert.ToBoolean(temp[64]);
		preferences[53] = Convert.ToBoolean(temp[65]);
		preferences[54] = Convert.ToBoolean(temp[66]);
		preferences[55] = Convert.ToBoolean(temp[67]);
		preferences[56] = Convert.ToBoolean(temp[68]);
		preferences[57] = Convert.ToBoolean(temp[69]);
		preferences[58] = Convert.ToBoolean(temp[70]);
		preferences[59] = Convert.ToBoolean(temp[71]);
		
		// int.Parse and float.Parse throw on text that is not a number in the expected format.
		timeToEat = int.Parse(temp[72]);
		moralLevel = float.Parse(temp[73]);
		fatigueLevel = float.Parse(temp[74]);
		// Fatigue is raised to at least 0.5 on load, so a saved 0.2 comes back as 0.5.
		if (fatigueLevel < .5f) {
			fatigueLevel = .5f;
		}
		hungerLevel = float.Parse(temp[75]);
		preferences[8] = Convert.ToBoolean(temp[76]);
		preferences[60] = Convert.ToBoolean(temp[77]);
		preferences[61] = Convert.ToBoolean(temp[78]);
		preferences[62] = Convert.ToBoolean(temp[79]);
		preferences[63] = Convert.ToBoolean(temp[80]);
		preferences[64] = Convert.ToBoolean(temp[81]);
		preferences[65] = Convert.ToBoolean(temp[82]);
		preferences[66] = Convert.ToBoolean(temp[83]);
		preferences[67] = Convert.ToBoolean(temp[84]);
		preferences[68] = Convert.ToBoolean(temp[85]);
		preferences[69] = Convert.ToBoolean(temp[86]);

		
		// Snaps the loaded unit onto the block grid after its fields are set.
		SquareUp(true);
		
		// Copies the level of the skill that matches the current profession; with no match,
		// currentLevel keeps its old value.
		if (profession == "Miner") currentLevel = levelMiner;
		if (profession == "Wood Chopper") currentLevel = levelWoodChopper;
		if (profession == "Builder") currentLevel = levelBuilder;
		if (profession == "Archer") currentLevel = levelArcher;
		if (profession == "Blacksmith") currentLevel = levelBlacksmith;
		if (profession == "Carpenter") currentLevel = levelCarpenter;
		if (profession == "Farmer") currentLevel = levelFarmer;
		if (profession == "Forager") currentLevel = levelForager;
		if (profession == "Infantry") currentLevel = levelInfantry;
		if (profession == "Stone Mason") currentLevel = levelStoneMason;
		if (profession == "Engineer") currentLevel = levelEngineer;
		if (profession == "Fisherman") currentLevel = levelFisherman;
		if (profession == "Tailor") currentLevel = levelTailor;		
		if (profession == "Trader") currentLevel = levelTrader;
		if (profession == "Herder") currentLevel = levelHerder;
	}
	
	// Squares the tranform to the nearest pathable block on the global position client-side
	public void SquareUp(bool getNewPosition) {
		if (getNewPosition) {
			GetPosition();
		}
		transform.position = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk, currentPosition) + new Vector3(0, -.1f, 0);
	}
	
	
	/// <summary>
	/// Releases the unit's hold on its current job so others can take it, then returns it to idle.
	/// Which objects are released depends on the profession and on which designation fields are
	/// set.
	/// </summary>
	public void StopAllWork() {
		// The list of unpathable indexes is emptied first, so the next job's path search starts
		// without earlier exclusions.
		unpathableIndexes.Clear();
		Debug.Log(unitName + "Stopping all work");
		
		// Leaving a bed frees the structure and the crafting slot and returns at once, so the
		// shared reset at the end (designationBlock, workingPace, craftingStage) does not run in
		// this case.
		if (workingDesignation != null && workingDesignation.tag == "Bed") {
			workingDesignation.GetComponent<BuildStructure>().beingUsed = false;
			workingDesignation.GetComponent<BuildStructure>().beingBuilt = false;
			workingDesignation.GetComponent<BuildStructure>().crafter = null;
			craftMgrObj.GetComponent<CraftingManager>().RemoveWorker(transform);
			workingDesignation = null;
			craftType = 0;
			totalCraftStages = 0;
			action = "idle";
			animation.CrossFade(action, .1f);
			return;
		} else if (profession == "Wood Chopper" && designationBlock != -1){
			// Adds work back to Tree
			if (bush) {
				terrainMgrObj.GetComponent<TerrainObjectManager>().shrubObjects[designationBlock].GetComponent<Shrub>().beingDeBushed = false;
				terrainMgrObj.GetComponent<TerrainObjectManager>().shrubObjects[designationBlock].GetComponent<Shrub>().chopper = null;			
			} else {
				terrainMgrObj.GetComponent<TerrainObjectManager>().treeObjects[designationBlock].GetComponent<TreeFlora>().beingChopped = false;
				terrainMgrObj.GetComponent<TerrainObjectManager>().treeObjects[designationBlock].GetComponent<TreeFlora>().chopper = null;
			}
		} else if (profession == "Farmer" && workingDesignation != null) {
			// Adds work back to Field
			designMgrObj.GetComponent<DesignManager>().RemoveWorker(transform);
			// Clears the per-block flag in the chunk that the worker held, so the field block can
			// be taken again.
			chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int) workingChunk.x, (int) workingChunk.y, (int) workingChunk.z].beingWorked[(int) workingBlock.x, (int) workingBlock.y, (int) workingBlock.z] = false;
		} else if (profession == "Forager" && workingDesignation != null) {
			// Adds work back to Animal or Fishing Post
			
			target = null;
			huntInRange = false;
			enemyInRange = false;
			
			// The tag picks the component whose flag is cleared; any tag other than Shrub,
			// Chicken, Boar or Sheep is treated as an Enemy.
			if (workingDesignation.tag == "Shrub") {
				workingDesignation.GetComponent<Shrub>().beingGathered = false;
			} else if (workingDesignation.tag == "Chicken" || workingDesignation.tag == "Boar" || workingDesignation.tag == "Sheep") {
				workingDesignation.GetComponent<WildFauna>().beingGathered = false;
			}
			else {
				workingDesignation.GetComponent<Enemy>().beingGathered = false;
			}
		} else if (profession == "Builder" || profession == "Miner") {
			// Adds work back to designation manager
			if (workingDesignation != null) {
				// The block flag is cleared first, then RemoveWorker is called on the
				// DesignManager found on the designation object itself.
				chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int) workingChunk.x, (int) workingChunk.y, (int) workingChunk.z].beingWorked[(int) workingBlock.x, (int) workingBlock.y, (int) workingBlock.z] = false;
				workingDesignation.GetComponent<DesignManager>().RemoveWorker(transform);
			}
		} else if (profession == "Stone Mason" || profession == "Blacksmith" || profession == "Carpenter" || profession == "Engineer" || profession == "Tailor") {
			// craftType 1 clears the building state of the structure; craftType 2 clears its use
			// state, and only this branch checks that workingDesignation is non-null. Both remove
			// the worker from the CraftingManager.
			if (craftType == 1) {
				workingDesignation.GetComponent<BuildStructure>().beingBuilt = false;
				workingDesignation.GetComponent<BuildStructure>().crafter = null;
				craftMgrObj.GetComponent<CraftingManager>().RemoveWorker(transform);
			}
			if (craftType == 2) {
				if (workingDesignation != null) {
					workingDesignation.GetComponent<BuildStructure>().crafter = null;
					workingDesignation.GetComponent<BuildStructure>().beingUsed = false;
				}
				
				craftMgrObj.GetComponent<CraftingManager>().RemoveWorker(transform);
			}
			craftType = 0;
		}
		
		// Shared reset for every case but the bed: -1 and 0 mark no block, no stage and no
		// progress, and the idle animation fades in over 0.1 seconds.
		designationBlock = -1;
		workingDesignation = null;
		workingPace = 0;
		craftingStage = -1;
		totalCraftStages = 0;
		action = "idle";
		animation.CrossFade(action, .1f);
	}
	
	/// <summary>
	/// Draws the bottom-right panel while selected, then a speech bubble and a work progress bar
	/// above the unit. Positions are offsets from the screen's right and bottom edges, so the panel
	/// stays anchored when the window is resized.
	/// </summary>
	public void OnGUI() {
		if (selected) {
			// Only sets mouseInGUI to true when the pointer is over the panel; nothing here sets
			// it back to false.
			if (new Rect (Screen.width - 342, Screen.height - 66, 342, 66).Contains(Event.current.mousePosition)) {
				GUIMgrObj.GetComponent<GUIManager>().mouseInGUI = true;
			}
			
			GUI.Box(new Rect (Screen.width - 342, Screen.height - 96, 344, 94), string.Empty, GUIMgrObj.GetComponent<GUIManager>().windowStyle);
			
			GUI.Label(new Rect (Screen.width - 338, Screen.height - 91, 300, 42), unitName + " - " + profession, GUIMgrObj.GetComponent<GUIManager>().textStyle);
			
			GUI.DrawTexture(new Rect(Screen.width - 140, Screen.height - 232, 161, 322), frameImage);
			
			GUI.Box(new Rect (Screen.width - 336, Screen.height - 68, 134, 16), string.Empty, GUIMgrObj.GetComponent<GUIManager>().boxStyle);
			// The bar is 130 pixels at 100 health: 50 health gives 130 * 50 * 0.01 = 65 pixels.
			GUI.DrawTexture(new Rect (Screen.width - 334, Screen.height - 66, 130 * health * .01f, 12), GUIMgrObj.GetComponent<GUIManager>().progress, ScaleMode.StretchToFill);
			
			// One button toggles: when stopped it clears stopped and calls Wait(.5f); otherwise it
			// calls Stop. The icon is drawn over the empty button to show which state is current.
			if (stopped) {
				if (GUI.Button(new Rect(Screen.width - 152, Screen.height - 48, 42, 42), string.Empty, GUIMgrObj.GetComponent<GUIManager>().buttonStyle)) {
					stopped = false;
					Wait(.5f);
				}
				GUI.DrawTexture(new Rect (Screen.width - 152, Screen.height - 48, 42, 42), GUIMgrObj.GetComponent<GUIManager>().tile_stop2);
			}
			else {
				if (GUI.Button(new Rect(Screen.width - 152, Screen.height - 48, 42, 42), string.Empty, GUIMgrObj.GetComponent<GUIManager>().buttonStyle)) {
					Stop();
				}
				GUI.DrawTexture(new Rect (Screen.width - 152, Screen.height - 48, 42, 42), GUIMgrObj.GetComponent<GUIManager>().tile_stop);
			}
			
			// Each further button sits 46 pixels left of the previous one and opens a unit menu
			// for this unit: 3 preferences, 2 equipment, 1 profession, 0 info.
			if (GUI.Button(new Rect(Screen.width - 152 - 46, Screen.height - 48, 42, 42), string.Empty, GUIMgrObj.GetComponent<GUIManager>().buttonStyle)) {
				GUIMgrObj.GetComponent<GUIManager>().unit = transform;
				GUIMgrObj.GetComponent<GUIManager>().unitMenu = 3;
			}
			GUI.DrawTexture(new Rect (Screen.width - 152 - 46, Screen.height - 48, 42, 42), GUIMgrObj.GetComponent<GUIManager>().tile_pref);
			
			if (GUI.Button(new Rect(Screen.width - 152 - 46 - 46, Screen.height - 48, 42, 42), string.Empty, GUIMgrObj.GetComponent<GUIManager>().buttonStyle)) {
				GUIMgrObj.GetComponent<GUIManager>().unit = transform;
				GUIMgrObj.GetComponent<GUIManager>().unitMenu = 2;
			}
			GUI.DrawTexture(new Rect (Screen.width - 152 - 46 - 46, Screen.height - 48, 42, 42), GUIMgrObj.GetComponent<GUIManager>().tile_equip);
			
			if (GUI.Button(new Rect(Screen.width - 152 - 46 - 46 - 46, Screen.height - 48, 42, 42), string.Empty, GUIMgrObj.GetComponent<GUIManager>().buttonStyle)) {
				GUIMgrObj.GetComponent<GUIManager>().unit = transform;
				GUIMgrObj.GetComponent<GUIManager>().unitMenu = 1;
			}
			GUI.DrawTexture(new Rect (Screen.width - 152 - 46 - 46 - 46, Screen.height - 48, 42, 42), GUIMgrObj.GetComponent<GUIManager>().tile_prof);
			
			if (GUI.Button(new Rect(Screen.width - 152 - 46 - 46 - 46 - 46, Screen.height - 48, 42, 42), string.Empty, GUIMgrObj.GetComponent<GUIManager>().buttonStyle)) {
				GUIMgrObj.GetComponent<GUIManager>().unit = transform;
				GUIMgrObj.GetComponent<GUIManager>().unitMenu = 0;
			}
			GUI.DrawTexture(new Rect (Screen.width - 152 - 46 - 46 - 46 - 46, Screen.height - 48, 42, 42), GUIMgrObj.GetComponent<GUIManager>().tile_info);
		}
		
		if (action == "waiting" || action == "idle") {
			if (bubbleText != string.Empty && bubbleCounter > 0) {
				// Viewport x and y run from 0 to 1 from the bottom-left, and z is the distance in
				// front of the camera.
				Vector3 textPos = Camera.main.WorldToViewportPoint (transform.position + new Vector3(0,.5f,0));
				// This return leaves OnGUI entirely, so a unit outside the 1.5 to 11 distance
				// range also skips the progress bar below.
				if (textPos.z < 1.5f || textPos.z > 11f)
					return;
				
				// The box is 1.5 times the width GUIManager measures for the text and is centred
				// on the unit's screen x.
				float boxWidth = GUIMgrObj.GetComponent<GUIManager>().GetTextLength(bubbleText) * 1.5f;

				// GUI space starts at the top-left, so the viewport y is flipped with
				// Screen.height - Screen.height * y.
				GUI.Label(new Rect (Screen.width * textPos.x - boxWidth/2, Screen.height - Screen.height * textPos.y - 30, boxWidth, 30), string.Empty, GUIMgrObj.GetComponent<GUIManager>().boxStyle);
				GUI.Label(new Rect (Screen.width * textPos.x - boxWidth/2, Screen.height - Screen.height * textPos.y - 30, boxWidth, 30), bubbleText, GUIMgrObj.GetComponent<GUIManager>().centeredTextStyle);
				GUI.DrawTexture(new Rect(Screen.width * textPos.x, Screen.height - Screen.height * textPos.y + 20 - 30, 32, 32), GUIMgrObj.GetComponent<GUIManager>().bubble);
			}
		}
		
		if (selected) {
			if (action == "working" || craftingStage > -1) {
				Vector3 textPos = Camera.main.WorldToViewportPoint (transform.position + new Vector3(0,.6f,0));
				if (textPos.z < 1.5f || textPos.z > 11f)
					return;
				
				GUI.DrawTexture (new Rect (Screen.width * textPos.x - 37, Screen.height - Screen.height * textPos.y, 74, 14), GUIMgrObj.GetComponent<GUIManager>().progressBar);
				// workPercent scales the 70-pixel fill, so 0.5 draws 35 pixels inside the 74-pixel
				// frame.
				GUI.DrawTexture (new Rect (Screen.width * textPos.x - 35, Screen.height - Screen.height * textPos.y + 2, 70 * workPercent, 10), GUIMgrObj.GetComponent<GUIManager>().progress, ScaleMode.StretchToFill);
			}
		}
	}
	
	/// <summary>
	/// Returns true only when the unit reached its target and acted on it, by attacking or fleeing.
	/// Foragers, infantry and archers always get false, as does a unit with no target; a dead or
	/// pinned target is dropped first.
	/// </summary>
	public bool WorkerAttack() {
		if (target == null || profession == "Forager" || profession == "Infantry" || profession == "Archer")
			return false;
		if (target.GetComponent<Enemy>().action == "dead" || target.GetComponent<Enemy>().action == "pinned") {
			target = null;
			return false;
		}
		
		// Contact is a distance under 0.3. The unit attacks only with a right-hand weapon and
		// health above a random integer from 40 to 69, so a unit at 55 health fights on some
		// checks and flees on others.
		if (Vector3.Distance(target.position, transform.position) < .3f) {
			if (health > UnityEngine.Random.Range(40,70) && weaponR != null)
				Attack();
			else
				Flee();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Moves away along whichever axis separates the unit from its target more: at x 10 against a
	/// target at x 9, with a smaller z gap, it aims at x 12 to 15 with up to 0.8 of z jitter. Equal
	/// gaps take the z branch. Needs a non-null target.
	/// </summary>
	public void Flee() {
		Vector3[] temp;
		if (Mathf.Abs(transform.position.x - target.position.x) > Mathf.Abs(transform.position.z - target.position.z)) {
			if (transform.position.x > target.position.x)
				temp = chunkMgrObj.GetComponent<ChunkManager>().Pick (new Vector3(transform.position.x + UnityEngine.Random.Range(2f,5f), worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z + UnityEngine.Random.Range(-.8f, .8f)), Vector3.down, false);
			else
				temp = chunkMgrObj.GetComponent<ChunkManager>().Pick (new Vector3(transform.position.x + UnityEngine.Random.Range(-2f,-5f), worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z + UnityEngine.Random.Range(-.8f, .8f)), Vector3.down, false);
		} else {
			if (transform.position.z > target.position.z)
				temp = chunkMgrObj.GetComponent<ChunkManager>().Pick (new Vector3(transform.position.x + UnityEngine.Random.Range(-.8f, .8f), worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z + UnityEngine.Random.Range(2f,5f)), Vector3.down, false);
			else
				temp = chunkMgrObj.GetComponent<ChunkManager>().Pick (new Vector3(transform.position.x + UnityEngine.Random.Range(-.8f, .8f), worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z + UnityEngine.Random.Range(-2f,-5f)), Vector3.down, false);
		}
		// The first entry of Pick's result is raised one unit before both entries are passed to
		// the path search.
		temp[0] = temp[0] + Vector3.up;

		// Walking starts only when a path is found; forceWalk is set after StartWalking. With no
		// path the unit stays where it is.
		if (PathToClosestNeighbor(temp[0], temp[1], true, false)) {
			StartWalking();
			forceWalk = true;
		}
	}
}
