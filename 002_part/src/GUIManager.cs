using System.Collections.Generic;
using System;
using CoherentNoise.Generation.Voronoi;
using CoherentNoise.Generation.Fractal;
using CoherentNoise.Generation.Displacement;
using CoherentNoise.Generation.Patterns;
using CoherentNoise.Generation.Combination;
using CoherentNoise.Generation.Modification;
using CoherentNoise.Generation;

using UnityEngine;
public partial class GUIManager : MonoBehaviour {

	// Current simple system for determining if mod+key or only key was pressed while remapping controls
	// Indicates which key was last pressed in remapping menu
	public int keyboardMapIndex;
	public bool keyboardMod;
	public string keyboardKey;

	public bool inStartMenu;
	public bool inGame;

	public Transform controllerObj;
	public Transform resourceMgrObj;
	public Transform designMgrObj;
	public Transform craftMgrObj;
	public Transform optionsMgrObj;
	public Transform unitMgrObj;
	public Transform worldMgrObj;
	// GUI Dimensions
	public int topTotal;            // top bar menu total options
	public int topStartY;           // top bar menu default start Y position
	public int topButtonHeight;
	public int topButtonWidth;
	public int topXSpacing;
	public int designationTotal;    // designation menu total options
	public int designationButtonHeight;
	public int designationButtonWidth;
	// Used to take only screen percentages and convert to resolution indepentent x, y variables
	public float hSliderValue;
	public float vSliderValue;
	// Dimensions
	public int chatBoxWidth;
	public int chatBoxHeight;

	public int escapeMenu;          // 0 = default, 1 = options menu open, 2 = mods menu open
	public bool escapePaused;
	public bool mouseInGUI;

	// Startmenu vars
	public Vector2 creditsScrollPosition;

	// If unit selected, can access these menus
	public Transform migrant;
	public Transform unit;
	public Transform enemyUnit;
	public int unitMenu;
	// If building selected, can access these
	public Transform structureObj;
	public Transform faunaObj;
	public Transform treeObj;
	public Transform siegeObj;
	public Transform farmDesign;
	public Transform roadDesign;
	// Used to distinguish between mouse click and mouse hold
	public int clickX;
	public int clickY;
	public Transform designSelection;

	public Transform loadingObj;

	// general vars
	public string startMenu;
	public string tutorText;
	public Vector2 grabPosition;    // Stores where the cursor initially grabbed a GUI element

	public bool showStructures;     // if structure GUI is open
	public bool grabResources;      // if we are moving the resource tab
	public bool showDesign;         // if designation menu is open
	public bool grabDesign;         // if we are moving the design tab
	public bool showCrafting;       // if crafting menu is open
	public bool grabCrafting;       // if we are moving the crafting tab
	public bool showBuild;          // if build menu is open
	public bool buildTypeChosen;    // if build is clicked, chooses what types to build
	public bool showFarm;           // if farm menu is open
	public bool farmTypeChosen;     // if farm is clicked, chooses what types to farm
	public bool showMine;           // if mine menu is open
	public bool showChop;           // if chop menu is open
	public bool showRoad;
	public bool showHall;
	public int craftingMenu;        // crafting menu option 0 = materials, 1 = tools, 2 = weapons, 3 = armor
	public int structuresMenu;      // structures menu option 0 = base, 1 = storage, 2 = buildings, 3 = mining, 4 = farms, 5 = walls
	public int totalQueue;
	public int totalRes;

	// <0 is closed, if >= 0 renaming this item in list of that type
	public int resPosIndex;
	public int resPosTab;
	public int resPosTabTotal;

	public int queuePosIndex;
	public bool showResPref;
	public bool showUnitRename;
	public bool structureRename;
	public bool structureOwnership;
	public bool structureListUnits;
	public bool deconstructure;
	public string tempName;
	public bool showEquipment;
	public string equipSlot;

	// Resource screen display
	public int rStartX;
	public int rStartY;
	public int dStartX;
	public int dStartY;
	public int cStartX;
	public int cStartY;
	public float halfSecond;
	public bool resWeapons;
	public bool resTools;
	public bool resRawMats;
	public bool resBuildMats;
	public bool resCraftMats;
	public bool resEquipped;
	public bool resArmor;
	public bool resHideZeros;
	public bool sleepDropBox;
	public bool sleepDropBox2;

	// Used for tracking inner window scroll positions for maximum flexibility
	// Chat
	public Vector2 chatScrollPosition;
	// Options
	public Vector2 preferencesScrollPosition, miscScrollPosition;
	// Resources
	public Vector2 resourceScrollPosition, farmScrollPosition, buildScrollPosition, rawScrollPos, buildScrollPos, craftScrollPos, toolsScrollPos, weaponsScrollPos, armorScrollPos, queScrollPos;
	public Vector2 loadgameScroll;
	public Vector2 EquipScrollPosition;
	// Controls
	public Vector2 controlsScrollPosition;
	// Help
	public Vector2 controlsScrollPosition2, optionsScrollPosition;

	public string GUIMode;          // determines GUI layout, normal, tall

	public Font myFont;             // FTL font

	public int [] materials;        // local resources dupe for display

	// Styles
	public GUISkin skin;
	public GUIStyle boxStyle, selectedBoxStyle, textStyle, buttonStyle, blankButtonStyle, centeredTextStyle, largeCenteredTextStyle, largeTextStyle, rightTextStyle, leftBlankButton, prefButton, 
	windowStyle, windowStyleBlank, textlineStyle, notificationlineStyle, hiddenButtonStyle,
	openTabStyle, closedTabStyle, closedTabStyle2, firstClosedTabStyle, firstClosedTabStyle2, tabWindowStyle;
	public List<string> loadSettlementNames;
	public List<string> loadDayCounters;
	public List<string> loadUnitCounters;
	public List<string> loadWorldSizes;
	public List<string> loadLastPlays;
	// Load games to check each loaded game
	public int numberOfLoadGames;
	public int day;
	public string timeOfDay;
	public bool gameOver;

	public Texture2D tileWoodH, tileWood2H, progressBar, progress, equipIcons, arrowButtons, rightArrow, bubble, tile_stop, tile_stop2, tile_prof, tile_pref, tile_equip, tile_info, biomeKey, logo, merchantTexure, traderTexture;

	public List<string> textLines;
	public List<Transform> textLinkObjects;
	public List<string> notificationLines;
	public List<Transform> notificationObjects;

	public List<int> watchedResources;

	public int matsSort;

	public int[] rawMatsSortType;
	public int[] rawMatsSortName;
	public int[] rawMatsSortQuality;

	public int[] buildMatsSortType;
	public int[] buildMatsSortName;
	public int[] buildMatsSortQuality;

	public int[] craftSortType;
	public int[] craftMatsSortName;
	public int[] craftMatsSortQuality;

	public int[] toolsSortType;
	public int[] toolsSortName;
	public int[] toolsSortQuality;

	public int[] weaponsSortType;
	public int[] weaponSortName;
	public int[] weaponsSortQuality;

	public int[] armorSortType;
	public int[] armorSortName;
	public int[] armorSortQuality;

	public string[] thankYou;

	public string saveError;

	// GUI menu terrain selection
	public MapData selectedBlock;

	// MapSelector object reference
	public Transform mapSelectorObj;

	// MapSelector script reference
	public Transform mapSelector;

	//Tracks merchant object
	public Transform merchant;

	//Tracks traders object
	public Transform trader;

	//Tracks merchant's current trade deal
	public List <int> tradeTypesGiven;

	public List <int> tradeAmountsGiven;

	public List <int> tradeTypesTaken;

	public List <int> tradeAmountsTaken;

	//holds a list of what resources the merchant has (x), how much is in stock (y), and how many to give on average (z), and how many times the merchant has traded this (w)
	public List <Vector4> buyables;

	//holds a list of what resources the merchant wants to trade for (x), and how much to take (y) and how many you've given (z)
	public List <Vector3> sellables;

	//Determines whether or not merchant trade window is open
	public bool tradeWindow;
	// Use this for initialization
	void Start () {
		inStartMenu = true;
		inGame = false;
		// -1 marks each of these as closed or not in use.
		resPosIndex = -1;
		queuePosIndex = -1;
		keyboardMapIndex = -1;
		// Starts closed, so the first menu key press in game opens it.
		escapeMenu = -1;
		mouseInGUI = false;
		startMenu = "Main";
		GUIMode = "normal";
		resWeapons = true;
		resTools = true;
		resRawMats = true;
		resBuildMats = true;
		resCraftMats = true;
		resEquipped = false;
		resArmor = true;
		resHideZeros = false;

		// Panel positions are taken from the screen width once, at start, and do not follow later
		// resolution changes. With a width of 1280 the resource panel starts at 776, the design
		// panel at 264 and the crafting panel at 520.
		rStartX = Screen.width/2 + 120 + 16;
		rStartY = 32;
		// The design panel is placed 240 wide to the left of the centred area, with a 16 gap.
		dStartX = Screen.width/2 - 120 - 16 - 240;
		dStartY = 32;
		cStartX = Screen.width/2 - 120;
		cStartY = 32;
		// Sized to the resource manager's list so the display has an entry for every resource
		// before the first refresh.
		materials = new int[resourceMgrObj.GetComponent<ResourceManager>().materials.Length];

		//Blank lines reserve space in chatbox for new text to get added to the top
		AddTextLine (" ", null, false);
		AddTextLine ("  ", null, false);
		AddTextLine ("   ", null, false);
		AddTextLine ("    ", null, false);
		AddTextLine ("     ", null, false);
		AddTextLine ("Timber and Stone", null, false);
		AddTextLine ("Beta Version 0.9.1\t", null, false);
		AddTextLine ("Welcome", null, false);

		selectedBlock = null;
	}

	// Update is called once per frame
	void Update () {
		CheckHotKeys ();
		// This advances by half of the elapsed time, so it passes 1 about every two seconds, not
		// every half second.
		halfSecond += 0.5f * Time.deltaTime;
		if (halfSecond > 1f) {
			// Array assignment copies the reference, so from the first refresh on, this holds the
			// resource manager's own array and no longer the copy made in Start.
			materials = resourceMgrObj.GetComponent<ResourceManager>().materials;
			halfSecond = 0f;
		}
		// The equipment panel depends on a selected unit, so it is hidden as soon as no unit is
		// selected.
		if (unit == null)
		{
			showEquipment = false;
		}
	}

	/// <summary>
	/// Checks Menu hotkeys
	/// </summary>
	public void CheckHotKeys()
	{
		if (optionsMgrObj.GetComponent<options>().GetMenuKey() && escapeMenu < 0 && inGame) {
			// Records whether the game was already paused before the menu opened, so closing the
			// menu does not resume a game the player had paused.
			if (Time.timeScale == 0){
				escapePaused = true;
			}else {
				escapePaused = false;
			}
			escapeMenu = 0;
			Time.timeScale = 0;
			// The game is saved every time the escape menu opens, not only on request.
			worldMgrObj.GetComponent<WorldManager>().SaveGame();
			AddTextLine("Game saved.",null,false);
		}else if (optionsMgrObj.GetComponent<options>().GetMenuKey() && escapeMenu == 0 && inGame) {
			// Back to -1, which marks the menu as closed and lets the next key press open it and
			// save again.
			escapeMenu = -1;
			if (!escapePaused) {
				Time.timeScale = 1;
			}
		}
		
		if(optionsMgrObj.GetComponent<options>().GetCancelKey())
		{
			// If Cancel button, go back one step based on current GUI item open
			if (showDesign) {
				// With a design sub-mode open, only that sub-mode closes and the design panel
				// stays open.
				if (showBuild) {
					showBuild = false;
					buildTypeChosen = false;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				} else if (showFarm) {
					showFarm = false;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}else if (showMine) {
					showMine = false;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}else if (showChop) {
					showChop = false;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}else {
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(true);
					showBuild = false;
					showFarm = false;
					showMine = false;
					showChop = false;
					buildTypeChosen = false;
					farmTypeChosen = false;
					showDesign = false;
				}
			} else if (showCrafting) {
				showCrafting = false;
			} else if (showStructures) {
				showStructures = false;
				// Resets the structures tab to 0 (base) so it opens there next time.
				structuresMenu = 0;
			}else if (unit != null) {
				// Clears unit selection
				unit = null;
				showUnitRename = false;
			}else if (structureObj != null) {
				// Clears structure selection
				structureRename = false;
				deconstructure = false;
				structureObj = null;
			}else if (treeObj != null) {
				treeObj = null;
			}
		}
	}

	public void OnGUI(){
		// Setup GUI environment
		GUI.skin = skin;
		// Preset mouseOver to false, will change to true if mouse is over a GUI panel
		mouseInGUI = false;
		// tutorText can only be updated right in middle of OnGUI, else it will override after we try to write it, this clears it so it can be written correctly at end of OnGUI method
		tutorText = " ";

		// Game over takes over the screen and returns early, so the selection size label is not
		// drawn.
		if (gameOver == true) {
			GameOverMenu ();
			return;
		}else if (inGame == true) {
			InGameGUI ();
		} else if ( inStartMenu == true) {
			StartMenuGUI ();
		}
		if (designSelection != null) {
			// Shown next to the cursor in width x depth x height order. Abs keeps the sizes
			// positive whatever the sign of the scale.
			GUI.Label(new Rect(Event.current.mousePosition.x, Event.current.mousePosition.y+24, 100, 24), Mathf.Abs (designSelection.localScale.x) + " x " + Mathf.Abs (designSelection.localScale.z) + " x " + Mathf.Abs (designSelection.localScale.y), blankButtonStyle);
		}
	}
}
