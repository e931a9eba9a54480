/*
 * Draws two immediate-mode Unity GUI panels: a structures menu whose rows pick a build object, and
 * a design menu whose buttons start or cancel designing. Both methods read and write GUIManager
 * state such as structuresMenu, the show flags, buildTypeChosen and farmTypeChosen, and they set
 * mouseInGUI whenever the mouse is over a drawn panel. Clicks reach the game through the
 * ControlPlayer component on controllerObj. Designing starts with designType (and buildObj for
 * structures) set first and StartDesigning called after. Closing a design panel calls
 * CancelDesigning(false). A click changes a state field, so the new layout appears on the next GUI
 * pass.
 */
using UnityEngine;



public partial class GUIManager : MonoBehaviour 
{
	/// <summary>
	/// Draws one of seven layouts picked by structuresMenu: 0 is the category list, and 1 to 6 each
	/// list some entries of ResourceManager.buildObjects by fixed index. Every index used must
	/// exist (up to 19, so at least 20 entries), and each entry must carry a BuildStructure
	/// component, or the label lookup throws.
	/// </summary>
	public void StructuresMenu()
	{
		// Row counter for the item lists; within a branch it carries over from the first loop to
		// the second, so the second list continues below the first.
		int increment = 0;
		// Each category button stores its number (1 to 6) in structuresMenu, and that branch is
		// drawn from the next pass on.
		if(structuresMenu == 0) 
		{

			// A height of 232 fits six buttons: the last one starts at cStartY + 192 and is 24
			// high, so it ends at 216, leaving 16 px below it.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 232);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				// This file only ever sets mouseInGUI to true and never clears it.
				mouseInGUI = true;
			}			
			// The box is drawn before the buttons so the buttons appear on top of it.
			GUI.Box(structuresRect, string.Empty, windowStyle);

			// Category buttons sit 32 px apart, starting 32 px below the panel top.
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 32, 222,24), "Workshops", buttonStyle)) 
			{
				structuresMenu = 1;
			}

			if(GUI.Button(new Rect(cStartX + 8, cStartY + 32 + 32, 222,24), "Doors", buttonStyle)) 
			{
				structuresMenu = 2;
			}
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 32 + 32 + 32, 222,24), "Furniture", buttonStyle)) 
			{
				structuresMenu = 3;
			}
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 32 + 32 + 32 + 32, 222,24), "Military", buttonStyle)) 
			{
				structuresMenu = 4;
			}
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 32 + 32 + 32 + 32 + 32, 222,24), "Siegecraft", buttonStyle)) 
			{
				structuresMenu = 5;
			}
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 32 + 32 + 32 + 32 + 32 + 32, 222,24), "Lighting", buttonStyle)) 
			{
				structuresMenu = 6;
			}
		}
		
		else if(structuresMenu == 1)
		{
			// A height of 270 fits six rows (indices 0 to 4, then 13): the last row starts at 64 +
			// 5*32 = 224, is 30 high, and ends at 254.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 270);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(structuresRect, string.Empty, windowStyle);
			
			// The header repeats the category name, and clicking it returns to the category list.
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 24 + 8, 222,24), "Workshops", buttonStyle)) 
			{
				structuresMenu = 0;
			}

			// Each row is a blank, style-only button whose tooltip is "buildstructure tooltip/"
			// plus the buildObjects index, with the structure's name drawn as a label over it.
			for (int i = 0; i < 5; i++)
			{
				// The button is drawn first so the label, 2 px lower and spanning the full panel
				// width, sits on top with centered text.
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					// Picking a row sets designType 9 and buildObj to the entry at the same index
					// before StartDesigning runs. Every category branch repeats these three calls.
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				// GetComponent on a buildObjects entry without BuildStructure returns null, and
				// reading structureName from it would then throw.
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}

			// This one-pass loop adds index 13 as the sixth row, because increment is already 5
			// here.
			for (int i = 13; i < 14; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
		}

		else if(structuresMenu == 2)
		{
			// A height of 170 fits three rows (5, 6 and 18): the third starts at 64 + 2*32 = 128
			// and ends at 158.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 170);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(structuresRect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 24 + 8, 222,24), "Doors", buttonStyle)) 
			{
				structuresMenu = 0;
			}

			increment = 0;

			for (int i = 5; i < 7; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
			
			// Index 18 lands on the third row after 5 and 6.
			for (int i = 18; i < 19; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
		}

		else if(structuresMenu == 3)
		{
			// A height of 206 fits four rows (14 to 17): the fourth starts at 64 + 3*32 = 160 and
			// ends at 190.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 206);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(structuresRect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 24 + 8, 222,24), "Furniture", buttonStyle)) 
			{
				structuresMenu = 0;
			}

			increment = 0;


			for (int i = 14; i < 18; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
			
			increment++;
		}

		else if(structuresMenu == 4)
		{
			// A height of 140 fits two rows (8 and 11): the second starts at 96 and ends at 126.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 140);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(structuresRect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 24 + 8, 222,24), "Military", buttonStyle)) 
			{
				structuresMenu = 0;
			}

			increment = 0;

			for (int i = 8; i < 9; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
			
			// Index 11 follows index 8 on the second row.
			for (int i = 11; i < 12; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
		}

		else if(structuresMenu == 5)
		{
			// A height of 110 fits one row (index 19), which starts at 64 and ends at 94.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 110);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(structuresRect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 24 + 8, 222,24), "Siegecraft", buttonStyle)) 
			{
				structuresMenu = 0;
			}

			increment = 0;

			for (int i = 19; i < 20; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
		}
		
		else if(structuresMenu == 6)
		{
			// A height of 136 fits two rows (9 and 12): the second starts at 96 and ends at 126.
			Rect structuresRect = new Rect (cStartX, cStartY,240, 136);
			// check if mouse is in one of these GUI areas
			if( structuresRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(structuresRect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(cStartX + 8, cStartY + 24 + 8, 222,24), "Lighting", buttonStyle)) 
			{
				structuresMenu = 0;
			}

			increment = 0;

			for (int i = 9; i < 10; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
			
			// Index 12 follows index 9 on the second row.
			for (int i = 12; i < 13; i++)
			{
				if(GUI.Button(new Rect(cStartX + 12, cStartY + 64 + increment*32, 214,30), new GUIContent(string.Empty, "buildstructure tooltip/" + i), blankButtonStyle))
				{
					controllerObj.GetComponent<ControlPlayer>().designType = 9;
					controllerObj.GetComponent<ControlPlayer>().buildObj = resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i]; 
					controllerObj.GetComponent<ControlPlayer>().StartDesigning();
				}
				GUI.Label(new Rect (structuresRect.xMin, cStartY + 66 + increment*32, structuresRect.width, 24), resourceMgrObj.GetComponent<ResourceManager>().buildObjects[i].GetComponent<BuildStructure>().structureName, centeredTextStyle);
				increment++;
			}
		}
	}

	/// <summary>
	/// Picks one panel per pass from the show flags, checked in this order: showBuild, showMine,
	/// showChop, showRoad, showHall, showFarm. Only the first flag that is set is drawn; if none is
	/// set, the main list of six design buttons is drawn. Each sub-panel's header button clears its
	/// own flag (or its chosen-type flag) and calls CancelDesigning(false).
	/// </summary>
	public void DesignMenu()
	{
		if(showBuild)
		{
			// Until buildTypeChosen is set, the tall panel shows the header plus the controls
			// drawn by ChooseBuildMaterial.
			if(!buildTypeChosen)
			{
				Rect designRect = new Rect (dStartX, dStartY,240, 272);
				// check if mouse is in one of these GUI areas
				if( designRect.Contains(Event.current.mousePosition) ) {
					mouseInGUI = true;
				}			
				GUI.Box(designRect, string.Empty, windowStyle);
				
				// showBuild is true in this branch, so the toggle clears it, and the next pass
				// returns to the main list.
				if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Build", buttonStyle)) 
				{
					showBuild = !showBuild;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}
				
				// Called after the box and the header so its controls are drawn over the panel
				// background.
				ChooseBuildMaterial();
			}
			
			else
			{
				// tutorText is reassigned on every pass while a build type is chosen.
				tutorText = "Left click to choose area to start building. Left click again to close the selection. " +
					"Right clicking will cancel the selection. Click the DESIGN button again to cancel designing.";
				// The compact 64-high panel holds only the header, which starts at +32 and ends at
				// +56.
				Rect design1Rect = new Rect (dStartX, dStartY,240, 64);
				// check if mouse is in one of these GUI areas
				if( design1Rect.Contains(Event.current.mousePosition) ) {
					mouseInGUI = true;
				}			
				GUI.Box(design1Rect, string.Empty, windowStyle);
				
				if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Build", buttonStyle)) 
				{
					// Only buildTypeChosen is cleared and showBuild stays set, so the next pass
					// shows the material chooser again rather than the main list.
					buildTypeChosen = false;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}
			}
				
		}
		
		else if(showMine)
		{
			// The Mine, Chop, Roads and Hall panels share this compact layout. Their header
			// toggles a flag that is true here, so it turns that flag off and returns to the main
			// list.
			Rect design1Rect = new Rect (dStartX, dStartY,240, 64);
			// check if mouse is in one of these GUI areas
			if( design1Rect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(design1Rect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Dig / Mine", buttonStyle)) 
			{
				showMine = !showMine;
				controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
			}
		}
			
		
		else if(showChop)
		{
			Rect design1Rect = new Rect (dStartX, dStartY,240, 64);
			// check if mouse is in one of these GUI areas
			if( design1Rect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(design1Rect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Chop", buttonStyle)) 
			{
				showChop = !showChop;
				controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
			}
		}
			
		
		else if(showRoad)
		{
			Rect design1Rect = new Rect (dStartX, dStartY,240, 64);
			// check if mouse is in one of these GUI areas
			if( design1Rect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(design1Rect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Roads", buttonStyle)) 
			{
				showRoad = !showRoad;
				controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
			}
		}
			
		
		else if(showHall)
		{
			Rect design1Rect = new Rect (dStartX, dStartY,240, 64);
			// check if mouse is in one of these GUI areas
			if( design1Rect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(design1Rect, string.Empty, windowStyle);
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Hall", buttonStyle)) 
			{
				showHall = !showHall;
				controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
			}
		}
		
		else if(showFarm)
		{
			// Works like the build panel: ChooseFarmType is shown until farmTypeChosen is set, and
			// after that only the compact header.
			if(!farmTypeChosen)
			{
				Rect designRect = new Rect (dStartX, dStartY,240, 236);
				// check if mouse is in one of these GUI areas
				if( designRect.Contains(Event.current.mousePosition) ) {
					mouseInGUI = true;
				}			
				GUI.Box(designRect, string.Empty, windowStyle);
				
				if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Farm", buttonStyle)) 
				{
					showFarm = !showFarm; 
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}
				
				ChooseFarmType();
			}

			else
			{
				Rect design1Rect = new Rect (dStartX, dStartY,240, 64);
				// check if mouse is in one of these GUI areas
				if( design1Rect.Contains(Event.current.mousePosition) ) {
					mouseInGUI = true;
				}			
				// This compact panel uses boxStyle, while every other panel in this file uses
				// windowStyle.
				GUI.Box(design1Rect, string.Empty, boxStyle);
				
				if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Farm", buttonStyle)) 
				{
					// showFarm stays set, so clearing farmTypeChosen returns to the farm type
					// chooser.
					farmTypeChosen = false;
					controllerObj.GetComponent<ControlPlayer>().CancelDesigning(false);
				}
			}
		}
		
		else
		{
			// A height of 228 fits six buttons spaced 32 apart: the last starts at +192 and ends
			// at +216.
			Rect designRect = new Rect (dStartX, dStartY,240, 228);
			// check if mouse is in one of these GUI areas
			if( designRect.Contains(Event.current.mousePosition) ) {
				mouseInGUI = true;
			}			
			GUI.Box(designRect, string.Empty, windowStyle);
			
			// Every show flag is false in this branch, so each toggle here sets its flag to true
			// and switches to that panel on the next pass.
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8, 222,24), "Dig / Mine", buttonStyle)) 
			{
				showMine = !showMine;
				// Dig / Mine, Chop, Roads and Hall start designing at once with designType 2, 5, 6
				// and 7.
				controllerObj.GetComponent<ControlPlayer>().designType = 2;
				controllerObj.GetComponent<ControlPlayer>().StartDesigning();
			}
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8 + 24 + 8, 222,24), "Build", buttonStyle)) 
			{
				// Build and Farm only open their sub-panel and set no designType here.
				showBuild = !showBuild; 
			}
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8 + 24 + 8 + 24 + 8, 222,24), "Farm", buttonStyle)) 
			{
				showFarm = !showFarm; 
			}
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8 + 24 + 8 + 24 + 8 + 24 + 8, 222,24), "Chop", buttonStyle)) 
			{
				showChop = !showChop; 
				// Chop uses designType 5.
				controllerObj.GetComponent<ControlPlayer>().designType = 5;
				controllerObj.GetComponent<ControlPlayer>().StartDesigning();
			}
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8 + 24 + 8 + 24 + 8 + 24 + 8 + 24 + 8, 222,24), "Roads", buttonStyle)) 
			{
				showRoad = !showRoad; 
				// Roads uses designType 6.
				controllerObj.GetComponent<ControlPlayer>().designType = 6;
				controllerObj.GetComponent<ControlPlayer>().StartDesigning();
			}
			
			if(GUI.Button(new Rect(dStartX + 8, dStartY + 24 + 8 + 24 + 8 + 24 + 8 + 24 + 8 + 24 + 8 + 24 + 8, 222,24), "Hall", buttonStyle)) 
			{
				showHall = !showHall; 
				// Hall uses designType 7.
				controllerObj.GetComponent<ControlPlayer>().designType = 7;
				controllerObj.GetComponent<ControlPlayer>().StartDesigning();
			}
		}
		
		
	}

}
