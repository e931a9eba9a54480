/*
 * Draws, with Unity's immediate-mode GUI, a pop-up menu beside the selected structure's on-screen
 * position and picks its content by whether the structure is built and then by its tag. The menu
 * keeps its state in fields that last between GUI passes. structureObj is the selection, and
 * structureRename, deconstructure, structureOwnership and structureListUnits pick which sub-view
 * is drawn. tempName holds a name being edited, and miscScrollPosition holds the owner list's
 * scroll. Buttons flip these flags or call BuildStructure methods such as CancelConstruction,
 * DeConstruct and Refuel, and the new sub-view appears on the next pass. A left click outside the
 * window clears the flags and the selection, which closes the menu.
 */
using UnityEngine;
using p = UnityEngine.GUILayout;
using CoherentNoise.Generation;

public partial class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Expects structureObj to be set, since it is dereferenced at once, and its GUI calls only
	/// work while Unity is processing GUI events. Each pass builds windowRect for the matching
	/// branch and then uses it in the closing check at the end.
	/// </summary>
	public void ShowStructureMenu ()
	{
		// Row counter: labels are stacked by multiplying it by a fixed row height, 22 pixels in
		// the construction view and 24 in the owner list.
		var optionCount = 0;
		// Stays a zero-size rect when no branch below matches, so the closing check at the end
		// then fires on any left click.
		var windowRect = new Rect ();

		// Naturally grab some vital data, like position. 
		var temp = Camera.main.WorldToViewportPoint (structureObj.position);

		// An unfinished structure gets the construction view whatever its tag; the tag branches
		// below apply only once isBuilt is true.
		if (!structureObj.GetComponent<BuildStructure> ().isBuilt) {
			// Dynamically change window size based on need for more room to provide additional data.
			var displayHeight = 140 + structureObj.GetComponent<BuildStructure> ().crafters.Length * 22;

			// If we don't have the resources we also need to show that here, so make it 22 pixels taller per resource we need to build us.
			if (!structureObj.GetComponent<BuildStructure> ().enoughResources) {
				// Example: 2 crafters and 3 missing resource types give 140 + 2*22 + 3*22 = 250
				// pixels.
				displayHeight += structureObj.GetComponent<BuildStructure> ().resourceTypes.Length * 22;
			}

			// Viewport y grows upward while GUI y grows downward, so y is flipped. Example:
			// viewport (0.5, 0.25) on 1920x1080 places the top-left corner at (980, 810), 20
			// pixels right of the structure.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, displayHeight);

			// The title joins the structure's given name with the not-built marker.
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - Not Yet Built", windowStyle);
			// Shown in every unbuilt state, above the resource and crafter lists.
			if (GUI.Button (new Rect (windowRect.xMin + 44, windowRect.yMin + 31, 190, 24), "Cancel Construction", buttonStyle)) {
				structureObj.GetComponent<BuildStructure> ().CancelConstruction ();
			}

			optionCount = 0;

			// The two increments leave a blank row after the ready message, so "Craftable by:"
			// lands at 60 + 2*22 = 104 pixels below the window top.
			if (structureObj.GetComponent<BuildStructure> ().enoughResources) {
				GUI.Label (new Rect (windowRect.xMin, windowRect.yMin + 60, windowRect.width, 24), "Ready For Construction", centeredTextStyle);
				optionCount++;
				optionCount++;
			} else {
				// This branch lists each required resource on its own 22-pixel row under this
				// header.
				GUI.Label (new Rect (windowRect.xMin, windowRect.yMin + 60, windowRect.width, 24), "Required Resources:", centeredTextStyle);
				optionCount++;
				// resourceTypes and resourceAmounts are read as parallel arrays by the same index
				// i; each resourceTypes entry is then used as an index into ResourceManager's
				// materials and resourceObjects.
				for (var i = 0; i < structureObj.GetComponent<BuildStructure> ().resourceTypes.Length; i++) {
					// A row is grayed when the stock held is below the amount needed, so the
					// player can see which resources are short.
					if (resourceMgrObj.GetComponent<ResourceManager> ().materials [structureObj.GetComponent<BuildStructure> ().resourceTypes [i]] < structureObj.GetComponent<BuildStructure> ().resourceAmounts [i])
						GUI.color = Color.gray;
					// Name column starts 60 pixels in and is 120 wide; the amount column follows
					// at 170.
					GUI.Label (new Rect (windowRect.xMin + 60, windowRect.yMin + 64 + optionCount * 22, 120, 24), resourceMgrObj.GetComponent<ResourceManager> ().resourceObjects [structureObj.GetComponent<BuildStructure> ().resourceTypes [i]].GetComponent<Resource> ().resourceName, textStyle);
					// Shows the required amount, then the current stock in brackets, e.g. "5
					// (3)" when 5 are needed and 3 are held.
					GUI.Label (new Rect (windowRect.xMin + 170, windowRect.yMin + 64 + optionCount * 22, 100, 24), structureObj.GetComponent<BuildStructure> ().resourceAmounts [i] + "   (" + resourceMgrObj.GetComponent<ResourceManager> ().materials [structureObj.GetComponent<BuildStructure> ().resourceTypes [i]] + ")", textStyle);
					optionCount++;
					// Resetting the color after each row keeps a gray row from tinting the rows
					// and windows drawn after it.
					GUI.color = Color.white;
				}
				// Blank spacer row between the resource list and the crafter header.
				optionCount++;
			}
			// Trace with 3 missing resources: header at row 1, resources at rows 1 to 3 (y 86,
			// 108, 130), spacer makes optionCount 5, so this header sits at 60 + 5*22 = 170.
			GUI.Label (new Rect (windowRect.xMin, windowRect.yMin + 60 + optionCount * 22, windowRect.width, 24), "Craftable by:", centeredTextStyle);
			optionCount++;
			// Crafter rows use a 64-pixel base rather than 60, so they sit 4 pixels lower than the
			// headers.
			for (var i = 0; i < structureObj.GetComponent<BuildStructure> ().crafters.Length; i++) {
				GUI.Label (new Rect (windowRect.xMin, windowRect.yMin + 64 + optionCount * 22, windowRect.width, 24), structureObj.GetComponent<BuildStructure> ().crafters [i], centeredTextStyle);
				optionCount++;
			}
		} else if (structureObj.tag == "Chair") {
			// Chair, Table, Loom, Anvil, Water Barrel and the benches share one 96-pixel layout
			// with three modes: rename, deconstruct confirmation, or the two default buttons.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);

			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

			// Rename mode: edits tempName, capped at 18 characters, without touching givenName
			// until Confirm.
			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					// Only Confirm copies the edited text into givenName.
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					// Cancel drops tempName's edits and leaves givenName as it was.
					structureRename = false;
				}
			} else if (deconstructure) {
				// Deconstruction is two-step: the default button only sets deconstructure, and
				// this confirmation must be accepted on a later pass.
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					// The flag is cleared before DeConstruct is called, so the menu returns to its
					// default view if it stays open.
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				// Default view, shown when neither rename nor deconstruct mode is active.
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Chair", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Rename Chair", buttonStyle)) {
					// tempName is seeded from the current name before entering rename mode, so the
					// text field opens showing that name.
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}
		} else if (structureObj.tag == "Table") {
			// Same layout and flow as the chair menu; only the button labels differ.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);

			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Table", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Rename Table", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}
		} else if (structureObj.tag == "Bed") {
			// For beds the ownership view takes priority over rename and deconstruct mode.
			if (structureOwnership) {
				// The height depends on which use mode is active: 90 when none is set, 184 for
				// free, 376 for assigned (room for the profession grid), and 184 for owned.
				var bedHeight = 90;

				if (structureObj.GetComponent<BuildStructure> ().bedFree)
					bedHeight = 184;
				if (structureObj.GetComponent<BuildStructure> ().bedAssigned)
					bedHeight = 376;
				// Checked last, so bedOwned decides the height if more than one flag is set.
				if (structureObj.GetComponent<BuildStructure> ().bedOwned) {
					bedHeight = 184;
					if (structureListUnits) {
						// Owned with the unit list open: 184 + 96 = 280, enough for the 120-pixel
						// list that starts 148 pixels down and ends at 268.
						bedHeight += 96;
					}
				}

				windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, bedHeight);

				GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

				// Invisible buttons cover the three option rows and act as radio buttons: each
				// click sets one mode and clears the other two.
				if (GUI.Button (new Rect (windowRect.xMin + 18, windowRect.yMin + 30, 250, 24), string.Empty, hiddenButtonStyle)) {
					structureObj.GetComponent<BuildStructure> ().bedFree = true;
					structureObj.GetComponent<BuildStructure> ().bedAssigned = false;
					structureObj.GetComponent<BuildStructure> ().bedOwned = false;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 18, windowRect.yMin + 30 + 24, 250, 24), string.Empty, hiddenButtonStyle)) {
					structureObj.GetComponent<BuildStructure> ().bedFree = false;
					structureObj.GetComponent<BuildStructure> ().bedAssigned = true;
					structureObj.GetComponent<BuildStructure> ().bedOwned = false;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 18, windowRect.yMin + 30 + 24 + 24, 250, 24), string.Empty, hiddenButtonStyle)) {
					structureObj.GetComponent<BuildStructure> ().bedFree = false;
					structureObj.GetComponent<BuildStructure> ().bedAssigned = false;
					structureObj.GetComponent<BuildStructure> ().bedOwned = true;
				}

				// These toggles' return values are discarded, so they only show the current mode;
				// clicks are handled by the hidden buttons drawn in the same rects.
				GUI.Toggle (new Rect (windowRect.xMin + 18, windowRect.yMin + 30, 250, 24), structureObj.GetComponent<BuildStructure> ().bedFree, "Free for anyone to use.");
				GUI.Toggle (new Rect (windowRect.xMin + 18, windowRect.yMin + 30 + 24, 250, 24), structureObj.GetComponent<BuildStructure> ().bedAssigned, "Assigned to profession.");
				GUI.Toggle (new Rect (windowRect.xMin + 18, windowRect.yMin + 30 + 24 + 24, 250, 24), structureObj.GetComponent<BuildStructure> ().bedOwned, "Owned by unit.");

				// The details section starts 118 pixels down, below the three option rows.
				GUI.Box (new Rect (windowRect.xMin + 8, windowRect.yMin + 118, windowRect.width - 16, 24), "Details:", boxStyle);
				if (structureObj.GetComponent<BuildStructure> ().bedFree) {
					GUI.Label (new Rect (windowRect.xMin + 18, windowRect.yMin + 118 + 30, windowRect.width - 36, 24), "Bed can be used by anyone.", textStyle);
				}
				if (structureObj.GetComponent<BuildStructure> ().bedAssigned) {
					// Assigned mode shows a grid of profession toggles under this label.
					GUI.Label (new Rect (windowRect.xMin + 18, windowRect.yMin + 118 + 30, windowRect.width - 36, 24), "Limit use to:", textStyle);
					
					// Each toggle writes its result straight back to its BuildStructure field on
					// every pass. Left column x+12, right column x+150, rows 24 pixels apart
					// starting at y+172.
					structureObj.GetComponent<BuildStructure> ().archer = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().archer, "Archer");
					structureObj.GetComponent<BuildStructure> ().blacksmith = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().blacksmith, "Blacksmith");
					structureObj.GetComponent<BuildStructure> ().builder = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().builder, "Builder");
					structureObj.GetComponent<BuildStructure> ().carpenter = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().carpenter, "Carpenter");
					structureObj.GetComponent<BuildStructure> ().fisherman = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().fisherman, "Fisherman");
					structureObj.GetComponent<BuildStructure> ().engineer = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().engineer, "Engineer");
					structureObj.GetComponent<BuildStructure> ().farmer = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().farmer, "Farmer");
					structureObj.GetComponent<BuildStructure> ().forager = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().forager, "Forager");
					structureObj.GetComponent<BuildStructure> ().infantry = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().infantry, "Infantry");
					structureObj.GetComponent<BuildStructure> ().miner = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().miner, "Miner");
					structureObj.GetComponent<BuildStructure> ().herder = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().herder, "Herder");
					structureObj.GetComponent<BuildStructure> ().stonemason = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().stonemason, "Stone Mason");
					structureObj.GetComponent<BuildStructure> ().tailor = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().tailor, "Tailor");
					structureObj.GetComponent<BuildStructure> ().trader = GUI.Toggle (new Rect (windowRect.xMin + 150, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().trader, "Trader");
					// Seventh row: 118 + 30 + 7*24 = 316, so its 24-pixel toggle ends at 340,
					// inside the 376-pixel window.
					structureObj.GetComponent<BuildStructure> ().woodchopper = GUI.Toggle (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 30 + 24 + 24 + 24 + 24 + 24 + 24 + 24 + 24, 134, 24), structureObj.GetComponent<BuildStructure> ().woodchopper, "Wood Chopper");
				} 
				if (structureObj.GetComponent<BuildStructure> ().bedOwned) {
					// The owner picker sits to the right of this label.
					GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 118 + 34, 100, 24), "Owner:", textStyle);
					// Reused here as the row index within the scroll view.
					optionCount = 0;

					if (structureListUnits == true) {
						// The list is a 180x120 box; longer lists scroll inside it.
						var scrollRect = new Rect (windowRect.xMin + 80, windowRect.yMin + 118 + 30, 180, 120);
						GUI.Box (scrollRect, string.Empty, boxStyle);
						// Content height is 24 pixels per unit reported by LiveUnitCount, which
						// sets how far the list can scroll.
						var scrollSize = new Rect (0, 0, 164, unitMgrObj.GetComponent<UnitManager> ().LiveUnitCount () * 24);
						// BeginScrollView returns the updated position, which is stored so the
						// scroll survives across passes.
						miscScrollPosition = GUI.BeginScrollView (scrollRect, miscScrollPosition, scrollSize);
						for (var i = 0; i < unitMgrObj.GetComponent<UnitManager> ().playerUnits.Count; i++) {
							// Units whose action is "dead" are skipped, and optionCount only
							// advances for shown rows, so no gaps are left.
							if (unitMgrObj.GetComponent<UnitManager> ().playerUnits [i].GetComponent<UnitController> ().action != "dead") {
								// A blank button covers each row and carries tooltip text ending
								// in the list index i. Clicking it stores that unit's unitName as
								// ownerName and closes the list.
								if (GUI.Button (new Rect (0, optionCount * 24, 200, 24), new GUIContent (string.Empty, "unitname tooltip/" + i), blankButtonStyle)) {
									structureListUnits = false;
									structureObj.GetComponent<BuildStructure> ().ownerName = unitMgrObj.GetComponent<UnitManager> ().playerUnits [i].GetComponent<UnitController> ().unitName;
								}
								// The name label is drawn over its row button with a 4-pixel inset
								// so the text is visible.
								GUI.Label (new Rect (4, 4 + optionCount * 24, 200, 24), unitMgrObj.GetComponent<UnitManager> ().playerUnits [i].GetComponent<UnitController> ().unitName, textStyle);
								optionCount++;
							}
						}
						// Must pair with the BeginScrollView above before anything else is drawn.
						GUI.EndScrollView ();
					} else {
						// With no owner set the button reads "Choose Owner"; otherwise it shows
						// the owner's name. Either button opens the list.
						if (structureObj.GetComponent<BuildStructure> ().ownerName == string.Empty) {
							if (GUI.Button (new Rect (windowRect.xMin + 80, windowRect.yMin + 118 + 30, 180, 24), "Choose Owner", buttonStyle)) {
								// The list is reopened scrolled to the top.
								miscScrollPosition = Vector2.zero;
								structureListUnits = true;
							}
						} else {
							if (GUI.Button (new Rect (windowRect.xMin + 80, windowRect.yMin + 118 + 30, 180, 24), structureObj.GetComponent<BuildStructure> ().ownerName, buttonStyle)) {
								miscScrollPosition = Vector2.zero;
								structureListUnits = true;
							}
						}
					}
				}

			} else if (structureRename) {
				// Bed rename mode uses the taller 126-pixel bed window but the same controls as
				// the other rename views.
				windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 126);

				GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				// Bed deconstruct confirmation, laid out like the other structures but in the
				// 126-pixel bed window.
				windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 126);

				GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				// Default bed view. Its three buttons are placed from the bottom edge: 126 - 92 =
				// 34, 64 and 94 pixels down.
				windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 126);

				GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMax - 92, 189, 24), "Ownership", buttonStyle)) {
					// Switches to the ownership view from the next pass on.
					structureOwnership = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMax - 62, 189, 24), "Rename Bed", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMax - 32, 189, 24), "Deconstruct Bed", buttonStyle)) {
					deconstructure = true;
				}
			}

		} else if (structureObj.tag == "Loom") {
			// Same three-mode layout as the chair menu.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);

			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Loom", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Rename Loom", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}

		} else if (structureObj.tag == "Forge") {
			// The forge window is 300x240 and always shows the fuel bar, the fuel choice and the
			// use toggles, with the rename or deconstruct controls below them.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 300, 240);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);

			GUI.Box (new Rect (windowRect.xMin + 30, windowRect.yMin + 30, windowRect.width - 60, 20), string.Empty, boxStyle);
			// The bar's width scales with fuelLevel. Example: with a 300-pixel window the track is
			// 236 pixels, so a fuelLevel of 0.5 fills 118.
			GUI.DrawTexture (new Rect (windowRect.xMin + 32, windowRect.yMin + 32, (windowRect.width - 64) * structureObj.GetComponent<BuildStructure> ().fuelLevel, 16), progress, ScaleMode.ScaleAndCrop);
			GUI.Label (new Rect (windowRect.xMin, windowRect.yMin + 50, windowRect.width, 24), "Choose fuel source:", centeredTextStyle);

			// A box behind the chosen fuel marks it. Coal is checked first, so only coal is marked
			// if both flags are set.
			if (structureObj.GetComponent<BuildStructure> ().coalFuel) {
				GUI.Box (new Rect (windowRect.xMin + 18, windowRect.yMin + 77, 128, 36), string.Empty, boxStyle);
			} else if (structureObj.GetComponent<BuildStructure> ().woodFuel) {
				GUI.Box (new Rect (windowRect.xMin + 154, windowRect.yMin + 77, 128, 36), string.Empty, boxStyle);
			}
			

			// Choosing coal clears wood, so the two flags never end up both set by these buttons.
			if (GUI.Button (new Rect (windowRect.xMin + 18, windowRect.yMin + 77, 128, 36), string.Empty, blankButtonStyle)) {
				structureObj.GetComponent<BuildStructure> ().coalFuel = true;
				structureObj.GetComponent<BuildStructure> ().woodFuel = false;
				// Refuel is only called when the level is at or below 0.1. A switch at a higher
				// level just changes the choice.
				if (structureObj.GetComponent<BuildStructure> ().fuelLevel <= 0.1f)
					structureObj.GetComponent<BuildStructure> ().Refuel ();
			}
			// The tile texture is drawn after the button so it shows on top of the clickable area.
			GUI.DrawTexture (new Rect (windowRect.xMin + 18, windowRect.yMin + 77, 64, 64), resourceMgrObj.GetComponent<ResourceManager> ().resourceObjects [9].GetComponent<Resource> ().tile);
			// The count comes from this class's own materials array, not from ResourceManager's
			// materials used in the construction list.
			GUI.Label (new Rect (windowRect.xMin + 60, windowRect.yMin + 86, 84, 24), "Coal   " + materials [9], textStyle);
			
			if (GUI.Button (new Rect (windowRect.xMin + 154, windowRect.yMin + 77, 128, 36), string.Empty, blankButtonStyle)) {
				structureObj.GetComponent<BuildStructure> ().coalFuel = false;
				structureObj.GetComponent<BuildStructure> ().woodFuel = true;
				if (structureObj.GetComponent<BuildStructure> ().fuelLevel <= 0.1f)
					structureObj.GetComponent<BuildStructure> ().Refuel ();
			}
			GUI.DrawTexture (new Rect (windowRect.xMin + 154, windowRect.yMin + 77, 64, 64), resourceMgrObj.GetComponent<ResourceManager> ().resourceObjects [2].GetComponent<Resource> ().tile);
			GUI.Label (new Rect (windowRect.xMin + 196, windowRect.yMin + 86, 84, 24), "Wood  " + materials [2], textStyle);
			
			// These use toggles stay visible and editable in every forge mode, including rename
			// and deconstruct.
			structureObj.GetComponent<BuildStructure> ().blacksmith = GUI.Toggle (new Rect (windowRect.xMin + 16, windowRect.yMin + 120, 300, 24), structureObj.GetComponent<BuildStructure> ().blacksmith, "Allow use by Blacksmith.");
			structureObj.GetComponent<BuildStructure> ().stonemason = GUI.Toggle (new Rect (windowRect.xMin + 16, windowRect.yMin + 144, 300, 24), structureObj.GetComponent<BuildStructure> ().stonemason, "Allow use by Stonemason.");
			
			// The rename and deconstruct controls sit lower here, from 170 to 204 pixels down,
			// below the toggles.
			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 54, windowRect.yMin + 175, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 46, windowRect.yMin + 204, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 160, windowRect.yMin + 204, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 170, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 46, windowRect.yMin + 204, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 164, windowRect.yMin + 204, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				// Default forge buttons are 196 wide and fill the same two rows the rename
				// controls use.
				if (GUI.Button (new Rect (windowRect.xMin + 50, windowRect.yMin + 175, 196, 24), "Deconstruct Forge", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 50, windowRect.yMin + 204, 196, 24), "Rename Forge", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}
			
		} else if (structureObj.tag == "Camp Fire" || structureObj.tag == "Campfire") {
			// Both tag spellings lead to this menu. The window is 206x110 with a fixed title and
			// no rename or deconstruct modes.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 206, 110);
			
			GUI.Box (windowRect, "Starting Campfire", windowStyle);
			// The label shows the current count in materials[2] so the player sees whether 2 logs
			// are available.
			if (GUI.Button (new Rect (windowRect.xMin + 16, windowRect.yMin + 36, 180, 24), "Add 2 Logs (" + materials [2] + ")", buttonStyle)) {
				// With fewer than 2 the click does nothing and the menu stays open.
				if (materials [2] >= 2) {
					// Lights the fire: sets fire to 5, enables its "Point light" child with range
					// 12, and plays the "FIRE" particles and the audio.
					structureObj.GetComponent<BuildStructure> ().fire = 5f;
					structureObj.transform.Find ("Point light").light.enabled = true;
					structureObj.transform.Find ("Point light").light.range = 12;
					structureObj.transform.Find ("FIRE").particleSystem.Play ();
					structureObj.audio.Play ();
					resourceMgrObj.GetComponent<ResourceManager> ().ReduceResource (2, 2, true);
					// The message is posted with the structure as its second argument, before the
					// selection is cleared below.
					AddTextLine ("2 wood logs have been added to the campfire.", structureObj);
                    // Clearing the selection closes the menu from the next pass on; the closing
                    // check below only reads windowRect, so this pass ends normally.
                    structureObj = null;
				}
			}
			if (GUI.Button (new Rect (windowRect.xMin + 16, windowRect.yMin + 70, 180, 24), "Remove Campfire", buttonStyle)) {
				// The campfire calls DeConstruct(false) without any confirm step,
				// unlike the other structures.
				structureObj.GetComponent<BuildStructure> ().DeConstruct (false);
				// Removing the campfire also closes the menu and clears any pending deconstruct
				// mode.
				structureObj = null;
				deconstructure = false;
			}
		} else if (structureObj.tag == "Anvil") {
			// Same three-mode layout as the chair menu.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
			
			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Anvil", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Rename Anvil", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}
		} else if (structureObj.tag == "Water Barrel") {
			// Same three-mode layout as the chair menu.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
			
			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Barrel", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Rename Barrel", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}
		} else if (structureObj.tag == "Masonry Bench" || structureObj.tag == "Carpentry Bench") {
			// Both bench tags share one menu whose buttons say "Workbench".
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().givenName + " - " + structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
			
			if (structureRename) {
				tempName = GUI.TextField (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), tempName, 18);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					structureRename = false;
					structureObj.GetComponent<BuildStructure> ().givenName = tempName;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					structureRename = false;
				}
			} else if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Workbench", buttonStyle)) {
					deconstructure = true;
				}
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Rename Workbench", buttonStyle)) {
					tempName = structureObj.GetComponent<BuildStructure> ().givenName;
					structureRename = true;
				}
			}

		} else if (structureObj.tag == "Door" || structureObj.tag == "Door Frame") {
			// Doors and door frames show only structureName and offer deconstruction alone, with
			// no rename.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
			
			if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Deconstruct Door", buttonStyle)) {
					deconstructure = true;
				}
			}
		} else if (structureObj.tag == "Lamp Post") {
			// Lamp posts offer deconstruction and a light switch, with no rename.
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
			
			if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				// Deconstruct sits on the lower row here, leaving the upper row for the light
				// button.
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Deconstruct Post", buttonStyle)) {
					deconstructure = true;
				}
				// The button's text and action are chosen by whether the "Point light" child's
				// light is enabled.
				if (structureObj.Find ("Point light").light.enabled) {
					if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Put Out Lamp", buttonStyle)) {
						structureObj.Find ("Point light").light.enabled = false;
						// Putting the lamp out also sets the stonemason field to true; lighting it
						// sets it back to false.
						structureObj.GetComponent<BuildStructure> ().stonemason = true;
					}
				} else {
					if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 31, 189, 24), "Light Lamp", buttonStyle)) {
						structureObj.Find ("Point light").light.enabled = true;
						// Lighting mirrors the put-out branch: the light is enabled and stonemason
						// cleared.
						structureObj.GetComponent<BuildStructure> ().stonemason = false;
					}
				}
			}
			
		} else if (structureObj.tag == "ArcherTarget" || structureObj.tag == "Dummy") {
			windowRect = new Rect (Screen.width * temp.x + 20, Screen.height - Screen.height * temp.y, 276, 96);
			
			GUI.Box (windowRect, structureObj.GetComponent<BuildStructure> ().structureName, windowStyle);
			
			if (deconstructure) {
				GUI.Label (new Rect (windowRect.xMin + 12, windowRect.yMin + 30, windowRect.width - 12, 24), "Deconstruct? Are you sure?", centeredTextStyle);
				if (GUI.Button (new Rect (windowRect.xMin + 36, windowRect.yMin + 60, 90, 24), "Confirm", buttonStyle)) {
					deconstructure = false;
					structureObj.GetComponent<BuildStructure> ().DeConstruct ();
				}
				if (GUI.Button (new Rect (windowRect.xMin + 150, windowRect.yMin + 60, 90, 24), "Cancel", buttonStyle)) {
					deconstructure = false;
				}
			} else {
				// The stonemason field holds the "rebuild once broken" choice for targets and
				// dummies.
				structureObj.GetComponent<BuildStructure> ().stonemason = GUI.Toggle (new Rect (windowRect.xMin + 16, windowRect.yMin + 32, 300, 24), structureObj.GetComponent<BuildStructure> ().stonemason, "Set to rebuild once broken.");
				if (GUI.Button (new Rect (windowRect.xMin + 40, windowRect.yMin + 60, 189, 24), "Deconstruct", buttonStyle)) {
					deconstructure = true;
				}
			}
		}


		
		
		// A left click outside the window clears the selection and every mode flag. mousePosition
		// and windowRect both use GUI coordinates with a top-left origin, so they compare
		// directly. structureListUnits is not reset here.
		if (Input.GetMouseButtonDown (0) && !windowRect.Contains (Event.current.mousePosition)) {
			structureRename = false;
			deconstructure = false;
			structureOwnership = false;
			structureObj = null;
		}
	}
}
