using UnityEngine;

public class Dummy : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void GetAttacked(Transform unit)
	{
		// EXP is (20 - level) * 0.5 truncated toward zero, e.g. level 5 gives 7; from level 19 on
		// it is zero, and above 20 negative.
		unit.GetComponent<UnitController>().GainEXP((int)((20 - unit.GetComponent<UnitController>().currentLevel) * 0.5f));
		// Random.Range with ints excludes the upper bound, so damage is 1 to 3.
		this.GetComponent<BuildStructure>().TakeDamage(Random.Range(1,4));

		Vector3 lookDir = unit.transform.position;
		// Matching the dummy's own height keeps LookAt from tilting it up or down.
		lookDir.y = this.transform.position.y;
		this.transform.LookAt(lookDir);
	}

	
}
