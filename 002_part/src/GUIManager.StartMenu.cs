/*
 * Draws the start-menu screens with Unity's immediate-mode GUI, switching on the string field
 * startMenu that names the current screen. Each call draws one screen, and a button returns true
 * only on the pass where it is clicked, so handlers just change startMenu and the next pass draws
 * the new screen. A new game walks New1 (name), optionally New3 (overwrite prompt), New2
 * (disclaimer), New4 (map size), New5 (world-map location), New6 (terrain preview), New7 (settling
 * point) and New8 (confirm), which ends by clearing inStartMenu and setting inGame. The Load
 * screen reads parallel arrays filled by GetLoadGameData, and Credits scrolls a fixed list. State
 * is shared through fields such as tempName, selectedBlock, mapSelectorObj and mouseInGUI, and
 * through the WorldManager and mapManager components reached via worldMgrObj.
 */
using UnityEngine;
using System.IO;

public partial class GUIManager : MonoBehaviour {

	/// <summary>
	/// Nothing drawn here persists between calls: every pass redraws the whole current screen from
	/// fields, so any value a screen needs across frames has to live in a field, not a local.
	/// </summary>
	public void StartMenuGUI(){
		// Row counter for the location panel in New5; each row sits 24 pixels below the previous
		// one, so a row's y is the panel top plus rowCount*24.
		int rowCount = 0;

		if(startMenu == "Main"){
			// Centres the 1024-pixel-wide logo; for example, a 1920-wide screen gives x = 960 -
			// 512 = 448.
			int x = Screen.width/2 - 512;
			int y = 52;
			GUI.DrawTexture(new Rect(x,y,1024f,256f), logo);
			
			// Menu buttons carry no text; the matching labels below are drawn afterwards at the
			// button's y plus 8 (342 becomes 350), so the centred text sits over each button.
			if(GUI.Button(new Rect(Screen.width/2-150,342,300,40), string.Empty, buttonStyle)){
				startMenu = "New1";
				// Pre-fills the text field on the naming screen with a default name.
				tempName = "New Settlement";
			}
			if(GUI.Button(new Rect(Screen.width/2-150,392,300,40), string.Empty, buttonStyle)){
				startMenu = "Load";
				// Fills the load arrays and numberOfLoadGames before the Load screen first draws,
				// since that screen only reads them.
				GetLoadGameData();
			}
			
			// Drawn as a Box rather than a Button, so the Options slot shows but reacts to no
			// click.
			GUI.Box(new Rect(Screen.width/2-150,442,300,40), string.Empty, buttonStyle);
			
			if(GUI.Button(new Rect(Screen.width/2-150,492,300,40),"", buttonStyle)){
				startMenu = "Credits";
				// Resets the credits offset so the credits start from their first position each
				// time they are opened.
				creditsScrollPosition = Vector2.zero;
			}
			if(GUI.Button(new Rect(Screen.width/2-150,592,300,40),"", buttonStyle)){
				// Application.Quit has no effect when running inside the Unity editor.
				Application.Quit();
			}
			
			GUI.Label(new Rect(0,350,Screen.width,24),"New Game", centeredTextStyle);
			GUI.Label(new Rect(0,400,Screen.width,24),"Load Game", centeredTextStyle);
			GUI.Label(new Rect(0,450,Screen.width,24),"Options", centeredTextStyle);
			GUI.Label(new Rect(0,500,Screen.width,24),"Credits", centeredTextStyle);
			GUI.Label(new Rect(0,600,Screen.width,24),"Exit", centeredTextStyle);

		}else if(startMenu == "New1"){
			int x = Screen.width/2-512;
			int y = 52;
			GUI.DrawTexture(new Rect(x,y,1024f,256f), logo);
			
			// Recomputed every pass from the current text, so the message disappears as soon as
			// the offending character is removed.
			string errorText = string.Empty;
			Rect newInfoBox = new Rect(Screen.width/2-140,320,280,120);
			GUI.Box(newInfoBox,"Name your new settlement.",windowStyle);
			// The field returns the edited string each pass and caps input at 18 characters.
			tempName= GUI.TextField((new Rect(newInfoBox.xMin+16,newInfoBox.yMin-10+52,newInfoBox.width-32,24)),tempName, 18);
			// The name becomes a folder under "saves" (see the Directory.Exists check below), so
			// characters that are path separators or otherwise not allowed in file names are
			// rejected; for example, "North/Bay" sets the error text.
			if(tempName.Contains("\\") || tempName.Contains("/") || tempName.Contains(":") || tempName.Contains("?") || tempName.Contains("*") || tempName.Contains("\"") ||
			tempName.Contains("\'") || tempName.Contains("<") || tempName.Contains(">") || tempName.Contains("|")){
				errorText="Settlement name cannot contain the following characters:  / \\ : * ? \" \' < > | ";
			}
			GUI.Label(new Rect(0,292,Screen.width,24),errorText, centeredTextStyle);
			// GUI.Button is evaluated first, so the button is always drawn; a click only acts when
			// there is no error and the name is not empty. A name of only spaces passes both
			// checks.
			if(GUI.Button(new Rect(newInfoBox.xMin+24,newInfoBox.yMin+80,100,24),"Confirm", buttonStyle) && errorText == string.Empty && tempName != string.Empty){
				// Builds <working directory>/saves/<name>. An existing folder sends the player to
				// the overwrite prompt without storing the name yet; otherwise the name goes to
				// WorldManager and the flow goes straight to the disclaimer.
				if(Directory.Exists(Path.GetFullPath(".") + Path.DirectorySeparatorChar + "saves" + Path.DirectorySeparatorChar + tempName)){
					startMenu = "New3";
				}else{
					startMenu = "New2";
					worldMgrObj.GetComponent<WorldManager>().settlementName = tempName;
				}
			}
			if(GUI.Button(new Rect(newInfoBox.xMax-24-100,newInfoBox.yMin+80,100,24),"Cancel", buttonStyle)){
				startMenu = "Main";
			}
		
		}else if(startMenu == "New3"){
			int x = Screen.width/2-512;
			int y = 52;
			GUI.DrawTexture(new Rect(x,y,1024f,256f), logo);
			
			Rect overWriteBox = new Rect(Screen.width/2-180,320,360,120);
			
			GUI.Box(overWriteBox,"Overwrite existing save?",windowStyle);
			// The two labels span the full box width with a centred style, so they stay centred
			// inside the 360-wide box.
			GUI.Label(new Rect(overWriteBox.xMin,overWriteBox.yMin+30,overWriteBox.width,24),"A game world with that name already exists.", centeredTextStyle);			
			GUI.Label(new Rect(overWriteBox.xMin,overWriteBox.yMin+52,overWriteBox.width,24),"Do you wish to overwrite?", centeredTextStyle);
			// Accepting the overwrite stores the name only now, matching the no-conflict branch of
			// the naming screen.
			if(GUI.Button(new Rect(overWriteBox.xMin+24,overWriteBox.yMin+80,100,24),"Yes", buttonStyle)){
				startMenu = "New2";
				worldMgrObj.GetComponent<WorldManager>().settlementName = tempName;
			}
			if(GUI.Button(new Rect(overWriteBox.xMax-24-100,overWriteBox.yMin+80,100,24),"No", buttonStyle)){
				// Returns to naming with tempName unchanged, so the player can edit the
				// conflicting name.
				startMenu = "New1";
			}
		
		}else if(startMenu == "New2"){
			int x = Screen.width/2-512;
			int y = 52;
			GUI.DrawTexture(new Rect(x,y,1024f,256f), logo);
			
			Rect disclaimerBox = new Rect(Screen.width/2-300,320,600,320);
			
			GUI.Box(disclaimerBox,"Disclaimer ",windowStyle);
			GUI.Label(new Rect(disclaimerBox.xMin+12,disclaimerBox.yMin-32+64,disclaimerBox.width-24,160),"Please note that this is a beta version of Timber and Stone, and is still undergoing testing before its official release. This version and all content within is provided for testing purposes only and does not represent the quality of the final product. Bugs, glitches, lack of functionality, loss of save games, and other problems are to be expected during beta testing, and can be brought to the attention of the developer on the game's forum. www.settlergame.example/forum/ ", centeredTextStyle);
			GUI.Label(new Rect(disclaimerBox.xMin+12,disclaimerBox.yMin+214,disclaimerBox.width-24,160),"Thank you for playing.",rightTextStyle);
			GUI.Label(new Rect(disclaimerBox.xMin+12,disclaimerBox.yMin+240,disclaimerBox.width-24,160),"-Jordan",rightTextStyle);
			// Continuing leads to the map size choice; the disclaimer has no other exit.
			if(GUI.Button(new Rect(disclaimerBox.xMin+100,disclaimerBox.yMin+280,disclaimerBox.width-200,24),"Continue", buttonStyle)){
				startMenu = "New4";
			}
		}else if(startMenu == "New4"){
			int x = Screen.width/2-512;
			int y = 52;
			GUI.DrawTexture(new Rect(x,y,1024f,256f), logo);
			
			Rect mapSizeBox = new Rect(Screen.width/2-200,320,400,80);
			
			GUI.Box(mapSizeBox,"Choose your map size. ",windowStyle);
			if(GUI.Button(new Rect(mapSizeBox.xMin+24,mapSizeBox.yMin+36,100,24),"Small", buttonStyle)){
				// mapSize is stored before CreateWorldMap runs. ShowMap's fractions (15% offset,
				// 70% size) match the mapBox frame drawn on the New5 screen.
				worldMgrObj.GetComponent<WorldManager>().mapSize = "Small";
				startMenu = "New5";
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().CreateWorldMap();
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().ShowMap(0.15f,0.15f,0.70f,0.70f,true);
				// Stops drawing the rest of this screen on the pass where startMenu has already
				// changed, so the other size buttons are not handled on that pass.
				return;
			}
			if(GUI.Button(new Rect(mapSizeBox.xMax-24-100-124,mapSizeBox.yMin+36,100,24),"Medium", buttonStyle)){
				worldMgrObj.GetComponent<WorldManager>().mapSize = "Medium";
				startMenu = "New5";
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().CreateWorldMap();
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().ShowMap(0.15f,0.15f,0.70f,0.70f,true);
				return;
			}
			if(GUI.Button(new Rect(mapSizeBox.xMax-24-100,mapSizeBox.yMin+36,100,24),"Large", buttonStyle)){
				worldMgrObj.GetComponent<WorldManager>().mapSize = "Large";
				startMenu = "New5";
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().CreateWorldMap();			
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().ShowMap(0.15f,0.15f,0.70f,0.70f,true);
				return;
			}
		}else if(startMenu == "New5"){
			// Freezes scaled time while the world map is in use; it is only set back to 1 by Start
			// Game on the New8 screen.
			Time.timeScale = 0;
			// Frames the map region ShowMap uses (15% inset, 70% size), adding 1 pixel each side
			// and 23 pixels on top for the title. For example, a 1000x800 screen gives x 149, y
			// 97, width 702, height 585.
			Rect mapBox = new Rect(Screen.width*0.15f-1,Screen.height*0.15f-23, Screen.width*0.7f+2, Screen.height*0.7f+25);
			
			GUI.Box(mapBox,"World Map - Choose Starting Location",windowStyleBlank);
			
			// Legend labels stack upward in 24-pixel steps from the bottom, right-aligned with a
			// 36-pixel margin that leaves room for the 32-wide biomeKey strip drawn at xMax-36.
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30, mapBox.width-36,24),"Water", rightTextStyle);
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30-24,mapBox.width-36,24),"Mountains", rightTextStyle);
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30-24-24,mapBox.width-36,24),"Tundra", rightTextStyle);
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30-24-24-24,mapBox.width-36,24),"Desert", rightTextStyle);
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30-24-24-24-24,mapBox.width-36,24),"Swamp", rightTextStyle);
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30-24-24-24-24-24,mapBox.width-36,24),"Forest", rightTextStyle);
			GUI.Label(new Rect(mapBox.xMin,mapBox.yMax-30-24-24-24-24-24-24,mapBox.width-36,24),"Grassland", rightTextStyle);
			GUI.DrawTexture(new Rect(mapBox.xMax-32-4,mapBox.yMax-256-8,32,256), biomeKey);
			
			// These only switch the map's view mode; they do not change the screen state.
			if(GUI.Button(new Rect(mapBox.xMin+4,mapBox.yMin+26,54,24),"2D", buttonStyle)){
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().View2D();;
			}
			if(GUI.Button(new Rect(mapBox.xMin+4+56,mapBox.yMin+26,54,24),"3D", buttonStyle)){
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().View3D();
			}
			
			// The location panel appears only while a block is selected; this method reads
			// selectedBlock and clears it to null but never assigns a block.
			if(selectedBlock != null){
				rowCount = 0;
			
				// A 300x440 panel centred on the screen.
				Rect blockBox = new Rect(Screen.width/2-300/2,Screen.height/2-440/2,300,440);
				GUI.Box(blockBox,"Selected Location",windowStyle);
				
				// Map control is switched off for as long as the panel is drawn; the panel's
				// Cancel button turns it back on.
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().controlMap = false;
			
				//Terrain
				GUI.Box(new Rect(blockBox.xMin+12+10,blockBox.yMin+24+12+(rowCount*24),blockBox.width-52,24), string.Empty, boxStyle);
				// Section header text is drawn 4 pixels lower than its background box (+16 vs +12)
				// so it sits inside it; every header and row moves the counter down one slot.
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Terrain ", textStyle);
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Biome: ", textStyle);
				// Value labels share the row's y and left edge but are 224 wide with right
				// alignment, so names sit on the left and values line up on the right of the same
				// row.
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),selectedBlock.biome, rightTextStyle);
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Typography: ", textStyle);
				// Only codes 0 to 3 are mapped; any other value leaves the value blank while the
				// row still advances.
				if(selectedBlock.typography == 3){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Water", rightTextStyle);
				}else if(selectedBlock.typography == 2){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Mountainous", rightTextStyle);
				}else if(selectedBlock.typography == 1){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Hills", rightTextStyle);
				}else if(selectedBlock.typography == 0){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Flat", rightTextStyle);
				}
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Trees: ", textStyle);
				// Tree density bands: below 0.1 None, below 0.4 Sparse, below 0.7 Medium,
				// otherwise Dense; for example 0.05 shows None and 0.7 shows Dense.
				if(selectedBlock.trees < 0.1f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"None", rightTextStyle);
				}else if(selectedBlock.trees < 0.4f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Sparse", rightTextStyle);
				}else if(selectedBlock.trees < 0.7f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Medium", rightTextStyle);
				}else {
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Dense", rightTextStyle);
				}
				rowCount++;
				
				// The water row is drawn only when there is a river or coast; otherwise rowCount
				// is not advanced and the Minerals section moves up one row.
				if(selectedBlock.river == true && selectedBlock.coast == true){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Water: ", textStyle);
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Coastal, River", rightTextStyle);
					rowCount++;
				}else if(selectedBlock.coast == true){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Water: ", textStyle);
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Coastal", rightTextStyle);
					rowCount++;
				}else if(selectedBlock.river == true){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Water: ", textStyle);
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"River", rightTextStyle);
					rowCount++;
				}
				
				//Minerals
				GUI.Box(new Rect(blockBox.xMin+12+10,blockBox.yMin+24+12+(rowCount*24),blockBox.width-52,24), string.Empty, boxStyle);
				// This header's position depends on whether the water row was drawn, which is why
				// every position is computed from rowCount rather than fixed.
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Minerals ", textStyle);
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Tin: ", textStyle);
				// Mineral bands are 0.2 wide: below 0.2 Rare, then Occasional, Frequent, Common,
				// and 0.8 or more Abundant; for example 0.35 shows Occasional. Copper, iron and
				// coal use the same scale.
				if(selectedBlock.mine_tin < 0.2f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
				}else if(selectedBlock.mine_tin < 0.4f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
				}else if(selectedBlock.mine_tin < 0.6f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
				}else if(selectedBlock.mine_tin < 0.8f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
				}else{
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
				}
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Copper: ", textStyle);
				if(selectedBlock.mine_copper < 0.2f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
				}else if(selectedBlock.mine_copper < 0.4f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
				}else if(selectedBlock.mine_copper < 0.6f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
				}else if(selectedBlock.mine_copper < 0.8f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
				}else{
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
				}
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Iron: ", textStyle);
				if(selectedBlock.mine_iron < 0.2f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
				}else if(selectedBlock.mine_iron < 0.4f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
				}else if(selectedBlock.mine_iron < 0.6f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
				}else if(selectedBlock.mine_iron < 0.8f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
				}else{
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
				}
				rowCount++;
				
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Coal: ", textStyle);
				if(selectedBlock.mine_coal < 0.2f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
				}else if(selectedBlock.mine_coal < 0.4f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
				}else if(selectedBlock.mine_coal < 0.6f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
				}else if(selectedBlock.mine_coal < 0.8f){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
				}else{
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
				}
				rowCount++;
				
				//Wildlife
				GUI.Box(new Rect(blockBox.xMin+12+10,blockBox.yMin+24+12+(rowCount*24),blockBox.width-52,24), string.Empty, boxStyle);
				// The header names the biome, because which animal rows follow depends on it.
				GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Wildlife  (" + selectedBlock.biome + ")", textStyle);
				rowCount++;
				
				// Boar, sheep and chicken rows appear only for Grassland and Forest; other biomes
				// show the header with no animal rows, except possibly fish.
				if(selectedBlock.biome == "Grassland" || selectedBlock.biome == "Forest"){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Boar: ", textStyle);
					if(selectedBlock.animals_boar < 0.2f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
					}else if(selectedBlock.animals_boar < 0.4f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
					}else if(selectedBlock.animals_boar < 0.6f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
					}else if(selectedBlock.animals_boar < 0.8f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
					}else{
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
					}
					rowCount++;
				}
				if(selectedBlock.biome == "Grassland" || selectedBlock.biome == "Forest"){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Sheep: ", textStyle);
					if(selectedBlock.animals_sheep < 0.2f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
					}else if(selectedBlock.animals_sheep < 0.4f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
					}else if(selectedBlock.animals_sheep < 0.6f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
					}else if(selectedBlock.animals_sheep < 0.8f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
					}else{
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
					}
					rowCount++;
				}
				if(selectedBlock.biome == "Grassland" || selectedBlock.biome == "Forest"){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Chicken: ", textStyle);
					if(selectedBlock.animals_chicken < 0.2f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Rare", rightTextStyle);
					}else if(selectedBlock.animals_chicken < 0.4f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Occasional", rightTextStyle);
					}else if(selectedBlock.animals_chicken < 0.6f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Frequent", rightTextStyle);
					}else if(selectedBlock.animals_chicken < 0.8f){
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Common", rightTextStyle);
					}else{
						GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
					}
					rowCount++;
				}
				// Fish is shown for any block with a river or coast, or a Marine biome, always as
				// Abundant; it is the last row drawn, so the counter is not advanced after it.
				if(selectedBlock.river == true || selectedBlock.coast == true || selectedBlock.biome == "Marine"){
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),120,24),"Fish: ", textStyle);
					GUI.Label(new Rect(blockBox.xMin+24+6,blockBox.yMin+24+16+(rowCount*24),224,24),"Abundant", rightTextStyle);
				}
				
				// A click on a Marine block is ignored. Otherwise the block's values are copied
				// into WorldManager before StartGame, and mountains is derived as the block's y
				// position divided by 32.
				if(GUI.Button(new Rect(blockBox.xMin+12,blockBox.yMax-30,132,24),"Confirm", buttonStyle) && selectedBlock.biome != "Marine"){
					worldMgrObj.GetComponent<WorldManager>().mountains = selectedBlock.position.y/32;
					worldMgrObj.GetComponent<WorldManager>().trees = selectedBlock.trees;
					worldMgrObj.GetComponent<WorldManager>().river = selectedBlock.river;
					worldMgrObj.GetComponent<WorldManager>().coast = selectedBlock.coast;
					worldMgrObj.GetComponent<WorldManager>().mineralTin = selectedBlock.mine_tin;
					worldMgrObj.GetComponent<WorldManager>().mineralCopper = selectedBlock.mine_copper;
					worldMgrObj.GetComponent<WorldManager>().mineralCoal = selectedBlock.mine_coal;
					worldMgrObj.GetComponent<WorldManager>().mineralIron = selectedBlock.mine_iron;
					worldMgrObj.GetComponent<WorldManager>().animalChicken = selectedBlock.animals_chicken;
					worldMgrObj.GetComponent<WorldManager>().animalSheep = selectedBlock.animals_sheep;
					worldMgrObj.GetComponent<WorldManager>().animalBoar = selectedBlock.animals_boar;
				
						
					// New worlds pass an empty string; the Load screen passes the settlement name
					// instead.
					worldMgrObj.GetComponent<WorldManager>().StartGame(string.Empty);
					
					// selectedBlock is kept, because the preview screen draws only while it is
					// still set.
					worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().HideMap();	
					startMenu = "New6";		
				}
				if(GUI.Button(new Rect(blockBox.xMin+24+132,blockBox.yMax-30,132,24),"Cancel", buttonStyle)){
					// Clears the selection so the panel closes, then hands control back to the
					// map.
					selectedBlock = null;
					
					worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().controlMap = true;
				}
			}
		}else if(startMenu == "New6"){
			
			// Nothing is drawn on this screen unless a location is still selected.
			if(selectedBlock != null){
				Rect mapInfoBox = new Rect(Screen.width/2-270,32,540,176);
			
				GUI.Box(mapInfoBox,"Selected Location",windowStyle);
				GUI.Label(new Rect(mapInfoBox.xMin+12,mapInfoBox.yMin+30,mapInfoBox.width-24,110),"This map has been generated based on the location you've chosen. Use the mouse controls along with the 'WASD' keys (by default) to move the camera and view the terrain. If satisfied with this location, press the 'Settle Here' button, or press 'Find New Location' to go back to the World Map and choose a new location.", centeredTextStyle);
			
				if(GUI.Button(new Rect(mapInfoBox.xMin+174-80,mapInfoBox.yMax-30,160,24),"Settle Here", buttonStyle)){
					startMenu = "New7";
					
					// Input.ResetInputAxes zeroes axes and button states for the rest of the
					// frame, so the click that pressed this button is not also read by the New7
					// check as picking a settling point.
					Input.ResetInputAxes();
					
					// Creates the selector at the origin and gives it the chunk manager, world
					// manager and this GUI object it works with; selecting starts as true.
					mapSelectorObj = Instantiate(mapSelector, Vector3.zero, Quaternion.identity) as Transform;	
					mapSelectorObj.GetComponent<StartSelector>().selecting = true;
					mapSelectorObj.GetComponent<StartSelector>().chunkMgrObj = worldMgrObj.GetComponent<WorldManager>().chunkMgrObj;
					mapSelectorObj.GetComponent<StartSelector>().worldMgrObj = worldMgrObj;
					mapSelectorObj.GetComponent<StartSelector>().GUIMgrObj = transform;							
				}	
				if(GUI.Button(new Rect(mapInfoBox.xMin+366-80,mapInfoBox.yMax-30,160,24),"Find New Location", buttonStyle)){
					// Discards the generated chunks, moves the controller and bedrock back to
					// fixed positions, disables player control, and reshows the 2D map with
					// control on, returning to the world map screen.
					worldMgrObj.GetComponent<WorldManager>().chunkMgrObj.GetComponent<ChunkManager>().DeleteChunkData();					
					selectedBlock = null;
					startMenu = "New5";
					
					worldMgrObj.GetComponent<WorldManager>().controllerObj.transform.position = new Vector3(0.1f,2,-0.1f);
					worldMgrObj.GetComponent<WorldManager>().bedRock.transform.position = new Vector3(0,200,0);
					worldMgrObj.GetComponent<WorldManager>().controllerObj.GetComponent<ControlPlayer>().canControl = false;
					
					worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().View2D();
					worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().ShowMap(0.15f,0.15f,0.7f,0.7f,true);
					worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().controlMap = true;
				}
			}

		}else if(startMenu == "New7"){
			Rect selectInfoBox = new Rect(Screen.width/2-270,32,540,172);
		
			GUI.Box(selectInfoBox,"Select Settling Point",windowStyle);
			GUI.Label(new Rect(selectInfoBox.xMin+12,selectInfoBox.yMin+30,selectInfoBox.width-24,100),"Use the selector and left click to choose the starting locations of your initial settlers and the campfire. Press the 'Find New Location' button to return to the World Map. When a settling point has been chosen, the game will begin.", centeredTextStyle);
			
			// This method only ever sets mouseInGUI to true; while it is true, the map-pick check
			// below ignores left clicks.
			if(selectInfoBox.Contains(Event.current.mousePosition)){
				mouseInGUI = true;
			}
			
			if(GUI.Button(new Rect(selectInfoBox.xMin+24,selectInfoBox.yMax-30-6,selectInfoBox.width-48,24),"Find New Location", buttonStyle)){		
				// The selector is destroyed here because Settle Here instantiates a fresh one on
				// each visit; the remaining steps repeat the reset done by the preview screen.
				Destroy(mapSelectorObj.gameObject);
				worldMgrObj.GetComponent<WorldManager>().chunkMgrObj.GetComponent<ChunkManager>().DeleteChunkData();		
				selectedBlock = null;
				startMenu = "New5";
				
				worldMgrObj.GetComponent<WorldManager>().controllerObj.transform.position = new Vector3(0.1f,2,-0.1f);
				worldMgrObj.GetComponent<WorldManager>().bedRock.transform.position = new Vector3(0,200,0);
				worldMgrObj.GetComponent<WorldManager>().controllerObj.GetComponent<ControlPlayer>().canControl = false;
				
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().View2D();
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().ShowMap(0.15f,0.15f,0.7f,0.7f,true);
				worldMgrObj.GetComponent<WorldManager>().mapMgrObj.GetComponent<mapManager>().controlMap = true;
			}
			// A settling point is taken only on a left-button press outside the panel while the
			// selector reports goodPosition. Clearing selecting leaves the selector where it was.
			if (Input.GetMouseButtonDown (0) && !mouseInGUI && mapSelectorObj.GetComponent<StartSelector>().goodPosition) {
				mapSelectorObj.GetComponent<StartSelector>().selecting = false;	
				startMenu = "New8";		
			}
		}else if(startMenu == "New8"){
			// A 340x64 box centred horizontally, with its top 120 pixels above the screen's
			// vertical centre; for example, a height of 800 gives y = 280.
			Rect startInfoBox = new Rect(Screen.width/2-340/2,Screen.height/2-64-56,340,64);
		
			GUI.Box(startInfoBox,"Position Choosen",windowStyle);
			
			if(startInfoBox.Contains(Event.current.mousePosition)){
				mouseInGUI = true;
			}
			
			if(GUI.Button(new Rect(startInfoBox.xMin+12,startInfoBox.yMax-30,152,24),"Start Game", buttonStyle)){
				// The selector's position is read before the selector is destroyed below.
				// Restoring timeScale to 1 undoes the freeze set on the world map screen.
				worldMgrObj.GetComponent<WorldManager>().NewWorldStuff(mapSelectorObj.position);
				
				inStartMenu=false;
				inGame=true;
				
				Time.timeScale=1;			
				
				Destroy(mapSelectorObj.gameObject);
			}	
			if(GUI.Button(new Rect(startInfoBox.xMin+176,startInfoBox.yMax-30,152,24),"Go Back", buttonStyle)){
				// Going back reactivates the selector so a new point can be picked.
				startMenu="New7";
				mapSelectorObj.GetComponent<StartSelector>().selecting = true;
			}
			
		}else if(startMenu == "Load"){
			int x = Screen.width/2-512;
			int y = 52;
			GUI.DrawTexture(new Rect(x,y,1024f,256f), logo);
			
			GUI.Label(new Rect(0,290,Screen.width,28),"Choose a Game to Load", largeCenteredTextStyle);
			
			Rect scrollBox = new Rect(Screen.width/2-250,342,540,340);
			
			// Each save takes a 120-pixel slot (a 100-high button plus a 20-pixel gap); for
			// example, three saves give 360 pixels, more than the 340-high box, so the view
			// scrolls.
			Rect scrollView = new Rect(0,0,500,120*numberOfLoadGames);
			
			loadgameScroll = GUI.BeginScrollView(scrollBox, loadgameScroll, scrollView);
			
			rowCount=0;
			// The arrays loadSettlementNames, loadWorldSizes, loadDayCounters, loadUnitCounters
			// and loadLastPlays are read in parallel at index i, so each must hold at least
			// numberOfLoadGames entries.
			for(int i=0; i<numberOfLoadGames; i++){
				
				// The empty button covers the whole slot and the labels are drawn on top of it. A
				// click copies the size and name at index i into WorldManager and starts the game
				// with that name. The loading text is cleared again as soon as StartGame returns.
				if(GUI.Button(new Rect(0,120*i,scrollView.width,100),string.Empty, buttonStyle)){
					inStartMenu = false;
					worldMgrObj.GetComponent<WorldManager>().mapSize = loadWorldSizes[i];
					worldMgrObj.GetComponent<WorldManager>().settlementName = loadSettlementNames[i];
					loadingObj.GetComponent<GUIText>().text = "Loading " + loadSettlementNames[i] + ".";
					worldMgrObj.GetComponent<WorldManager>().StartGame(loadSettlementNames[i]);
					inGame=true;					
					loadingObj.GetComponent<GUIText>().text = string.Empty;
					return;
				}
				GUI.Label(new Rect(0,120*i+0,scrollView.width,32), loadSettlementNames[i], largeCenteredTextStyle);
				GUI.Label(new Rect(0,120*i+38,scrollView.width,24),"Day " + loadDayCounters[i] + ".   " +  loadUnitCounters[i] + " Units.", centeredTextStyle);
				GUI.Label(new Rect(10,120*i+76,scrollView.width,24),"WorldSize:  " + loadWorldSizes[i] , textStyle);
				GUI.Label(new Rect(0,120*i+76,scrollView.width-10,24),"Last Played: " + loadLastPlays[i], rightTextStyle);
			}
			GUI.EndScrollView();
			
			// Placed 16 pixels from the right edge and 6 from the bottom.
			if(GUI.Button(new Rect(Screen.width-142-16,Screen.height-26-6,142,26),"Back To Main", buttonStyle)){
				startMenu = "Main";
				return;
			}
			
		}else if(startMenu == "Credits"){
			// Moves the credits up 20 pixels per second of scaled time, so they stop moving
			// whenever timeScale is 0.
			creditsScrollPosition.y -= 20 * Time.deltaTime;
			
			// i is 0 here, so the fixed block is positioned only by its own added offsets;
			// afterwards it counts rows for the name list.
			int i =0;
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24,Screen.width,36),"Music by:", largeCenteredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+44,Screen.width,36),"Alex Morgan", centeredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+44+24,Screen.width,36),"(http://composer.example)", centeredTextStyle);
			
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+200,Screen.width,36),"Special Thanks To:", largeCenteredTextStyle);
			
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+200+24+24,Screen.width,24), "Casey Hart", centeredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+200+24+48,Screen.width,24), "Dana Brooks", centeredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+200+24+72,Screen.width,24), "Sam Ellis", centeredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+200+24+96,Screen.width,24), "Chris Hale", centeredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+500+i*24+200+24+120,Screen.width,24), "Pat Lowe", centeredTextStyle);
			
			for(i=0; i<thankYou.Length; i++){
				// Each entry in thankYou takes a 24-pixel row starting 900 pixels below the scroll
				// offset.
				GUI.Label(new Rect(0,creditsScrollPosition.y+900+i*24,Screen.width,24),thankYou[i], centeredTextStyle);
			}
			// After the loop i equals thankYou.Length, so this leaves 5 empty rows; for example,
			// 10 names give i = 15, a y offset of 900 + 360.
			i=i+5;
			
			GUI.Label(new Rect(0,creditsScrollPosition.y+900+i*24,Screen.width,36),"And to everyone who pledged & donated toward the game.", largeCenteredTextStyle);
			
			// Ten more empty rows before the final heading; with 10 names i becomes 25, a y offset
			// of 1500.
			i=i+10;
			GUI.Label(new Rect(0,creditsScrollPosition.y+900+i*24,Screen.width,36),"Timber and Stone created by:", largeCenteredTextStyle);
			GUI.Label(new Rect(0,creditsScrollPosition.y+900+i*24+30,Screen.width,24),"Jordan Blake", centeredTextStyle);
			
			// Same placement as the Load screen's back button; the return ends drawing on the pass
			// that left the credits.
			if(GUI.Button(new Rect(Screen.width-142-16,Screen.height-26-6,142,26),"Back To Main", buttonStyle)){
				startMenu = "Main";
				return;
			}
		}
	}
}
