/*
 * Draws the pause menu with Unity's immediate-mode GUI, one panel per call, chosen by the integer
 * escapeMenu: 0 is the main menu, 1 options, 2 controls, 6 the quit prompt and 8 the save error
 * screen. Buttons move between panels only by assigning escapeMenu. The controls panel keeps its
 * own state in keyboardMapIndex, keyboardMod and keyboardKey for rebinding one action at a time.
 * Sliders, toggles and bindings write straight into the options component on optionsMgrObj, and
 * the Save and Disregard buttons then call SaveConfig or LoadConfig on it. The window rectangle
 * drawn last decides whether the pointer counts as inside the GUI.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour {

	//Escape menu and options.
	public void EscapeMenu () {
		// Each call shuts the other panels and drops the selected unit, so none of them stays open
		// or selected while the escape menu is up.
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
		unit = null;
		
		// Starts as a zero-size rectangle. If escapeMenu matches no branch below, it stays that
		// way and the pointer test at the end never succeeds.
		Rect windowRect = new Rect();
		if (escapeMenu == 0) { //Main menu.
			windowRect = new Rect(Screen.width/2-150, 120, 300, 400);
			GUI.Box(windowRect, "Menu", windowStyle);
			if (GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMin+60, windowRect.width-80, 32), "Resume Game", buttonStyle)) {
				// -1 matches none of the branches below, so nothing of this menu is drawn on later
				// calls.
				escapeMenu = -1;
				// Time scale goes back to normal speed only when escapePaused is false; otherwise
				// it is left as it is.
				if (!escapePaused) Time.timeScale = 1.0f;
			}
			if (GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMin+60+80, windowRect.width-80, 32), "Options", buttonStyle)) {
				escapeMenu = 1;
			}
			if (GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMin+60+80+40, windowRect.width-80, 32), "Controls", buttonStyle)) {
				escapeMenu = 2;
			}
			GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMin+60+80+40+40, windowRect.width-80, 32), "Statistics", buttonStyle);
			if (GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMin+60+80+80+80, windowRect.width-80, 32), "Exit Game", buttonStyle)) {
				escapeMenu = 6;
			}
		} else if (escapeMenu == 1) { //Options.
			// The options window is 500 by 500 and centred horizontally. Its content sits in a
			// scroll view 426 pixels tall over a 600 pixel scroll area, so the lower part can be
			// scrolled to.
			windowRect = new Rect(Screen.width/2-250, 100, 500, 500);
			GUI.Box(windowRect, "Options", windowStyle);
			
			//Scroll view rect.
			Rect scrollRect = new Rect(windowRect.xMin+8, windowRect.yMin+30, 488, 426);
			
			//Scroll area rect.
			Rect scrollArea = new Rect(0, 0, 200, 600);
			
			// BeginScrollView returns the new scroll offset, which must be stored back in
			// optionsScrollPosition or the view would snap back each pass. Controls up to
			// EndScrollView use coordinates inside the scroll area.
			optionsScrollPosition = GUI.BeginScrollView(scrollRect, optionsScrollPosition, scrollArea);
			
			//Gameplay options.
			Rect boxRect = new Rect(0, 0, 466, 120);
			GUI.Box(boxRect, "Gameplay Options", windowStyleBlank);
			// Each toggle is given the stored value and its result is assigned back, which is how
			// immediate-mode controls keep state. Indices 0 to 2 are the gameplay pause flags, and
			// index 3 is vertical sync further down.
			optionsMgrObj.GetComponent<options>().toggleOptions[0] = GUI.Toggle(new Rect(boxRect.xMin+8, boxRect.yMin+34, boxRect.width-16, 24), optionsMgrObj.GetComponent<options>().toggleOptions[0], "Pause the game when enemies are sighted.");
			optionsMgrObj.GetComponent<options>().toggleOptions[1] = GUI.Toggle(new Rect(boxRect.xMin+8, boxRect.yMin+34+24, boxRect.width-16, 24), optionsMgrObj.GetComponent<options>().toggleOptions[1], "Pause the game on new unit migration.");
			optionsMgrObj.GetComponent<options>().toggleOptions[2] = GUI.Toggle(new Rect(boxRect.xMin+8, boxRect.yMin+34+24+24, boxRect.width-16, 24), optionsMgrObj.GetComponent<options>().toggleOptions[2], "Pause the game on unit death.");
			
			
			//Video options.
			boxRect = new Rect(0, 0+boxRect.height+8, 466, 120);
			// The video box starts at y 128: the first box's height of 120 plus an 8 pixel gap.
			GUI.Box(boxRect, "Video Options", windowStyleBlank);
			GUI.Label(new Rect(boxRect.xMin+8, boxRect.yMin+34, boxRect.width-16, 24), "Draw Distance", textStyle);
			// The slider clamps draw distance to 30..100. The volume sliders below use 0..1.
			optionsMgrObj.GetComponent<options>().drawDistance = GUI.HorizontalSlider(new Rect(boxRect.xMin+160, boxRect.yMin+34, boxRect.width-16-160, 24), optionsMgrObj.GetComponent<options>().drawDistance, 30.0f, 100.0f);
			optionsMgrObj.GetComponent<options>().toggleOptions[3] = GUI.Toggle(new Rect(boxRect.xMin+8, boxRect.yMin+34+24, boxRect.width-16, 24), optionsMgrObj.GetComponent<options>().toggleOptions[3], "Enable vertical sync.");
			
			
			//Audio options.
			boxRect = new Rect(0, 0+120+120+16, 466, 90);
			// The audio box sits at y 256 (120 + 120 + 16) and is 90 tall, so it ends at 346,
			// inside the 600 pixel scroll area.
			GUI.Box(boxRect, "Audio Options", windowStyleBlank);
			GUI.Label(new Rect(boxRect.xMin+8, boxRect.yMin+34, boxRect.width-16, 24), "Music Volume", textStyle);
			optionsMgrObj.GetComponent<options>().musicVolume = GUI.HorizontalSlider(new Rect(boxRect.xMin+160, boxRect.yMin+34, boxRect.width-16-160, 24), optionsMgrObj.GetComponent<options>().musicVolume, 0.0f, 1.0f);
			GUI.Label(new Rect(boxRect.xMin+8, boxRect.yMin+34+24, boxRect.width-16, 24), "Sound FX Volume", textStyle);
			optionsMgrObj.GetComponent<options>().soundfxVolume = GUI.HorizontalSlider(new Rect(boxRect.xMin+160, boxRect.yMin+34+24, boxRect.width-16-160, 24), optionsMgrObj.GetComponent<options>().soundfxVolume, 0.0f, 1.0f);
			
			
			GUI.EndScrollView();
			
			
			// These buttons come after EndScrollView, so their coordinates are on screen and they
			// stay fixed at the window's bottom edge.
			if (GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMax-36, 200, 24), "Save Changes", buttonStyle)) {
				optionsMgrObj.GetComponent<options>().SaveConfig();
				// Saving here also pushes the new music volume onto the MusicManager's audio
				// source, so the change is heard at once. The controls panel's save does not do
				// this.
				worldMgrObj.GetComponent<MusicManager>().audio.volume = optionsMgrObj.GetComponent<options>().musicVolume;
				escapeMenu = 0;
			}
			if (GUI.Button(new Rect(windowRect.xMin+260, windowRect.yMax-36, 200, 24), "Disregard Changes", buttonStyle)) {
				optionsMgrObj.GetComponent<options>().LoadConfig();
				escapeMenu = 0;
			}
		} else if (escapeMenu == 2) { //Controls.
			// keyboardMapIndex of -1 means no action is being rebound. Any other value is the row
			// picked below, and keyboardMod then chooses between the modifier dialog and the key
			// dialog.
			if (keyboardMapIndex == -1) { //Regular keyboard mapping.
				windowRect = new Rect(Screen.width/2-250, 100, 500, 500);
				GUI.Box(windowRect, "Controls", windowStyle);
				GUI.Box(new Rect(windowRect.xMin+8, windowRect.yMin+28, 484, 24), string.Empty, boxStyle);
				GUI.Label(new Rect(windowRect.xMin+58, windowRect.yMin+32, 80, 24), "Action", textStyle);
				GUI.Label(new Rect(windowRect.xMin+276, windowRect.yMin+32, 80, 24), "Key", textStyle);
				GUI.Label(new Rect(windowRect.xMin+388, windowRect.yMin+32, 80, 24), "Modifier", textStyle);
				
				//Scroll view rect.
				Rect scrollRect = new Rect(windowRect.xMin+8, windowRect.yMin+60, 488, 250);
				
				//Scroll area rect.
				Rect scrollArea = new Rect(0, 0, 200, 630);
				
				controlsScrollPosition = GUI.BeginScrollView(scrollRect, controlsScrollPosition, scrollArea);
				// 22 action rows at 28 pixels each need 616 pixels, which fits the 630 pixel
				// scroll area. Labels sit 4 pixels lower to line up with the 24 pixel buttons.
				for (int i = 0; i < 22; i++) {
					GUI.Label(new Rect(0, 4+i*28, 200, 24), optionsMgrObj.GetComponent<options>().actions[i], textStyle);
					
					// Button captions are KeyCode enum names. Clicking one records the row, marks
					// a key binding rather than a modifier, and seeds keyboardKey with the current
					// name so the dialog shows it until a new key is pressed.
					if (GUI.Button(new Rect(220, i*28, 120, 24), System.Enum.GetName(typeof(KeyCode), optionsMgrObj.GetComponent<options>().keys[i]), buttonStyle)) { //Map key.
						keyboardMapIndex = i;
						keyboardMod = false;
						keyboardKey = System.Enum.GetName(typeof(KeyCode), optionsMgrObj.GetComponent<options>().keys[i]);
					}
					// Same as the key button but sets keyboardMod, which opens the modifier dialog
					// on the next pass.
					if (GUI.Button(new Rect(348, i*28, 120, 24), System.Enum.GetName(typeof(KeyCode), optionsMgrObj.GetComponent<options>().modifiers[i]), buttonStyle)) { //Map key modifier.
						keyboardMapIndex = i;
						keyboardMod = true;
						keyboardKey = System.Enum.GetName(typeof(KeyCode), optionsMgrObj.GetComponent<options>().modifiers[i]);
					}
				}
				
				
				
				GUI.EndScrollView();
				
				
				GUI.Box(new Rect(windowRect.xMin+8, windowRect.yMin+320, 484, 24), string.Empty, boxStyle);
				GUI.Label(new Rect(windowRect.xMin+58, windowRect.yMin+324, 80, 24), "Action", textStyle);
				GUI.Label(new Rect(windowRect.xMin+324, windowRect.yMin+324, 80, 24), "Speed", textStyle);
				
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+352, 200, 24), "Camera Movement", textStyle);
				// Camera speed sliders clamp to 0.1..3 for movement, 1..150 for zoom and 0.1..6
				// for rotation.
				optionsMgrObj.GetComponent<options>().scrollSpeed = GUI.HorizontalSlider(new Rect(windowRect.xMin+228, windowRect.yMin+356, 248, 24), optionsMgrObj.GetComponent<options>().scrollSpeed, 0.1f, 3.0f);
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+380, 200, 24), "Camera Zooming", textStyle);
				optionsMgrObj.GetComponent<options>().zoomSpeed = GUI.HorizontalSlider(new Rect(windowRect.xMin+228, windowRect.yMin+384, 248, 24), optionsMgrObj.GetComponent<options>().zoomSpeed, 1.0f, 150.0f);
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+408, 200, 24), "Camera Rotation", textStyle);
				optionsMgrObj.GetComponent<options>().rotateSpeed = GUI.HorizontalSlider(new Rect(windowRect.xMin+228, windowRect.yMin+412, 248, 24), optionsMgrObj.GetComponent<options>().rotateSpeed, 0.1f, 6.0f);
				
				// Buttons.
				if (GUI.Button(new Rect(windowRect.xMin+40, windowRect.yMax-36, 200, 24), "Save Changes", buttonStyle)) {
					// Key bindings already sit in the options arrays, so this saves them together
					// with the camera speeds.
					optionsMgrObj.GetComponent<options>().SaveConfig();
					escapeMenu = 0;
				}
				if (GUI.Button(new Rect(windowRect.xMin+260, windowRect.yMax-36, 200, 24), "Disregard Changes", buttonStyle)) {
					optionsMgrObj.GetComponent<options>().LoadConfig();
					escapeMenu = 0;
				}
			} else if (keyboardMod) { //Modifier binding.
				// Modifiers come only from the seven buttons below. Each one writes its KeyCode
				// into modifiers for the picked row and sets keyboardMapIndex back to -1, which
				// returns to the list.
				windowRect = new Rect(Screen.width/2-200, 100, 400, 250);
				GUI.Box(windowRect, "Map Modifier", windowStyle);
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+34, windowRect.width-16, 24), "Choose a modifier key to use for:", centeredTextStyle);
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+60, windowRect.width-16, 24), ""+optionsMgrObj.GetComponent<options>().actions[keyboardMapIndex], centeredTextStyle);
				if (Event.current.keyCode != KeyCode.None) {
					keyboardKey = System.Enum.GetName(typeof(KeyCode), Event.current.keyCode);
				}
				
				if (GUI.Button(new Rect(windowRect.xMin+32, windowRect.yMin+104, 160, 24), "Left Alt", buttonStyle)) {
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.LeftAlt;
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+32+16+160, windowRect.yMin+104, 160, 24), "Right Alt", buttonStyle)) { //Map key modifier.
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.RightAlt;
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+32, windowRect.yMin+104+32, 160, 24), "Left Ctrl", buttonStyle)) {
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.LeftControl;
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+32+16+160, windowRect.yMin+104+32, 160, 24), "Right Ctrl", buttonStyle)) { //Map key modifier.
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.RightControl;
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+32, windowRect.yMin+104+64, 160, 24), "Left Shift", buttonStyle)) {
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.LeftShift;
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+32+16+160, windowRect.yMin+104+64, 160, 24), "Right Shift", buttonStyle)) { //Map key modifier.
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.RightShift;
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+32+16+80, windowRect.yMin+104+96, 120, 24), "None", buttonStyle)) { //Map key modifier.
					optionsMgrObj.GetComponent<options>().modifiers[keyboardMapIndex] = KeyCode.None;
					keyboardMapIndex = -1;
				}
			} else { //Key binding.
				// The key dialog shows keyboardKey, updates it from key events and writes it to
				// keys only on Confirm.
				windowRect = new Rect(Screen.width/2-250, 100, 500, 140);
				GUI.Box(windowRect, "Map Key", windowStyle);
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+34, windowRect.width-16, 24), "Press a key to use for:   "+optionsMgrObj.GetComponent<options>().actions[keyboardMapIndex], centeredTextStyle);
				// Drawn before the capture below, so a newly pressed key's name appears on the
				// next GUI pass.
				GUI.Label(new Rect(windowRect.xMin+8, windowRect.yMin+66, windowRect.width-16, 32), keyboardKey, largeCenteredTextStyle);
				// keyCode is None for events that are not key events, such as mouse or repaint, so
				// only key presses change keyboardKey.
				if (Event.current.keyCode != KeyCode.None) {
					keyboardKey = System.Enum.GetName(typeof(KeyCode), Event.current.keyCode);
				}
				if (GUI.Button(new Rect(windowRect.xMin+32, windowRect.yMin+104, 120, 24), "Confirm", buttonStyle)) {
					// Row 0 cannot be left unbound. With keyboardMapIndex 0 and keyboardKey
					// "None", Confirm does nothing and the dialog stays open; any other row
					// accepts None.
					if (!(keyboardMapIndex == 0 && keyboardKey == "None")) {
						// In this method keyboardKey is filled from Enum.GetName, so Parse maps
						// the name back to a KeyCode.
						optionsMgrObj.GetComponent<options>().keys[keyboardMapIndex] = (KeyCode)System.Enum.Parse(typeof(KeyCode), keyboardKey);
						keyboardMapIndex = -1;
					}
				}
				if (GUI.Button(new Rect(windowRect.xMin+184, windowRect.yMin+104, 120, 24), "Cancel", buttonStyle)) {
					// Cancel leaves keys untouched and returns to the list.
					keyboardMapIndex = -1;
				}
				if (GUI.Button(new Rect(windowRect.xMin+336, windowRect.yMin+104, 120, 24), "None", buttonStyle)) {
					// None cannot be pressed as a key, so this button puts its name into
					// keyboardKey. It is stored only when Confirm is clicked.
					keyboardKey = System.Enum.GetName(typeof(KeyCode), KeyCode.None);
				}
			}
		} else if (escapeMenu == 6) { //Exit game.
			// Quit prompt: Yes calls Application.Quit, and No returns to the main menu panel.
			windowRect = new Rect(Screen.width/2-180, Screen.height/2-200, 360, 120);
			GUI.Box(windowRect, "Quit Game?", windowStyle);
			GUI.Label(new Rect(windowRect.xMin, windowRect.yMin+40, windowRect.width, 24), "Are you sure you would like to quit?", centeredTextStyle);
			if (GUI.Button(new Rect(windowRect.xMin+58, windowRect.yMin+80, 100, 24), "Yes", buttonStyle)) {
				Application.Quit();
			}
			if (GUI.Button(new Rect(windowRect.xMin+192, windowRect.yMin+80, 100, 24), "No", buttonStyle)) {
				escapeMenu = 0;
			}
		} else if (escapeMenu == 8) { //Save error.
			windowRect = new Rect(Screen.width/2-400, 80, 800, 400);
			GUI.Box(windowRect, "Save Error", windowStyle);
			GUI.Label(new Rect(windowRect.xMin, windowRect.yMin+40, windowRect.width, 48), "Unable to save game files, the following exception has been thrown.", centeredTextStyle);
			// saveError holds the exception text shown to the player. The only way out of this
			// panel is Exit Game.
			GUI.Label(new Rect(windowRect.xMin, windowRect.yMin+100, windowRect.width, 120), saveError, centeredTextStyle);
			GUI.Label(new Rect(windowRect.xMin, windowRect.yMin+240, windowRect.width, 120), "Please report the error at www.gameforum.example/forum/viewforum.php?f=5, include the above error and any other relevant data. Your game will be rolled back to the last successful save, but must be reloaded to prevent further save corruption. Thank you.", centeredTextStyle);
			if (GUI.Button(new Rect(windowRect.xMin+windowRect.width/2-100, windowRect.yMin+360, 200, 24), "Exit Game", buttonStyle)) {
				Application.Quit();
			}
		}
		
		
		
		
		
		//Check to see if in any of the GUI elements.
		if (windowRect.Contains(Event.current.mousePosition)) {
			// This only sets mouseInGUI to true; nothing here sets it false when the pointer is
			// outside.
			mouseInGUI = true;
		}
	}
	
	
	
	
	
	//Return length of string using current skin.
	public int GetTextLength (string text) {
		// The width comes from the style named textStyle in the current GUI.skin. CalcSize
		// measures the text, and the result is truncated to whole pixels.
		return (int)GUI.skin.GetStyle("textStyle").CalcSize(new GUIContent(text)).x;
	}

}
