/*
 * Stores one item's stats and rolls whether it breaks.
 */
using UnityEngine;

public class Equipment : MonoBehaviour {

	public int type;
	public string equipmentName;
	public Texture2D tile;
	public int chanceToBreak;
	public float damageReduction;
	public float range;

    public int resourceIndex;
	
	void Start(){
	}
	
	void Update(){
		
	}

	/// <summary>
	/// Integer Random.Range excludes 300, so chanceToBreak 30 gives 30/300 = 10%.
	/// </summary>
	public bool CheckForBreak(){
		return (Random.Range(0, 300) < chanceToBreak);
	}
}
