/*
 * Handles a unit's search-and-work behaviour for animals, fishing, crafting, tree cutting and
 * combat targeting. FindFish, FindCraftingWork, FindTrees and CheckForEnemies each pick a target
 * and store it in shared fields such as workingDesignation, workingChunk, workingBlock and
 * workArray. Each then either starts a walk or sets action to "working". LiveStockWork adds
 * Time.deltaTime to workingPace on each call, so an animal job finishes once the calls have summed
 * past a threshold in seconds. craftType selects the animal job and is reset to 0 when the job
 * ends or is dropped; resources go to ResourceManager, and messages go to GUIManager when
 * preferences[10] is on.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UnitController : MonoBehaviour {

	/// <summary>
	/// Advances the animal job chosen by craftType on workingDesignation, which must carry a
	/// WildFauna. 1 tames with a Shepherd's Crook, 2 collects products, 3 butchers with a Hunting
	/// Knife, and any other value releases the animal. Each working branch sets the animal's action
	/// to idle, so it holds still while the unit works.
	/// </summary>
	public void LiveStockWork()
	{
		if(craftType == 1 && weaponR != null && weaponR.GetComponent<Equipment>().equipmentName == "Shepherd's Crook")
		{
			// Taming is dropped once the animal is more than 8 units away; clearing beingGathered
			// lets other units claim it again.
			if(Vector3.Distance(workingDesignation.position, transform.position) > 8f)
			{
				Wait(0.5f);
				workingDesignation.GetComponent<WildFauna>().beingGathered = false;
				workingDesignation = null;
				craftType = 0;
				
				return;
			}

			// The work cell is copied from the animal on every call, so FaceMyWork turns toward
			// where the animal stands now.
			workingBlock = workingDesignation.GetComponent<WildFauna>().currentBlock;
			workingChunk = workingDesignation.GetComponent<WildFauna>().currentChunk;
			
			FaceMyWork();
			
			animation.CrossFade("tame", 0.1f);
			
			// workingPace counts seconds of work, and workPercent is its fraction of the 6-second
			// total; for example, 3 s gives 0.5.
			workingPace += 1 * Time.deltaTime;
			workPercent = workingPace / 6;
			
			workingDesignation.GetComponent<WildFauna>().action = "idle";
			
			if(workingPace > 6)
			{
				GainEXP(15);
				
				workingDesignation.GetComponent<WildFauna>().taggedDomesticated = false;
				
				// Picks the ground under a point 0.2 ahead of and 0.4 above the unit, casting
				// down. The returned chunk and block become the animal's path goal, and
				// unitToFollow makes this unit the one it follows.
				Vector3[] pickArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(transform.position + (transform.forward * 0.2f) + new Vector3(0, 0.4f, 0), Vector3.down, false);
				workingDesignation.GetComponent<WildFauna>().unitToFollow = transform;
				if(workingDesignation.GetComponent<WildFauna>().FindPath(pickArray[0], pickArray[1]))
				{
					workingDesignation.GetComponent<WildFauna>().FixPosition();
					workingDesignation.GetComponent<WildFauna>().action = "walking";
					workingDesignation.GetComponent<WildFauna>().CheckNextBlockInPath();
				}
				
				Wait(0.5f);
			}
		}
		else if(craftType == 2)
		{
			// Collecting continues only while the unit stands on a block next to the animal's
			// current block; otherwise the job is released.
			if(!CheckStandingOnNeighbor(workingDesignation.GetComponent<WildFauna>().currentChunk, workingDesignation.GetComponent<WildFauna>().currentBlock))
			{
				Wait(0.5f);
				workingDesignation.GetComponent<WildFauna>().beingGathered = false;
				workingDesignation = null;
				craftType = 0;
				
				return;
			}

			workingBlock = workingDesignation.GetComponent<WildFauna>().currentBlock;
			workingChunk = workingDesignation.GetComponent<WildFauna>().currentChunk;

			FaceMyWork();
			
			animation.CrossFade("gather", 0.1f);
			
			workingPace += 1 * Time.deltaTime;
			workPercent = workingPace / 60;
			
			workingDesignation.GetComponent<WildFauna>().action = "idle";
			
			// After 60 seconds, each product whose counter is above 1 is collected and its counter
			// zeroed, so a counter of exactly 1 yields nothing.
			if(workingPace > 60)
			{
				if(workingDesignation.tag == "Chicken")
				{
					if(workingDesignation.GetComponent<WildFauna>().resourceCounter > 1)
					{
						GainEXP(25);
						
						// The base yield is 1 to 3, because the integer Random.Range excludes its
						// upper bound. Each following roll draws 0 to 19 and adds one on a hit.
						// With levelHerder 2 the thresholds are 10, 5, 2 and 1, giving 50%, 25%,
						// 10% and 5%, so at most 4 is added.
						int amountToAdd = Random.Range(1, 4);
						
						if(Random.Range(0, 20) < levelHerder * 5)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder * 2.5f)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder * 0.5f)
							amountToAdd += 1;
						
						workingDesignation.GetComponent<WildFauna>().resourceCounter = 0;
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(7, amountToAdd);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + amountToAdd + " Feathers.", transform);
					}
					
					if(workingDesignation.GetComponent<WildFauna>().resourceCounter2 > 1)
					{
						GainEXP(25);
						
						// The base is 2 to 4, before the same four herding bonuses.
						int amountToAdd = Random.Range(2, 5);
						
						if(Random.Range(0, 20) < levelHerder * 5)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder * 2.5f)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder * 0.5f)
							amountToAdd += 1;
						
						workingDesignation.GetComponent<WildFauna>().resourceCounter2 = 0;
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, amountToAdd);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + amountToAdd + " Food (Eggs).", transform);
					}
				}
				else if(workingDesignation.tag == "Sheep")
				{
					GainEXP(25);
					
					if(workingDesignation.GetComponent<WildFauna>().resourceCounter > 1)
					{
						// The base is 3 to 5, before the herding bonuses.
						int amountToAdd = Random.Range(3, 6);
						
						if(Random.Range(0, 20) < levelHerder * 5)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder * 2.5f)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder)
							amountToAdd += 1;
						
						if(Random.Range(0, 20) < levelHerder * 0.5f)
							amountToAdd += 1;
						
						workingDesignation.GetComponent<WildFauna>().resourceCounter = 0;
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(124, amountToAdd);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + amountToAdd + " Wool.", transform);
					}
				}
				else if(workingDesignation.tag == "Boar")
				{
					GainEXP(25);
					
					if(workingDesignation.GetComponent<WildFauna>().resourceCounter > 1)
					{
						// The base is 2 to 3, before the herding bonuses.
						int amountMeat = Random.Range(2, 4);
						
						if(Random.Range(0, 20) < levelHerder * 5)
							amountMeat += 1;
						
						if(Random.Range(0, 20) < levelHerder * 2.5f)
							amountMeat += 1;
						
						if(Random.Range(0, 20) < levelHerder)
							amountMeat += 1;
						
						if(Random.Range(0, 20) < levelHerder * 0.5f)
							amountMeat += 1;
						
						workingDesignation.GetComponent<WildFauna>().resourceCounter = 0;
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(8, amountMeat);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountMeat + " Animal Hair.", transform);
					}
				}
				
				Wait(0.5f);
			}
		}
		else if(craftType == 3)
		{
			// Butchering needs a Hunting Knife in the right hand; without one, the animal is
			// released after a 1.5 second wait.
			if(weaponR != null && weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife")
			{
				if(!CheckStandingOnNeighbor(workingDesignation.GetComponent<WildFauna>().currentChunk, workingDesignation.GetComponent<WildFauna>().currentBlock))
				{
					Wait(0.5f);
					workingDesignation.GetComponent<WildFauna>().beingGathered = false;
					workingDesignation = null;
					craftType = 0;
					
					return;
				}

				workingBlock = workingDesignation.GetComponent<WildFauna>().currentBlock;
				workingChunk = workingDesignation.GetComponent<WildFauna>().currentChunk;
				
				FaceMyWork();
				
				animation.CrossFade("hunt", 0.1f);
				
				workingPace += 1 * Time.deltaTime;
				// Butchering completes after 1.5 seconds of work.
				workPercent = workingPace / 1.5f;
				
				workingDesignation.GetComponent<WildFauna>().action = "idle";
				
				if(workingPace > 1.5f)
				{
					// Meat starts at 2 and can gain up to four bonuses; with levelHerder 4 the
					// thresholds are 8, 4, 2 and 1. The by-product starts at 0 to 2, and fat
					// starts at 0 with two chances, so either may stay 0, and then nothing is
					// added for it.
					int amountMeat = 2;

					if(Random.Range(0, 20) < levelHerder * 2)
						amountMeat += 1;

					if(Random.Range(0, 20) < levelHerder)
						amountMeat += 1;
					
					if(Random.Range(0, 20) < levelHerder * 0.5f)
						amountMeat += 1;
					
					if(Random.Range(0, 20) < levelHerder * 0.25f)
						amountMeat += 1;
					
					int amountOther = Random.Range(0,3);
					
					if(Random.Range(0, 20) < levelHerder * 5)
						amountOther += 1;

					if(Random.Range(0, 20) < levelHerder * 2.5f)
						amountOther += 1;
					
					if(Random.Range(0, 20) < levelHerder)
						amountOther += 1;
					
					if(Random.Range(0, 20) < levelHerder * 0.5f)
						amountOther += 1;

					int amountFat = 0;

					if(Random.Range(0, 20) < levelHerder * 5)
						amountFat += 1;
					
					if(Random.Range(0, 20) < levelHerder * 0.5f)
						amountFat += 1;

					workingPace = 0;
					
					// Boar and sheep add one meat over the shared roll and clear
					// unpathableIndexes, so animals skipped earlier as unreachable can be tried
					// again; chickens keep the base roll.
					if(workingDesignation.tag == "Boar")
					{
						amountMeat += 1;
						
						GainEXP(15);
						
						unpathableIndexes.Clear();
						
						action = "idle";
						
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, amountMeat);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountMeat + " Food. (Pork)", transform);
						
						if(amountOther > 0)
						{
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(8, amountOther);
							
							if(preferences[10])
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountOther + " Animal Hair.", transform);
						}
						
						if(amountFat > 0)
						{
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, amountFat);
							
							if(preferences[10])
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountFat + " Animal Fat.", transform);
						}
					}
					if(workingDesignation.tag == "Sheep")
					{
						amountMeat += 1;
						
						GainEXP(15);
						
						unpathableIndexes.Clear();
						
						action = "idle";
						
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, amountMeat);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountMeat + " Food. (Mutton)", transform);

						if(amountOther > 0)
						{
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(124, amountOther);
							
							if(preferences[10])
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountOther + " Wool.", transform);
						}
						
						if(amountFat > 0)
						{
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, amountFat);
							
							if(preferences[10])
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountFat + " Animal Fat.", transform);
						}
					}
					if(workingDesignation.tag == "Chicken")
					{
						GainEXP(15);
						
						action = "idle";
						
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, amountMeat);
						
						if(preferences[10])
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountMeat + " Food. (Poultry)", transform);
						
						if(amountOther > 0)
						{
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(7, amountOther);
							
							if(preferences[10])
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountOther + " Feathers.", transform);
						}
						
						if(amountFat > 0)
						{
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, amountFat);
							
							if(preferences[10])
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amountFat + " Animal Fat.", transform);
						}
					}
					
					// The carcass is removed through UnitManager while workingDesignation still
					// refers to it, which is why the reference is cleared only afterwards.
					unitMgrObj.GetComponent<UnitManager>().RemoveAnimal(workingDesignation);
					
					workingDesignation = null;
						
					craftType = 0;
					
					Wait(0.5f);
				}
			}
			else
			{
				Wait(1.5f);
				
				workingDesignation.GetComponent<WildFauna>().beingGathered = false;
				workingDesignation = null;
					
				craftType = 0;
			}
		}
		else
		{
			// Any other craftType releases the animal and resets the job.
			Wait(1.5f);
			
			workingDesignation.GetComponent<WildFauna>().beingGathered = false;
			workingDesignation = null;
				
			craftType = 0;
		}
	}

	/// <summary>
	/// Looks for a fishing spot through the WaterManager on the chunk manager's waterChunk, then
	/// either starts working at once or walks there. Only an empty right hand is refused; the
	/// item's type is not checked here.
	/// </summary>
	public void FindFish()
	{
		if(weaponR == null)
		{
			AddBubble("I need a fishing pole.", false);

			Wait(3);
			
			return;
		}
		
		// A null result means no spot was found; otherwise element 0 is the chunk and element 1
		// the block of the water cell.
		workArray = chunkMgrObj.GetComponent<ChunkManager>().waterChunk.GetComponent<WaterManager>().FindFish(transform);

		if(workArray == null)
		{
			AddBubble("I cannot find anywhere to fish.", false);

			Wait(3);
			
			return;
		}
		
		workingChunk = workArray[0];
		workingBlock = workArray[1];

		Debug.Log(workArray[0] + " " + workArray[1]);
		
		// When the unit is already adjacent, work starts in place with craftingStage reset to 0.
		if(CheckStandingOnNeighbor(workingChunk, workingBlock))
		{
			action = "working";
			
			craftingStage = 0;
			
			workingDesignation = chunkMgrObj.GetComponent<ChunkManager>().waterChunk;
		}
		else
		{
			if(PathtoNeighborFish(workingChunk, workingBlock))
			{	
				craftingStage = 0;
				StartWalking();
				
				workingDesignation = chunkMgrObj.GetComponent<ChunkManager>().waterChunk;
			}
			else
			{
				// When no path exists, all work is stopped before the wait.
				StopAllWork();

				Wait(1.5f);
			}
		}
	}

	/// <summary>
	/// Prefers building a structure over crafting: FindStructures is tried first, then
	/// FindCraftables, and with neither the unit waits 3 seconds. Both progress counters are zeroed
	/// on every call.
	/// </summary>
	public void FindCraftingWork()
	{
		if(weaponR == null && preferences[3])
		{
			ReEquip(0);
		}

		workingPace = 0;
		workPercent = 0;

		// FindStructures runs even when weaponR is null, because it is the left operand; a true
		// result with no tool falls through to the crafting test. The lines below read
		// workingDesignation, so this branch relies on it being set whenever FindStructures
		// returns true.
		if(craftMgrObj.GetComponent<CraftingManager>().FindStructures(transform) && weaponR != null)
		{
			craftType = 1;

			// A structure of any shape other than 1X1 supplies a chunk and block pair through
			// GetWorkingPositions; null means none is available, so the unit stops and waits 2
			// seconds. A 1X1 structure is approached through a neighbor of workingChunk and
			// workingBlock.
			if(workingDesignation.GetComponent<BuildStructure>().shape != "1X1")
			{
				Vector3[] neighborArray = workingDesignation.GetComponent<BuildStructure>().GetWorkingPositions(transform);

				if(neighborArray == null)
				{
					StopAllWork();

					Wait(2.0f);

					return;
				}

				FindPath(neighborArray[0], neighborArray[1], false);
			}
			else
			{
				PathToClosestNeighbor(workingChunk, workingBlock, false);
			}
		
			workingDesignation.GetComponent<BuildStructure>().beingBuilt = true;

			StartWalking();

			craftMgrObj.GetComponent<CraftingManager>().RemoveWorker(transform);
		
			// craftingStage -1 marks building work, and the crafting branch below turns it back to
			// 0.
			craftingStage = -1;
		}
		else if(craftMgrObj.GetComponent<CraftingManager>().FindCraftables(transform))
		{
			if(craftingStage == -1)
				craftingStage += 1;
			
			craftType = 2;

			// With stages left, the unit walks to the station; with none, it works where it
			// stands.
			if(totalCraftStages > 0)
			{
				if(workingDesignation.GetComponent<BuildStructure>().shape != "1X1")
				{
					Vector3[] neighborArray = workingDesignation.GetComponent<BuildStructure>().GetWorkingPositions(transform);
					
					if(neighborArray == null)
					{
						StopAllWork();

						Wait(2.0f);

						return;
					}

					FindPath(neighborArray[0], neighborArray[1], false);
				}
				else
				{
					PathToClosestNeighbor(workingChunk, workingBlock, false);
				}

				workingDesignation.GetComponent<BuildStructure>().beingUsed = true;
				workingDesignation.GetComponent<BuildStructure>().crafter = transform;

				// A forge without fuel is released and a message is posted. The unit stops all
				// work only when craftingStage is still 0.
				if(workingDesignation.gameObject.tag == "Forge" && !workingDesignation.GetComponent<BuildStructure>().hasFuel)
				{
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(workingDesignation.GetComponent<BuildStructure>().givenName + " needs fuel in order for " + unitName + " to continue crafting.", workingDesignation, true);

					workingDesignation.GetComponent<BuildStructure>().crafter = null;
					workingDesignation.GetComponent<BuildStructure>().beingUsed = false;
					
					if(craftingStage == 0)
						StopAllWork();
					
					Wait(3);
					
					return;
				}
				
				StartWalking();
			}
			else
			{
				action = "working";
			}
		}
		else
		{
			Wait(3);
		}
	}

	/// <summary>
	/// Chooses a tree or bush to cut and walks to it. Without preferences[9], only queued entries
	/// from chopQue or deBushQue are taken; with it, the closest tree is the fallback whenever the
	/// queue yields nothing.
	/// </summary>
	public bool FindTrees()
	{
      		// Without a tool, the unit waits 2 to 3 seconds and then re-equips if preferences[3]
      		// allows, or else asks for an axe.
      		if(weaponR == null)
		{
			Wait(UnityEngine.Random.Range(2f, 3f));

			if(preferences[3])
			{
				ReEquip(0);
			}
			else
			{
				AddBubble("I need an axe.", false);
			}

			return false;
		}
		
		if(!preferences[9])
		{
			if(terrainMgrObj.GetComponent<TerrainObjectManager>().chopQue.Count > 0 || terrainMgrObj.GetComponent<TerrainObjectManager>().deBushQue.Count > 0)
			{
				workArray = terrainMgrObj.GetComponent<TerrainObjectManager>().GetQuedTree(transform);
				if(workArray == null)
				{
					AddBubble("There are no trees set to be chopped.", false);

					Wait(UnityEngine.Random.Range(2f, 3f));
					
					return false;
				}
			}
			else
			{
				AddBubble("There are no trees set to be chopped.", false);

				Wait(UnityEngine.Random.Range(2f, 3f));
				
				return false;
			}
		}
		else
		{
			if(terrainMgrObj.GetComponent<TerrainObjectManager>().chopQue.Count > 0 || terrainMgrObj.GetComponent<TerrainObjectManager>().deBushQue.Count > 0)
			{
				workArray = terrainMgrObj.GetComponent<TerrainObjectManager>().GetQuedTree(transform);
				if(workArray == null)
				{
					workArray = terrainMgrObj.GetComponent<TerrainObjectManager>().FindClosestTree(transform);
				}
			}
			else
			{
				workArray = terrainMgrObj.GetComponent<TerrainObjectManager>().FindClosestTree(transform);
			}
		}
		
		if(workArray != null)
		{
			workingPace = 0;
			
			// workArray[2].x is the index into treeObjects or shrubObjects, and workArray[2].y
			// equal to 1 marks a bush.
			designationBlock = (int)workArray[2].x;
			bush = false;
			stump = false;
		}
		else
		{
			Wait(UnityEngine.Random.Range(3f, 4f));

			return false;
		}

		if(workArray[2].y == 1)
			bush = true;
		else
		{
			bush = false;
			
			// A tree in the seed stage is treated as a stump.
			if(terrainMgrObj.GetComponent<TerrainObjectManager>().treeObjects[designationBlock].GetComponent<TreeFlora>().stage == "seed")
			{
				stump = true;
			}
			else
			{
				stump = false;
			}
		}
		
		workingChunk = workArray[0] + Vector3.up;
		workingBlock = workArray[1];
		
		// The tree or shrub is claimed with its being-cut flag and chopper only after a path is
		// found, so a failed path leaves it free for others.
		if(PathToClosestNeighbor(workingChunk, workingBlock, true))
		{
			if(bush)
			{
				terrainMgrObj.GetComponent<TerrainObjectManager>().shrubObjects[designationBlock].GetComponent<Shrub>().beingDeBushed = true;
				terrainMgrObj.GetComponent<TerrainObjectManager>().shrubObjects[designationBlock].GetComponent<Shrub>().chopper = transform;
			}
			else
			{
				terrainMgrObj.GetComponent<TerrainObjectManager>().treeObjects[designationBlock].GetComponent<TreeFlora>().beingChopped = true;
				terrainMgrObj.GetComponent<TerrainObjectManager>().treeObjects[designationBlock].GetComponent<TreeFlora>().chopper = transform;
			}

			StartWalking();
		}
		else
		{
			AddBubble("I can't find my way to the next tree.", false);

			Wait(3);
		}
		
		return false;
	}

	/// <summary>
	/// Starts a shot at target. It clears shotFired for a fresh shot, faces the target
	/// horizontally, and rewinds the shoot clip to its start so the clip replays even if it was
	/// already playing.
	/// </summary>
	public void Hunt()
	{
		action = "shooting";
		
		shotFired = false;
		
		LookAtIgnoreHeight(target.position);
		
		animation.CrossFade("shoot", 0.1f);
        	animation["shoot"].normalizedTime = 0f;
	}

	/// <summary>
	/// Reports enemies within 4 units that are not yet spotted, not dead or pinned, and in line of
	/// sight, through a GUI message and UnitManager.EnemySpotted. Dead units, migrants and
	/// merchants skip the scan.
	/// </summary>
	public void SpotEnemies()
	{
		if(action == "dead" || migrant || profession == "Merchant")
			return;
		
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, 4f);
		
		foreach(Collider col in hitColliders)
		{
			if(col.transform.tag == "Goblin" || col.transform.tag == "Skeleton" || col.transform.tag == "Necromancer" || col.transform.tag == "Spider" || col.transform.tag == "Wolf")
			{
				if(!col.GetComponent<Enemy>().spotted && col.GetComponent<Enemy>().action != "dead" && col.GetComponent<Enemy>().action != "pinned")
				{
					if(chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, 
				        col.GetComponent<Enemy>().currentChunk, col.GetComponent<Enemy>().currentPosition, false, Vector3.zero))
					{
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine("A " + col.transform.GetComponent<Enemy>().unitName + " has been spotted by " + unitName + ".", col.transform, true);
				
						unitMgrObj.GetComponent<UnitManager>().EnemySpotted(col.transform);
					}
				}
			}
		}
	}

	/// <summary>
	/// Scans nearby colliders to pick a target and sets enemyInRange or huntInRange. It returns
	/// true only after starting a walk toward or around an animal; finding an enemy or a training
	/// target returns false with target set.
	/// </summary>
	public bool CheckForEnemies()
	{
		// Infantry with preferences[42] return at once when FindSiegeWeapons succeeds; that call
		// is made only when the first two tests pass.
		if(profession == "Infantry" && preferences[42] && FindSiegeWeapons())
			return false;
		
		if(weaponR == null)
			return false;

		Collider[] hitColliders;
		
		// Ranged units search within bowRange from a centre 2.5 units lower, while others use a
		// 4-unit sphere.
		if((profession == "Forager" && weaponL != null) || profession == "Archer")
		{
			hitColliders = Physics.OverlapSphere(transform.position + new Vector3(0,-2.5f,0), bowRange);
		}
		else
		{
			hitColliders = Physics.OverlapSphere(transform.position, 4f);
		}
		
		target = null;
		
		huntInRange = false;
		enemyInRange = false;

		// dist holds the nearest distance found so far, so the closest valid hit becomes the
		// target.
		float dist = 1000f;

		foreach (Collider col in hitColliders)
		{
			if(col.transform.tag == "Goblin" || col.transform.tag == "Skeleton" || col.transform.tag == "Necromancer" || col.transform.tag == "Spider" || col.transform.tag == "Wolf")
			{
				// When the current target is a training target, dist is reset to 1000, so any live
				// enemy replaces it regardless of distance.
				if(target)
				{
					if(target.tag == "ArcherTarget" || target.tag == "Dummy")
					{
						dist = 1000f;
					}
				}
				
				if(col.GetComponent<Enemy>().action != "dead" && col.GetComponent<Enemy>().action != "pinned")
				{
					if(Vector3.Distance(transform.position, col.transform.position) < dist)
					{
						enemyInRange = true;
						target = col.transform;
						dist = Vector3.Distance(transform.position, col.transform.position);
					}
				}
			}
			else
			{
				// Archery targets (preferences[2], archers only) and dummies (preferences[8],
				// infantry only) count only when built, and they set the unit idle.
				if(col.transform.tag == "ArcherTarget" && preferences[2] && profession == "Archer" && col.GetComponent<BuildStructure>().isBuilt && Vector3.Distance(transform.position, col.transform.position) < dist)
				{
					enemyInRange = true;
					target = col.transform;
					action = "idle";
					animation.CrossFade("idle", 0.1f);
					dist = Vector3.Distance(transform.position, col.transform.position);
				}
				
				if(col.transform.tag == "Dummy" && preferences[8] && profession == "Infantry" && col.GetComponent<BuildStructure>().isBuilt && Vector3.Distance(transform.position, col.transform.position) < dist)
				{
					enemyInRange = true;
					target = col.transform;
					action = "idle";
					animation.CrossFade("idle", 0.1f);
					dist = Vector3.Distance(transform.position, col.transform.position);
				}

				// Animals are hunted by tag when their preference flag is on. Only foragers hunt,
				// and only while no enemy has been found earlier in the scan; domesticated animals
				// and animals following a unit are skipped.
				if(((col.transform.tag == "Chicken" && preferences[6]) || (col.transform.tag == "Boar" && preferences[7]) || (col.transform.tag == "Sheep" && preferences[41])))
				{
					if(profession == "Forager" && !enemyInRange)
					{
						if(col.GetComponent<WildFauna>().domesticated || col.GetComponent<WildFauna>().unitToFollow != null)
							continue;

						// A dead animal not yet claimed is claimed and walked to, with
						// designationBlock set to -1; finding one already claimed ends the whole
						// scan with false.
						if(col.GetComponent<WildFauna>().action == "dead")
						{
							if(!col.transform.GetComponent<WildFauna>().beingGathered)
							{
								workArray = col.transform.GetComponent<WildFauna>().GetPosition();
												
								col.transform.GetComponent<WildFauna>().beingGathered = true;
								
								workingChunk = workArray[0];
								workingBlock = workArray[1];
								designationBlock = -1;
							
								workingDesignation = col.transform;
								target = col.transform;
							
								PathToClosestNeighbor(workingChunk, workingBlock, false);
								
								StartWalking();

								return true;
							}

							return false;
						}
						else
						{
							// Without a Hunting Knife, the forager shoots instead, and CheckLOS
							// gets the animal's forward vector while it walks, else zero. Out of
							// sight, the unit walks to a random ground spot up to 0.8 units off on
							// x and z to find a view; in sight, it sets huntInRange and stays
							// idle.
							if(weaponR.GetComponent<Equipment>().equipmentName != "Hunting Knife")
							{
								Vector3[] animalPos = col.transform.GetComponent<WildFauna>().GetPosition();
								Vector3 dir;
								if(col.transform.GetComponent<WildFauna>().action == "walking")
									dir = col.transform.forward;
								else
									dir = Vector3.zero;

								if(!chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, animalPos[0], animalPos[1], false, dir))
								{
									Vector3[] pickArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x+Random.Range(-0.8f, 0.8f), worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z+Random.Range(-0.8f, 0.8f)), Vector3.down, false);
									if(!PathToClosestNeighbor(pickArray[0], pickArray[1], false))
										return false;

									StartWalking();

									return true;
								}
								else
								{
									huntInRange = true;
									target = col.transform;
									action = "idle";
								
									return false;
								}
							}
							
							// With a knife, the unit approaches the animal unless its UnitManager
							// index is in unpathableIndexes; a failed path adds the index, so
							// later scans skip that animal.
							if(!unpathableIndexes.Contains(unitMgrObj.GetComponent<UnitManager>().GetAnimalIndex(col.transform)))
							{
								workArray = col.transform.GetComponent<WildFauna>().GetPosition();
								
								workingChunk = workArray[0];
								workingBlock = workArray[1];
							
								workingDesignation = col.transform;
								target = col.transform;
							
								designationBlock = unitMgrObj.GetComponent<UnitManager>().GetAnimalIndex(target);
							
								if(!PathToClosestNeighbor(workingChunk, workingBlock, false))
								{
									unpathableIndexes.Add(designationBlock);
									Wait(0.5f);
								}
								else
								{
									StartWalking();

									return true;
								}
							}
						}
					}
				}
			}		
		}
		
		return false;
	}
}
