/*
 * Draws a resource inventory panel with Unity's immediate-mode GUI, so it runs inside an OnGUI
 * pass and rebuilds every control from current field values on each call. The main box holds a
 * Preferences button and a scroll view of rows. The button flips showResPref, which opens a side
 * box of toggles, and those toggles decide which groups of indices are listed. Each row reads its
 * count from materials and, for most groups, its icon and name from the ResourceManager's
 * resourceObjects at the same index, while weapon and armor rows use fixed text. Rows are stacked
 * by one shared counter, so the order of the category blocks below is the order on screen.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour {
	/// <summary>
	/// Must be called during OnGUI, since it reads Event.current and issues GUI calls. It only ever
	/// sets mouseInGUI to true, when the pointer lies over the main box or the open preferences
	/// box. Nothing here sets it back to false, so the flag reflects the current frame only if it
	/// is cleared before this call.
	/// </summary>
	public void ResourcesMenu() {
		// Row counter shared by every category block: row i is drawn at y = 4 + i*40 inside the
		// scroll content, and i advances only when a row is actually drawn.
		int i = 0;
		// Main panel, 224 wide and 432 tall, anchored at rStartX/rStartY; the button and scroll
		// view below are placed by offsets from the same origin.
		Rect outerRect = new Rect(rStartX, rStartY, 224, 432);
		// Event.current.mousePosition is in the same GUI coordinates as this rect, because the
		// test runs outside the scroll view; rows inside the scroll view would need
		// content-relative coordinates instead.
		if(outerRect.Contains(Event.current.mousePosition)) {
			mouseInGUI = true;
		}
		GUI.Box (outerRect, string.Empty, boxStyle);
		// The button spans y offsets 28 to 52, which leaves a 4 px gap above the scroll view at
		// offset 56. GUI.Button returns true only on the frame of the click, so each click flips
		// showResPref once.
		if(GUI.Button(new Rect(rStartX+8, rStartY+24+4, 208, 24), "Preferrences", buttonStyle)) {
			showResPref = !showResPref;
		}
		
		// The view spans y offsets 56 to 414, ending 18 px above the bottom of the 432-high box.
		// The 200 px content width is narrower than the 220 px view, so only vertical scrolling
		// occurs.
		Rect scrollRect = new Rect(rStartX, rStartY+56, 220, 358);
		// The content height is fixed at 40 * 100 = 4000 px, whatever the number of visible rows.
		// At 40 px per row that holds all 99 rows, and a short list still leaves empty space to
		// scroll into.
		Rect contentRect = new Rect(0, 0, 200, 40 * 100);
		
		// The side box is drawn before the scroll view, so toggle changes made here on this frame
		// already apply to the list below in the same call. Its x offset of 226 places it 2 px
		// right of the 224-wide main box.
		if(showResPref) {
			Rect servInfoRect = new Rect(rStartX+226, rStartY+32, 224, 200);
			if(servInfoRect.Contains(Event.current.mousePosition)) {
				mouseInGUI = true;
			}
			GUI.Box (servInfoRect, string.Empty, boxStyle);
			// Each toggle sits 24 px below the previous one, starting at offset 40. The eighth
			// starts at offset 208 and ends at 232, the bottom edge of the 200-high box that
			// begins at offset 32. GUI.Toggle returns the new state, and assigning it back to the
			// field keeps it across frames.
			resRawMats = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40, 192, 24), resRawMats, "Show Raw Materials");
			resBuildMats = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40+24, 208, 24), resBuildMats, "Show Building Materials");
			resCraftMats = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40+24+24, 208, 24), resCraftMats, "Show Crafting Materials");
			resTools = GUI.Toggle (new Rect(rStartX+226+8, rStartY+40+24+24+24, 192, 24), resTools, "Show Tools");
			resWeapons = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40+24+24+24+24, 192, 24), resWeapons, "Show Weapons");
			resArmor = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40+24+24+24+24+24, 192, 24), resArmor, "Show Armor");
			resEquipped = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40+24+24+24+24+24+24, 192, 24), resEquipped, "Show Equipped Items");
			// The filter used for every row, !resHideZeros || (resHideZeros && count > 0), is the
			// same as !resHideZeros || count > 0. When it is on, rows whose count is zero or
			// negative are skipped and do not advance i, so the rows that remain close up with no
			// gaps.
			resHideZeros = GUI.Toggle(new Rect(rStartX+226+8, rStartY+40+24+24+24+24+24+24+24, 192, 24), resHideZeros, "Hide Unavailable");
		}
		
		// BeginScrollView returns the scroll offset, and storing it in resourceScrollPosition
		// keeps the scroll between frames. Until EndScrollView, every rect is measured from the
		// top-left of the 200 x 4000 content, not from rStartX/rStartY.
		resourceScrollPosition = GUI.BeginScrollView(scrollRect, resourceScrollPosition, contentRect);
		i = 0;
		// Raw materials are split across two blocks. This block lists indices 0–3, 7–15, 28 and
		// 40–41, and the block after the crafting group lists 33–40, so those rows appear below
		// the crafting rows rather than here.
		if(resRawMats) {
			int m = 0;
			for(; m<4; m++) {
				// Row layout: a 36 px frame at x 12, the icon at the same corner, the name at x 58
				// and the count at x 176. Both labels sit 10 px below the frame top. For example,
				// with i = 2 the frame top is 4 + 80 = 84 and the labels start at 94.
				if(!resHideZeros || (resHideZeros && materials[m] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					// The icon is drawn 64 x 64 from the frame's corner, so it extends past the 36
					// px frame. Texture and name come from resourceObjects[m], the same index as
					// materials[m], so both arrays must line up index for index and each object
					// needs a Resource component. The component lookups run again for every row on
					// every frame.
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().resourceName, textStyle);
					// The count is printed with the default int formatting and no unit.
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[m].ToString(), textStyle);
					i++;
				}
			}
			// Indices 4 to 6 are left out of this group. Index 5 is listed under building
			// materials and index 6 under crafting materials.
			m = 7;
			for(; m<16; m++) {
				if(!resHideZeros || (resHideZeros && materials[m] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[m].ToString(), textStyle);
					i++;
				}
			}
			// A single raw-material row, at index 28.
			m = 28;
			if(!resHideZeros || (resHideZeros && materials[m] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().tile);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().resourceName, textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[m].ToString(), textStyle);
				i++;
			}
			
			// Indices 40 and 41 complete the first raw-material block.
			m = 40;
			for(; m<42; m++) {
				if(!resHideZeros || (resHideZeros && materials[m] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[m].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[m].ToString(), textStyle);
					i++;
				}
			}
			
		}
		
		// Building materials appear in the order 5, 44–49, 26–27, 24–25, 30, 50–52. Display order
		// follows the order of these blocks, not the index values.
		if(resBuildMats) {
			int n = 5;
			if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
				i++;
			}
			
			// Indices 44 to 49, drawn right after index 5.
			n=44;
			for(; n<50; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
			
			// Indices 26 and 27 come before 24 and 25 on screen because this block runs first.
			n=26;
			for(; n<28; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
			
			// Indices 24 and 25.
			n= 24;
			for(; n<26; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
			
			// A single building-material row, at index 30.
			n=30;
			if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
				i++;
			}
			
			// Indices 50 to 52 close the building group.
			n= 50;
			for(; n<53; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
			
		}
		
		// The bounds 6 to 7 let this loop draw only index 6; the next loop adds 16 to 23.
		if(resCraftMats) {
			for(int n = 6; n < 7; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
			
			// Crafting rows for indices 16 to 23 follow index 6.
			for(int n = 16; n < 24; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
		}
		
		// Second raw-material block, indices 33 to 40, which runs only when resRawMats is on, like
		// the first block. Because it comes after the building and crafting blocks, these rows are
		// listed below them.
		if(resRawMats) {
			for(int n = 33; n < 41; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
		}
		
		// Tools start with index 112 and continue with 93–111, so materials and resourceObjects
		// need at least 113 entries whenever this group is shown.
		if(resTools) {
			// Index 112 is drawn first, so it heads the tools list even though its index is the
			// highest.
			int n = 112;
			if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
				i++;
			}
			
			// Indices 93 to 111 follow the single row at index 112.
			n = 93;
			for(; n<112; n++) {
				if(!resHideZeros || (resHideZeros && materials[n] > 0)) {
					GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
					GUI.DrawTexture(new Rect(12, 4+ i*40, 64, 64), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().tile);
					GUI.Label(new Rect(58, 14 + i*40, 120, 24), resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[n].GetComponent<Resource>().resourceName, textStyle);
					GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[n].ToString(), textStyle);
					i++;
				}
			}
		}
		
		if(resWeapons) {
			// Indices 61 to 64 are the sword rows, each with a two-line label.
			if(!resHideZeros || (resHideZeros && materials[61] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Copper", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Short Sword", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[61].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[62] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Iron", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Broadsword", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[62].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[63] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Broadsword", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[63].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[64] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Broadsword", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[64].ToString(), textStyle);
				i++;
			}
			
			
			// The bows at indices 65–67 have single-line names, placed 10 px below the frame top
			// like the resource rows.
			if(!resHideZeros || (resHideZeros && materials[65] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), "Short Bow", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[65].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[66] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), "Self Bow", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[66].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[67] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 14 + i*40, 120, 24), "Longbow", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[67].ToString(), textStyle);
				i++;
			}
			
			// Indices 87 to 92 hold the arrow rows, listed after the bows, so weapon rows do not
			// follow index order.
			if(!resHideZeros || (resHideZeros && materials[87] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Stone Tipped", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Arrows", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[87].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[88] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Copper Tipped", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Arrows", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[88].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[89] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Iron Tipped", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Arrows", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[89].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[90] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze Tipped", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Arrows", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[90].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[91] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel Tipped", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Arrows", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[91].ToString(), textStyle);
				i++;
			}
			// The last weapon row, at index 92. Its first label line has no metal name, unlike the
			// other arrow rows.
			if(!resHideZeros || (resHideZeros && materials[92] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Flaming", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Arrows", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[92].ToString(), textStyle);
				i++;
			}		
		}
		
		// Armor rows use the same two-line, icon-free layout. They list 68–71 (coifs), 72–74
		// (helms), 75–78 (shirts), 80–82 (cuirasses) and 83–86 (boots).
		if(resArmor) {
			if(!resHideZeros || (resHideZeros && materials[68] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Copper Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Coif", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[68].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[69] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Iron Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Coif", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[69].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[70] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Coif", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[70].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[71] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Coif", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[71].ToString(), textStyle);
				i++;
			}
			// The two plate helms at indices 72 and 73 are followed by a single great helm at
			// index 74.
			if(!resHideZeros || (resHideZeros && materials[72] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Plate Helm", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[72].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[73] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Plate Helm", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[73].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[74] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Great Helm", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[74].ToString(), textStyle);
				i++;
			}
			// Indices 75 to 78 repeat the four chain metals for shirts, in the same order as the
			// coifs.
			if(!resHideZeros || (resHideZeros && materials[75] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Copper Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Shirt", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[75].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[76] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Iron Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Shirt", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[76].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[77] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Shirt", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[77].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[78] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel Chain", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Mail Shirt", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[78].ToString(), textStyle);
				i++;
			}
			// The cuirass rows start at index 80. Like every armor row, each is skipped under the
			// Hide Unavailable filter when its count is zero or negative.
			if(!resHideZeros || (resHideZeros && materials[80] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Iron", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Cuirass", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[80].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[81] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Cuirass", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[81].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[82] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Cuirass", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[82].ToString(), textStyle);
				i++;
			}
			
			// Boots take indices 83 to 86, the last armor rows and the last rows of the whole
			// list.
			if(!resHideZeros || (resHideZeros && materials[83] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Copper Plated", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Boots", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[83].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[84] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Iron Plated", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Boots", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[84].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[85] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Bronze Plated", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Boots", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[85].ToString(), textStyle);
				i++;
			}
			if(!resHideZeros || (resHideZeros && materials[86] > 0)) {
				GUI.Box(new Rect(12, 4+ i*40, 36, 36), string.Empty, boxStyle);
				GUI.Label(new Rect(58, 6 + i*40, 120, 24), "Steel Plated", textStyle);
				GUI.Label(new Rect(58, 24 + i*40, 120, 24), "   Boots", textStyle);
				GUI.Label(new Rect(176, 14 + i*40, 100, 24), materials[86].ToString(), textStyle);
				i++;
			}
		}
		
		// Closes the scroll view opened above; every row must be drawn between the two calls. GUI
		// calls made after this point are back in the outer panel's coordinates and are no longer
		// clipped to the 358 px view.
		GUI.EndScrollView();
	}
}
