/*
 * Holds stock as 150 integer slots with a worth table, and keeps a running wealth total that
 * AddResource and, optionally, ReduceResource move by worth times count. CalculateFoodProduction
 * is meant to be called repeatedly: it records how slot 3 changed since the previous call and
 * averages the last eight changes into foodProduction. SaveGame and LoadGame write and read the
 * same four-line file, so their line order must stay matched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class ResourceManager : MonoBehaviour {
	public int wealth;

	public int[] materials;

	public int[] resWorth;

	public Transform[] resourceObjects;
	public Transform[] buildObjects;

	public int lastFood;
	public List<int> foodDifference;

	public float foodProduction; 
	
	// Use this for initialization
	void Start () {
		// Both arrays must exist before InitWorth writes into resWorth; slots it never assigns
		// keep a worth of 0.
		materials = new int[150];
		resWorth = new int[150];
		InitWorth();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void CheatResources()
	{
		for(int i = 0; i< materials.Length; i ++)
		{
			materials[i] = 999;
		}
	}
	
	/// <summary>
	/// Adding 2 to slot 3, which is worth 8, raises wealth by 16.
	/// </summary>
	public void AddResource(int index, int count)
	{
		materials[index] += count;
		
		wealth += resWorth[index]*count;
	}
	
	public void ReduceResource(int index, int count, bool reduceWorth)
	{
		materials[index] -= count;
		
		if(reduceWorth)
		{
			wealth -= resWorth[index]*count;
		}
		
		// The clamp comes after the wealth change, so wealth drops by the full count even when
		// stock was lower: stock 1, reduce 3 of a worth-2 slot gives stock 0 and wealth minus 6.
		if(materials[index] < 0)
		{
			materials[index] = 0;
		}
	}
	
	public void InitWorth()
	{
		resWorth[0] = 0;
		resWorth[1] = 2;
		resWorth[2] = 1;
		resWorth[3] = 8;
		resWorth[4] = 1;
		resWorth[5] = 2;
		resWorth[6] = 3;
		resWorth[7] = 0;
		resWorth[8] = 0;
		resWorth[9] = 3;
		resWorth[10] = 2;
		resWorth[11] = 1;
		resWorth[12] = 1;
		resWorth[13] = 4;
		resWorth[14] = 4;
		resWorth[15] = 7;
		resWorth[16] = 2;
		resWorth[17] = 3;
		resWorth[18] = 2;
		resWorth[19] = 4;
		resWorth[20] = 5;
		resWorth[21] = 5;
		resWorth[22] = 5;
		resWorth[23] = 8;
		resWorth[24] = 2;
		resWorth[25] = 2;
		resWorth[26] = 2;
		resWorth[27] = 2;
		resWorth[28] = 1;
		
		resWorth[30] = 2;
		
		
		resWorth[33] = 2;
		resWorth[34] = 2;
		resWorth[35] = 2;
		resWorth[36] = 2;
		resWorth[37] = 2;
		resWorth[38] = 2;
		resWorth[39] = 2;
		resWorth[40] = 3;
		
		
		resWorth[45] = 2;
		resWorth[46] = 2;
		resWorth[47] = 2;
		resWorth[48] = 2;
		resWorth[49] = 2;
		resWorth[50] = 2;
		resWorth[51] = 2;
		resWorth[52] = 2;
		
		resWorth[61] = 5;
		resWorth[62] = 7;
		resWorth[63] = 9;
		resWorth[64] = 11;
		resWorth[65] = 8;
		resWorth[66] = 6;
		resWorth[67] = 11;
		
		resWorth[68] = 5;
		resWorth[69] = 7;
		resWorth[70] = 9;
		resWorth[71] = 11;
		
		resWorth[72] = 12;
		resWorth[73] = 13;
		resWorth[74] = 13;
		
		resWorth[75] = 5;
		resWorth[76] = 7;
		resWorth[77] = 9;
		resWorth[78] = 11;
		resWorth[80] = 8;
		resWorth[81] = 12;
		resWorth[82] = 17;
		
		resWorth[83] = 3;
		resWorth[84] = 4;
		resWorth[85] = 5;
		resWorth[86] = 6;
		
		resWorth[87] = 1;
		resWorth[88] = 1;
		resWorth[89] = 1;
		resWorth[90] = 1;
		resWorth[91] = 1;
		resWorth[92] = 1;
		
		resWorth[93] = 3;
		resWorth[94] = 5;
		resWorth[95] = 6;
		resWorth[96] = 7;
		
		resWorth[97] = 3;
		resWorth[98] = 4;
		resWorth[99] = 5;
		resWorth[100] = 6;
		resWorth[101] = 7;
		
		resWorth[102] = 3;
		resWorth[103] = 4;
		resWorth[104] = 5;
		resWorth[105] = 6;
		resWorth[106] = 7;
		
		resWorth[107] = 3;
		resWorth[108] = 4;
		resWorth[109] = 5;
		resWorth[110] = 6;
		resWorth[111] = 7;
	}
	
	public void CalculateFoodProduction()
	{
		foodDifference.Add(materials[3] - lastFood);
		lastFood = materials[3];
		
		// An empty slot 3 takes 20 off the newest change, so running out pulls the average down
		// even when nothing changed.
		if(lastFood == 0)
		{
			foodDifference[foodDifference.Count-1] -= 20;
		}
		
		if(foodDifference.Count > 8)
		{
			foodDifference.RemoveAt(0);
		}
		
		int tempFood = 0;
		for(int i = 0; i < foodDifference.Count; i++)
		{
			tempFood += foodDifference[i];
		}
		
		// Integer division truncates before the value is stored as a float. For example, changes
		// 5, -3 and 4 sum to 6 and give 2. The list cannot be empty here because an entry was just
		// added.
		foodProduction = tempFood / foodDifference.Count;
	}
	
	public string SaveGame(string gameFolder)
	{
		StreamWriter fs = new StreamWriter("saves/" + gameFolder + "/re.sav");
		
		try {     	
	     	string thingsToSave = string.Empty;
		
			for(int i = 0; i < materials.Length; i++)
			{
				// Each amount becomes one character offset by 128, so LoadGame can read the first
				// line back by position.
				thingsToSave += Convert.ToChar(materials[i]+128);
			}
			
			fs.WriteLine(thingsToSave);
			thingsToSave = wealth.ToString();
			
			fs.WriteLine(thingsToSave);
			thingsToSave = foodDifference.Count.ToString();
			
			fs.WriteLine(thingsToSave);
			thingsToSave = string.Empty;
			
			int num;					
			for(num = 0; num < foodDifference.Count; num++)
			{
				thingsToSave+=foodDifference[num] + "/";
			}						
			
			fs.WriteLine(thingsToSave);
		
		
			fs.Flush();
			fs.Close();
		
		
		return string.Empty;
		}
		catch ( Exception exception )
		{
			fs.Close();
			Debug.Log(exception);
			return exception.ToString();
		}
	}
	
	public void LoadGame(string gameFolder)
	{
			System.IO.StreamReader fs = System.IO.File.OpenText("saves/" + gameFolder + "/re.sav");
			
			string readThings = fs.ReadLine();
		
			for(int i = 0; i < materials.Length; i++)
			{
				// Reverses the 128 offset added by SaveGame, one character per slot.
				materials[i] = (Convert.ToInt16(readThings[i])-128);
			}
			
			wealth = int.Parse(fs.ReadLine());
			
			int diffCount = int.Parse(fs.ReadLine());
			
			string diffList = fs.ReadLine();
			
			
			// The trailing slash yields an extra empty part, which reading only diffCount entries
			// skips: 5/-3/ gives three parts and two values.
			string[] vectorgo = diffList.Split("/"[0]);
			
			for(int i = 0; i < diffCount; i++)
			{
				foodDifference.Add(int.Parse(vectorgo[i]));
			}
			
			fs.Close();
		
			// Seeding lastFood from the loaded stock makes the next CalculateFoodProduction
			// measure change from the loaded amount.
			lastFood = materials[3];
					
			int tempF = 0;
			for(int i = 0; i < foodDifference.Count; i++)
			{
				tempF += foodDifference[i];
			}
			
			// With no saved changes, foodProduction keeps its previous value instead of dividing
			// by zero.
			if(foodDifference.Count != 0)
			foodProduction = tempF / foodDifference.Count;
	}
	
}
