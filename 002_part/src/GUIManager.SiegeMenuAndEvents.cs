/*
 * Draws several immediate-mode GUI panels and writes combat messages for a partial GUIManager
 * class: a floating settings panel for a selected ballista, a game-over box, and a
 * pause-and-decide panel for a migrant. The panel methods are meant to be called every GUI pass,
 * so any state they change (slider values, the dismantle confirmation flag, time scale, menu
 * flags, mouseInGUI) persists from one frame to the next. Combat text and migrant decisions are
 * passed to AddTextLine, and accepted migrants are handed to the unit and resource managers.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour {

	/// <summary>
	/// Draws nothing unless siegeObj is tagged "Ballista". Every control reads and writes the
	/// Ballista component directly, so the panel reflects the live state of that ballista on every
	/// frame.
	/// </summary>
	public void ShowSiegeMenu () {
		if(siegeObj.tag == "Ballista") {
			// Viewport coordinates run from 0 to 1 with y pointing up. GUI rectangles use pixels
			// with y pointing down, so y is flipped below.
			Vector3 v = Camera.main.WorldToViewportPoint(siegeObj.position);
			// Centres the 312x320 panel horizontally on the ballista (156 is half of 312) and
			// places it 20 px below it. For example, on a 1000x800 screen with v = (0.5, 0.25),
			// the panel starts at x = 500 - 156 = 344 and y = 800 - 200 + 20 = 620.
			Rect siegeMenu = new Rect (Screen.width*v.x-156, Screen.height-Screen.height*v.y+20, 6*52, 8*40);
			// Sets the shared mouseInGUI flag while the pointer is over the panel. Nothing here
			// resets it to false.
			if(siegeMenu.Contains(Event.current.mousePosition)) {
				mouseInGUI = true;
			}
			GUI.Box (siegeMenu, "Ballista Settings", windowStyle);
			GUI.Label (new Rect(siegeMenu.xMin+12, siegeMenu.yMin+30, siegeMenu.width-24, 24), " Horizontal Direction", centeredTextStyle);
			// The slider's left end is 60 and its right end is -60, so the value stays within ±60
			// degrees and decreases as the knob moves right.
			hSliderValue = GUI.HorizontalSlider (new Rect(siegeMenu.xMin+48, siegeMenu.yMin+58, siegeMenu.width-96, 24), hSliderValue, 60f, -60f);
			GUI.Label (new Rect(siegeMenu.xMin+12, siegeMenu.yMin+74, siegeMenu.width-24, 24), " Vertical Tilt", centeredTextStyle);
			// Same reversed layout as the horizontal slider, limited to ±50 degrees.
			vSliderValue = GUI.HorizontalSlider (new Rect(siegeMenu.xMin+48, siegeMenu.yMin+102, siegeMenu.width-96, 24), vSliderValue, 50f, -50f);

			// Resets the barrel to a fixed base orientation before rotating. This keeps the slider
			// values absolute. Without the reset, each frame would add the rotation again and the
			// barrel would keep spinning.
			siegeObj.GetComponent< Ballista >().barrel.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 270));
			siegeObj.GetComponent< Ballista >().barrel.transform.Rotate(0, hSliderValue, vSliderValue);

			// The button label shows the value stored at index 120 of materials. Pressing it only
			// sets the loading flag, and only when the ballista is neither loaded nor already
			// loading, so repeated clicks do not restart a load.
			if(GUI.Button (new Rect (siegeMenu.center.x-140, siegeMenu.yMin+134, 90, 24), "Load ("+materials[120]+")", buttonStyle)) {
				if(!siegeObj.GetComponent< Ballista >().loaded && !siegeObj.GetComponent< Ballista >().loading) {
					siegeObj.GetComponent< Ballista >().loading = true;
				}
			}
			// Only the horizontal angle is reset. The vertical tilt keeps its value.
			if(GUI.Button (new Rect (siegeMenu.center.x-40, siegeMenu.yMin+134, 80, 24), "Center", buttonStyle)) {
				hSliderValue = 0f;
			}
			// Fire is called only on a loaded ballista, so clicking Fire while unloaded does
			// nothing.
			if(GUI.Button (new Rect (siegeMenu.center.x+50, siegeMenu.yMin+134, 90, 24), "Fire", buttonStyle)) {
				if(siegeObj.GetComponent< Ballista > ().loaded) {
					siegeObj.GetComponent< Ballista >().Fire();
				}
			}
			// Each toggle writes its result straight back to the component every frame, so these
			// three options always match the checkbox state.
			siegeObj.GetComponent< Ballista >().autoReload = GUI.Toggle (new Rect (siegeMenu.xMin+16, siegeMenu.yMin+164, 300, 24), siegeObj.GetComponent< Ballista >().autoReload, "Automatically reload after firing.");
			siegeObj.GetComponent< Ballista >().autoFire = GUI.Toggle (new Rect (siegeMenu.xMin+16, siegeMenu.yMin+194, 300, 24), siegeObj.GetComponent< Ballista >().autoFire, "Fire at enemies within target area.");
			siegeObj.GetComponent< Ballista >().showTargetZone = GUI.Toggle (new Rect (siegeMenu.xMin+16, siegeMenu.yMin+224, 300, 24), siegeObj.GetComponent< Ballista >().showTargetZone, "Display target zone.");

			// Dismantling takes two clicks. The first click sets deconstructure, and because that
			// field persists across frames, the panel then shows Confirm and Cancel instead of the
			// dismantle button.
			if(deconstructure) {
				GUI.Label (new Rect (siegeMenu.xMin+12, siegeMenu.yMax-60, siegeMenu.width-12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if(GUI.Button (new Rect (siegeMenu.xMin+46, siegeMenu.yMax-30, 110, 24), "Confirm", buttonStyle)) {
					// The flag is cleared before DeConstruct runs, so the next time a ballista
					// menu opens it starts in the normal state rather than the confirmation state.
					deconstructure = false;
					siegeObj.GetComponent<BuildStructure>().DeConstruct(false);
				}
				if(GUI.Button (new Rect (siegeMenu.xMin+170, siegeMenu.yMax-30, 110, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if(GUI.Button (new Rect (siegeMenu.xMin+40, siegeMenu.yMax-34, siegeMenu.width-80, 24), "Dismantle Ballista", buttonStyle)) {
					deconstructure = true;
				}
			}
		}
	}

	/// <summary>
	/// Stores the day number and the time-of-day text given by the caller, with no formatting or
	/// validation.
	/// </summary>
	public void UpdateTime (int newDay, string newtime) {
		day = newDay;
		timeOfDay = newtime;
	}

	/// <summary>
	/// Draws a fixed 300x130 box at the top centre of the screen with a single Exit button that
	/// calls Application.Quit.
	/// </summary>
	public void GameOverMenu () {
		Rect gameOver = new Rect (Screen.width/2-150, 24, 300, 130);
		GUI.Box (gameOver, string.Empty, boxStyle);
		GUI.Label (new Rect (gameOver.xMin, gameOver.yMin+8, gameOver.width, 32), "Game Over", largeCenteredTextStyle);
		GUI.Label (new Rect (gameOver.xMin, gameOver.yMin+36, gameOver.width, 32), "All of your units have perished.", centeredTextStyle);
		// The button's y comes from the box height, not from yMin: 130 - 16 = 114. Since the box
		// starts at y = 24 and ends at y = 154, the button sits near the bottom of the box.
		if(GUI.Button (new Rect (gameOver.xMin + 40, gameOver.height-16, gameOver.width-80, 24), "Exit Game", buttonStyle)) {
			Application.Quit ();
		}
	}

	/// <summary>
	/// Builds a one-line hit message from the two units' names, health and right-hand weapons, then
	/// logs it through AddTextLine. A second "slain" line is added when the target's health is at
	/// or below zero. Tags other than ControllableUnit and the five enemy tags leave names and
	/// weapons empty.
	/// </summary>
	public void AttackFlavorText (Transform me, string bodyPart, bool killShot, Transform attacker) {
		string meName = string.Empty;
		// Starts at 100 so that a target with an unrecognised tag is treated as alive and gets
		// only the plain hit message.
		float meHP = 100f;
		string meWeapon = string.Empty;
		string attackerName = string.Empty;
		string attackerWeapon = string.Empty;
		if(me.tag == "ControllableUnit") {
			meName = me.GetComponent<UnitController>().unitName;
			meHP = me.GetComponent<UnitController>().health;
			if(me.GetComponent<UnitController>().weaponR != null) {
				meWeapon = me.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName;
			}
		} else if(me.tag == "Skeleton" || me.tag == "Goblin" || me.tag == "Spider" || me.tag == "Necromancer" || me.tag == "Wolf") {
			meName = me.GetComponent<Enemy>().unitName;
			meHP = me.GetComponent<Enemy>().health;
			// A Necromancer target never gets a weapon name, even if it holds one.
			if(me.GetComponent<Enemy>().weaponR != null && me.tag != "Necromancer") {
				meWeapon = me.GetComponent<Enemy>().weaponR.GetComponent<Equipment>().equipmentName;
			} else {
				meWeapon = string.Empty;
			}
		}
		if(attacker.tag == "ControllableUnit") {
			attackerName = attacker.GetComponent<UnitController>().unitName;
			// A controllable attacker with no right-hand weapon leaves the weapon name empty.
			if(attacker.GetComponent<UnitController>().weaponR != null) {
				attackerWeapon = attacker.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName;
			}
		} else if(attacker.tag == "Skeleton" || attacker.tag == "Goblin" || attacker.tag == "Spider" || attacker.tag == "Necromancer" || attacker.tag == "Wolf") {
			attackerName = attacker.GetComponent<Enemy>().unitName;
			if(attacker.GetComponent<Enemy>().weaponR != null) {
				attackerWeapon = attacker.GetComponent<Enemy>().weaponR.GetComponent<Equipment>().equipmentName;
			} else {
				// An enemy attacker with no right-hand weapon is described as using "bite".
				attackerWeapon = "bite";
			}
		}
		string txt;
		// A killing-blow message is chosen when killShot is true or the target's health is at or
		// below zero. For example, killShot false with health 0 falls through to the last branch
		// and still reads "penetrates ... in a killing blow". Health 35 with killShot false
		// produces "hits X in the arm".
		if(killShot) {
			txt = attackerName+"'s "+attackerWeapon+" penetrates "+meName+"'s "+bodyPart+" in a killing blow.";
		} else if(meHP > 0) {
			txt = attackerName+"'s "+attackerWeapon+" hits "+meName+" in the "+bodyPart+".";
		} else {
			txt = attackerName+"'s "+attackerWeapon+" penetrates "+meName+"'s "+bodyPart+" in a killing blow.";
		}
		AddTextLine(txt, attacker, false);
		// Depends on health alone, not on killShot. So killShot true with health 20 logs the
		// killing-blow text but no "slain" line.
		if(meHP <= 0) {
			AddTextLine(meName+" is slain by "+attackerName+".", me, true);
		}
	}

	/// <summary>
	/// Draws the migrant decision panel. While it is shown, the game is paused and other menus are
	/// forced closed. Accept or Deny clears the migrant field and restores time scale to 1, which
	/// ends the panel. Some lines read from the parameter migrantUnit and others from the migrant
	/// field, so both need to refer to a valid unit while the panel is drawn.
	/// </summary>
	public void Migrant (Transform migrantUnit) {
		// Logs "Game paused." only when time was still running. Because the method runs every
		// frame, this keeps the message to a single line instead of one per frame.
		if(Time.timeScale != 0f) { AddTextLine("Game paused.", null, false); }
		Time.timeScale = 0f;
		// These menu flags and the selected unit are cleared on every call, so no other menu can
		// be reopened while the decision is pending.
		showStructures = false; structuresMenu = 0; grabResources = false; showDesign = false; grabDesign = false;
		showCrafting = false; grabCrafting = false; showBuild = false; buildTypeChosen = false;
		showFarm = false; farmTypeChosen = false; showMine = false; unit = null;
		craftingMenu = 0;
		// A 624x400 panel centred horizontally (312 is half of 624) and fixed 100 px from the top
		// of the screen.
		Rect migrantMenu = new Rect (Screen.width/2-312, 100, 12*52, 10*40);
		if(migrantMenu.Contains(Event.current.mousePosition)) {
			mouseInGUI = true;
		}
		GUI.Box (migrantMenu, "A new migrant wishes to join your settlement:", windowStyle);
		GUI.Label (new Rect (migrantMenu.xMin+24, migrantMenu.yMin+40, 600, 24), migrantUnit.GetComponent< UnitController >().unitName, largeTextStyle);
		GUI.Label (new Rect (migrantMenu.xMin+32, migrantMenu.yMin+66, 600, 24), "Lv. "+migrantUnit.GetComponent< UnitController >().currentLevel+" "+migrant.GetComponent< UnitController >().profession, textStyle);
		GUI.Box (new Rect (migrantMenu.xMin+24, migrantMenu.yMin+102, 308, 24), string.Empty, boxStyle);
		GUI.Label (new Rect (migrantMenu.xMin+28, migrantMenu.yMin+106, 308, 24), "Professions", textStyle);
		// Profession levels are laid out in two columns at x offsets 30 and 180, with the value
		// labels at 150 and 310. Each further row moves down 24 px, for seven rows in total.
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128, 160, 24), "Archer", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128, 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelArcher, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128, 160, 24), "Blacksmith", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128, 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelBlacksmith, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128+(24*1), 160, 24), "Builder", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128+(24*1), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelBuilder, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128+(24*1), 160, 24), "Carpenter", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128+(24*1), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelCarpenter, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128+(24*2), 160, 24), "Fisherman", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128+(24*2), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelFisherman, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128+(24*2), 160, 24), "Engineer", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128+(24*2), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelEngineer, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128+(24*3), 160, 24), "Farmer", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128+(24*3), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelFarmer, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128+(24*3), 160, 24), "Forager", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128+(24*3), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelForager, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128+(24*4), 160, 24), "Infantry", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128+(24*4), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelInfantry, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128+(24*4), 160, 24), "Miner", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128+(24*4), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelMiner, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128+(24*5), 160, 24), "Stone Mason", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128+(24*5), 32, 24), string.Empty+migrant.GetComponent< UnitController >().levelStoneMason, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128+(24*5), 160, 24), "Tailor", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128+(24*5), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelTailor, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+30, migrantMenu.yMin+128+(24*6), 160, 24), "Trader", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+150, migrantMenu.yMin+128+(24*6), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelTrader, textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+180, migrantMenu.yMin+128+(24*6), 160, 24), "Wood Chopper", textStyle);
		GUI.Label (new Rect (migrantMenu.xMin+310, migrantMenu.yMin+128+(24*6), 32, 24), string.Empty+migrantUnit.GetComponent< UnitController >().levelWoodChopper, textStyle);
		GUI.Box (new Rect (migrantMenu.xMin+356, migrantMenu.yMin+46, 250, 24), string.Empty, boxStyle);
		GUI.Label (new Rect (migrantMenu.xMin+362, migrantMenu.yMin+50, 308, 24), "Resources", textStyle);
		GUI.Box (new Rect (migrantMenu.xMin+356, migrantMenu.yMin+236, 250, 24), string.Empty, boxStyle);
		GUI.Label (new Rect (migrantMenu.xMin+362, migrantMenu.yMin+240, 308, 24), "Traits", textStyle);
		// traitCount places each set trait in a two-column grid. traitCount % 2 picks a column 120
		// px apart, and traitCount / 2 picks a row 24 px apart. For example, the third trait shown
		// (traitCount 2) lands in the left column, second row, at y offset 268 + 24.
		int traitCount = 0;
		// Preferences 50 through 60 are read as on/off traits. The first trait always has
		// traitCount 0, so it needs no column offset.
		if(migrant.GetComponent< UnitController > ().preferences[50]) {
			GUI.Label (new Rect (migrantMenu.xMin+368, migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Hard Worker", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[51]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Lazy", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[52]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Bad Vision", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[53]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Good Vision", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[54]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Charismatic", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[55]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Courageous", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[56]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Disloyal", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[57]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Overeater", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[58]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Clumsy", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[59]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Quick Learner", textStyle); traitCount++;
		}
		if(migrant.GetComponent< UnitController > ().preferences[60]) {
			GUI.Label (new Rect (migrantMenu.xMin+368+(traitCount%2*120), migrantMenu.yMin+268+(traitCount/2*24), 308, 24), "Cowardly", textStyle); traitCount++;
		}
		// Each migrantResources entry is read as a resource index in x and a quantity in y. The
		// index selects an entry in ResourceManager.resourceObjects to get the display name.
		// Entries are listed 24 px apart starting at y offset 76.
		for(int i = 0; i < migrantUnit.GetComponent< UnitController >().migrantResources.Count; i++) {
			GUI.Label (new Rect (migrantMenu.xMin+368, migrantMenu.yMin+76+(i*24), 240, 36), resourceMgrObj.GetComponent< ResourceManager >().resourceObjects[(int)migrantUnit.GetComponent< UnitController >().migrantResources[i].x].GetComponent<Resource>().resourceName+"  x "+migrantUnit.GetComponent< UnitController >().migrantResources[i].y, textStyle);
		}
		// The button has an empty caption and the "Accept Migrant" label is drawn over the same
		// rectangle afterwards. This lets the label use the large centred style.
		if(GUI.Button(new Rect(migrantMenu.xMin+100, migrantMenu.yMin+340, 180, 36), string.Empty, buttonStyle)) {
			AddTextLine(migrantUnit.GetComponent< UnitController >().unitName+" is accepted into "+worldMgrObj.GetComponent< WorldManager >().settlementName+".", migrantUnit, true);
			// The unit's current work and path are cleared, and its migrant flag is turned off,
			// before it joins the player's units.
			migrantUnit.GetComponent< UnitController >().StopAllWork();
			migrantUnit.GetComponent< UnitController >().path.Clear();
			migrantUnit.GetComponent< UnitController >().migrant = false;
			// Adds the unit held in the migrant field. This must happen before migrant is set to
			// null a few lines later, otherwise null would be added instead.
			unitMgrObj.GetComponent< UnitManager >().playerUnits.Add(migrant);
			for(int i = 0; i < migrantUnit.GetComponent< UnitController >().migrantResources.Count; i++) {
				// Transfers each carried resource to the settlement, converting the stored x and y
				// values to int for the index and amount.
				resourceMgrObj.GetComponent< ResourceManager >().AddResource((int)migrantUnit.GetComponent< UnitController >().migrantResources[i].x, (int)migrantUnit.GetComponent< UnitController >().migrantResources[i].y);
			}
			migrant = null;
			// Clearing migrant and resetting time scale to 1 resumes the game.
			Time.timeScale = 1f;
		}
		GUI.Label (new Rect(migrantMenu.xMin+100, migrantMenu.yMin+340, 180, 36), "Accept Migrant", largeCenteredTextStyle);
		// Deny logs the refusal with no target transform, discards the migrant's resources, and
		// resumes time in the same way as Accept.
		if(GUI.Button(new Rect(migrantMenu.xMin+340, migrantMenu.yMin+340, 180, 36), string.Empty, buttonStyle)) {
			AddTextLine(migrantUnit.GetComponent< UnitController >().unitName+" was denied migration to "+worldMgrObj.GetComponent< WorldManager >().settlementName+".", null, false);
			migrant = null;
			Time.timeScale = 1f;
		}
		GUI.Label (new Rect(migrantMenu.xMin+340, migrantMenu.yMin+340, 180, 36), "Deny Migrant", largeCenteredTextStyle);
	}
}
