/*
 * Draws two immediate-mode GUI panels that edit the selected unit's UnitController: a rename
 * dialog and a preferences panel whose rows depend on a profession string. Because the GUI is
 * redrawn on every call, each control reads its current value from the controller and writes the
 * result straight back, so no separate apply step exists. Both panels rely on shared class state:
 * unit for the target, tempName for the pending name, showUnitRename for closing the dialog,
 * mouseInGUI for cursor capture, the scroll position, and two flags for which sleep dropdown is
 * open. Preferences live in a bool array addressed by fixed slot numbers. Several slots are reused
 * across professions with different labels.
 */
using UnityEngine;

public partial class GUIManager : MonoBehaviour {
    /// <summary>
    /// Places a 280x120 dialog centred horizontally at y 150; for example, with a screen width of
    /// 1920 its left edge is at 1920/2 - 140 = 820.
    /// </summary>
    public void UnitRename() {
        Rect RNRect = new Rect(Screen.width / 2 - 140, 150, 280, 120);
        GUI.Box(RNRect, string.Empty, boxStyle);

        // Only ever sets the flag to true when the cursor is over the dialog; this method never
        // clears it.
        if (mouseInGUI == false) {
            if (RNRect.Contains(Event.current.mousePosition)) { mouseInGUI = true; }
        }
        // The title shows the stored unitName rather than tempName, so it changes only after a
        // name is confirmed.
        GUI.Box(new Rect(RNRect.xMin, RNRect.yMin, RNRect.width, 24), "Rename Unit - " + unit.GetComponent<UnitController>().unitName, boxStyle);
        // tempName holds the edited text between redraws; the field accepts at most 18 characters.
        tempName = GUI.TextField(new Rect(RNRect.xMin + 16, RNRect.yMin + 42, RNRect.width - 32, 24), tempName, 18);

        if (GUI.Button(new Rect(RNRect.xMin + 24, RNRect.yMin + 80, 100, 24), "Confirm", buttonStyle)) {
            // Rejects any name containing a backslash, slash, colon, question mark, asterisk,
            // either quote mark, an angle bracket or a pipe. For example, "Bob/2" is dropped and
            // the old name stays. An empty name contains none of these characters, so it is
            // accepted.
            if (!tempName.Contains("\\") && !tempName.Contains("/") && !tempName.Contains(":") && !tempName.Contains("?") && !tempName.Contains("*") && !tempName.Contains("\"") && !tempName.Contains("'") && !tempName.Contains("<") && !tempName.Contains(">") && !tempName.Contains("|")) {
                unit.GetComponent<UnitController>().unitName = tempName;
            }
            // The dialog closes after Confirm whether or not the name passed the check, so a
            // rejected name is discarded without any message.
            showUnitRename = false;
        }
        // Cancel is right-aligned: xMax - 24 - 100 leaves the same 24-pixel margin as Confirm has
        // on the left.
        if (GUI.Button(new Rect(RNRect.xMax - 24 - 100, RNRect.yMin + 80, 100, 24), "Cancel", buttonStyle)) {
            showUnitRename = false;
        }
    }

    /// <summary>
    /// Matches profession against exact, case-sensitive strings. Any other value shows only the
    /// section headers and the Sleep section. Rows are stacked with a running counter, so adding or
    /// removing a row shifts everything below it.
    /// </summary>
    public void UnitPreferrences(string profession) {
        Rect rect = new Rect(Screen.width / 2 - 234, 100, 468, 534);
        // The scroll viewport is the 468x534 frame inset by 10 pixels on each side, 72 pixels
        // below its top and 12 above its bottom, giving 448x450. The frame itself is not drawn
        // here.
        Rect rect2 = new Rect(rect.xMin + 10, rect.yMin + 72, rect.width - 20, rect.height - 84);
        // The scrollable content height is fixed at 1000 pixels whatever rows are shown. Its
        // 50-pixel width is narrower than the viewport, so only vertical scrolling is possible.
        Rect rect3 = new Rect(0, 0, 50, 1000);
        preferencesScrollPosition = GUI.BeginScrollView(rect2, preferencesScrollPosition, rect3);

        // iter counts 24-pixel rows inside the scroll view. Headers sit at 10 + iter*24 and
        // controls at 14 + iter*24. Each section ends with one extra increment, which leaves a
        // blank gap row.
        int iter = 0;

        #region General

        GUI.Box(new Rect(14, 10, 400, 24), string.Empty, boxStyle);
        GUI.Label(new Rect(18, 14, 358, 24), "General", textStyle);
        iter += 1;

        // Slot 1 is shown for two professions. For them, the General header is at row 0 (y 10) and
        // this toggle at row 1 (y 38).
        if (profession == "Archer" || profession == "Forager") {
            unit.GetComponent<UnitController>().preferences[1] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[1], "Display bow range when selected.");
            iter += 1;
        }

        // This gap row puts the Autonomy header at row 3 (y 82) for Archer and Forager, and at row
        // 2 (y 58) for every other profession.
        iter += 1;
        #endregion General

        #region Autonomy

        GUI.Box(new Rect(14, 10 + iter * 24, 400, 24), string.Empty, boxStyle);
        GUI.Label(new Rect(18, 14 + iter * 24, 358, 24), "Autonomy", textStyle);
        iter += 1;

        // An else-if chain, so at most one profession branch adds rows here. Slot 3 is the tool
        // re-equip setting for several professions, with the tool name changed only in the label.
        if (profession == "Wood Chopper") {
            unit.GetComponent<UnitController>().preferences[3] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[3], "Automatically re-equip the best quality axe.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[9] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[9], "Independently chop nearest trees.");
            iter += 1;
        } else if (profession == "Forager") {
            // Forager gets four independent hunting and gathering switches. Slot 41 sits out of
            // sequence with the others.
            unit.GetComponent<UnitController>().preferences[5] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[5], "Gather berries for food.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[6] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[6], "Hunt chicken for food and other resources.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[7] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[7], "Hunt boar for food and other resources.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[41] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[41], "Hunt sheep for resources.");
            iter += 1;
        } else if (profession == "Fisherman") {
            unit.GetComponent<UnitController>().preferences[19] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[19], "Gather fish for food.");
            iter += 1;
        } else if (profession == "Tailor") {
            unit.GetComponent<UnitController>().preferences[3] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[3], "Automatically re-equip the best quality shears.");
            iter += 1;
        } else if (profession == "Herder") {
            unit.GetComponent<UnitController>().preferences[3] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[3], "Automatically re-equip the best quality tools.");
            iter += 1;
        } else if (profession == "Builder" || profession == "Blacksmith" || profession == "Carpenter" || profession == "Stone Mason" || profession == "Engineer") {
            unit.GetComponent<UnitController>().preferences[3] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[3], "Automatically re-equip the best quality hammer.");
            iter += 1;
        } else if (profession == "Miner") {
            unit.GetComponent<UnitController>().preferences[3] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[3], "Automatically re-equip the best quality pickaxe.");
            iter += 1;
        } else if (profession == "Farmer") {
            unit.GetComponent<UnitController>().preferences[3] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[3], "Automatically re-equip the best quality hoe.");
            iter += 1;
        } else if (profession == "Archer") {
            unit.GetComponent<UnitController>().preferences[2] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[2], "Train in Archery when near Archery Target.");
            iter += 1;
        } else if (profession == "Infantry") {
            unit.GetComponent<UnitController>().preferences[42] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[42], "Operate siege weapons.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[8] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[8], "Use Training Dummies when out of combat.");
            iter += 1;
        } else if (profession == "Trader") {
            unit.GetComponent<UnitController>().preferences[40] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[40], "Wait in Hall while idle.");
            iter += 1;
        }
        // Gap row after Autonomy. For example, a Forager reaches this line with iter 8 (three
        // General rows plus header and four toggles), so Notifications starts at row 9.
        iter += 1;

        #endregion Autonomy

        #region Notifications

        GUI.Box(new Rect(14, 10 + iter * 24, 400, 24), string.Empty, boxStyle);
        GUI.Label(new Rect(18, 14 + iter * 24, 358, 24), "Notifications", textStyle);
        iter += 1;

        // Unlike Autonomy, these are separate if statements, so one profession can collect rows
        // from several blocks. For example, Tailor gets slot 16 here and slots 14 and 15 below,
        // while Builder gets only the hammer row. Slot 16 is the broken-tool notice for every
        // profession that has one.
        if (profession == "Wood Chopper") {
            unit.GetComponent<UnitController>().preferences[16] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[16], "Axe has broken.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[13] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[13], "Resources collected.");
            iter += 1;
        }
        // Slot 10 is the gathered-resources notice for both Forager and Herder, so toggling it for
        // one profession affects the same controller flag either would use.
        if (profession == "Forager") {
            unit.GetComponent<UnitController>().preferences[10] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[10], "Resources gathered.");
            iter += 1;
        }
        if (profession == "Fisherman") {
            unit.GetComponent<UnitController>().preferences[18] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[18], "Resources Gathered.");
            iter += 1;
        }
        if (profession == "Herder") {
            unit.GetComponent<UnitController>().preferences[16] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[16], "Tools have broken.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[10] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[10], "Resources collected.");
            iter += 1;
        }
        if (profession == "Tailor") {
            unit.GetComponent<UnitController>().preferences[16] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[16], "Shears have broken.");
            iter += 1;
        }
        if (profession == "Engineer" || profession == "Carpenter" || profession == "Blacksmith" || profession == "Stone Mason" || profession == "Builder") {
            unit.GetComponent<UnitController>().preferences[16] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[16], "Hammer has broken.");
            iter += 1;
        }
        // Builder is missing from this list and Tailor is included, so crafting notices differ
        // from the hammer list above.
        if (profession == "Engineer" || profession == "Carpenter" || profession == "Blacksmith" || profession == "Stone Mason" || profession == "Tailor") {
            unit.GetComponent<UnitController>().preferences[14] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[14], "Crafting success.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[15] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[15], "Crafting failure.");
            iter += 1;
        }
        if (profession == "Miner") {
            unit.GetComponent<UnitController>().preferences[16] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[16], "Pickaxe has broken.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[12] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[12], "Resources collected.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[17] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[17], "Metal Ore collected.");
            iter += 1;
        }
        if (profession == "Farmer") {
            unit.GetComponent<UnitController>().preferences[16] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[16], "Hoe has broken.");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[11] = GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[11], "Food Harvested.");
            iter += 1;
        }
        iter += 1;

        #endregion Notifications

        #region Sleep

        GUI.Box(new Rect(14, 10 + iter * 24, 400, 24), string.Empty, boxStyle);
        GUI.Label(new Rect(18, 14 + iter * 24, 358, 24), "Sleep", textStyle);
        iter += 1;

        // The sleep mode works as a radio pair. An invisible full-row button is drawn first, takes
        // the click, sets slot 20 and clears slot 21. Clicking an option that is already selected
        // leaves it selected. If neither slot starts true, neither option shows as selected until
        // one is clicked.
        if (GUI.Button(new Rect(14, 14 + iter * 24, 400, 24), string.Empty, hiddenButtonStyle)) {
            unit.GetComponent<UnitController>().preferences[20] = true;
            unit.GetComponent<UnitController>().preferences[21] = false;
        }
        // The toggle's return value is ignored; it only displays slot 20. Drawing it after the
        // button keeps the click with the button.
        GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[20], "Sleep autonomously based on fatigue.");
        iter += 1;

        // Mirror of the button above: selects scheduled sleep (slot 21) and clears autonomous
        // sleep (slot 20).
        if (GUI.Button(new Rect(14, 14 + iter * 24, 400, 24), string.Empty, hiddenButtonStyle)) {
            unit.GetComponent<UnitController>().preferences[21] = true;
            unit.GetComponent<UnitController>().preferences[20] = false;
        }
        GUI.Toggle(new Rect(14, 14 + iter * 24, 400, 24), unit.GetComponent<UnitController>().preferences[21], "Scheduled sleep.");
        iter += 1;

        // A blank row separates the mode choice from its sub-options.
        iter += 1;

        if (unit.GetComponent<UnitController>().preferences[20] == true) {
            // Both column labels share one row, then iter advances so the two dropdowns sit on the
            // next row.
            GUI.Label(new Rect(48, 14 + iter * 24, 358, 24), "Sleep when: ", textStyle); GUI.Label(new Rect(230, 14 + iter * 24, 358, 24), "Awake when: ", textStyle); iter += 1;
            // The collapsed dropdown shows the current fatigue threshold. Later checks overwrite
            // earlier ones, so if several of slots 22–24 are true the last one wins. If none is
            // true, the button is blank.
            if (sleepDropBox == false) {
                string curPref = "";
                if (unit.GetComponent<UnitController>().preferences[22] == true) {
                    curPref = "Winded";
                }
                if (unit.GetComponent<UnitController>().preferences[23] == true) {
                    curPref = "Fatigued";
                }
                if (unit.GetComponent<UnitController>().preferences[24] == true) {
                    curPref = "Exhausted";
                }
                // Opening this dropdown closes the other one, so at most one list is expanded at a
                // time.
                if (GUI.Button(new Rect(48, 10 + iter * 24, 140, 24), curPref, buttonStyle)) {
                    sleepDropBox = true;
                    sleepDropBox2 = false;
                }
            } else {
                // The expanded list is 72 pixels tall, room for three 24-pixel entries. No rows
                // are added to iter, so it is drawn over whatever lies below.
                GUI.Box(new Rect(48, 10 + iter * 24, 140, 72), string.Empty, boxStyle);
                // Each entry sets exactly one of slots 22–24 and collapses the list, which keeps
                // the three settings mutually exclusive.
                if (GUI.Button(new Rect(48, 10 + iter * 24, 140, 24), "Winded", blankButtonStyle)) {
                    sleepDropBox = false;
                    unit.GetComponent<UnitController>().preferences[22] = true;
                    unit.GetComponent<UnitController>().preferences[23] = false;
                    unit.GetComponent<UnitController>().preferences[24] = false;
                }
                if (GUI.Button(new Rect(48, 10 + (iter + 1) * 24, 140, 24), "Fatigued", blankButtonStyle)) {
                    sleepDropBox = false;
                    unit.GetComponent<UnitController>().preferences[22] = false;
                    unit.GetComponent<UnitController>().preferences[23] = true;
                    unit.GetComponent<UnitController>().preferences[24] = false;
                }
                if (GUI.Button(new Rect(48, 10 + (iter + 2) * 24, 140, 24), "Exhausted", blankButtonStyle)) {
                    sleepDropBox = false;
                    unit.GetComponent<UnitController>().preferences[22] = false;
                    unit.GetComponent<UnitController>().preferences[23] = false;
                    unit.GetComponent<UnitController>().preferences[24] = true;
                }
            }
            // Same dropdown pattern for the wake threshold, using slots 25–27 and the second open
            // flag.
            if (sleepDropBox2 == false) {
                string curPref = "";
                if (unit.GetComponent<UnitController>().preferences[25] == true) {
                    curPref = "Rested";
                }
                if (unit.GetComponent<UnitController>().preferences[26] == true) {
                    curPref = "Well Rested";
                }
                if (unit.GetComponent<UnitController>().preferences[27] == true) {
                    curPref = "Energetic";
                }
                // Opening the wake dropdown closes the fatigue one.
                if (GUI.Button(new Rect(230, 10 + iter * 24, 140, 24), curPref, buttonStyle)) {
                    sleepDropBox = false;
                    sleepDropBox2 = true;
                }
            } else {
                // The same 72-pixel overlay as the left column, placed 182 pixels further right.
                GUI.Box(new Rect(230, 10 + iter * 24, 140, 72), string.Empty, boxStyle);
                if (GUI.Button(new Rect(230, 10 + iter * 24, 140, 24), "Rested", blankButtonStyle)) {
                    sleepDropBox2 = false;
                    unit.GetComponent<UnitController>().preferences[25] = true;
                    unit.GetComponent<UnitController>().preferences[26] = false;
                    unit.GetComponent<UnitController>().preferences[27] = false;
                }
                if (GUI.Button(new Rect(230, 10 + (iter + 1) * 24, 140, 24), "Well Rested", blankButtonStyle)) {
                    sleepDropBox2 = false;
                    unit.GetComponent<UnitController>().preferences[25] = false;
                    unit.GetComponent<UnitController>().preferences[26] = true;
                    unit.GetComponent<UnitController>().preferences[27] = false;
                }
                if (GUI.Button(new Rect(230, 10 + (iter + 2) * 24, 140, 24), "Energetic", blankButtonStyle)) {
                    sleepDropBox2 = false;
                    unit.GetComponent<UnitController>().preferences[25] = false;
                    unit.GetComponent<UnitController>().preferences[26] = false;
                    unit.GetComponent<UnitController>().preferences[27] = true;
                }
            }
        }

        // Scheduled sleep shows twelve independent time-of-day toggles in two columns: slots 28–33
        // on the left from Midnight to Late Morning, and slots 34–39 on the right from Midday to
        // Night. Any combination, including none, can be selected.
        if (unit.GetComponent<UnitController>().preferences[21] == true) {
            GUI.Label(new Rect(48, 14 + iter * 24, 358, 24), "Sleep during: ", textStyle);
            iter += 1;
            unit.GetComponent<UnitController>().preferences[28] = GUI.Toggle(new Rect(48, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[28], "Midnight");
            unit.GetComponent<UnitController>().preferences[34] = GUI.Toggle(new Rect(230, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[34], "Midday");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[29] = GUI.Toggle(new Rect(48, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[29], "Late Night");
            unit.GetComponent<UnitController>().preferences[35] = GUI.Toggle(new Rect(230, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[35], "Afternoon");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[30] = GUI.Toggle(new Rect(48, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[30], "Dawn");
            unit.GetComponent<UnitController>().preferences[36] = GUI.Toggle(new Rect(230, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[36], "Late Afternoon");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[31] = GUI.Toggle(new Rect(48, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[31], "Early Morning");
            unit.GetComponent<UnitController>().preferences[37] = GUI.Toggle(new Rect(230, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[37], "Dusk");
            iter += 1;
            unit.GetComponent<UnitController>().preferences[32] = GUI.Toggle(new Rect(48, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[32], "Morning");
            unit.GetComponent<UnitController>().preferences[38] = GUI.Toggle(new Rect(230, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[38], "Evening");
            iter += 1;
            // The final row pair does not advance iter; the increment after the block covers it.
            unit.GetComponent<UnitController>().preferences[33] = GUI.Toggle(new Rect(48, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[33], "Late Morning");
            unit.GetComponent<UnitController>().preferences[39] = GUI.Toggle(new Rect(230, 14 + iter * 24, 170, 24), unit.GetComponent<UnitController>().preferences[39], "Night");
        }
        iter += 1;

        #endregion Sleep

        // Every path through the method reaches this call, which closes the scroll view opened at
        // the top.
        GUI.EndScrollView();
    }
}
