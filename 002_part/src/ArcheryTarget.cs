/*
 * Reacts when an arrow enters a built target's trigger. It sticks the arrow to the target, gives a
 * controllable shooter EXP, and deals 1 to 3 damage to the structure.
 */
using UnityEngine;

public class ArcheryTarget : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnTriggerEnter(Collider collider) {
		// Arrows hitting an unbuilt structure pass through untouched.
		if (collider.tag == "Arrow" && transform.GetComponent<BuildStructure>().isBuilt) {
			collider.transform.parent = transform;
			collider.transform.GetComponent<Arrow>().Stick();

			Transform shooter = collider.transform.GetComponent<Arrow>().shooter;
			if (shooter.tag == "ControllableUnit") {
				// EXP shrinks as level rises. For example, a level 4 shooter gets (20 - 4) * 0.5 =
				// 8 EXP, and a level 20 shooter gets 0.
				shooter.GetComponent<UnitController>().GainEXP(Mathf.RoundToInt((20 - shooter.GetComponent<UnitController>().currentLevel) * 0.5f));
			}

			transform.GetComponent<BuildStructure>().TakeDamage(Random.Range(1, 4));
		}		
	}
}
