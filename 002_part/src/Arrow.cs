/*
 * Flies a shot arrow forward each frame until the chunk manager reports a non-empty cell at its
 * position, then sticks it. A coroutine later destroys the arrow after deregistering any unit
 * children.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour {

	public float arrowSpeed;
	public bool arrowStuck;
	public bool shot;
	public string type;
	public float damageModifier;

	public Transform shooter;
	public Transform chunkMgrObj;

	// Use this for initialization
	void Start() {

	}

	// Update is called once per frame
	void Update () {
		if (shot && !arrowStuck) {
			// The small upward term is added to forward in local space before scaling, so the
			// arrow climbs slightly as it travels.
			transform.Translate((Vector3.forward + new Vector3(0, 0.015f, 0)) * Time.deltaTime * arrowSpeed);
			Vector3[] target = chunkMgrObj.GetComponent<ChunkManager>().Pick(transform.position);
			if (!chunkMgrObj.GetComponent<ChunkManager>().CheckEmpty(target[0], target[1], Vector3.zero, false, false)) {
				Stick();
			}
			StartCoroutine(RemoveArrow());
		}
	}

	public void Stick() {
		arrowStuck = true;
		// Removing the rigidbody and collider keeps a stuck arrow from moving or firing more
		// triggers.
		Destroy(rigidbody);
		Destroy(GetComponent<BoxCollider>());
	}

	IEnumerator RemoveArrow() {
		yield return new WaitForSeconds(10f);
		// Unit children are removed through the unit manager before Destroy takes them down with
		// the arrow.
		foreach (Transform child in transform) {
			if (child.tag == "ControllableUnit") {
				chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().unitMgrObj.GetComponent<UnitManager>().RemovePlayerUnit(child);
			} else if (child.tag == "Goblin" || child.tag == "Wolf" || child.tag == "Skeleton" || child.tag == "Spider" || child.tag == "Necromancer") {
				chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().unitMgrObj.GetComponent<UnitManager>().RemoveEnemy(child);
			}
		}
		Destroy(gameObject);
	}
}
