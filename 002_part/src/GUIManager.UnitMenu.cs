/*
 * Draws the unit stats window with Unity's immediate-mode GUI, so it must run inside the GUI event
 * pass where GUI calls and Event.current are valid. Each call closes the other menus, draws four
 * tabs chosen by unitMenu, then draws the content of the selected tab. Tab clicks write unitMenu
 * before the content branch reads it, so a switch shows in the same pass. The Equipment tab opens
 * a picker by setting showEquipment, equipSlot and EquipScrollPosition, and ShowEquipment then
 * draws that picker at the end. Profession changes and equipping are passed on to UnitManager and
 * UnitController.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour {
	
	public void ShowUnitMenu()
	{
		// Every call clears the structure, design, crafting, build, farm and mine flags and sets
		// structuresMenu and craftingMenu back to 0, so those panels stay closed while this window
		// is drawn.
		showStructures = false;
		structuresMenu = 0;
		grabResources = false;
		showDesign = false;
		grabDesign = false;
		showCrafting = false;
		grabCrafting = false;
		showBuild = false;
		buildTypeChosen = false;
		showFarm = false;
		farmTypeChosen = false;
		showMine = false;
		craftingMenu = 0;
		
		// The window is 468 by 534 and centred horizontally: on a 1280-wide screen x is 640 - 234
		// = 406, so it spans 406 to 874. All the other rectangles are offsets from this boundary.
		Rect boundary = new Rect( Screen.width / 2 - 234, 100, 468, 534);
		// This only ever sets mouseInGUI to true. Nothing in this method sets it back to false.
		if(boundary.Contains(Event.current.mousePosition))
		{
			mouseInGUI = true;
		}
		
		GUI.Box(boundary, "Unit Stats - " + unit.GetComponent<UnitController>().unitName, windowStyle);
		
		// The inner panel sits 4 px in from the left edge and starts at y + 48, just below the tab
		// row at y + 26, which is 26 high.
		GUI.Box(new Rect(boundary.xMin + 4, boundary.yMin + 48, 460, 482), string.Empty, tabWindowStyle);
		GUIStyle tempStyle1 = null;
		GUIStyle tempStyle2 = null;
		GUIStyle tempStyle3 = null;
		GUIStyle tempStyle4 = null;
		
		// The open tab uses openTabStyle. The tab just left of it uses the "2" variant. The first
		// tab uses a firstClosed variant when it is not open. If unitMenu is not 0 to 3, no branch
		// matches and all four styles stay null.
		if(unitMenu == 0)
		{
			tempStyle1 = openTabStyle;
			tempStyle2 = closedTabStyle;
			tempStyle3 = closedTabStyle;
			tempStyle4 = closedTabStyle;
		}
		else if(unitMenu == 1)
		{
			tempStyle1 = firstClosedTabStyle2;
			tempStyle2 = openTabStyle;
			tempStyle3 = closedTabStyle;
			tempStyle4 = closedTabStyle;
		}
		else if(unitMenu == 2)
		{
			tempStyle1 = firstClosedTabStyle;
			tempStyle2 = closedTabStyle2;
			tempStyle3 = openTabStyle;
			tempStyle4 = closedTabStyle;
		}
		else if(unitMenu == 3)
		{
			tempStyle1 = firstClosedTabStyle;
			tempStyle2 = closedTabStyle;
			tempStyle3 = closedTabStyle2;
			tempStyle4 = openTabStyle;
		}

		// Tabs are 122 wide but placed 112 apart (4, 116, 228, 340), so neighbours overlap by 10
		// px. The per-tab style choice above draws that overlap.
		if(GUI.Button(new Rect(boundary.xMin + 4, boundary.yMin + 26, 122, 26), "Information", tempStyle1))
		{
			unitMenu = 0;
		}
		if(GUI.Button(new Rect(boundary.xMin + 116, boundary.yMin + 26, 122, 26), "Professions", tempStyle2))
		{
			unitMenu = 1;
		}
		if(GUI.Button(new Rect(boundary.xMin + 228, boundary.yMin + 26, 122, 26), "Equipment", tempStyle3))
		{
			unitMenu = 2;
		}
		if(GUI.Button(new Rect(boundary.xMin + 340, boundary.yMin + 26, 122, 26), "Preferences", tempStyle4))
		{
			unitMenu = 3;
		}
		
		if(unitMenu == 0)
		{
			// An invisible button over the name area. It copies the current name into tempName and
			// toggles showUnitRename, which opens or closes a rename prompt handled by other
			// GUIManager code.
			if(GUI.Button(new Rect(boundary.xMin + 16, boundary.yMin + 74, 240, 38), string.Empty, hiddenButtonStyle))
			{
				tempName = unit.GetComponent<UnitController>().unitName;
				showUnitRename = !showUnitRename;
			}
			
			// Every tab except Equipment clears showEquipment, so the equipment picker closes when
			// the player leaves that tab.
			showEquipment = false;
			GUI.Label(new Rect(boundary.xMin + 18, boundary.yMin + 76, 600, 24), unit.GetComponent<UnitController>().unitName, largeTextStyle);
			GUI.Label(new Rect(boundary.xMin + 30, boundary.yMin + 98, 600, 24), "Lv. " + (unit.GetComponent<UnitController>().currentLevel) + " " + (unit.GetComponent<UnitController>().profession), textStyle);
			
			GUI.Label(new Rect(boundary.xMin + 18, boundary.yMin + 138, 600, 24), "Health:", textStyle);
			GUI.Box(new Rect(boundary.xMin + 84, boundary.yMin + 136, 142, 22), string.Empty, boxStyle);
			// Each bar is 138 px wide at full and scales by a fraction. Health is divided by 100,
			// so a health of 50 draws 69 px. Nothing clamps the fraction.
			GUI.DrawTexture(new Rect(boundary.xMin + 84 + 2, boundary.yMin + 138, 138 * ((float)unit.GetComponent<UnitController>().health / 100f), 18), progress);
			
			GUI.Label(new Rect(boundary.xMin + 18, boundary.yMin + 168, 600, 24), "Fatigue:", textStyle);
			GUI.Box(new Rect(boundary.xMin + 84, boundary.yMin + 166, 142, 22), string.Empty, boxStyle);
			// The fatigue width is 138 * (1.5 - fatigueLevel). At 0.5 it is full (138 px), at 1.0
			// it is 69 px and at 1.5 it is empty. Values below 0.5 overflow the 138 px box.
			GUI.DrawTexture(new Rect(boundary.xMin + 84 + 2, boundary.yMin + 168, 138 * (1 - (unit.GetComponent<UnitController>().fatigueLevel - .5f)), 18), progress);
			
			GUI.Label(new Rect(boundary.xMin + 18, boundary.yMin + 198, 600, 24), "Level " + (unit.GetComponent<UnitController>().currentLevel) + ":", textStyle);
			GUI.Box(new Rect(boundary.xMin + 84, boundary.yMin + 196, 142, 22), string.Empty, boxStyle);
			// The experience needed for the next level is 200 + 75 * currentLevel. At level 2 that
			// is 350, so 175 EXP draws 138 * 0.5 = 69 px.
			GUI.DrawTexture(new Rect(boundary.xMin + 84 + 2, boundary.yMin + 198, 138 * ((float)unit.GetComponent<UnitController>().EXP / ((200 + (unit.GetComponent<UnitController>().currentLevel * 75.0f)))), 18), progress);
			
			GUI.Label(new Rect(boundary.xMin + 244, boundary.yMin + 138, 600, 24), "Morale:", textStyle);
			GUI.Box(new Rect(boundary.xMin + 310, boundary.yMin + 136, 142, 22), string.Empty, boxStyle);
			// Morale and hunger are used directly as 0 to 1 fractions of the bar width.
			GUI.DrawTexture(new Rect(boundary.xMin + 310 + 2, boundary.yMin + 138, 138 * unit.GetComponent<UnitController>().moralLevel, 18), progress);
			
			GUI.Label(new Rect(boundary.xMin + 244, boundary.yMin + 168, 600, 24), "Hunger:", textStyle);
			GUI.Box(new Rect(boundary.xMin + 310, boundary.yMin + 166, 142, 22), string.Empty, boxStyle);
			GUI.DrawTexture(new Rect(boundary.xMin + 310 + 2, boundary.yMin + 168, 138 * unit.GetComponent<UnitController>().hungerLevel, 18), progress);
			
			// The start date and current activity are right-aligned in a 282-wide column that ends
			// 18 px inside the right edge, one row under the other.
			GUI.Label(new Rect(boundary.xMax - 300, boundary.yMin + 72, 282, 24), unit.GetComponent<UnitController>().startDate, rightTextStyle);
			GUI.Label(new Rect(boundary.xMax - 300, boundary.yMin + 72 + 24, 282, 24), unit.GetComponent<UnitController>().whatImDoing, rightTextStyle);
			
		}
		else if(unitMenu == 1)
		{
			showEquipment = false;
			GUI.Label(new Rect(boundary.xMin + 18, boundary.yMin + 76, 600, 24), unit.GetComponent<UnitController>().unitName, largeTextStyle);
			GUI.Label(new Rect(boundary.xMin + 30, boundary.yMin + 98, 600, 24), "Lv. " + (unit.GetComponent<UnitController>().currentLevel) + " " + (unit.GetComponent<UnitController>().profession), textStyle);
			
			// The professions form a two-column grid: buttons at x + 80 and x + 240, rows 24 px
			// apart. Each level number is drawn at x + 210 or x + 370, on top of the right end of
			// its 150-wide button. Lowercase profession keys are passed to
			// UnitManager.ChangeProfession.
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136, 150, 24), "Archer", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "archer");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelArcher, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136, 150, 24), "Blacksmith", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "blacksmith");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelBlacksmith, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 24, 150, 24), "Builder", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "builder");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 24, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelBuilder, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136 + 24, 150, 24), "Carpenter", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "carpenter");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140 + 24, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelCarpenter, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 48, 150, 24), "Fisherman", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "fisherman");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 48, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelFisherman, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136 + 48, 150, 24), "Engineer", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "engineer");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140 + 48, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelEngineer, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 72, 150, 24), "Farmer", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "farmer");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 72, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelFarmer, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136 + 72, 150, 24), "Forager", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "forager");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140 + 72, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelForager, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 96, 150, 24), "Herder", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "herder");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 96, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelHerder, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136 + 96, 150, 24), "Infantry", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "infantry");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140 + 96, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelInfantry, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 120, 150, 24), "Miner", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "miner");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 120, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelMiner, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136 + 120, 150, 24), "Stone Mason", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "stone mason");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140 + 120, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelStoneMason, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 144, 150, 24), "Tailor", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "tailor");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 144, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelTailor, textStyle);
			
			if(GUI.Button(new Rect(boundary.xMin + 240, boundary.yMin + 136 + 144, 150, 24), "Trader", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "trader");
			}
			
			GUI.Label(new Rect(boundary.xMin + 370, boundary.yMin + 140 + 144, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelTrader, textStyle);
			
			// Wood Chopper is the thirteenth entry, so it sits alone in the left column of the
			// last row.
			if(GUI.Button(new Rect(boundary.xMin + 80, boundary.yMin + 136 + 168, 150, 24), "Wood Chopper", leftBlankButton))
			{
				unitMgrObj.GetComponent<UnitManager>().ChangeProfession(unit, "wood chopper");
			}
			
			GUI.Label(new Rect(boundary.xMin + 210, boundary.yMin + 140 + 168, 32, 24), string.Empty + unit.GetComponent<UnitController>().levelWoodChopper, textStyle);
			
			// This warning is anchored 58 px above the bottom edge and spans the window width
			// minus 12 px on each side.
			GUI.Label(new Rect(boundary.xMin + 12, boundary.yMax - 58, boundary.width - 24, 48), "Note: Profession changing will result in a complete loss of the current profession's experience and reduced morale.", centeredTextStyle);
		}
		else if(unitMenu == 2)
		{
			// Both equipment actions act at once through UnitController. They do not depend on
			// showEquipment or on the selected slot.
			if(GUI.Button(new Rect(boundary.xMin + 20, boundary.yMax - 40, 200, 24), "Equip Optimal Armor", buttonStyle))
			{
				unit.GetComponent<UnitController>().EquipOptimal();
			}
			if(GUI.Button(new Rect(boundary.xMax - 220, boundary.yMax - 40, 200, 24), "Un-Equip All", buttonStyle))
			{
				// Unequipping uses the same Equip entry point as single items, with the "unequip
				// all" command and a null item.
				unit.GetComponent<UnitController>().Equip("unequip all", null);
			}
			// While the picker is open, a highlight box marks the chosen slot. The five rows are
			// 40 px apart starting at y + 112, matching the labels and buttons below.
			if(showEquipment)
			{
				if(equipSlot == "WeaponR")
					GUI.Box (new Rect(boundary.xMin + 14, boundary.yMin + 112, 124, (30)), string.Empty, selectedBoxStyle);
				if(equipSlot == "WeaponL")
					GUI.Box (new Rect(boundary.xMin + 14, boundary.yMin + 112 + 40, 124, (30)), string.Empty, selectedBoxStyle);
				if(equipSlot == "Head")
					GUI.Box (new Rect(boundary.xMin + 14, boundary.yMin + 112 + 40 + 40, 124, (30)), string.Empty, selectedBoxStyle);
				if(equipSlot == "Chest")
					GUI.Box (new Rect(boundary.xMin + 14, boundary.yMin + 112 + 40 + 40 + 40, 124, (30)), string.Empty, selectedBoxStyle);
				if(equipSlot == "Boots")
					GUI.Box (new Rect(boundary.xMin + 14, boundary.yMin + 112 + 40 + 40 + 40 + 40, 124, (30)), string.Empty, selectedBoxStyle);
			}
			// The slot labels are drawn whether or not the picker is open, so the row names stay
			// visible beside the picker.
			GUI.Label(new Rect(boundary.xMin + 40, boundary.yMin + 120, 300, 24), "Main Hand", textStyle);
			GUI.Label(new Rect(boundary.xMin + 40, boundary.yMin + 120 + 40, 300, 24), "Off Hand", textStyle);
			GUI.Label(new Rect(boundary.xMin + 40, boundary.yMin + 120 + 40 + 40, 300, 24), "Helmet", textStyle);
			GUI.Label(new Rect(boundary.xMin + 40, boundary.yMin + 120 + 40 + 40 + 40, 300, 24), "Chestpiece", textStyle);
			GUI.Label(new Rect(boundary.xMin + 40, boundary.yMin + 120 + 40 + 40 + 40 + 40, 300, 24), "Boots", textStyle);
			// One 14 by 200 texture holds the icons for all five rows, drawn beside the labels.
			GUI.DrawTexture(new Rect(boundary.xMin + 20, boundary.yMin + 102, 14, 200), equipIcons);
			// The clickable slot rows exist only while the picker is closed. Inside this block,
			// toggling showEquipment always turns it on. Each click also resets the picker scroll
			// and records which slot it is for.
			if(!showEquipment)
			{
				if(GUI.Button(new Rect(boundary.xMin + 150, boundary.yMin + 110, 300, 36), string.Empty, blankButtonStyle))
				{
					showEquipment = !showEquipment;
					EquipScrollPosition = Vector2.zero;
					equipSlot = "WeaponR";
				}
				if(unit.GetComponent<UnitController>().weaponR != null)
				{
					// The item tile is 64 by 64 inside a 36-high button row, so it extends into
					// the row below. The name is drawn 46 px to the right of the tile's left edge.
					GUI.DrawTexture(new Rect(boundary.xMin + 150, boundary.yMin + 110, 64, 64), unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().tile);
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10, 300 - 60, 36), unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName, textStyle);
					// A count from materials, indexed by the weapon's resourceIndex, is shown for
					// Archers, and for Foragers unless the main-hand item is named "Hunting
					// Knife". Professions are compared here in capitalised form.
					if(unit.GetComponent<UnitController>().profession == "Archer" || (unit.GetComponent<UnitController>().profession == "Forager" && unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName != "Hunting Knife"))
						GUI.Label(new Rect(boundary.xMin + 150 + 274, boundary.yMin + 110 + 10, 40, 36), string.Empty + materials[unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().resourceIndex], textStyle);
				}
				else
				{
					// An empty slot shows a placeholder name and no tile.
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10, 300 - 60, 36), " - Nothing -", textStyle);
				}
				if(GUI.Button(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40, 300, 36), string.Empty, blankButtonStyle))
				{
					showEquipment = !showEquipment;
					EquipScrollPosition = Vector2.zero;
					equipSlot = "WeaponL";
				}
				if(unit.GetComponent<UnitController>().weaponL != null)
				{
					GUI.DrawTexture(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40, 64, 64), unit.GetComponent<UnitController>().weaponL.GetComponent<Equipment>().tile);
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40, 300 - 60, 36), unit.GetComponent<UnitController>().weaponL.GetComponent<Equipment>().equipmentName, textStyle);
				}
				else
				{
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40, 300 - 60, 36), " - Nothing -", textStyle);
				}
				// The off-hand slot opens for any profession. The helmet, chestpiece and boots
				// rows open the picker only when profession is exactly "Archer" or "Infantry". For
				// others the click does nothing, though the current item is still shown.
				if(GUI.Button(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40 + 40, 300, 36), string.Empty, blankButtonStyle))
				{
					if(unit.GetComponent<UnitController>().profession == "Archer" || unit.GetComponent<UnitController>().profession == "Infantry")
					{
						showEquipment = !showEquipment;
						EquipScrollPosition = Vector2.zero;
						equipSlot = "Head";
					}
				}
				if(unit.GetComponent<UnitController>().armorHelm != null)
				{
					GUI.DrawTexture(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40 + 40, 64, 64), unit.GetComponent<UnitController>().armorHelm.GetComponent<Equipment>().tile);
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40 + 40, 300 - 60, 36), unit.GetComponent<UnitController>().armorHelm.GetComponent<Equipment>().equipmentName, textStyle);
				}
				else
				{
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40 + 40, 300 - 60, 36), " - Nothing -", textStyle);
				}
				// Same rule as the helmet row: only Archer or Infantry can open the chestpiece
				// picker.
				if(GUI.Button(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40 + 40+ 40, 300, 36), string.Empty, blankButtonStyle))
				{
					if(unit.GetComponent<UnitController>().profession == "Archer" || unit.GetComponent<UnitController>().profession == "Infantry")
					{
						showEquipment = !showEquipment;
						EquipScrollPosition = Vector2.zero;
						equipSlot = "Chest";
					}
				}
				if(unit.GetComponent<UnitController>().armorChest != null)
				{
					GUI.DrawTexture(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40 + 40 + 40, 64, 64), unit.GetComponent<UnitController>().armorChest.GetComponent<Equipment>().tile);
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40 + 40 + 40, 300 - 60, 36), unit.GetComponent<UnitController>().armorChest.GetComponent<Equipment>().equipmentName, textStyle);
				}
				else
				{
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40 + 40 + 40, 300 - 60, 36), " - Nothing -", textStyle);
				}
				// Same rule for boots: the row is drawn for everyone but opens the picker only for
				// Archer or Infantry.
				if(GUI.Button(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40 + 40 + 40 + 40, 300, 36), string.Empty, blankButtonStyle))
				{
					if(unit.GetComponent<UnitController>().profession == "Archer" || unit.GetComponent<UnitController>().profession == "Infantry")
					{
						showEquipment = !showEquipment;
						EquipScrollPosition = Vector2.zero;
						equipSlot = "Boots";
					}
				}
				if(unit.GetComponent<UnitController>().armorBoots != null)
				{
					GUI.DrawTexture(new Rect(boundary.xMin + 150, boundary.yMin + 110 + 40 + 40 + 40 + 40, 64, 64), unit.GetComponent<UnitController>().armorBoots.GetComponent<Equipment>().tile);
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40 + 40 + 40 + 40, 300 - 60, 36), unit.GetComponent<UnitController>().armorBoots.GetComponent<Equipment>().equipmentName, textStyle);
				}
				else
				{
					GUI.Label(new Rect(boundary.xMin + 150 + 46, boundary.yMin + 110 + 10 + 40 + 40 + 40 + 40, 300 - 60, 36), " - Nothing -", textStyle);
				}
			}
		}
		else if(unitMenu == 3)
		{
			showEquipment = false;
			// The preferences tab is drawn entirely by UnitPreferrences, chosen by the unit's
			// current profession string.
			UnitPreferrences(unit.GetComponent<UnitController>().profession);
			
		}
		
		// Drawn after the tab content so the picker sits on top of it. The other three tabs clear
		// showEquipment above, so the picker can only appear here while the Equipment tab is open,
		// or if unitMenu is outside 0 to 3.
		if(showEquipment)
		{
			ShowEquipment(boundary);
		}
	}
	
}
