using UnityEngine;

public partial class GUIManager : MonoBehaviour
{
	public void GetLoadGameData() {

		// Using the StreamReader class to read from the file
		System.IO.StreamReader sr = System.IO.File.OpenText("saves/saves.sav");
	
		// The first line of the file holds the save count. Each following line has five
		// slash-separated fields: settlement name, day counter, unit counter, last play and world
		// size. A line with fewer fields throws here.
		numberOfLoadGames = int.Parse(sr.ReadLine());
		
		// For the number of save attempts within this file,
		for (int i = 0; i < numberOfLoadGames; i++) {
			// Store the name of the folder in the settlementNames list.
						
			string[] read = sr.ReadLine().Split('/');
			
			// The five lists are appended in parallel, so index i in each list refers to the same
			// save. Entries from earlier calls remain in the lists.
			loadSettlementNames.Add(read[0]);
			loadDayCounters.Add(read[1]);
			loadUnitCounters.Add(read[2]);
			loadLastPlays.Add(read[3]);
			loadWorldSizes.Add(read[4]);
			
		}
		
		// The reader is closed only on the normal path. If parsing throws, the file is left open.
		sr.Close();
		
	}

	public void InGameGUI() {
	
		// If the mouse is in the menu rect,
		if (new Rect(Screen.width/2-topButtonWidth*topTotal/2-topXSpacing, topStartY, topTotal*topButtonWidth + (topTotal-1)*topXSpacing, topButtonHeight).Contains(Event.current.mousePosition)) {
			// The mouse is in the GUI manager's territory.
			mouseInGUI = true;
		}
		
		if (migrant != null) {
			Migrant(migrant);
		}
		
		// Either the unit menu or the rename box is drawn, never both. Once no unit is selected,
		// the rename and sleep drop-down states are cleared so they do not carry over to the next
		// selection.
		if (unit != null && !showUnitRename) {
			ShowUnitMenu();
		} else if (showUnitRename) {
			UnitRename();
		} else if (unit == null) {
			showUnitRename = false;
			sleepDropBox = false;
			sleepDropBox2 = false;
		}
		
		if (farmDesign != null) {
			ShowFarmDesignMenu();
		}
		
		if (roadDesign != null) {
			ShowRoadDesignMenu();
		}
		
		if (treeObj != null) {
			ShowTreeMenu();
		}
		
		if (faunaObj != null) {
			ShowFaunaMenu();
		}

		if (enemyUnit != null) {
			ShowEnemyMenu();
		}
		
		if (structureObj != null) {
			ShowStructureMenu();
		}
		
		if (tradeWindow) {
			TradeWindow();
		}
		
		if (siegeObj != null) {
			ShowSiegeMenu();
		}
				
		if (showDesign) {
			DesignMenu();
		}
		
		if (showStructures) {
			StructuresMenu();
		}

		if (escapeMenu > -1) {
			EscapeMenu();
		}
		
		ChatBox();

		GUI.Label(new Rect(10, 10, 300, 24), "Day " + day + ",   " + timeOfDay, textStyle);

		// Reads GUI.tooltip as set by controls drawn earlier in this pass. The tooltip is drawn
		// before MainMenus, so tooltips from controls drawn after this point are not read here.
		if (GUI.tooltip != string.Empty) {
			ParseToolTip();
		}

		// The crafting menu replaces the main buttons completely, so the Resources, Structures and
		// Design buttons are hidden while it is open.
		if (showCrafting) {
			CraftingMenu2();
		} else {
			MainMenus();
		}

	}
	
	public void ParseToolTip() {
	
		int add = 0;

		// Split the tooltip text.
		string[] parts = GUI.tooltip.Split('/');
				
		// 1) "buildstructure tooltips" are followed by a number (Structure type)
		// 2) "buildmaterial tooltips" are followed by a number (Resource type)
		// 3) "unitname tooltips" are a simple tooltip that provide the unit's level and job.
		// 4) "profession tooltips" are followed by the name of the profession that it is to describe.
		// 5) Strips of numbers are division separated listings of resources and amounts to complete a construction job.
		string pretext = parts[0];
		
		// If the first parameter is a "buildstructure tooltip",
		if (pretext == "buildstructure tooltip")  {
					
			// Get the building requirements from the structure clicked on.
			int buildingType = int.Parse(parts[1]);
			Transform workObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[buildingType];
						
			Rect tooltipPos = new Rect(Event.current.mousePosition.x+16, Event.current.mousePosition.y+12, 228, 32 + (workObj.GetComponent<BuildStructure>().resourceTypes.Length + workObj.GetComponent<BuildStructure>().crafters.Length)*32);
			
			// Create the tooltip's background box.
			GUI.Box(tooltipPos, string.Empty, boxStyle);
			
			// Label the listing to appear.
			GUI.Box(new Rect(tooltipPos.xMin, tooltipPos.yMin, tooltipPos.width, 24), "Crafting Requirements:", boxStyle);

			// add counts the rows drawn so far. Each row sits 28 pixels lower, and the separator
			// lines are placed using the same count.
			add = 0;

			// For each crafter, add it to the list.
			for (int a = 0; a < workObj.GetComponent<BuildStructure>().crafters.Length; a++) {
				GUI.Label(new Rect(tooltipPos.xMin, tooltipPos.yMin + 28 + add*28, tooltipPos.width, 24), workObj.GetComponent<BuildStructure>().crafters[a], centeredTextStyle);
				add++;
			}

			// The separator is drawn twice, one pixel apart, to make a thicker black rule. The
			// color is reset to white afterwards so later GUI calls are not tinted.
			GUI.color = Color.black;
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+5, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+6, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.color = Color.white;

			// For each resource listed in the building's structure.
			for (int a = 0; a < workObj.GetComponent<BuildStructure>().resourceTypes.Length; a++) {
				// Spell out the resource and its required quantity.
				GUI.Label(new Rect(tooltipPos.xMin+40, tooltipPos.yMin + 38 + add*28, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[workObj.GetComponent<BuildStructure>().resourceTypes[a]].GetComponent<Resource>().resourceName, textStyle);
				// resourceAmounts is indexed in parallel with resourceTypes, so both arrays must
				// have the same length.
				GUI.Label(new Rect(tooltipPos.xMin+150, tooltipPos.yMin + 38 + add*28, 100, 24), workObj.GetComponent<BuildStructure>().resourceAmounts[a] + "   (" + resourceMgrObj.GetComponent<ResourceManager>().materials[workObj.GetComponent<BuildStructure>().resourceTypes[a]] + ")", textStyle);
				add++;
			}
			
		} else if (pretext == "buildmaterial tooltip") {
			
			// Get the crafting requirements from the resource hovered over.
			int buildingType = int.Parse(parts[1]);
			Transform workObj = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[buildingType];
			
			// The height reserves 32 pixels per recipe resource, per workshop tag and per crafter.
			// Rows are actually drawn 28 pixels apart, so the box ends up taller than its
			// contents. For example, 2 resources, 1 tag and 1 crafter give 4*32 = 128, plus the 32
			// added below for the header.
			int boxHeight = (workObj.GetComponent<Resource>().resourceTypes.Length + workObj.GetComponent<Resource>().workshopTags.Length + workObj.GetComponent<Resource>().crafters.Length)*32;
									
			// Correct for multiple crafting types in the boxHeight listing.
			for (int a = 0; a < workObj.GetComponent<Resource>().workshopTags.Length; a++) {
				// Counts each tag once for every earlier index holding the same value. So a tag
				// appearing three times removes two rows from the height, and one row stays for
				// the distinct tag, matching the rows the later loop draws.
				for (int b = 0; b < a; b++) {
					if (workObj.GetComponent<Resource>().workshopTags[a] == workObj.GetComponent<Resource>().workshopTags[b]) {
						boxHeight -= 32;
					}
				}
			}
			
			Rect tooltipPos = new Rect(Event.current.mousePosition.x+16, Event.current.mousePosition.y+12, 228, 32 + boxHeight);
			
			// Create the tooltip's background box.
			GUI.Box(tooltipPos, string.Empty, boxStyle);
			
			// Label the listing to appear.
			GUI.Box(new Rect(tooltipPos.xMin, tooltipPos.yMin, tooltipPos.width, 24), "Crafting Requirements:", boxStyle);

			add = 0;

			// For each crafter, add it to the list.
			for (int a = 0; a < workObj.GetComponent<Resource>().crafters.Length; a++) {
				GUI.Label(new Rect(tooltipPos.xMin, tooltipPos.yMin + 28 + add*28, tooltipPos.width, 24), workObj.GetComponent<Resource>().crafters[a], centeredTextStyle);
				add++;
			}
			
			GUI.color = Color.black;
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+5, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+6, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.color = Color.white;
			
			for (int a = 0; a < workObj.GetComponent<Resource>().workshopTags.Length; a++) {
				
				bool isTagged = false;
				
				// Check the index of this workshop type against all prior indices.
				for (int b = 0; b < a; b++) {
					
					// If it's a match,
					if (workObj.GetComponent<Resource>().workshopTags[a] == workObj.GetComponent<Resource>().workshopTags[b]) {
						// It's a tag duplicate.
						isTagged = true;
					}
					
				}
				
				// If it's not a tag duplicate,
				if (!isTagged) {
					
					// Add the workshop tag to the list.
					GUI.Label(new Rect(tooltipPos.xMin, tooltipPos.yMin + 28 + add*28, tooltipPos.width, 24), workObj.GetComponent<Resource>().workshopTags[a], centeredTextStyle);
					add++;
					
				}

			}
			
			GUI.color = Color.black;
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+5, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+6, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.color = Color.white;
			
			// For each resource listed in the resource's recipe.
			for (int a = 0; a < workObj.GetComponent<Resource>().resourceTypes.Length; a++) {
				// Spell out the resource and its required quantity.
				GUI.Label(new Rect(tooltipPos.xMin+40, tooltipPos.yMin + 38 + add*28, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[workObj.GetComponent<Resource>().resourceTypes[a]].GetComponent<Resource>().resourceName, textStyle);
				GUI.Label(new Rect(tooltipPos.xMin+150, tooltipPos.yMin + 38 + add*28, 100, 24), workObj.GetComponent<Resource>().resourceAmounts[a] + "   (" + resourceMgrObj.GetComponent<ResourceManager>().materials[workObj.GetComponent<Resource>().resourceTypes[a]] + ")", textStyle);
				add++;
			}
			
		} else if (pretext == "unitname tooltip") {
			
			int unitNum = int.Parse(parts[1]);
						
			Rect tooltipPos = new Rect(Event.current.mousePosition.x+16, Event.current.mousePosition.y+12, 180, 24);
			
			Transform unitObj = unitMgrObj.GetComponent<UnitManager>().playerUnits[unitNum];
			
			// Show the unit's level and profession.
			GUI.Box(tooltipPos, "Lv. " + unitObj.GetComponent<UnitController>().currentLevel + " " + unitObj.GetComponent<UnitController>().profession, boxStyle);
						
		}
		else if (pretext == "profession tooltip") {
			
			// A fixed 468 by 534 panel is centered horizontally. The description appears near its
			// lower part, independent of the mouse position.
			Rect contentPos = new Rect(Screen.width/2-468/2, 100, 468, 534);
			
			// The second parameter is the name of the profession that it is to describe.
			if (parts[1] == "Blacksmith") {
				
				GUI.Label(new Rect(contentPos.xMin+8, contentPos.yMin+350, contentPos.width-16, 200), "The blacksmith provides, among other things, all of the weapons and armor used in the protection of the settlement which are all crafted from the raw ores he smelts in to useable ingots. The ability for a blacksmith to craft new and more advanced items is dependent on the level of difficulty in the items he chooses to craft. A blacksmith’s tools consist of a hammer, stone forge, anvil and workbench, and his ability to bend and shape metals makes him an invaluable resource for the settlement.", centeredTextStyle);

			}
			
		} else {

			// Strips of split up numbers are division separated listings of resources and amounts to complete a construction job.
			string[] parts2 = GUI.tooltip.Split('/');
			
			// Numbers in single quotes indicate required room features.
			string[] parts3 = GUI.tooltip.Split('\'');
			
			// Quantity of different crafting job sites needed.
			int equipmentRows = int.Parse(parts2[0]);

			Rect tooltipPos = new Rect(Event.current.mousePosition.x+16, Event.current.mousePosition.y+12, 228, 32 + equipmentRows*32);
			
			// Create the tooltip's background box.
			GUI.Box(tooltipPos, string.Empty, boxStyle);
			
			// Label the listing to appear.
			GUI.Box(new Rect(tooltipPos.xMin, tooltipPos.yMin, tooltipPos.width, 24), "Crafting Requirements:", boxStyle);

			// For each crafting site, add its name to the requirements list.
			add = 0;
			// This loop runs over every slash-separated field, not just the first equipmentRows of
			// them. Resource types and amounts are therefore also tested against the crafter
			// codes, and only -1 and -20 produce a label.
			for (int i = 0; i < parts2.Length; i++) {
			
				int equipmentCode = int.Parse(parts2[i]);
				
				// Any.
				if (equipmentCode == -1) {
					GUI.Label(new Rect(tooltipPos.xMin, tooltipPos.yMin + 28 + add*28, tooltipPos.width, 24), "Any Crafter", centeredTextStyle);
					add++;
				// Woodworking.
				} else if (equipmentCode == -20) {
					GUI.Label(new Rect(tooltipPos.xMin, tooltipPos.yMin + 28 + add*28, tooltipPos.width, 24), "Woodworking Bench", centeredTextStyle);
					add++;
				}
			}
			
			GUI.color = Color.black;
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+5, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.Label(new Rect(tooltipPos.xMin+12, tooltipPos.yMin + add*28+6, tooltipPos.width-24, 24), "___________________", centeredTextStyle);
			GUI.color = Color.white;

			// For each resource required into the room,
			for (int i = 1; i < parts2.Length; i+=2) {
			
				int resourceType = int.Parse(parts2[i]);
				
				// Add that resource's formal name into the parameters.
				// Dirt type.
				if (resourceType == 0) {
					GUI.Label(new Rect(tooltipPos.xMin+50, tooltipPos.yMin + 38 + add*28, 120, 24), "Dirt", textStyle);
					// The number in parentheses is the settlement's current stock of that
					// material, shown next to the requirement so the player can compare them.
					GUI.Label(new Rect(tooltipPos.xMin+160, tooltipPos.yMin + 38 + add*28, 100, 24), int.Parse(parts2[i+1]) + "   (" + materials[0] + ")", textStyle);
					add++;
				// Stone type.
				} else if (resourceType == 1) {
					GUI.Label(new Rect(tooltipPos.xMin+50, tooltipPos.yMin + 38 + add*28, 120, 24), "Raw Stone", textStyle);
					GUI.Label(new Rect(tooltipPos.xMin+160, tooltipPos.yMin + 38 + add*28, 100, 24), int.Parse(parts2[i+1]) + "   (" + materials[1] + ")", textStyle);
					add++;
				// Wood Logs.
				} else if (resourceType == 2) {
					GUI.Label(new Rect(tooltipPos.xMin+50, tooltipPos.yMin + 38 + add*28, 120, 24), "Wood Logs", textStyle);
					GUI.Label(new Rect(tooltipPos.xMin+160, tooltipPos.yMin + 38 + add*28, 100, 24), int.Parse(parts2[i+1]) + "   (" + materials[2] + ")", textStyle);
					add++;

				}
			}
		}
	}
	
	public void WatchResources() {

		// The box grows by 32 pixels per watched resource, on top of a 10 pixel margin. For
		// example, 3 resources give a height of 10 + 96 = 106.
		Rect resourceRect = new Rect(12, 34, 88, 10+watchedResources.Count*32);
		GUI.Box(resourceRect, string.Empty, boxStyle);
	
		for (int i = 0; i < watchedResources.Count; i++) {
			GUI.DrawTexture(new Rect(16, (38) + i*32, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[watchedResources[i]].GetComponent<Resource>().tile);
			// GUI.Button fires on any mouse button, and only a right click (button 1) removes the
			// resource from the watch list.
			if (GUI.Button(new Rect(12, (44) + i*32, 80, 24), string.Empty+materials[watchedResources[i]], rightTextStyle)) {
				if (Event.current.button == 1) {
					// Removing inside the ascending loop shifts the next entry into slot i, so
					// that entry is skipped for the rest of this pass.
					watchedResources.RemoveAt(i);
				}
			}
		}
	
		if (resourceRect.Contains(Event.current.mousePosition)) {
			mouseInGUI = true;
		}

	}
	
	
	public void MainMenus() {
		
		if (watchedResources.Count > 0) {
			WatchResources();
		}
		
		Rect resourceRect = new Rect(rStartX, rStartY, 224, 24);
		if (GUI.Button(resourceRect, "Resources", buttonStyle)) {
			showCrafting = !showCrafting;
			queuePosIndex = -1;
			resPosIndex = -1;
		}

		if (resourceRect.Contains(Event.current.mousePosition)) {
			// A drag starts only with Left Control held and the left mouse pressed over the
			// button. The button click itself still toggles the menu on the same press.
			if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftControl)) {
				// grabPosition stores the cursor's offset inside the button, so the button keeps
				// that offset while it follows the mouse instead of snapping its corner to the
				// cursor.
				grabPosition = new Vector2(Event.current.mousePosition.x-rStartX, Event.current.mousePosition.y-rStartY);
				grabResources = true;
			}
			mouseInGUI = true;
		}
		
		if (grabResources) {

			rStartX = (int)(Event.current.mousePosition.x-grabPosition.x);
			rStartY = (int)(Event.current.mousePosition.y-grabPosition.y);

			// Input.GetMouseButtonUp reports the release only during the frame it happens. A
			// release in a frame where OnGUI does not reach this code leaves the drag active.
			if (Input.GetMouseButtonUp(0)) {
				grabPosition = Vector2.zero;
				grabResources = false;
			}
		}
		
		Rect structuresRect = new Rect(cStartX, cStartY, 240, 24);
		if (GUI.Button(structuresRect, "Structures", buttonStyle)) {
			showStructures = !showStructures;
			structuresMenu = 0;
			queuePosIndex = -1;
			resPosIndex = -1;
		}
		
		if (structuresRect.Contains(Event.current.mousePosition)) {
			if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftControl)) {
				grabPosition = new Vector2(Event.current.mousePosition.x-cStartX, Event.current.mousePosition.y-cStartY);
				grabCrafting = true;
			}
			mouseInGUI = true;
		}
		
		if (grabCrafting) {

			cStartX = (int)(Event.current.mousePosition.x-grabPosition.x);
			cStartY = (int)(Event.current.mousePosition.y-grabPosition.y);

			if (Input.GetMouseButtonUp(0)) {
				grabPosition = Vector2.zero;
				grabCrafting = false;
			}
		}

		Rect designRect = new Rect(dStartX, dStartY, 240, 24);
		if (GUI.Button(designRect, "Design", buttonStyle)) {
			
			// Closing the design menu cancels any designation in progress and resets every design
			// sub-mode. This prevents the menu from reopening in a half-chosen state. Opening it
			// only shows the existing designations.
			if (showDesign) {
				controllerObj.GetComponent<ControlPlayer>().CancelDesigning(true);
				showBuild = false;
				showFarm = false;
				showMine = false;
				showChop = false;
				showHall = false;
				showRoad = false;
				buildTypeChosen = false;
				farmTypeChosen = false;
			} else {
				designMgrObj.GetComponent<DesignManager>().ShowDesignations();
			}
			
			showDesign = !showDesign;
		}
		
		if (designRect.Contains(Event.current.mousePosition)) {
			if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftControl)) {
				grabPosition = new Vector2(Event.current.mousePosition.x-dStartX, Event.current.mousePosition.y-dStartY);
				grabDesign = true;
			}
			mouseInGUI = true;
		}
		
		if (grabDesign) {

			dStartX = (int)(Event.current.mousePosition.x-grabPosition.x);
			dStartY = (int)(Event.current.mousePosition.y-grabPosition.y);

			if (Input.GetMouseButtonUp(0)) {
				grabPosition = Vector2.zero;
				grabDesign = false;
			}
		}

	}

}
