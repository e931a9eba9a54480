/*
 * Sends a unit to its nearest bed and decides when it wakes. FindBed gets the closest bed from the
 * crafting manager, then sleeps on the spot, walks there once a path is found, or sleeps without a
 * bed. While the action is "sleeping", ReduceFatigue checks the preferences flags to decide when
 * to call WakeUp.
 */
using UnityEngine;

public partial class UnitController : MonoBehaviour {

	public void FindBed () {
		Transform closestBed = craftMgrObj.GetComponent<CraftingManager> ().FindBed (transform);
		Debug.Log (closestBed);
		if (closestBed != null) {
			Vector3[] bedPos = closestBed.GetComponent<BuildStructure> ().GetWorkingPositions (transform);
			// Index 0 is compared with the chunk and index 1 with the position inside it, so a
			// match means no walk is needed.
			if (bedPos != null && currentChunk == bedPos [0] && currentPosition == bedPos [1]) { // If unit is already where they need to be to use structure
				workingDesignation = closestBed;
				Sleep (6000);
			} else if (bedPos != null && FindPath (bedPos [0], bedPos [1], false, false, false)) {
				workingDesignation = closestBed;
				StartWalking ();
			} else { // Bed exists, but can't be reached
				// Clearing the designation sends WakeUp down its plain Wait branch instead of
				// WakeFromBed.
				workingDesignation = null;
				Sleep (6000);
			}
		} else if (closestBed == null) { // No working bed exists
			workingDesignation = null;
			Sleep (6000);
		}
	}

	/* ========== Stat Effect Methods ========== */
	public void ReduceFatigue (float amount) {
		// The level is capped at 1.5, which is also the highest threshold checked below.
		fatigueLevel += amount;
		if (fatigueLevel > 1.5f) {
			fatigueLevel = 1.5f;
		}

		if (action == "sleeping") {
			if (preferences [20]) { // Early Ryzin
				// The first set flag among 25 to 27 picks the wake threshold; if none is set, the
				// unit wakes at once.
				if (preferences [25] && fatigueLevel < 1.15f) {
					return;
				} else if (preferences [26] && fatigueLevel < 1.325f) {
					return;
				} else if (preferences [27] && fatigueLevel < 1.5f) {
					return;
				}
				WakeUp ();
			} else if (preferences [21]) { // Nocturnal Ryzin
				int currentHour = worldMgrObj.GetComponent<WorldManager> ().timeMgrObj.GetComponent<TimeManager> ().hour;
				// Each flag from 28 to 39 covers a two-hour slot; at hour 5, the unit wakes if
				// preferences[30] is false.
				if (!preferences [28]) {
					if (currentHour == 0 || currentHour == 1) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [29]) {
					if (currentHour == 2 || currentHour == 3) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [30]) {
					if (currentHour == 4 || currentHour == 5) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [31]) {
					if (currentHour == 6 || currentHour == 7) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [32]) {
					if (currentHour == 8 || currentHour == 9) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [33]) {
					if (currentHour == 10 || currentHour == 11) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [34]) {
					if (currentHour == 12 || currentHour == 13) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [35]) {
					if (currentHour == 14 || currentHour == 15) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [36]) {
					if (currentHour == 16 || currentHour == 17) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [37]) {
					if (currentHour == 18 || currentHour == 19) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [38]) {
					if (currentHour == 20 || currentHour == 21) {
						WakeUp ();
						return;
					}
				}
				if (!preferences [39]) {
					if (currentHour == 22 || currentHour == 23) {
						WakeUp ();
						return;
					}
				}
			}
		}
	}

	public void WakeUp () {
		if (workingDesignation != null && workingDesignation.tag == "Bed") {
			// A failed WakeFromBed sets waiting directly instead of calling Wait.
			if (WakeFromBed ()) {
				Wait (0.1f);
			} else {
				waiting = 1.0f;
			}
		} else {
			Wait (0.1f);
		}
	}
}
