/*
 * Draws the resources-and-crafting window with Unity's immediate-mode GUI, rebuilding and
 * hit-testing every control on each call. Six category tabs pick an index array into
 * ResourceManager.resourceObjects for the left list. Outside Raw and Building, consecutive entries
 * with the same resourceName share one row, and their variants become recipe tabs. The right panel
 * shows the selected entry's details and queues it through CraftingManager.AddCraft. The queue
 * panel merges consecutive identical craftingQue entries, and its selection panel reorders or
 * removes them while keeping workersQue parallel; selections, counts and scroll positions persist
 * in fields between calls.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Uses Event.current and GUI calls, so it runs inside a GUI pass. The row counts totalRes and
	/// totalQueue computed in one call size the scroll areas of the next call, so after a change
	/// the scroll height trails the drawn rows by one call.
	/// </summary>
	public void CraftingMenu2()
	    {
	    	// Tracked resources are refreshed before anything is drawn, and only when at least one
	    	// is being watched; the Track Resource button further down fills that list.
	    	if (watchedResources.Count > 0)
	    	{
	    		WatchResources();
	    	}
	        // i counts rows actually drawn, not array entries, and is reset before each section
	        // that lays out rows, because collapsed lists draw fewer rows than their arrays hold.
	        int i = 0;
	        // Each call clears showStructures, structuresMenu and showDesign, so they stay false
	        // or 0 for as long as this window keeps being drawn.
	        showStructures = false;
	        structuresMenu = 0;
	        showDesign = false;
	        // The window is 1088 by 536 and centred horizontally. Screen.width / 2 is integer
	        // division, so a 1920-wide screen gives x = 960 - 544 = 416, and a 1921-wide screen
	        // gives the same.
	        Rect rect = new Rect((float)((Screen.width / 2) - 544), 32f, 1088f, 536f);
	        // Only ever sets mouseInGUI to true; nothing in this method sets it back to false.
	        if (rect.Contains(Event.current.mousePosition)) { mouseInGUI = true; }
	        GUI.Box(rect, "Resources and Crafting", windowStyle);
	        // Left list panel, 320 by 432, inset 12 from the window's left edge and 32 from its
	        // top; the tab buttons, the list and the Track Resource button are all placed relative
	        // to it.
	        Rect rect2 = new Rect(rect.xMin + 12f, rect.yMin + 32f, 320f, 432f);
	        int resSortTypeIndex = -1;
			// resSortType is a local reset to the raw array on every call. The tab clicks and the
			// per-category blocks below replace it before use, and every list lookup goes through
			// resSortType[n] as an index into resourceObjects and materials.
			int[] resSortType = rawMatsSortType;
	        GUI.Box (rect2, string.Empty, windowStyle);
	        GUIStyle craftRawStyle = null;
	        GUIStyle craftBuildStyle = null;
	        GUIStyle craftCraftStyle = null;
	        GUIStyle craftToolsStyle = null;
	        GUIStyle craftWeaponsStyle = null;
	        GUIStyle craftArmorStyle = null;
	        // Tab styles follow one pattern: the open tab gets openTabStyle, and the tab
	        // immediately to its left gets a "2" variant. Raw and Tools, which start the two tab
	        // rows, use the firstClosed variants. With Weapons open (4), Tools gets
	        // firstClosedTabStyle2. A craftingMenu outside 0 to 5 leaves all six styles null.
	        if (craftingMenu == 0)
	        {
	            craftRawStyle = openTabStyle;
	            craftBuildStyle = closedTabStyle;
	            craftCraftStyle = closedTabStyle;
	            craftToolsStyle = firstClosedTabStyle;
	            craftWeaponsStyle = closedTabStyle;
	            craftArmorStyle = closedTabStyle;
	        }
	        if (craftingMenu == 1)
	        {
	            craftRawStyle = firstClosedTabStyle2;
	            craftBuildStyle = openTabStyle;
	            craftCraftStyle = closedTabStyle;
	            craftToolsStyle = firstClosedTabStyle;
	            craftWeaponsStyle = closedTabStyle;
	            craftArmorStyle = closedTabStyle;
	        }
	        if (craftingMenu == 2)
	        {
	            craftRawStyle = firstClosedTabStyle;
	            craftBuildStyle = closedTabStyle2;
	            craftCraftStyle = openTabStyle;
	            craftToolsStyle = firstClosedTabStyle;
	            craftWeaponsStyle = closedTabStyle;
	            craftArmorStyle = closedTabStyle;
	        }
	        if (craftingMenu == 3)
	        {
	            craftRawStyle = firstClosedTabStyle;
	            craftBuildStyle = closedTabStyle;
	            craftCraftStyle = closedTabStyle;
	            craftToolsStyle = openTabStyle;
	            craftWeaponsStyle = closedTabStyle;
	            craftArmorStyle = closedTabStyle;
	        }
	        if (craftingMenu == 4)
	        {
	            craftRawStyle = firstClosedTabStyle;
	            craftBuildStyle = closedTabStyle;
	            craftCraftStyle = closedTabStyle;
	            craftToolsStyle = firstClosedTabStyle2;
	            craftWeaponsStyle = openTabStyle;
	            craftArmorStyle = closedTabStyle;
	        }
	        if (craftingMenu == 5)
	        {
	            craftRawStyle = firstClosedTabStyle;
	            craftBuildStyle = closedTabStyle;
	            craftCraftStyle = closedTabStyle;
	            craftToolsStyle = firstClosedTabStyle;
	            craftWeaponsStyle = closedTabStyle2;
	            craftArmorStyle = openTabStyle;
	        }

	        // Clicking a tab switches category and clears the list selection and recipe tab state,
	        // so no index from the previous category's array is reused against the new one.
	        if (GUI.Button(new Rect(rect2.xMin + 4f, rect2.yMin + 26f, 110, 26), "Raw", craftRawStyle))
	        {
	            craftingMenu = 0;
				// Only the rest of this call sees this assignment; later calls get the array from
				// the matsSort blocks below.
				resSortType = rawMatsSortType;
				resPosIndex = -1;
				resPosTab = 0;
				resPosTabTotal = 0;
	        }
	        if (GUI.Button(new Rect(rect2.xMin + 104f, rect2.yMin + 26f, 110f, 26f), "Building", craftBuildStyle))
	        {
	            craftingMenu = 1;
				resSortType = buildMatsSortType;
				resPosIndex = -1;
				resPosTab = 0;
				resPosTabTotal = 0;

				int j = resPosIndex;
				while (j >= 0 && j + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j + 1]].GetComponent<Resource>().resourceName)
				{
					j++;
					resPosTabTotal++;
				}
	        }
	        if (GUI.Button(new Rect(rect2.xMin + 204f, rect2.yMin + 26f, 110f, 26f), "Crafting", craftCraftStyle))
	        {
	            craftingMenu = 2;
				resSortType = craftSortType;
				resPosIndex = -1;
				resPosTab = 0;
				resPosTabTotal = 0;
	            
				int j = resPosIndex;
				while (j >= 0 && j + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j + 1]].GetComponent<Resource>().resourceName)
				{
					j++;
					resPosTabTotal++;
				}
	        }
	        if (GUI.Button(new Rect(rect2.xMin + 4f, rect2.yMin + 54f, 110f, 26f), "Tools", craftToolsStyle))
	        {
	            craftingMenu = 3;
				resPosIndex = -1;
				resPosTab = 0;
				resSortType = toolsSortType;
				resPosTabTotal = 0;

				int j = resPosIndex;
				while (j >= 0 && j + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j + 1]].GetComponent<Resource>().resourceName)
				{
					j++;
					resPosTabTotal++;
				}
	        }
	        if (GUI.Button(new Rect(rect2.xMin + 104f, rect2.yMin + 54f, 110f, 26f), "Weapons", craftWeaponsStyle))
	        {
	            craftingMenu = 4;
				resPosIndex = -1;
				resPosTab = 0;
				resSortType = weaponsSortType;
				resPosTabTotal = 0;

				int j = resPosIndex;
				while (j >= 0 && j + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j + 1]].GetComponent<Resource>().resourceName)
				{
					j++;
					resPosTabTotal++;
				}
	        }
	        if (GUI.Button(new Rect(rect2.xMin + 204f, rect2.yMin + 54f, 110f, 26f), "Armor", craftArmorStyle))
	        {
	            craftingMenu = 5;
				resPosIndex = -1;
				resPosTab = 0;
				resSortType = armorSortType;
				resPosTabTotal = 0;

				int j = resPosIndex;
				while (j >= 0 && j + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j + 1]].GetComponent<Resource>().resourceName)
				{
					j++;
					resPosTabTotal++;
				}
	        }
	        // Frame behind the tab buttons and the list; it starts 48 below the panel top, under
	        // the first row of tabs.
	        GUI.Box (new Rect(rect2.xMin + 4f, rect2.yMin + 48f, 312f, 380f), string.Empty, tabWindowStyle);
	        i = 0;
	        // The Raw list draws one row per array entry with no grouping, so each row's position
	        // is its array index times 36.
	        if (craftingMenu == 0)
	        {
				// The category array is assigned only when matsSort is 0; with any other value,
				// resSortType keeps the array it already holds.
				if (matsSort == 0)
				{
					resSortType = rawMatsSortType;
				}
	            GUI.Label(new Rect(rect2.xMin + 8f, rect2.yMin + 4f, 200f, 24f), "Raw Materials", textStyle);

	            Rect scrol = new Rect(rect2.xMin + 8f, rect2.yMin + 88f, 300f, 326f);
	            // Scroll content height is 36 px per entry. For example, 12 entries give 432 px
	            // inside the 326 px view, so the list scrolls.
	            Rect big = new Rect(0f, 0f, 258f, resSortType.Length * 36);
	            // rawScrollPos is shared by all six categories, so switching tabs keeps the
	            // previous scroll offset.
	            rawScrollPos = GUI.BeginScrollView(scrol, rawScrollPos, big );

	            // List All
	            if (resPosIndex >= 0)
				{
					// The highlight sits at resPosIndex * 36 + 4. This matches the row because
					// ungrouped rows are laid out at their array index.
					GUI.Box(new Rect(4, 4 + resPosIndex * 36, 264, 28), string.Empty, selectedBoxStyle);
				}
	            for (int j = 0; j < resSortType.Length; j++)
				{
					
					// An empty full-width button under each row turns a click anywhere on the row
					// into a selection of that row's array index.
					if (GUI.Button(new Rect(4, i * 36, 264, 36), string.Empty, blankButtonStyle))
					{
						resPosIndex = j;
					}
					// Draws the icon, the name at x 46 and the stock count right-aligned at x 162.
					// The count is materials indexed by the same resource index as the object.
					GUI.DrawTexture(new Rect(4, i * 36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().tile);
					GUI.Label(new Rect(46, 10 + i * 36, 200, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(162, 10 + i * 36, 100, 24), materials[resSortType[j]].ToString(), rightTextStyle); 
					i++;
				}
				GUI.EndScrollView();
	        }
	        // The Building list works the same way as Raw, using the building array; its scroll
	        // view starts 4 px higher.
	        if (craftingMenu == 1)
	        {
	            if (matsSort == 0)
				{
					resSortType = buildMatsSortType;
				}
				GUI.Label(new Rect(rect2.xMin + 8f, rect2.yMin + 4f, 200f, 24f), "Building Materials", textStyle);

	            Rect scrol = new Rect(rect2.xMin + 8f, rect2.yMin + 84f, 300f, 326f);
	            Rect big = new Rect(0f, 0f, 258f, resSortType.Length * 36);
	            rawScrollPos = GUI.BeginScrollView(scrol, rawScrollPos, big );

	            // List All
	            if (resPosIndex >= 0)
				{
					GUI.Box(new Rect(4, 4 + resPosIndex * 36, 264, 28), string.Empty, selectedBoxStyle);
				}
				for (int j = 0; j < resSortType.Length; j++)
				{
					
					if (GUI.Button(new Rect(4, i * 36, 264, 36), string.Empty, blankButtonStyle))
					{
						resPosIndex = j;
					}
					GUI.DrawTexture(new Rect(4, i * 36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().tile);
					GUI.Label(new Rect(46, 10 + i * 36, 200, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(162, 10 + i * 36, 100, 24), materials[resSortType[j]].ToString(), rightTextStyle);
					i++;
				}
				GUI.EndScrollView();
	        }
	        // The Crafting list collapses rows by name, so its scroll height uses totalRes, the
	        // row count from the previous call. For names [Axe, Axe, Rope], two rows are drawn,
	        // totalRes becomes 2, and the next call's content is 72 px tall.
	        if (craftingMenu == 2)
	        {
				if (matsSort == 0)
				{
					resSortType = craftSortType;
				}
				GUI.Label(new Rect(rect2.xMin + 8f, rect2.yMin + 4f, 200f, 24f), "Crafting Materials", textStyle);
	            
	            Rect scrol = new Rect(rect2.xMin + 8f, rect2.yMin + 84f, 300f, 326f);
				Rect big = new Rect(0f, 0f, 258f, totalRes * 36);
	            rawScrollPos = GUI.BeginScrollView(scrol, rawScrollPos, big );

				// List All
				for (int j = 0; j < resSortType.Length; j++) 
				{
					// The highlight is placed at the current row i rather than at j * 36, because
					// collapsed rows no longer line up with array indices. In this method the row
					// button only stores a run's first index, so a match falls on a drawn row.
					if (j == resPosIndex)
					{
						GUI.Box(new Rect(4, 4 + i * 36, 264, 28), string.Empty, selectedBoxStyle);
					}
					// Skips every entry whose name equals the one before it, so a run of
					// same-named recipes shows only as its first entry.
					if (j > 0) 
					{
						if (resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j - 1]].GetComponent<Resource>().resourceName) 
						{
							continue;
						}
					}  
					// Selecting a row stores the run's first index and counts the run's extra
					// members in resPosTabTotal, as k walks forward while the next name matches.
					// For [Axe, Axe, Axe, Rope], clicking Axe gives resPosTabTotal 2, which means
					// three recipe tabs.
					if (GUI.Button(new Rect(4, i * 36, 264, 36), string.Empty, blankButtonStyle))
					{
						resPosIndex = j;
						resPosTab = 0;
						resPosTabTotal = 0;
						
						int k = resPosIndex;
						while (k + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k + 1]].GetComponent<Resource>().resourceName)
						{
							k++;
							resPosTabTotal++;
						}
					}
					GUI.DrawTexture(new Rect(4, i * 36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().tile);
					GUI.Label(new Rect(46, 10 + i * 36, 200, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName, textStyle);
					// In this category the count is looked up through the entry's own
					// resourceIndex field rather than through resSortType[j].
					GUI.Label(new Rect(162, 10 + i * 36, 100, 24), materials[resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceIndex].ToString(), rightTextStyle);
					i++;
				}
				
				// Saved for the next call's scroll height, since the number of visible rows is
				// known only after the loop finishes.
				totalRes = i;
				GUI.EndScrollView();
	        }
	        // The Hand Tools list uses the same collapsing and recipe counting as Crafting, over
	        // the tools array.
	        if (craftingMenu == 3)
	        {
				if (matsSort == 0)
				{
					resSortType = toolsSortType;
				}
				GUI.Label(new Rect(rect2.xMin + 8f, rect2.yMin + 4f, 200f, 24f), "Hand Tools", textStyle);
	            
				Rect scrol = new Rect(rect2.xMin + 8f, rect2.yMin + 84f, 300f, 326f);
	            Rect big = new Rect(0f, 0f, 258f, totalRes * 36);
	            rawScrollPos = GUI.BeginScrollView(scrol, rawScrollPos, big );

				// List All
				for (int j = 0; j < resSortType.Length; j++) 
				{
					if (j == resPosIndex)
					{
						GUI.Box(new Rect(4, 4 + i * 36, 264, 28), string.Empty, selectedBoxStyle);
					}
					if (j > 0) 
					{
						if (resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j - 1]].GetComponent<Resource>().resourceName) 
						{
							continue;
						}
					}  
					if (GUI.Button(new Rect(4, i * 36, 264, 36), string.Empty, blankButtonStyle))
					{
						resPosIndex = j;
						resPosTab = 0;
						resPosTabTotal = 0;
						
						int k = resPosIndex;
						while (k + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k + 1]].GetComponent<Resource>().resourceName)
						{
							k++;
							resPosTabTotal++;
						}
					}
					GUI.DrawTexture(new Rect(4, i * 36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().tile);
					GUI.Label(new Rect(46, 10 + i * 36, 200, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(162, 10 + i * 36, 100, 24), materials[resSortType[j]].ToString(), rightTextStyle);
					i++;
				}

				totalRes = i;				
				GUI.EndScrollView();
	        }
	        // The Weapons list uses the same collapsing and recipe counting as Crafting, over the
	        // weapons array.
	        if (craftingMenu == 4)
	        {
				if (matsSort == 0)
				{
					resSortType = weaponsSortType;
				}
				GUI.Label(new Rect(rect2.xMin + 8f, rect2.yMin + 4f, 200f, 24f), "Weapons", textStyle);
	            
				Rect scrol = new Rect(rect2.xMin + 8f, rect2.yMin + 84f, 300f, 326f);
	            Rect big = new Rect(0f, 0f, 258f, totalRes * 36);
	            rawScrollPos = GUI.BeginScrollView(scrol, rawScrollPos, big );

				// List All
				for (int j = 0; j < resSortType.Length; j++) 
				{
					if (j == resPosIndex)
					{
						GUI.Box(new Rect(4, 4 + i * 36, 264, 28), string.Empty, selectedBoxStyle);
					}
					if (j > 0) 
					{
						if (resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j - 1]].GetComponent<Resource>().resourceName) 
						{
							continue;
						}
					}  
					if (GUI.Button(new Rect(4, i * 36, 264, 36), string.Empty, blankButtonStyle))
					{
						resPosIndex = j;
						resPosTab = 0;
						resPosTabTotal = 0;
						
						int k = resPosIndex;
						while (k + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k + 1]].GetComponent<Resource>().resourceName)
						{
							k++;
							resPosTabTotal++;
						}
					}
					GUI.DrawTexture(new Rect(4, i * 36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().tile);
					GUI.Label(new Rect(46, 10 + i * 36, 200, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(162, 10 + i * 36, 100, 24), materials[resSortType[j]].ToString(), rightTextStyle);
					i++;
				}

				totalRes = i;				
				GUI.EndScrollView();
	        }
	        // The Armor list uses the same collapsing and recipe counting as Crafting, over the
	        // armor array.
	        if (craftingMenu == 5)
	        {
				if (matsSort == 0)
				{
					resSortType = armorSortType;
				}
				GUI.Label(new Rect(rect2.xMin + 8f, rect2.yMin + 4f, 200f, 24f), "Armor", textStyle);
	            
	            Rect scrol = new Rect(rect2.xMin + 8f, rect2.yMin + 84f, 300f, 326f);
	            // Here the content height is the array length times 36, not totalRes, so it counts
	            // every entry, including collapsed ones.
	            Rect big = new Rect(0f, 0f, 258f, resSortType.Length * 36);
	            rawScrollPos = GUI.BeginScrollView(scrol, rawScrollPos, big );

				// List All
				for (int j = 0; j < resSortType.Length; j++) 
				{
					if (j == resPosIndex)
					{
						GUI.Box(new Rect(4, 4 + i * 36, 264, 28), string.Empty, selectedBoxStyle);
					}
					if (j > 0) 
					{
						if (resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j - 1]].GetComponent<Resource>().resourceName) 
						{
							continue;
						}
					}  
					if (GUI.Button(new Rect(4, i * 36, 264, 36), string.Empty, blankButtonStyle))
					{
						resPosIndex = j;
						resPosTab = 0;
						resPosTabTotal = 0;
						
						int k = resPosIndex;
						while (k + 1 < resSortType.Length && resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k]].GetComponent<Resource>().resourceName == resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[k + 1]].GetComponent<Resource>().resourceName)
						{
							k++;
							resPosTabTotal++;
						}
					}
					GUI.DrawTexture(new Rect(4, i * 36, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().tile);
					GUI.Label(new Rect(46, 10 + i * 36, 200, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[j]].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(162, 10 + i * 36, 100, 24), materials[resSortType[j]].ToString(), rightTextStyle);
					i++;
				}

				totalRes = i;			
				GUI.EndScrollView();
	        }

	        // Right
	        Rect rect3 = new Rect(rect.xMin + 342f, rect.yMin + 32f, 440f, 484f);
	        // Right panel, 440 by 484, placed at x + 342. Most lookups below use
	        // resSortType[resPosIndex + resPosTab], which is the run's first index plus the chosen
	        // recipe tab.
	        GUI.Box(rect3, string.Empty, windowStyle);
	        // The array comparison is by reference, so it holds for every category whose array
	        // object is not rawMatsSortType. Raw gets a taller 144 px text area; the crafting
	        // controls, which Raw never shows, begin at y + 198.
	        if (resSortType != rawMatsSortType && resPosIndex >= 0) 
	        {
	        	GUI.Label(new Rect(rect3.xMin + 12, rect3.yMin + 60, rect3.width - 24, 114), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]].GetComponent<Resource>().info, centeredTextStyle);
	        }
	        else
	        {
	        	if(resPosIndex >= 0) 
	        	{
	        		GUI.Label(new Rect(rect3.xMin + 12, rect3.yMin + 60, rect3.width - 24, 144), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]].GetComponent<Resource>().info, centeredTextStyle);
	        	}
	        }
	        
	        // Crafting
	        if (resPosIndex >= 0 && resSortType != rawMatsSortType)
	        {
				// The crafting section appears only for a selected entry outside Raw. For a
				// single-member run, one "Recipe 1" tab is drawn and its click result is ignored.
				if (resPosTabTotal == 0)
				{
					GUI.Button(new Rect(rect3.xMin + 4f, rect3.yMin + 26f, 110f, 26f), "Recipe 1", openTabStyle);
				}
				else
				{	
					// Builds one style per recipe tab, following the same pattern as the category
					// tabs. For resPosTab 2 of four tabs, the list is firstClosedTabStyle,
					// closedTabStyle2, openTabStyle, closedTabStyle.
					List<GUIStyle> tabStyles = new List<GUIStyle>();
					
					for (int i2 = 0; i2 <= resPosTabTotal; i2++)
					{
						if (i2 == resPosTab)
						{
							tabStyles.Add(openTabStyle);
						}
						else
						{
							if (i2 == resPosTab - 1 && i2 == 0)
							{
								tabStyles.Add(firstClosedTabStyle2);
							}
							else
							{
								if (i2 == resPosTab - 1)
								{
									tabStyles.Add(closedTabStyle2);
								}
								else
								{
									if (i2 < resPosTab && i2 == 0)
									{
										tabStyles.Add(firstClosedTabStyle);
									}
									else
									{
										tabStyles.Add(closedTabStyle);
									}
								}
							}
						}
					}
					
					for (int j = 0; j <= resPosTabTotal; j++)
					{
						// Tabs step 100 px but are 110 px wide, so neighbours overlap by 10 px.
						// Clicking one sets resPosTab, which moves every resPosIndex + resPosTab
						// lookup to that variant.
						if (GUI.Button(new Rect(rect3.xMin + 4f + (j * 100), rect3.yMin + 26f, 110f, 26f), "Recipe " + (j + 1), tabStyles[j]))
						{
							resPosTab = j;
						}
					}
				}

				// rect2.yMin and rect3.yMin both equal rect.yMin + 32, so this frame lines up with
				// the top of the right panel.
				GUI.Box(new Rect(rect3.xMin + 4f, rect2.yMin + 48f, 432, 432), string.Empty, tabWindowStyle);
				// The heading names the variant selected by the open recipe tab.
				GUI.Label(new Rect(rect3.xMin + 8f, rect3.yMin + 4f, 200f, 24f), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]].GetComponent<Resource>().resourceName, textStyle);
	            // Each click adds the selected variant's Transform once. The 5 and 20 buttons call
	            // AddCraft that many times, producing separate queue entries that the queue panel
	            // merges into one row.
	            if (GUI.Button(new Rect(rect3.xMin + 72f, rect3.yMin + 198f, rect3.width - 144f, 24f), "Add to Queue", buttonStyle))
	            {
	                craftMgrObj.GetComponent<CraftingManager>().AddCraft(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]]);
	            }
	            if (GUI.Button(new Rect(rect3.xMin + 72f, rect3.yMin + 228f, rect3.width - 144f, 24f), "Add 5 to Queue", buttonStyle))
	            {
		            for (int j = 0; j < 5; j++)
		            {
	                	craftMgrObj.GetComponent<CraftingManager>().AddCraft(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]]);
	            	}
	            }
				if (GUI.Button(new Rect(rect3.xMin + 72f, rect3.yMin + 258f, rect3.width - 144f, 24f), "Add 20 to Queue", buttonStyle))
				{
		            for (int j = 0; j < 20; j++)
		            {
	                craftMgrObj.GetComponent<CraftingManager>().AddCraft(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]]);
	            	}
				}
	            // The left column lists crafters and then the amount crafted; the right column
	            // lists workshops and then required resources. Both start at y + 332 with 24 px
	            // rows, and i tracks the current row.
	            GUI.Box(new Rect(rect3.xMin + 8f, rect3.yMin + 308f, 204f, 24f), " ", boxStyle);
	            GUI.Label(new Rect(rect3.xMin + 8f, rect3.yMin + 308f, 204f, 24f), "Craftable by:", centeredTextStyle);
	            // tempRes is the selected variant, so crafters, workshops and requirements follow
	            // the open recipe tab.
	            Transform tempRes = resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex + resPosTab]];
	            i = 0;
	            for (int j = 0; j < tempRes.GetComponent<Resource>().crafters.Length; j++)
	            {
	                GUI.Label(new Rect(rect3.xMin + 4f, rect3.yMin + 332 + (i * 24), rect3.width - 228, 24), tempRes.GetComponent<Resource>().crafters[j], centeredTextStyle);
	                i++;
	            }
	            // Two extra increments leave one blank row before the next heading. With 2
	            // crafters, i ends at 4 and "Amount Crafted" sits at y + 308 + 96.
	            i++;
	            i++;
	            GUI.Box(new Rect(rect3.xMin + 8f, rect3.yMin + 308f + (i * 24), 204f, 24f), " ", boxStyle);
	            GUI.Label(new Rect(rect3.xMin + 8f, rect3.yMin + 308f + (i * 24), 204f, 24f), "Amount Crafted:   ", centeredTextStyle);
	            // The amount is read from the entry at resPosIndex, which is the first member of
	            // its run.
	            GUI.Label(new Rect(rect3.xMin + 4f, rect3.yMin + 334 + (i * 24), rect3.width - 228, 24), string.Empty + resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[resSortType[resPosIndex]].GetComponent<Resource>().amountCrafted, centeredTextStyle);
	            GUI.Box(new Rect(rect3.xMin + 220f, rect3.yMin + 308f, 204f, 24f), " ", boxStyle);
	            GUI.Label(new Rect(rect3.xMin + 220f, rect3.yMin + 308f, 204f, 24f), "Required Workshops:", centeredTextStyle);
	            i = 0;
				
	            // A tag is printed only if no earlier tag equals it. For example, [Forge, Anvil,
	            // Forge] prints Forge and Anvil on two rows. The check costs time quadratic in the
	            // number of tags.
	            for (int j = 0; j < tempRes.GetComponent<Resource>().workshopTags.Length; j++)
	            {
	                bool found = false;
	                
	                for (int k = 0; k < j; k++)
	                {
	                    if (tempRes.GetComponent<Resource>().workshopTags[j] == tempRes.GetComponent<Resource>().workshopTags[k])
	                    {
	                        found = true;
	                    }
	                }
	                if (found == false)
	                {
	                	GUI.Label(new Rect(rect3.xMin+ 204f, rect3.yMin + 332 + (i * 24), rect3.width - 208, 24), tempRes.GetComponent<Resource>().workshopTags[j], centeredTextStyle);
	                	i++;
	            	}
	                
	            }
	            // The same two-row gap as in the left column, placed after the distinct workshop
	            // rows.
	            i++;
	            i++;
	            GUI.Box(new Rect(rect3.xMin + 220f, rect3.yMin + 308f + (i * 24), 204f, 24f), " ", boxStyle);
	            GUI.Label(new Rect(rect3.xMin + 220, rect3.yMin + 308f + (i * 24), 204f, 24f), "Required Resources:", centeredTextStyle);
	            // Each requirement line shows resourceAmounts[j], the name of
	            // resourceObjects[resourceTypes[j]], and in brackets ResourceManager.materials for
	            // that type. resourceAmounts is read with the same index, so it must be at least
	            // as long as resourceTypes.
	            for (int j = 0; j < tempRes.GetComponent<Resource>().resourceTypes.Length; j++)
	            {
	                GUI.Label(new Rect(rect3.xMin + 234f, rect3.yMin + 334 + (i * 24), 100f, 24f), string.Empty + tempRes.GetComponent<Resource>().resourceAmounts[j], textStyle);
	                GUI.Label(new Rect(rect3.xMin + 254f, rect3.yMin + 334 + (i * 24), 120f, 24f), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[tempRes.GetComponent<Resource>().resourceTypes[j]].GetComponent<Resource>().resourceName, textStyle);
	                GUI.Label(new Rect(rect3.xMin + 374f, rect3.yMin + 334 + (i * 24), 100f, 24f), "(" + resourceMgrObj.GetComponent<ResourceManager>().materials[tempRes.GetComponent<Resource>().resourceTypes[j]] + ")", textStyle);
	                i++;
	            }
	        }
	        else
	        {
	            // Shown when nothing is selected and when a Raw entry is selected.
	            GUI.Label(new Rect(rect3.xMin + 8f, rect3.yMin + 4f, 200f, 24f), "No Craftable Selected", textStyle);
	        }

	        // Track Res Button
	        if (resPosIndex >= 0)
	        {
	        	// Adds the selected list entry's resource index to watchedResources once; Contains
	        	// keeps duplicates out. WatchResources then runs at the top of each later call of
	        	// this method.
	        	if (GUI.Button(new Rect(rect2.xMin, rect2.yMax + 24f, rect2.width, 24f), "Track Resource", buttonStyle))
	        	{
	        		if (!watchedResources.Contains(resSortType[resPosIndex]))
	        		{
	        			watchedResources.Add(resSortType[resPosIndex]);
	        		}
	        	}
	        }

	        // Que
	        Rect rect5 = new Rect(rect.xMin + 792f, rect.yMin + 32f, 280f, 286f);
	        // Queue panel, 280 by 286, to the right of the detail panel; its selection panel goes
	        // below it.
	        GUI.Box(rect5, string.Empty, windowStyle);
	        GUI.Label(new Rect(rect5.xMin + 8f, rect5.yMin + 4f, 200f, 24f), "Current Queue", textStyle);
	        Rect scrol2 = new Rect(rect5.xMin + 2, rect5.yMin + 28f, 274, 246);
	        // The height comes from totalQueue, the merged row count from the previous call.
	        Rect big2 = new Rect(0f, 0f, 240, (36) * totalQueue);
	        queScrollPos = GUI.BeginScrollView(scrol2, queScrollPos, big2);
	        
	        i = 0;
	        int queIndex = 0;
	        
	        // j is advanced inside the loop body over each run, so each pass draws one merged row,
	        // and i counts those rows.
	        for (int j = 0; j < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count; j++)
	        {
	            // The row button sets queuePosIndex to j as it stands here, which is the run's
	            // first index because j has not yet been advanced for this row.
	            if (GUI.Button(new Rect(10f, 4 + (i * 36), 244f, 36f), string.Empty, blankButtonStyle))
	            {
	            	queuePosIndex = j;
	            }
	            // The highlight appears only when the selection is a run's first index. A
	            // selection that points inside a run highlights no row.
	            if (j == queuePosIndex)
	            {
	            	GUI.Box(new Rect(10f, 4 + (i * 36), 244f, 36f), string.Empty, selectedBoxStyle);
	            	queIndex = i;
	            }
	            // The tint starts gray and turns white if UnitManager.CheckProfession accepts any
	            // crafter. It goes back to gray if any workshop tag fails CheckWorkshop or any
	            // required amount exceeds the stock in materials. A recipe with no crafters stays
	            // gray, and only the run's first entry is tested.
	            GUI.color = Color.gray;
	            for (int k = 0; k < craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().crafters.Length; k++)
	            {
	                if (unitMgrObj.GetComponent<UnitManager>().CheckProfession(craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().crafters[k]))
	                {
	                    GUI.color = Color.white;
	                }
	            }
	            for (int k = 0; k < craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().workshopTags.Length; k++)
	            {
	                if (craftMgrObj.GetComponent<CraftingManager>().CheckWorkshop(craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().workshopTags[k]) == false)
	                {
	                    GUI.color = Color.gray;
	                    break;
	                }
	            }
	            for (int k = 0; k < craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().resourceTypes.Length; k++)
	            {
	                if (craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().resourceAmounts[k] > materials[craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().resourceTypes[k]])
	                {
	                    GUI.color = Color.gray;
	                    break;
	                }
	            }
	            // workersQue runs parallel to craftingQue. A non-null worker gets a dark bar and a
	            // progress texture 206 * workPercent wide, for example 103 px at 0.5. Only the
	            // worker of the run's first entry is drawn.
	            if (craftMgrObj.GetComponent<CraftingManager>().workersQue[j] != null)
	            {
					GUI.color = new Vector4(0f, 0f, 0f, 0.6f);
					GUI.Box(new Rect(10f, 10 + (i * 36), 210f, 24f), string.Empty, selectedBoxStyle);
					GUI.color = Color.white;
					GUI.DrawTexture(new Rect(12f, 12 + (i * 36), 206f * craftMgrObj.GetComponent<CraftingManager>().workersQue[j].GetComponent<UnitController>().workPercent, 20), progress, ScaleMode.ScaleAndCrop);
	            }
	            GUI.DrawTexture(new Rect(10, (4 + (i * 36)), 64, 64), craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().tile);

	            // The name is taken from the run's first entry, before j moves.
	            string craftName = craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().resourceName;
	            int splitAmount = 1;
	            // Counts the run by comparing Transform references and leaves j on the run's last
	            // entry, so the for loop resumes after the run.
	            while (j != craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[j] == craftMgrObj.GetComponent<CraftingManager>().craftingQue[j+1])
	            {
	                splitAmount++;
	                j++;
	            }
	            // The "x" suffix multiplies the run length by amountCrafted. Three queued entries
	            // of a recipe that yields 2 show "x6"; a lone entry that yields 1 shows no suffix.
	            if (splitAmount > 1 || craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().amountCrafted != 1)
	            {
	                craftName = craftName + " x" + (splitAmount * craftMgrObj.GetComponent<CraftingManager>().craftingQue[j].GetComponent<Resource>().amountCrafted);
	            }
	            GUI.Label(new Rect(54, 14 + (i * 36), 240, 24), craftName, textStyle);
	            // The tint is reset so the next row and later controls draw untinted.
	            GUI.color = Color.white;
	            i++;
	        }
	        // Saved for the next call's scroll height.
	        totalQueue = i;
	        GUI.EndScrollView();
	        // The selection panel is drawn only while a queue position is selected; a negative
	        // index means none.
	        if (queuePosIndex > -1)
	        {
	        	Rect rect6 = new Rect(rect5.xMin, rect.yMin + 330f, rect5.width, 184f);

	        	// The position shown is queuePosIndex + 1 over raw craftingQue indices, not the
	        	// merged row number.
	        	GUI.Box(rect6, "Crafting Queue, Position " + (queuePosIndex + 1), windowStyle);
		        if (GUI.Button(new Rect(rect6.xMin + 32f, rect6.yMin + 40f, rect6.width - 64, 24), "Move Up", buttonStyle))
		        {
		        	// queJump will hold the most negative offset seen, which is the distance to
		        	// the start of the run above. queLast is the starting index used for the final
		        	// selection. 99 only needs to be higher than any offset.
		        	int queJump = 99;
		        	int queLast = queuePosIndex;
		            if (queuePosIndex > 0)
		            {
		                Transform temp = null;
		                // Without Left Shift, the run starting at the selection moves above the
		                // whole run before it, one entry per pass. [A, A, B, B] with selection 2
		                // becomes [B, A, A, B], then [B, B, A, A], and the selection lands on 2 +
		                // (-2) = 0.
		                if (!Input.GetKey(KeyCode.LeftShift))
		                {
		                	bool moving = false;
		                	while (!moving)
		                	{
		                		int queOffset = -1;
			                    // While another run member follows, queOffset walks left from -1
			                    // to the start of the preceding run, and the entry is moved there.
			                    // Removing at queuePosIndex and inserting earlier leaves later
			                    // indices unchanged, so the next member is still at queuePosIndex
			                    // + 1, and the increment reaches it.
			                    if (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex] == craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + 1])
			                    {
			                    	Debug.Log("++1");
			                    	while (queOffset + queuePosIndex > 0 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + queOffset] == craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + queOffset - 1])
			                    	{
			                    		queOffset--;
			                    	}
			                    	if (queOffset < queJump)
			                    	{
			                    		queJump = queOffset;
			                    	}
			                        
			                        // workersQue gets the same remove and insert, so each worker
			                        // stays at the same index as its craft entry.
			                        temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex ];
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex );
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(queuePosIndex + queOffset, temp);
			                        temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ];
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex );
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(queuePosIndex + queOffset, temp);
			                        queuePosIndex++;
			                    }
			                    else
			                    {
			                    	Debug.Log("++2");
			                    	// The last member of the run, or a lone entry, is moved the
			                    	// same way, and the loop ends. The selection is placed at the
			                    	// original index plus queJump.
			                    	while (queOffset + queuePosIndex > 0 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + queOffset] == craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + queOffset - 1])
			                    	{
			                    		queOffset--;
			                    	}
			                    	if (queOffset < queJump)
			                    	{
			                    		queJump = queOffset;
			                    	}
			                    	temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex];
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(queuePosIndex + queOffset, temp);
			                        temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex];
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex);
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(queuePosIndex + queOffset, temp);
			                        queuePosIndex = queLast + queJump;
			                        // FixWorkerIndexes runs here on the final pass and again after
			                        // the loop.
			                        craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();

									moving = true;
			                    }
		                	}
		                	
		                    craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();
		                }
		                else
		                {
		                	// With Left Shift, only the selected entry swaps with the one above.
		                	// The moved entry's worker has designationBlock lowered by one and the
		                	// displaced entry's worker raised by one, matching the one-step swap.
		                	if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex] != null)
		                    {
		                        craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex].GetComponent<UnitController > ().designationBlock--;
		                    }
		                    if(craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex - 1] != null)
		                    {
		                        craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex - 1].GetComponent<UnitController > ().designationBlock++;
		                    }
		                    temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex];
		                    craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
		                    craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(queuePosIndex - 1, temp);
		                    temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex];
		                    craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex);
		                    craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(queuePosIndex - 1, temp);
		                    queuePosIndex--;
		                    craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();
		                }
		            }
		        }
		        // Before moving down, the selection is moved to the last entry of its run. The run
		        // is then moved as a block, or only that entry when Left Shift is held. A run that
		        // already ends the queue stays where it is.
		        if (GUI.Button(new Rect(rect6.xMin + 32f, rect6.yMin + 70f, rect6.width - 64, 24), "Move Down", buttonStyle))
		        {
		            // Nothing happens when the selection is already the last entry.
		            if (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1)
		            {
		                while (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex] == craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + 1])
		                {
		                    queuePosIndex++;
		                }
		                Transform temp = null;
		                // Without Left Shift, the run moves below the next run. With [A, A, B, B]
		                // and selection 0, the selection first walks to 1. Pass one moves index 1
		                // past the B run, giving [A, B, B, A] with selection 0. Pass two takes the
		                // else branch and moves index 0, giving [B, B, A, A] with selection 0 + 2
		                // = 2, the moved run's first entry.
		                if (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && !Input.GetKey(KeyCode.LeftShift))
		                {
		                	bool moving = false;
		                	while (!moving)
		                	{
			                    int queDif = 1;
			                    // This branch runs while the selected entry still has a matching
			                    // member before it. queDif starts at 1 and grows while the
			                    // following entries continue one run, ending on that run's last
			                    // index. Removing and then inserting at queuePosIndex + queDif
			                    // places the entry just after that run.
			                    if (queuePosIndex > 0 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex] == craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex - 1])
			                    {
			                        // In this branch the moving entry's worker gains one
			                        // designationBlock for each step of queDif, including the step
			                        // after the loop.
			                        while (queDif + queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + queDif] == craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex + queDif + 1])
			                        {
			                            queDif++;
			                            if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex] != null)
			                            {
			                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex].GetComponent<UnitController > ().designationBlock += 1;
			                            }
			                            if (craftMgrObj.GetComponent<CraftingManager>().workersQue [queuePosIndex + queDif] != null)
			                            {
			                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif].GetComponent<UnitController > ().designationBlock -= 1;
			                            }
			                        }
			                        if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex] != null)
		                            {
		                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex].GetComponent<UnitController > ().designationBlock += 1;
		                            }
		                            if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif] != null)
		                            {
		                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif].GetComponent<UnitController > ().designationBlock -= 1;
		                            }
		                            temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex];
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(queuePosIndex + queDif, temp);
			                        temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ];
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex );
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(queuePosIndex + queDif, temp);
			                        // The previous run member sits at queuePosIndex - 1 and is
			                        // untouched by the move, so the decrement selects it for the
			                        // next pass.
			                        queuePosIndex--;
			                    }
			                    else
			                    {
			                        // Reached for the run's first or only entry; it is moved the
			                        // same way, and the loop ends.
			                        while (queDif + queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + queDif] == craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex + queDif + 1])
			                        {
			                            queDif++;
			                            if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif] != null)
				                            {
				                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif].GetComponent<UnitController > ().designationBlock++;
				                            }
				                            if (craftMgrObj.GetComponent<CraftingManager>().workersQue [queuePosIndex + queDif] != null)
				                            {
				                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif].GetComponent<UnitController > ().designationBlock -= 1;
				                            }
			                        }
			                        if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex] != null)
		                            {
		                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex].GetComponent<UnitController > ().designationBlock += 1;
		                            }
		                            if (craftMgrObj.GetComponent<CraftingManager>().workersQue [queuePosIndex + queDif] != null)
		                            {
		                                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + queDif].GetComponent<UnitController > ().designationBlock -= 1;
		                            }	
			                        temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex];
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(queuePosIndex + queDif, temp);
			                        temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ];
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex );
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(queuePosIndex + queDif, temp);
			                        // The selection follows the moved entry to queuePosIndex +
			                        // queDif, which is the first entry of the moved run.
			                        queuePosIndex += queDif;

			                        moving = true;
			                    }	
		                	}
		                    
		                    craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();
		                }
		                else if (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1)
		                {
		                    temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex];
		                    craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
		                    craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(queuePosIndex + 1, temp);
		                    temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex];
		                    craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex);
		                    craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(queuePosIndex + 1, temp);
		                    queuePosIndex++;
		                    craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();
		                }
		            }
		        }
		        // Move To Top requires a selection past index 0 and at least two queued entries.
		        if (GUI.Button(new Rect(rect6.xMin + 32f, rect6.yMin + 100f, rect6.width - 64, 24), "Move To Top", buttonStyle))
		        {
		            Transform temp = null;
		            if (queuePosIndex > 0 && craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count > 1)
		            {
		                // Without Left Shift, each later member of the run is moved to index 0
		                // first. Each such insert shifts the selected entry right, so the
		                // increment keeps pointing at it. [A, B, B, B] with selection 1 becomes
		                // [B, A, B, B], then [B, B, A, B], and the selected entry itself then goes
		                // to the front, giving [B, B, B, A].
		                if (!Input.GetKey(KeyCode.LeftShift))
		                {
		                	bool moving = false;
		                	while (!moving)
		                	{
		                		if (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex] == craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex + 1])
			                    {
			                        temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue [queuePosIndex + 1];
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex + 1);
			                        craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(0, temp);
			                        temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex + 1 ];
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex + 1 );
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(0 , temp);
			                        // Each entry moved to the front sets its worker's
			                        // designationBlock to 0, and every worker from index 1 onward
			                        // is raised by one.
			                        if (craftMgrObj.GetComponent<CraftingManager>().workersQue[0] != null)
		                            {
		                                craftMgrObj.GetComponent<CraftingManager>().workersQue[0].GetComponent<UnitController > ().designationBlock = 0;
		                            }
		                            for (int j = 1; j < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count; j++)
		                            {
		                                if (craftMgrObj.GetComponent<CraftingManager>().workersQue[j] != null)
		                                {
		                                    craftMgrObj.GetComponent<CraftingManager>().workersQue[j].GetComponent<UnitController > ().designationBlock++;
		                                }
		                            }
		                            queuePosIndex++;
			                    }
			                    else
			                    {
			                    	moving = true;
			                    }
		                	}
		                	
		                    craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();
		                }
		                // This step runs with or without Left Shift. It moves the selected entry
		                // itself to index 0 and then resets the selection to 0.
		                temp = craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex ];
		                craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex );
		                craftMgrObj.GetComponent<CraftingManager>().craftingQue.Insert(0, temp);
		                temp = craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ];
		                craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex );
		                craftMgrObj.GetComponent<CraftingManager>().workersQue.Insert(0, temp);
		                if (craftMgrObj.GetComponent<CraftingManager>().workersQue[0] != null)
		                {
		                    craftMgrObj.GetComponent<CraftingManager>().workersQue[0].GetComponent<UnitController>().designationBlock = 0;
		                }
		                craftMgrObj.GetComponent<CraftingManager>().FixWorkerIndexes();
		                queuePosIndex = 0;
		            }
		        }
		        // Removes the selected entry and, without Left Shift, each following member of its
		        // run. Members of the same run before the selection stay.
		        if (GUI.Button(new Rect(rect6.xMin + 32f, rect6.yMin + 140f, rect6.width - 64, 24), "Remove from Queue", buttonStyle))
		        {
		            if (!Input.GetKey(KeyCode.LeftShift))
		            {
		            	bool removing = false;
		            	while (!removing)
		            	{
		            		// Each pass removes the selected entry while the next one is
		            		// identical. The following entry then slides into queuePosIndex, so
		            		// the index never changes.
		            		if (queuePosIndex < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count - 1 && craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex] == craftMgrObj.GetComponent<CraftingManager>().craftingQue[queuePosIndex + 1])
			                {
			                    // Workers of all later entries lose one designationBlock before
			                    // the removal. The selected entry's own worker is skipped because
			                    // it is stopped with StopAllWork and dropped.
			                    for (int j = queuePosIndex; j < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count; j++)
			                    {
			                        if (craftMgrObj.GetComponent<CraftingManager>().workersQue[j] != null && j != queuePosIndex)
			                        {
			                            craftMgrObj.GetComponent<CraftingManager>().workersQue[j].GetComponent<UnitController > ().designationBlock--;
			                        }
			                    }
			                    craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
			                    if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ] != null)
			                    {
			                        craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ].GetComponent<UnitController>().StopAllWork();
			                    }
			                    craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex );
			                }
			                else
			                {
			                	removing = true;
			                }
		            	}
		            	
		            }
		            // The final member of the run, or with Left Shift just the selected entry, is
		            // removed the same way.
		            for (int j = queuePosIndex; j < craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count; j++)
		            {
		                if (craftMgrObj.GetComponent<CraftingManager>().workersQue[j] != null && j != queuePosIndex)
		                {
		                    craftMgrObj.GetComponent<CraftingManager>().workersQue[j].GetComponent<UnitController > ().designationBlock--;
		                }
		            }
		            craftMgrObj.GetComponent<CraftingManager>().craftingQue.RemoveAt(queuePosIndex);
		            if (craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex]  != null)
		            {
		                craftMgrObj.GetComponent<CraftingManager>().workersQue[queuePosIndex ].GetComponent<UnitController>().StopAllWork();
		            }
		            craftMgrObj.GetComponent<CraftingManager>().workersQue.RemoveAt(queuePosIndex);
		            // When the removed entry was last, the selection moves up one. Emptying a
		            // one-entry queue leaves queuePosIndex at -1, which hides this panel on the
		            // next call.
		            if (queuePosIndex == craftMgrObj.GetComponent<CraftingManager>().craftingQue.Count)
		            {
		                queuePosIndex--;
		            }
		        }
	        }
	     
	        // A left-button press outside the window clears both selections and sets showCrafting
	        // to false. Input.GetMouseButtonDown stays true for the whole frame, so every GUI
	        // event in that frame sees it.
	        if (Input.GetMouseButtonDown(0) && !rect.Contains(Event.current.mousePosition))
			{
				resPosIndex = -1;
				queuePosIndex = -1;
				
				showCrafting = false;
			}
	    }
}
