using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Owns the tree and shrub registries. The position of a Transform in treeObjects or shrubObjects
/// is the index that queues, TreeFlora.treeIndex and Shrub.shrubIndex store, so removals must
/// renumber all of them.
/// </summary>
public class TerrainObjectManager : MonoBehaviour
{
	public List<Transform> treeObjects;
	public List<Transform> shrubObjects;
	public Transform treeObject; // ref
	public Transform shrubObject; // ref
	
	public Transform worldObjMgr; // ref
	public Transform unitMgr; // ref
	
	/// <summary>
	/// Entries are indexes into treeObjects, not positions in this list; DeStump lowers them when a
	/// lower tree is removed.
	/// </summary>
	public List<int> chopQue;
	/// <summary>
	/// Entries are indexes into shrubObjects; DeBush lowers them when a lower shrub is removed.
	/// </summary>
	public List<int> deBushQue;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// attach tree to transform when instantiated, register tree index
	public int AddTree(Transform treeObj)
	{
		// The returned index stays valid only until a lower entry is removed by DeStump.
		treeObjects.Add(treeObj);
		return treeObjects.Count - 1;
	}
	
	public int AddShrub(Transform shrubObj)
	{
		shrubObjects.Add(shrubObj);
		return shrubObjects.Count - 1;
	}
	
	// render all trees in queue
	public void ShowTreesInQueue ()
	{
		for(int i = 0; i < chopQue.Count; i++)
		{
			treeObjects[chopQue[i]].GetComponent<TreeFlora>().RenderQueued();
		}
	}
	
	// hide queued trees, set them back to textured
	public void HideTreesInQueue ()
	{
		for (int i = 0; i < chopQue.Count; i++)
		{
			treeObjects[chopQue[i]].GetComponent<TreeFlora>().RenderTextured();
		}
	}
	
	// we dont actually remove the objects by destroying them, we just pull them from the queue and let them heal early
	
	// add to trees to chop que
	public void AddToChopQue(int treeIndex)
	{
		// Skips duplicates, so each tree is queued at most once even when it is designated twice
		// or loaded with its flag set.
		if (chopQue.Contains(treeIndex)) return;
		else
		{
			chopQue.Add(treeIndex);
			treeObjects[treeIndex].GetComponent<TreeFlora>().inChopQue = true;
		}
	}
	
	// remove from chop queue
	
	public void RemoveFromChopQueue(int treeIndex)
	{
		chopQue.Remove(treeIndex);
		treeObjects[treeIndex].GetComponent<TreeFlora>().inChopQue = false;
		treeObjects[treeIndex].GetComponent<TreeFlora>().RenderTextured();
	}
	
	// remove from queue
	public void RemoveFromDebushQue(int shrubIndex)
	{
		deBushQue.Remove(shrubIndex);
		shrubObjects[shrubIndex].GetComponent<Shrub>().inChopQue = false;
	}
	
	// same thing with shrubs
	public void AddToDeBushQue(int shrubIndex)
	{
		// Skips duplicates, so each shrub is queued at most once.
		if (deBushQue.Contains(shrubIndex)) return;
		else
		{
			deBushQue.Add(shrubIndex);
			shrubObjects[shrubIndex].GetComponent<Shrub>().inChopQue = true;
		}
	}
	
	// get closest tree in queue to current position
	// search both bushes and trees
	public Vector3[] GetQuedTree (Transform unit)
	{
		// Shrubs are searched first and returned right away if any are free, so queued shrubs
		// always take priority over queued trees regardless of distance.
		int index = -1; // index of tree in original list
		float distance = 999f; // current shortest distance
		Vector3 pos = unit.position; // location of unit
			
		if (deBushQue.Count > 0)
		{	
			for (int i = 0; i < deBushQue.Count; i++) // go through  all trees in queue
			{
				
				// if this tree is closer, set current index to this tree
				float tempDis = Vector3.Distance(pos, shrubObjects[deBushQue[i]].transform.position); // get linear distance
				// With a start of 999, a queued shrub 999 or more units away is never picked.
				if (tempDis < distance) // if shortest so far...
				{
					// Shrubs already being cleared are skipped, so two units never claim the same
					// one from this search.
					if (!shrubObjects[deBushQue[i]].GetComponent<Shrub>().beingDeBushed) // make sure tree not already claimed
					{
						index = i;
						distance = tempDis;
					}
				}
			}
			
			// if there was a valid tree in the que, return its position, otherwise nothing
			if (index != -1)
			{	
				// Layout: [0] chunk position, [1] block position, [2].x shrubObjects index, [2].y
				// 1 to mark a shrub.
				Vector3[] ret = new Vector3[3];
				ret[0] = shrubObjects[deBushQue[index]].GetComponent<Shrub>().chunkPos;
				ret[1] = shrubObjects[deBushQue[index]].GetComponent<Shrub>().blockPos;
				ret[2].x = deBushQue[index];
				ret[2].y = 1f;
				unit.GetComponent<UnitController>().workingDesignation = shrubObjects[deBushQue[index]];
				return ret;
			}
		}
		// Reached only when no free shrub was found, so index is still -1 and distance is still
		// 999 here.
		if (chopQue.Count > 0)
		{
			for (int i = 0; i < chopQue.Count; i++) // go through  all trees in queue
			{
				// if this tree is closer, set current index to this tree
				float tempDis = Vector3.Distance(pos, treeObjects[chopQue[i]].transform.position); // get linear distance
				if (tempDis < distance) // if shortest so far...
				{
					if (!treeObjects[chopQue[i]].GetComponent<TreeFlora>().beingChopped) // make sure tree not already claimed
					{
						index = i;
						distance = tempDis;
					}
				}
			}
			if (index != -1)
			{	
				Vector3[] ret = new Vector3[3];
				ret[0] = treeObjects[chopQue[index]].GetComponent<TreeFlora>().chunkPos;
				ret[1] = treeObjects[chopQue[index]].GetComponent<TreeFlora>().blockPos;
				ret[2].x = chopQue[index];
				// A y of 0 marks a tree; callers tell the two apart by this value.
				ret[2].y = 0f;
				unit.GetComponent<UnitController>().workingDesignation = treeObjects[chopQue[index]];
				return ret;
			}
		}
		// Null when both queues are empty or every queued item is already claimed.
		return null;
	}
	
	// locate closest tree to use, return its position
	public Vector3[] FindClosestTree (Transform unit)
	{
		Vector3 pos = unit.position; // our location
		int index = -1; // index of tree in treeObjects that is closest
		// The start of 99999 sets the search radius; trees farther away are ignored.
		float distance = 99999f; // closet tree distance (equivalent to 99999, no valid tree found)
		
		// go through all trees, find closest one
		for (int i = 0; i < treeObjects.Count; i++) 
		{
			
			// if this tree is closer, set current index to this tree
			float tempDis = Vector3.Distance(pos, treeObjects[i].transform.position); // get linear distance
			if (tempDis < distance) // if shortest so far...
			{
				// make sure tree is valid to be chopped
				if (treeObjects[i].GetComponent<TreeFlora>().health >= 90f)
				{
					if (!treeObjects[i].GetComponent<TreeFlora>().beingChopped) // make sure tree not already claimed
					{
						// seems to be fine
						index = i;
						distance = tempDis;
					}
				}
			}
		}
		
		if (index == -1) return null;
		
		// return tree position and also set it as designation in unit
		Vector3[] ret = new Vector3[3];
		ret[0] = treeObjects[index].GetComponent<TreeFlora>().chunkPos;
		ret[1] = treeObjects[index].GetComponent<TreeFlora>().blockPos;
		// [2].x carries the treeObjects index; [2].y is left at 0, as for a tree.
		ret[2].x = index;
		unit.GetComponent<UnitController>().workingDesignation = treeObjects[index];
		return ret;
	}
	
	/// <summary>
	/// Same search as FindClosestTree but returns the Transform and sets no designation on the
	/// unit.
	/// </summary>
	public Transform FindClosestTree2 (Transform unit)
	{
		Vector3 pos = unit.position; // our location
		int index = -1; // index of tree in treeObjects that is closest
		float distance = 99999f; // closet tree distance (equivalent to 99999, no valid tree found)
		
		// go through all trees, find closest one
		for (int i = 0; i < treeObjects.Count; i++) 
		{
			
			// if this tree is closer, set current index to this tree
			float tempDis = Vector3.Distance(pos, treeObjects[i].transform.position); // get linear distance
			if (tempDis < distance) // if shortest so far...
			{
				// make sure tree is valid to be chopped
				if (treeObjects[i].GetComponent<TreeFlora>().health >= 90f)
				{
					if (!treeObjects[i].GetComponent<TreeFlora>().beingChopped) // make sure tree not already claimed
					{
						// seems to be fine
						index = i;
						distance = tempDis;
					}
				}
			}
		}
		
		if (index == -1) return null;
		
		// return tree
		return treeObjects[index];
	}
	
	// most complicated fxn, handles gathering of shrubs, animals only
	// loops and finds closest unit in all valid animal lists
	// loops and finds closest unit in each neeeded gatherable
	// so if a bush is closer, and its empty, we continue and find closest gatherable of other type (which also includes animals)
	
	// returns position (y not needed, can be calced), type (string, "bush" or "animal"), and index of target
	// index could mean shrub index, or animal index, whatever, must handle these differently
	public Vector3[] FindClosestGatherable (Transform unit)
	{
		// Holds whichever kind won so far; each later check must beat the distance of the current
		// best to replace it.
		string gType = string.Empty; // bush, tree, fauna, animal, etc
		int index = -1; // shrub index
		float distance = 9999f; // start high
		
		int unitIndex = -1; // animal index
		
		// search bushlist
		if (unit.GetComponent<UnitController>().preferences[5])
		{
			for (int i = 0; i < shrubObjects.Count; i++)
			{
				float tempDist = Vector3.Distance(unit.position, shrubObjects[i].transform.position);
				if (tempDist < distance)
				{
					// Empty bushes are skipped, as are bushes another unit is gathering and those
					// this unit has already found unpathable.
					if (shrubObjects[i].GetComponent<Shrub>().berryCount != 0)
					{
						if (!shrubObjects[i].GetComponent<Shrub>().beingGathered)
						{
							if (!unit.GetComponent<UnitController>().unpathableIndexes.Contains(i))
							{
								index = i;
								distance = tempDist;
								gType = "bush";
							}
						}
					}
				}
			}
		}
		
		// if has pref for chicken, check for close chickens
		if (unit.GetComponent<UnitController>().preferences[6])
		{
			// Hunting needs either weapons in both hands or a Hunting Knife in the right hand.
			if((unit.GetComponent<UnitController>().weaponR != null && unit.GetComponent<UnitController>().weaponL != null) ||
		    (unit.GetComponent<UnitController>().weaponR != null && unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife")) // "hasweapon"
			{
				// FindAnimal picks the animal; this method only compares its distance with the
				// best found so far.
				int tIndex = unitMgr.GetComponent<UnitManager>().FindAnimal("Chicken", unit);
				if (tIndex != -1)
				{
					if (Vector3.Distance(unit.position, unitMgr.GetComponent<UnitManager>().wildFaunaUnits[tIndex].position) < distance)
					{
						distance = Vector3.Distance(unit.position, unitMgr.GetComponent<UnitManager>().wildFaunaUnits[tIndex].position);
						unitIndex = tIndex;
						gType = "animal";
					}
				}
			}
		}
		
		// if has pref for boar, check for close boars
		if (unit.GetComponent<UnitController>().preferences[7])
		{
			if((unit.GetComponent<UnitController>().weaponR != null && unit.GetComponent<UnitController>().weaponL != null) ||
		    (unit.GetComponent<UnitController>().weaponR != null && unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife")) // "hasweapon"
			{
				int tIndex = unitMgr.GetComponent<UnitManager>().FindAnimal("Boar", unit);
				if (tIndex != -1)
				{
					if (Vector3.Distance(unit.position, unitMgr.GetComponent<UnitManager>().wildFaunaUnits[tIndex].position) < distance)
					{
						distance = Vector3.Distance(unit.position, unitMgr.GetComponent<UnitManager>().wildFaunaUnits[tIndex].position);
						unitIndex = tIndex;
						gType = "animal";
					}
				}
			}
		}
		// if has pref for sheep, check for close sheep
		if (unit.GetComponent<UnitController>().preferences[41])
		{
			if((unit.GetComponent<UnitController>().weaponR != null && unit.GetComponent<UnitController>().weaponL != null) ||
		    (unit.GetComponent<UnitController>().weaponR != null && unit.GetComponent<UnitController>().weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife")) // "hasweapon"
			{
				int tIndex = unitMgr.GetComponent<UnitManager>().FindAnimal("Sheep", unit);
				if (tIndex != -1)
				{
					if (Vector3.Distance(unit.position, unitMgr.GetComponent<UnitManager>().wildFaunaUnits[tIndex].position) < distance)
					{
						distance = Vector3.Distance(unit.position, unitMgr.GetComponent<UnitManager>().wildFaunaUnits[tIndex].position);
						unitIndex = tIndex;
						gType = "animal";
					}
				}
			}
		}
		
		Vector3[] ret = new Vector3[3];
		
		
		// The index check guards against a "bush" type with no valid index.
		if (gType == "bush" && index != -1) // make sure quitters dont mess this up
		{
			// return small shrub info
			ret[0] = shrubObjects[index].GetComponent<Shrub>().chunkPos;	// chunk pos
			ret[1] = shrubObjects[index].GetComponent<Shrub>().blockPos;	// block pos
			ret[2].x = index; // index ret
			unit.GetComponent<UnitController>().workingDesignation = shrubObjects[index];
			// Claims the bush here, so another unit's search skips it from now on.
			shrubObjects[index].GetComponent<Shrub>().beingGathered = true;
			
			return ret;
		}
		if (gType == "animal" && unitIndex != -1)
		{
			// return animal info
			Vector3[] temp = worldObjMgr.GetComponent<WorldManager>().chunkMgrObj.GetComponent<ChunkManager>().Pick( // pick something on the ground
				new Vector3 (unit.position.x + (unitMgr.GetComponent<UnitManager>().wildFaunaUnits[unitIndex].position.x - unit.position.x) * .8f ,
					worldObjMgr.GetComponent<WorldManager>().topHeight,
					unit.position.z + (unitMgr.GetComponent<UnitManager>().wildFaunaUnits[unitIndex].position.z - unit.position.z) * .8f),
						Vector3.down,
						true); // initial y value
			
			// return values
			ret[0] = temp[0];
			ret[1] = temp[1];
			// For animals, [2].x is the wildFaunaUnits index, not a shrub index.
			ret[2].x = unitIndex; // index ret
			
			return ret;
		}
		
		return null;
	}
	
	
	
	// hidden in box sent from mouse loop
	public void CheckChopDesignation(Bounds box)
	{
		// Collects every tree inside the box into the design manager's selection; it does not
		// queue them.
		for (int i = 0; i < treeObjects.Count; i++)
		{
			if (box.Contains(treeObjects[i].transform.position))
			{
				worldObjMgr.GetComponent<WorldManager>().designMgrObj.GetComponent<DesignManager>().selectedTrees.Add(treeObjects[i].transform);
			}
		}
	}
	
	public void Chop(Transform unit, int index)
	{
		// call chop function
		treeObjects[index].GetComponent<TreeFlora>().Chop(unit);
		
		// remove from queue
		for (int i = 0; i < chopQue.Count; i++)
		{
			if (chopQue[i] == index)
			{
				chopQue.RemoveAt(i);
			}
		}
	}
	
	
	
	// this deletes the object, and all references, and then pulls nav mesh
	public void DeBush(Transform unit, int index)
	{
		// iterate all trees in all queues and update references if their index is ABOVE this tree... ugh
		int queIndex = -1;
		for (int i = 0; i < deBushQue.Count; i++)
		{
			if (deBushQue[i] == index) // if this is the tree in the debushque
			{
				queIndex = i;
			}
			// Renumbers before RemoveAt so entries keep matching shrubObjects after the shift. For
			// example, when shrub 2 is removed, entry 5 becomes 4.
			if (deBushQue[i] > index) // if this tree is SUPERIOR to the tree being removed, reduce it by one
			{
				deBushQue[i]--;
			}
		}
		// remove ref from que
		if (queIndex > -1) deBushQue.RemoveAt(queIndex);
		
		// go through trees in the field and check for anyone debushing out the tree, and reduce work counter by one (only one can be deBushing this much)
		for (int i = 0; i < shrubObjects.Count; i++)
		{
			// Keeps every Shrub.shrubIndex equal to its list position once index is removed.
			if (shrubObjects[i].GetComponent<Shrub>().shrubIndex > index)
			{
				shrubObjects[i].GetComponent<Shrub>().shrubIndex--; // reduce index by one, since we will remove this index by one soon too
				if (shrubObjects[i].GetComponent<Shrub>().beingDeBushed)
				{
					// Units working on a shifted shrub store its index in designationBlock, so
					// that index shifts too.
					shrubObjects[i].GetComponent<Shrub>().chopper.GetComponent<UnitController>().designationBlock--;
				}
			}
		}
	
		// now that the object has no more references, call its chop fxn to remove nav stuffs and destroy self
		shrubObjects[index].GetComponent<Shrub>().DeBush(unit);
		
		// remove from main list
		shrubObjects.RemoveAt(index);
	}
	
	
	public void DeStump(Transform unit, int index)
	{
		// iterate all trees in all queues and update references if their index is ABOVE this tree... ugh
		int queIndex = -1;
		for (int i = 0; i < chopQue.Count; i++)
		{
			if (chopQue[i] == index) // if this is the tree in the chopque
			{
				queIndex = i;
			}
			
			// Same renumbering as DeBush. For example, when tree 2 is removed, queued 5 becomes 4.
			if (chopQue[i] > index) // if this tree is SUPERIOR to the tree being removed, reduce it by one
			{
				chopQue[i]--;
			}
		}
		// remove ref from que
		if (queIndex > -1) chopQue.RemoveAt(queIndex);
		
		// go through trees in the field and check for anyone chopping out the tree, and reduce work counter by one (only one can be chopped this much)
		for(int i = 0; i < treeObjects.Count; i++)
		{
			// Keeps TreeFlora.treeIndex equal to its list position after the removal.
			if (treeObjects[i].GetComponent<TreeFlora>().treeIndex > index)
			{
				treeObjects[i].GetComponent<TreeFlora>().treeIndex--; // reduce index by one, since we will remove this index by one soon too
				if (treeObjects[i].GetComponent<TreeFlora>().beingChopped)
				{
					// The chopper's designationBlock holds this tree's index, so it is lowered
					// with it.
					treeObjects[i].GetComponent<TreeFlora>().chopper.GetComponent<UnitController>().designationBlock--;
				}
			}
		}
	
		// now that the object has no more references, call its chop fxn to remove nav stuffs and destroy self
		treeObjects[index].GetComponent<TreeFlora>().DeStump(unit);
		
		// remove from main list
		treeObjects.RemoveAt(index);
	}
	
	
	public string SaveGame(string gameFolder)
	{
		// The saves/<gameFolder> folder must already exist; this constructor is outside the try
		// block.
		StreamWriter writeme = new StreamWriter("saves/"+gameFolder+"/tr.sav"); // create path
		
		try
		{
			string line = string.Empty;
			
			// File layout: tree count, shrub count, then one line per tree and one per shrub, in
			// list order. LoadGame reads it back in the same order.
			writeme.WriteLine(treeObjects.Count); // write count of trees, use to load
			writeme.WriteLine(shrubObjects.Count); // shrub count
			
			// write a line for each tree, in order, trees/chunks/savedata...
			for(int i = 0; i < treeObjects.Count; i++)
			{
				line = treeObjects[i].GetComponent<TreeFlora>().GetSaveData();
				writeme.WriteLine(line);
				line = string.Empty;
			}
			for(int i = 0; i < shrubObjects.Count; i++)
			{
				line = shrubObjects[i].GetComponent<Shrub>().GetSaveData();
				writeme.WriteLine(line);
				line = string.Empty;
			}
			
			writeme.Flush();
			writeme.Close();
			
			// An empty string signals success; on failure the exception text is returned.
			return string.Empty;
		}
		catch(System.Exception e)
		{
			writeme.Close();
			Debug.Log(e);
			return e.ToString();
		}
	}
	
	public void LoadGame(string gameFolder)
	{
		Transform chunkMgr = worldObjMgr.GetComponent<WorldManager>().chunkMgrObj; // ref used only for spawn location
		
		float ChunkVoxelSize = chunkMgr.GetComponent<ChunkManager>().voxelSize; // used to nudge position
		
		// Fails if the file is missing; no exception is caught here.
		StreamReader readme = File.OpenText("saves/"+gameFolder+"/tr.sav");
		
		// read how many there are so we know how many {read dat, new Tree, readdat, newt...}
		
		int treeCount = int.Parse (readme.ReadLine());
		int shrubCount = int.Parse (readme.ReadLine());
		
		for (int i = 0; i < treeCount; i++)
		{
			// read line
			string line = readme.ReadLine();
			
			// split data
			string[] data = line.Split("/"[0]);
			
			// convert to ints, floats...
			int x = int.Parse(data[0]);
			int y = int.Parse(data[1]);
			int z = int.Parse(data[2]);
			int cx = int.Parse(data[3]);
			int cy = int.Parse(data[4]);
			int cz = int.Parse(data[5]);
			
			// example tree obj
			Transform temp = Instantiate(treeObject, Vector3.zero, Quaternion.identity) as Transform;
			
			// parent, and use only the index to update body position... then nudge it a bit to sit on block
			temp.transform.parent = chunkMgr.GetComponent<ChunkManager>().chunkArray[x, y, z].chunkObj.transform;
			temp.GetComponent<TreeFlora>().GUIMgrObj = worldObjMgr.GetComponent<WorldManager>().GUIMgrObj; // early gui binding
			// Centers the tree on its block and raises it one voxel to sit on top. For example,
			// with a voxel size of 1 and block (3,3,3), the local position is (3.5,4,3.5).
			temp.localPosition = new Vector3((cx * ChunkVoxelSize) + ChunkVoxelSize/2, (cy * ChunkVoxelSize) + ChunkVoxelSize, (cz * ChunkVoxelSize) + ChunkVoxelSize/2); // update position to +chunk +offset
			
			temp.GetComponent<TreeFlora>().blockPos = new Vector3(cx, cy, cz);
			temp.GetComponent<TreeFlora>().chunkPos = new Vector3(x, y, z);
			// The integer Random.Range excludes the max, so the type is 1 or 2.
			temp.GetComponent<TreeFlora>().type = Random.Range(1,3); // randon type
			
			// register it, save its index
			temp.GetComponent<TreeFlora>().treeIndex = AddTree(temp);
			
			// set its health
			temp.GetComponent<TreeFlora>().health = float.Parse(data[6]); // health
			
			// add it if necessary
			if (data.Length > 8)
			{
				if (bool.Parse(data[7]) == true) // inchopque
				{
					temp.GetComponent<TreeFlora>().inChopQue = true;
					
					// add to list
					AddToChopQue(temp.GetComponent<TreeFlora>().treeIndex);
				}
			}
			
			// Init runs after position and index are set.
			temp.GetComponent<TreeFlora>().Init(); // update nav
		} // end for loop
		
		for (int i = 0; i < shrubCount; i++)
		{
			// read line
			string line = readme.ReadLine();
			
			// split data
			string[] data = line.Split("/"[0]);
			
			// convert to ints, floats...
			int x = int.Parse(data[0]);
			int y = int.Parse(data[1]);
			int z = int.Parse(data[2]);
			int cx = int.Parse(data[3]);
			int cy = int.Parse(data[4]);
			int cz = int.Parse(data[5]);
			
			// example shrub obj
			Transform temp = Instantiate(shrubObject, Vector3.zero, Quaternion.identity) as Transform;
			
			// parent, and use only the index to update body position... then nudge it a bit to sit on block
			temp.transform.parent = chunkMgr.GetComponent<ChunkManager>().chunkArray[x, y, z].chunkObj.transform;
			temp.GetComponent<Shrub>().GUIMgrObj = worldObjMgr.GetComponent<WorldManager>().GUIMgrObj; // early gui binding
			temp.localPosition = new Vector3((cx * ChunkVoxelSize) + ChunkVoxelSize/2, (cy * ChunkVoxelSize) + ChunkVoxelSize, (cz * ChunkVoxelSize) + ChunkVoxelSize/2); // update position to +chunk +offset
			
			temp.GetComponent<Shrub>().blockPos = new Vector3(cx, cy, cz);
			temp.GetComponent<Shrub>().chunkPos = new Vector3(x, y, z);
			
			// register it, save its index
			temp.GetComponent<Shrub>().shrubIndex = AddShrub(temp);
			
			temp.GetComponent<Shrub>().berryCount = int.Parse(data[6]); // berries
			// add it if necessary
			if (data.Length > 8)
			{
				if (bool.Parse(data[7]) == true) // inchopque
				{
					temp.GetComponent<Shrub>().inChopQue = true;
					
					// add to list
					AddToDeBushQue(temp.GetComponent<Shrub>().shrubIndex);
				}
			}
			
			// The true argument skips spawn handling for a loaded shrub.
			temp.GetComponent<Shrub>().Init(true); // update nav, skip spawn
			
			
		}
		
		readme.Close();
	}
}
