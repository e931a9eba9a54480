/*
 * Draws, with Unity's immediate-mode GUI, a scrolling picker that lets the player choose an item
 * for one equipment slot of the selected unit. GUIManager's shared state drives it: equipSlot
 * picks the slot, unit is the unit being equipped, materials holds a stock count per resource
 * index, the ResourceManager on resourceMgrObj holds the item objects at the same indices, and
 * showEquipment and EquipScrollPosition carry the open flag and scroll offset between frames.
 * ShowEquipment lists a remove row, then candidate items chosen by slot and by the unit's
 * profession string, then a Cancel row. A row with stock is clickable; a click calls
 * UnitController.Equip, in most branches also ReduceResource, and clears showEquipment. Rows whose
 * count is not above zero are drawn grayed and have no button.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour {


/// <summary>
/// GUI calls like these must run during a GUI pass such as OnGUI, so this is called once per GUI
/// event while the picker is shown. Only rect.xMin and rect.yMin are read, so the picker's size is
/// fixed and rect's width and height have no effect. No branch returns early, so every call reaches
/// GUI.EndScrollView and the begin/end pair stays balanced, even on the frame a row is clicked.
/// </summary>
public void ShowEquipment (Rect rect) {
	
		// n is the row index inside the scroll view. Each row sits at y = n*36, and every drawn
		// row, clickable or grayed, adds one to it. The Cancel row therefore always lands just
		// below the last item, and an item keeps the same position whether or not it is in stock.
		int n=0;
		// This becomes the caption of the frame box. It stays empty when equipSlot matches none of
		// the five names; in that case no slot branch runs either, and the list holds only the
		// Cancel row at row 0.
		string type = string.Empty;
		// equipSlot uses capitalised names, but the Equip calls below pass their own keys: WeaponR
		// to weaponR, WeaponL to weaponL, Head to helm, Chest to chest, Boots to boots. Renaming
		// either side means changing the matching title test, slot branch and Equip key together.
		if(equipSlot == "WeaponR"){
			type = "Choose Main Hand";
		}
		if(equipSlot == "WeaponL"){
			type = "Choose Off Hand";
		}
		if(equipSlot == "Head"){
			type = "Choose Helmet";
		}
		if(equipSlot == "Chest"){
			type = "Choose Chestpiece";
		}
		if(equipSlot == "Boots"){
			type = "Choose Boots";
		}
		
		// The frame box is 320-8 = 312 px wide and 8*26+4 = 212 px tall, placed at (xMin+140,
		// yMin+94). It is drawn in windowStyle with the slot title as its caption, and it sits
		// behind the scroll view.
		GUI.Box		(new Rect(rect.xMin+140, rect.yMin+94, 320-8, 8 * 26 + 4), type, windowStyle);
		
		// The viewport starts 26 px below the top of the box (120 against 94), which leaves the
		// caption visible. It is 308 by 7*26 = 182 px, so five full 36 px rows (180 px) show at
		// once.
		Rect	scrollViewRect = new Rect(rect.xMin+140, rect.yMin+120, 320 - 12, 7*26);	
		// The content area is a fixed 200 by 600 px and is not sized from the row count. Its 600
		// px hold 16 full rows (16*36 = 576), so the list can scroll by 600-182 = 418 px.
		Rect	scrollRect= new Rect(0, 0, 200, 600);
		// BeginScrollView returns the offset after this event's input. Writing it back to
		// EquipScrollPosition is what keeps the list scrolled from one frame to the next. Until
		// EndScrollView, coordinates are relative to the content area, which is why rows start at
		// x=6, y=0.
		EquipScrollPosition = GUI.BeginScrollView(scrollViewRect, EquipScrollPosition, scrollRect);	
		
		// Main Hand Slot
		n=0;
		// For the right-hand weapon, row 0 always unequips, and the items that follow depend on
		// the unit's profession string, compared exactly. A profession matched by none of the
		// branches below gets no item rows, only remove and Cancel.
		if(equipSlot == "WeaponR"){
			// A button with empty text drawn in blankButtonStyle turns the whole 268 by 36 px row
			// into a hit area. The label, icon and count drawn after it share the same rectangle.
			// GUI.Button returns true only during the event in which the click on it completes.
			if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
				// Passing null to Equip is the unequip request for this slot. Stock counts are not
				// changed on this path.
				unit.GetComponent<UnitController>().Equip("weaponR",null);
					// Clearing showEquipment does not end this call. The rest of the list and
					// EndScrollView are still drawn in this pass.
					showEquipment = false;
				}
			// The label is offset 10 px down inside its 36 px row. The n++ that follows moves the
			// next row 36 px lower.
			GUI.Label(new Rect(60, 10+n*36, 200, 36), "Remove / Unequip", textStyle);n++;
				
			// Archer rows cover indices 87 to 91, because the loop's upper bound is exclusive.
			// They fill rows 1 to 5, and Cancel lands at row 6 (y=216).
			if(unit.GetComponent<UnitController>().profession == "Archer"){
				for(int i = 87; i < 92; i++){
					// Only an item with a count above zero gets a button. A zero or negative count
					// goes to the else branch, which draws the same icon, name and count grayed
					// and without a button, so the item cannot be picked.
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							// Equip receives the object stored at resourceObjects[i], so
							// resourceObjects and materials must share index i for the displayed
							// count to belong to the item that gets equipped.
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							showEquipment = false;
						}
						// The icon and name come from the Equipment component of
						// resourceObjects[i]. Every index used in these ranges must hold an object
						// with that component, or reading tile or equipmentName throws. The
						// texture is 64 px tall, taller than the 36 px row.
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						// The count column sits at x=240, near the right end of the 268 px row.
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						// GUI.color is global GUI state. Gray tints everything drawn after it
						// until the reset to white at the end of this branch, so a later row or
						// any GUI drawn after the picker would stay gray without that reset.
						GUI.color = Color.gray;
						// Grayed rows repeat the draws of stocked rows, so an item with no stock
						// keeps its place and the rows below it do not shift.
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Forager"){
				// Foragers get index 60 first (this loop runs once), then the 87 to 91 range. That
				// gives remove at row 0, index 60 at row 1 (y=36), 87 to 91 at rows 2 to 6 (y=72
				// to 216), and Cancel at row 7 (y=252). Cancel is below the 182 px viewport, so
				// the user must scroll to reach it.
				for(int i = 60; i < 61; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							// ReduceResource gets its index from the item's Resource component,
							// not from the loop variable i, and an amount of 1. The third argument
							// is false at every call in this method. Every object at a
							// stock-reducing index must carry a Resource component as well as
							// Equipment.
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
				// This range continues from the row counter left by the index-60 row, so it starts
				// at row 2.
				for(int i = 87; i < 92; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
						
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Miner"){
				// Miner rows cover indices 102 to 106, five rows at 1 to 5, each reducing stock by
				// one when picked.
				for(int i = 102; i < 107; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Wood Chopper"){
				// Wood Chopper rows cover indices 97 to 101, five rows, following the same stocked
				// and grayed pattern.
				for(int i = 97; i < 102; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			}  else if(unit.GetComponent<UnitController>().profession == "Farmer"){
				// Farmer rows cover indices 107 to 111, five rows.
				for(int i = 107; i < 112; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Fisherman"){
				// Fisherman has a single candidate, index 115. It is handled without a loop at row
				// 1, and Cancel follows at row 2 (y=72).
				int i = 115;
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
			} else if(unit.GetComponent<UnitController>().profession == "Herder"){
				// Herder gets index 125 at row 1, then indices 59 and 60 at rows 2 and 3. Cancel
				// ends at row 4 (y=144), inside the viewport.
				int i = 125;
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				// The for loop reuses the i declared for index 125. It is reset to 59 so the loop
				// covers 59 and 60.
				i = 59;
				for(; i < 61; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Tailor"){
				// Tailor has only index 59, the same item that opens the Herder's second pair.
				int i = 59;
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
			} else if(unit.GetComponent<UnitController>().profession == "Infantry"){
				// Infantry rows cover indices 61 to 64, four rows.
				for(int i = 61; i < 65; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Builder" || 
					  unit.GetComponent<UnitController>().profession == "Stone Mason" || 
					  unit.GetComponent<UnitController>().profession == "Blacksmith" || 
					  unit.GetComponent<UnitController>().profession == "Carpenter" || 
					  unit.GetComponent<UnitController>().profession == "Engineer"){
				// Builder, Stone Mason, Blacksmith, Carpenter and Engineer all share indices 93 to
				// 96.
				for(int i = 93; i < 97; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponR",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			}
			
		} else if(equipSlot == "WeaponL"){
			// Each slot branch restarts at row 0 with its own remove row, which unequips weaponL.
			n=0;
			if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
				unit.GetComponent<UnitController>().Equip("weaponL",null);
				showEquipment = false;
			}
			GUI.Label(new Rect(60, 10+n*36, 200, 36), "Remove / Unequip", textStyle);n++;
			// Archer and Forager get indices 65 to 67 at rows 1 to 3, then index 123 at row 4.
			if(unit.GetComponent<UnitController>().profession == "Archer" || unit.GetComponent<UnitController>().profession == "Forager"){
				for(int i = 65; i < 68; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
				// Index 123 is the last item in every left-hand branch, so every profession that
				// reaches one of these branches can choose it.
				for(int i = 123; i < 124; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Builder" || unit.GetComponent<UnitController>().profession == "Miner"){
				// Builder and Miner get index 112 without a loop at row 1, then index 123 at row
				// 2.
				int i = 112;
				if(materials[i] > 0){
					if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
						unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
						resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
						showEquipment = false;
					}
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
				} else {
					GUI.color = Color.gray;
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					GUI.color = Color.white;
				}
				// The loop variable is m because i is already declared in this block for index
				// 112.
				for(int m = 123; m < 124; m++){
					if(materials[m] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[m].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[m].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Infantry"){
				// Infantry gets indices 113 and 114 at rows 1 and 2, then index 123 at row 3.
				for(int i = 113; i < 115; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
				for(int m = 123; m < 124; m++){
					if(materials[m] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[m].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[m].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			} else if(unit.GetComponent<UnitController>().profession == "Wood Chopper" || 
					  unit.GetComponent<UnitController>().profession == "Tailor" || 
					  unit.GetComponent<UnitController>().profession == "Fisherman" || 
					  unit.GetComponent<UnitController>().profession == "Carpenter" || 
					  unit.GetComponent<UnitController>().profession == "Farmer" || 
					  unit.GetComponent<UnitController>().profession == "Stone Mason" || 
					  unit.GetComponent<UnitController>().profession == "Blacksmith" || 
					  unit.GetComponent<UnitController>().profession == "Engineer" || 
					  unit.GetComponent<UnitController>().profession == "Trader" || 
					  unit.GetComponent<UnitController>().profession == "Herder"){
				// The ten professions in the condition above get only index 123. A profession in
				// none of the four left-hand conditions, including an empty string, gets no item
				// rows.
				for(int i = 123; i < 124; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("weaponL",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			}
		
		} else if(equipSlot == "Head"){
			// The Head slot offers indices 68 to 71 to every profession, before any profession
			// test.
			n=0;
			if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
				unit.GetComponent<UnitController>().Equip("helm",null);
				showEquipment = false;
			}
			GUI.Label(new Rect(60, 10+n*36, 200, 36), "Remove / Unequip", textStyle);n++;
			for(int i = 68; i < 72; i++){
				if(materials[i] > 0){
					if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
						unit.GetComponent<UnitController>().Equip("helm",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
						resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
						showEquipment = false;
					}
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
				} else {
					GUI.color = Color.gray;
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					GUI.color = Color.white;
				}
			}
			// Infantry also gets 72 to 74. Its rows run: remove at 0, 68 to 71 at 1 to 4, 72 to 74
			// at 5 to 7, and Cancel at 8 (y=288), well below the viewport.
			if(unit.GetComponent<UnitController>().profession == "Infantry"){
				for(int i = 72; i < 75; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("helm",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			}
		} else if(equipSlot == "Chest"){
			// The Chest slot has the same shape as Head: shared indices 75 to 78, then an
			// Infantry-only range.
			n=0;
			if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
				unit.GetComponent<UnitController>().Equip("chest",null);
				showEquipment = false;
			}
			GUI.Label(new Rect(60, 10+n*36, 200, 36), "Remove / Unequip", textStyle);n++;
			for(int i = 75; i < 79; i++){
				if(materials[i] > 0){
					if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
						unit.GetComponent<UnitController>().Equip("chest",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
						resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
						showEquipment = false;
					}
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
				} else {
					GUI.color = Color.gray;
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					GUI.color = Color.white;
				}
			}
			if(unit.GetComponent<UnitController>().profession == "Infantry"){
				// The upper bound 83 is exclusive, so Infantry gets indices 80, 81 and 82 after
				// the four shared rows.
				for(int i = 80; i < 83; i++){
					if(materials[i] > 0){
						if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
							unit.GetComponent<UnitController>().Equip("chest",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
							resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
							showEquipment = false;
						}
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					} else {
						GUI.color = Color.gray;
						GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
						GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
						GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
						GUI.color = Color.white;
					}
				}
			}
		} else if(equipSlot == "Boots"){
			// The Boots slot has no profession test: indices 83 to 86 for every unit.
			n=0;
			if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
				unit.GetComponent<UnitController>().Equip("boots",null);
				showEquipment = false;
			}
			GUI.Label(new Rect(60, 10+n*36, 200, 36), "Remove / Unequip", textStyle);n++;
			for(int i = 83; i < 87; i++){
				if(materials[i] > 0){
					if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
						unit.GetComponent<UnitController>().Equip("boots",resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i]);
						resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Resource>().resourceIndex,1,false);
						showEquipment = false;
					}
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
				} else {
					GUI.color = Color.gray;
					GUI.DrawTexture(new Rect(8, n*36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().tile);
					GUI.Label(new Rect(60, 10+n*36, 200, 36), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[i].GetComponent<Equipment>().equipmentName, textStyle);
					GUI.Label(new Rect(240, 10+n*36, 36, 36), materials[i].ToString(), textStyle);n++;
					GUI.color = Color.white;
				}
			}
		}
			
		// The Cancel row lands at whatever row n has reached. Clicking it only clears
		// showEquipment and changes neither equipment nor stock.
		if(GUI.Button(new Rect(6, n*36, 268, 36), string.Empty, blankButtonStyle)){
			showEquipment = false;
		}
		GUI.Label(new Rect(60, 10+n*36, 200, 36), "Cancel", textStyle);n++;
		// Closes the scroll view opened above. It has to follow the last row so that every row is
		// clipped to the viewport and later GUI calls use outer coordinates again.
		GUI.EndScrollView();
}
}
