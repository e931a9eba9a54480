/*
 * Flags whether a living, unpinned enemy is inside this trigger volume. Enter and Stay set
 * triggered for objects tagged Spider, Skeleton, Goblin, Wolf or Necromancer whose Enemy action is
 * neither dead nor pinned, and Exit clears it.
 */
using UnityEngine;

public class TriggerZone : MonoBehaviour {

	public bool triggered;
	
	void Start () {
		
	}
	
	void Update () {
		
	}
	
	public void OnTriggerEnter(Collider other) {
		if (other.transform.tag == "Spider" || other.transform.tag == "Skeleton" 
		    || other.transform.tag == "Goblin" || other.transform.tag == "Wolf"
		    || other.transform.tag == "Necromancer") {
			if (other.transform.GetComponent<Enemy>().action != "dead" && other.transform.GetComponent<Enemy>().action != "pinned") {
				triggered = true;
			}
		}
	}

	public void OnTriggerStay(Collider other) {
		if (other.transform.tag == "Spider" || other.transform.tag == "Skeleton" 
		    || other.transform.tag == "Goblin" || other.transform.tag == "Wolf"
		    || other.transform.tag == "Necromancer") {
			if (other.transform.GetComponent<Enemy>().action != "dead" && other.transform.GetComponent<Enemy>().action != "pinned") {
				triggered = true;
			}
		}
	}
	
	/// <summary>
	/// Clears when any such enemy leaves, even if others remain; OnTriggerStay sets it again on a
	/// later physics step while one is still inside.
	/// </summary>
	public void OnTriggerExit(Collider other) {
		if (other.transform.tag == "Spider" || other.transform.tag == "Skeleton" 
		    || other.transform.tag == "Goblin" || other.transform.tag == "Wolf"
		    || other.transform.tag == "Necromancer") {
			triggered = false;
		}
	}
}
