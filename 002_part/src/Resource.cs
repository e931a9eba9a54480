using UnityEngine;

public class Resource : MonoBehaviour {

	public int resourceIndex; //Resource index.
	public int objIndex; //Current index of instantiated object.
	
	//Visuals & info.
	public Texture2D tile;
	public string resourceName;
	public int worth;
	//Blocks.
	public int block; //Amount of iterations needed to make blocks.
	public int blockHealth; //Health of blocks made from this resource.
	//Buildables.
	public bool flamable;
	//Crafting.
	public string craftedName;
	public float craftTime;
	public string[] workshopTags;
	public string[] crafters;
	/// <summary>
	/// resourceTypes and resourceAmounts are read in pairs by index, so the two arrays must have
	/// equal lengths.
	/// </summary>
	public int[] resourceTypes;
	public int[] resourceAmounts;
	public int amountCrafted;
	public int difficulty;
	public string info;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
