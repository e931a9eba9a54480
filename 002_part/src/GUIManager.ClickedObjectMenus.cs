/*
 * Draws the pop-up menus that appear beside a clicked world object (a road or farm designation, a
 * dead enemy, an animal, a tree or a bush) and applies the player's choice to that object's
 * components. Each Show method reads one Transform field of this partial class and projects its
 * position to the screen to place the window. It clears that field when an action finishes or when
 * a left click lands outside the window, which closes the menu. StructureMenu and SiegeMenu only
 * record the click point and target. The shared deconstructure flag drives the farm's two-step
 * removal.
 */
using UnityEngine;
using System;  

public partial class GUIManager : MonoBehaviour {

	/// <summary>
	/// Flips y so that a point measured from the bottom of the screen is measured from the top, as
	/// GUI rects are; on a screen 768 high, y = 100 gives clickY = 668.
	/// </summary>
	public void StructureMenu(Transform structure, int x, int y) {
		clickX = x;
		clickY = Screen.height-y;
		structureObj = structure;
	}
	
	/// <summary>
	/// Same click handling as StructureMenu, but the target is stored in siegeObj.
	/// </summary>
	public void SiegeMenu(Transform structure, int x, int y) {
		clickX = x;
		clickY = Screen.height-y;
		siegeObj = structure;
	}
	
	public void ShowRoadDesignMenu() {
		Rect menuRect;
		// Viewport coordinates run from 0 to 1 with y pointing up, so the next line scales them to
		// pixels and flips y for GUI space.
		Vector3 roadPos2d = Camera.main.WorldToViewportPoint(roadDesign.position);
		// The window sits 20 pixels right of the object; at 1024x768 with viewport (0.5, 0.25),
		// the rect starts at x 532, y 768 - 192 = 576.
		menuRect = new Rect(Screen.width*roadPos2d.x+20, Screen.height-(Screen.height*roadPos2d.y), 300, 80);
		GUI.Box(menuRect, "Road Designation", windowStyle);
		
		// The button has no caption; its text is drawn over it by the label below, in
		// centeredTextStyle.
		if(GUI.Button(new Rect(menuRect.xMin+56, menuRect.yMin+36, 184, 28), "", buttonStyle)) {
			roadDesign.GetComponent<Designation>().RemoveDesignation();
			// Resetting the shared flag keeps a later farm menu from opening in its confirmation
			// state.
			deconstructure = false;
			roadDesign = null;
		}
		GUI.Label(new Rect(menuRect.xMin+56, menuRect.yMin+36, 184, 28), "Remove This Road", centeredTextStyle);
		
		// Event.current.mousePosition is in GUI coordinates, like menuRect, so the two can be
		// compared directly; any left click outside the window closes the menu.
		if(Input.GetMouseButtonDown(0) && !menuRect.Contains(Event.current.mousePosition) ) {
			roadDesign = null;
		}
	}

	public void ShowFarmDesignMenu() {
		Rect menuRect;
		Vector3 farmPos2d = Camera.main.WorldToViewportPoint(farmDesign.position);
		menuRect = new Rect(Screen.width*farmPos2d.x+20, Screen.height-(Screen.height*farmPos2d.y), 300, 160);
		// Crop indices 0 to 7 map to names; any other value leaves cropName empty, so the title
		// reads " Farm".
		int cropType = farmDesign.GetComponent<Designation>().crop;
		string cropName = string.Empty;
		switch (cropType) {
		case 0: cropName = "Cotton"; break;
		case 1: cropName = "Wheat"; break;
		case 2: cropName = "Potato"; break;
		case 3: cropName = "Carrot"; break;
		case 4: cropName = "Pumpkin"; break;
		case 5: cropName = "Turnip"; break;
		case 6: cropName = "Corn"; break;
		case 7: cropName = "Flax"; break;
		}
		GUI.Box(menuRect, cropName + " Farm", windowStyle);

		// While deconstructure is false the menu shows the reseed toggle and a remove button. Once
		// that button sets the flag, the next GUI pass shows the confirmation instead, so removing
		// a farm takes two clicks.
		if(deconstructure == false) {
			// The label and button text follow the current replant value, and a click flips it.
			if(farmDesign.GetComponent<Designation>().replant) {
				GUI.Label(new Rect(menuRect.xMin, menuRect.yMin+30, menuRect.width, 24), "Farmers will reseed after harvest.", centeredTextStyle);
				if(GUI.Button(new Rect(menuRect.xMin+60, menuRect.yMin+66, 180, 24), "Do Not Reseed", buttonStyle)) {
					farmDesign.GetComponent<Designation>().replant = false;
				}
			}
			else {
				GUI.Label(new Rect(menuRect.xMin, menuRect.yMin+30, menuRect.width, 24), "Farmers will not reseed after harvest.", centeredTextStyle);
				if(GUI.Button(new Rect(menuRect.xMin+60, menuRect.yMin+66, 180, 24), "Reseed", buttonStyle)) {
					farmDesign.GetComponent<Designation>().replant = true;
				}
			}
			
			if(GUI.Button(new Rect(menuRect.xMin+56, menuRect.yMin+110, 184, 28), "", buttonStyle)) {
				deconstructure = true;
			}
			GUI.Label(new Rect(menuRect.xMin+56, menuRect.yMin+110, 184, 28), "Remove " + cropName + " Farm", centeredTextStyle);
		}
		else {
			GUI.Label(new Rect(menuRect.xMin, menuRect.yMin+40, menuRect.width, 24), "Are you sure? Removing this", centeredTextStyle);
			GUI.Label(new Rect(menuRect.xMin, menuRect.yMin+64, menuRect.width, 24), "farm will destroy it's crops.", centeredTextStyle);
			
			// Confirming removes the designation and resets both the flag and the selection, so
			// the menu disappears.
			if(GUI.Button(new Rect(menuRect.xMin+40, menuRect.yMin+110, 100, 24), "Confirm", buttonStyle)) {
				farmDesign.GetComponent<Designation>().RemoveDesignation();
				deconstructure = false;
				farmDesign = null;
			}
			// Cancel only clears the flag, which returns the menu to its normal view for the same
			// farm.
			if(GUI.Button(new Rect(menuRect.xMin+164, menuRect.yMin+110, 100, 24), "Cancel", buttonStyle)) {
				deconstructure = false;
			}
		}

		if(Input.GetMouseButtonDown(0) && !menuRect.Contains(Event.current.mousePosition) ) {
			farmDesign = null;
		}
	}

	public void ShowEnemyMenu() {
		// Starts as an empty rect. A living enemy therefore gets no window, and any left click
		// closes the selection, because an empty rect contains no point.
		Rect menuRect = new Rect (0, 0, 0, 0);
		Vector3 enemyPos2d = Camera.main.WorldToViewportPoint(enemyUnit.position);
		
		if(enemyUnit.GetComponent<Enemy>().action == "dead") {
			menuRect = new Rect(Screen.width*enemyPos2d.x+20, Screen.height-(Screen.height*enemyPos2d.y), 206, 128);
			GUI.Box(menuRect, enemyUnit.GetComponent<Enemy>().unitName, windowStyle);
			if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMin+30, menuRect.width-16, 24), "Dispose of Corpse", buttonStyle)) {
				enemyUnit.GetComponent<Enemy>().RemoveCorpse();
				enemyUnit = null;
			}
			if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMin+30+30, menuRect.width-16, 24), "Gather Resources", buttonStyle)) {
				// Hands the corpse to UnitManager's gatherable list instead of removing it.
				unitMgrObj.GetComponent<UnitManager>().AddGatherableEnemy(enemyUnit);
				enemyUnit = null;
			}
			GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMin+30+30+30, menuRect.width-16, 24), "Load into Catapult", buttonStyle);
		}
		
		if(Input.GetMouseButtonDown(0) && !menuRect.Contains(Event.current.mousePosition) ) {
			enemyUnit = null;
		}
	}

	public void ShowFaunaMenu() {
		Rect menuRect;
		Vector3 faunaPos2d = Camera.main.WorldToViewportPoint(faunaObj.position);
		menuRect = new Rect(Screen.width*faunaPos2d.x+20, Screen.height-(Screen.height*faunaPos2d.y), 224, 74);
		// The states are tested in order: being herded (following a unit), domesticated, tagged
		// for herding, and plain wild.
		if(faunaObj.GetComponent<WildFauna>().unitToFollow != null) {
			GUI.Box(menuRect, faunaObj.tag + " - Herding", windowStyle);
			
			// Releasing drops the follow target and the herd tag and marks the animal
			// domesticated. The three counters restart at random values from 0.1 to 0.9. The menu
			// stays open and switches to the domesticated view on the next pass.
			if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMax-34, menuRect.width-16, 24), " Release & Domesticate", buttonStyle)) {
				faunaObj.GetComponent<WildFauna>().taggedDomesticated = false;
				faunaObj.GetComponent<WildFauna>().unitToFollow = null;
				faunaObj.GetComponent<WildFauna>().domesticated = true;
				faunaObj.GetComponent<WildFauna>().resourceCounter = UnityEngine.Random.Range(0.1f, 0.9f);
				faunaObj.GetComponent<WildFauna>().resourceCounter2 = UnityEngine.Random.Range(0.1f, 0.9f);
				faunaObj.GetComponent<WildFauna>().resourceCounter3 = UnityEngine.Random.Range(0.1f, 0.9f);
			}
		}
		else if(faunaObj.GetComponent<WildFauna>().domesticated) {
			GUI.Box(menuRect, faunaObj.tag + " - Domesticated", windowStyle);
				
			// The button text shows the opposite of the current slaughter flag, and a click
			// toggles it.
			if(faunaObj.GetComponent<WildFauna>().slaughter) {
				if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMax-34, menuRect.width-16, 24), "Do Not Slaughter", buttonStyle)) {
					faunaObj.GetComponent<WildFauna>().slaughter = false;
				}
			}
			else {
				if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMax-34, menuRect.width-16, 24), "Slaughter", buttonStyle)) {
					faunaObj.GetComponent<WildFauna>().slaughter = true;
				}
			}
		}
		else if(faunaObj.GetComponent<WildFauna>().taggedDomesticated) {
			// Tagged for herding but not yet following a unit, so the only choice is to untag it.
			GUI.Box(menuRect, faunaObj.tag + " - Wild", windowStyle);
			
			if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMax-34, menuRect.width-16, 24), "Do Not Herd", buttonStyle)) {
				faunaObj.GetComponent<WildFauna>().taggedDomesticated = false;
			}
			
		}
		else {
			GUI.Box(menuRect, faunaObj.tag + " - Wild", windowStyle);
			
			if(GUI.Button(new Rect(menuRect.xMin+8, menuRect.yMax-34, menuRect.width-16, 24), "Herd", buttonStyle)) {
				faunaObj.GetComponent<WildFauna>().taggedDomesticated = true;
			}
		}
		
		if(Input.GetMouseButtonDown(0) && !menuRect.Contains(Event.current.mousePosition) ) {
			faunaObj = null;
		}
	}

	public void ShowTreeMenu() {
		Rect menuRect;
		Vector3 treePos2d = Camera.main.WorldToViewportPoint(treeObj.position);
		menuRect = new Rect(Screen.width*treePos2d.x+20, Screen.height-(Screen.height*treePos2d.y), 206, 74);
		// Objects tagged "Shrub" use the Shrub component and the debush queue; every other object
		// is treated as a TreeFlora.
		if(treeObj.tag == "Shrub") {
			GUI.Box(menuRect, "Bush", windowStyle);
			if(!treeObj.GetComponent<Shrub>().inChopQue) {
				if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Remove Bush", buttonStyle)) {
					// The queue belongs to TerrainObjectManager, reached through the player
					// controller and world manager, and entries are keyed by shrubIndex.
					controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().AddToDeBushQue(treeObj.GetComponent<Shrub>().shrubIndex);
					treeObj = null;
				}
			}
			else {
				if(GUI.Button(new Rect(menuRect.xMin+14, menuRect.yMin+36, 184, 24), "Cancel Removing Bush", buttonStyle)) {
					controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().RemoveFromDebushQue(treeObj.GetComponent<Shrub>().shrubIndex);
					// Cancelling also clears the bush's own inChopQue flag, so its menu offers
					// removal again.
					treeObj.GetComponent<Shrub>().inChopQue = false;
					treeObj = null;
				}
			}
		}
		else {
			// Health picks the label: 90 or more is a full-grown tree, 60 or less a stump, and
			// anything in between a sapling, so health 75 shows "Tree Sapling". All three use the
			// same chop queue keyed by treeIndex.
			if(treeObj.GetComponent<TreeFlora>().health >= 90) {
				GUI.Box(menuRect, "Full Grown Tree", windowStyle);
				if(!treeObj.GetComponent<TreeFlora>().inChopQue) {
					if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Chop Tree", buttonStyle)) {
						controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().AddToChopQue(treeObj.GetComponent<TreeFlora>().treeIndex);
						// With showDesign on, the tree is redrawn at once to mark it as queued.
						if(showDesign) {
							treeObj.GetComponent<TreeFlora>().RenderQueued();
						}
						treeObj = null;
					}
				}
				else {
					if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Do Not Chop", buttonStyle)) {
						controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().RemoveFromChopQueue(treeObj.GetComponent<TreeFlora>().treeIndex);
						treeObj = null;
					}
				}
			}
			else if(treeObj.GetComponent<TreeFlora>().health <= 60) {
				// A stump is removed through the same AddToChopQue call as a tree.
				GUI.Box(menuRect, "Tree Stump", windowStyle);
				if(!treeObj.GetComponent<TreeFlora>().inChopQue) {
					if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Remove Stump", buttonStyle)) {
						controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().AddToChopQue(treeObj.GetComponent<TreeFlora>().treeIndex);
						if(showDesign) {
							treeObj.GetComponent<TreeFlora>().RenderQueued();
						}
						treeObj = null;
					}
				}
				else {
					if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Do Not Chop", buttonStyle)) {
						controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().RemoveFromChopQueue(treeObj.GetComponent<TreeFlora>().treeIndex);
						treeObj = null;
					}
				}
			}
			else {
				// Reached only when health is above 60 and below 90.
				GUI.Box(menuRect, "Tree Sapling", windowStyle);
				if(!treeObj.GetComponent<TreeFlora>().inChopQue) {
					if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Chop Sapling", buttonStyle)) {
						controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().AddToChopQue(treeObj.GetComponent<TreeFlora>().treeIndex);
						if(showDesign) {
							treeObj.GetComponent<TreeFlora>().RenderQueued();
						}
						treeObj = null;
					}
				}
				else {
					if(GUI.Button(new Rect(menuRect.xMin+16, menuRect.yMin+36, 180, 24), "Do Not Chop", buttonStyle)) {
						controllerObj.GetComponent<ControlPlayer>().worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().RemoveFromChopQueue(treeObj.GetComponent<TreeFlora>().treeIndex);
						treeObj = null;
					}
				}
			}
		}

		// Same outside-click dismissal as the other menus.
		if(Input.GetMouseButtonDown(0) && !menuRect.Contains(Event.current.mousePosition) ) {
			treeObj = null;
		}
	}
}
