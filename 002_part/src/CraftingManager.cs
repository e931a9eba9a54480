/*
 * Keeps the colony's work queues: structures waiting to be built, items waiting to be crafted
 * along with the unit that has claimed each one, and the built structures, workshops and beds that
 * units look up. Units call the Find methods to pick a job, and those methods write the target,
 * location and timing into the unit's UnitController. CraftResource then settles a finished craft
 * against ResourceManager stock, and StructureIsBuilt or CancelConstruction take entries out of
 * the build queue. Removing an entry from the build or crafting queue lowers the stored position
 * of each later entry. SaveGame and LoadGame write and read these lists in one fixed order as
 * slash-separated text.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using System.Linq;

public class CraftingManager : MonoBehaviour {
	/// <summary>
	/// Built workshop structures; FindWorkShops matches them by tag.
	/// </summary>
	public List<Transform> workshops;
	/// <summary>
	/// Structures that are placed but not yet built; a unit's designationBlock and each structure's
	/// arrayPos refer to positions in this list.
	/// </summary>
	public List<Transform> structuresQue;
	/// <summary>
	/// Items waiting to be crafted. This list is index-aligned with workersQue: AddCraft and
	/// CraftResource add and remove entries in both lists together.
	/// </summary>
	public List<Transform> craftingQue;
	/// <summary>
	/// The unit that has claimed the crafting entry at the same index, or null if the entry is
	/// unclaimed; FindCraftables only offers null slots.
	/// </summary>
	public List<Transform> workersQue;
	/// <summary>
	/// Finished structures; LoadGame sets each one's arrayPos to its index here.
	/// </summary>
	public List<Transform> builtStructures;
	/// <summary>
	/// Built beds that FindBed searches.
	/// </summary>
	public List<Transform> bedStructures;
	public List<Transform> chairtructures;
	public Transform GUIMgrObj, designMgrObj, resourceMgrObj, chunkMgrObj, unitMgrObj, goblinFireObj;
	
	void Start () {
	}
	
	void Update () {
	}
		
	//public functions
	public void AddCraft (Transform craftObject) {
		// Adding a null worker keeps workersQue the same length as craftingQue, so the new entry
		// starts unclaimed.
		craftingQue.Add(craftObject);
		workersQue.Add(null);
	}
	
	public int AddStructure (Transform structureObj) {
		structuresQue.Add(structureObj);
		structureObj.GetComponent<BuildStructure>().craftMgrObj = transform;
		// Both designation kinds are reparsed and their meshes rebuilt after every added
		// structure, including each one restored by LoadGame.
		designMgrObj.GetComponent<DesignManager>().ParseDesignation(1);
		designMgrObj.GetComponent<DesignManager>().RebuildDesignationMesh(1);
		designMgrObj.GetComponent<DesignManager>().ParseDesignation(2);
		designMgrObj.GetComponent<DesignManager>().RebuildDesignationMesh(2);
		// The return value is the new entry's position, which callers store as the structure's
		// arrayPos.
		return structuresQue.Count-1;
	}
	
	public int AddWorkshop (Transform structureObj) {
		workshops.Add(structureObj);
		return workshops.Count-1;
	}
	
	/// <summary>
	/// Returns the nearest usable bed within 1000 units, or null. A bed is skipped while it is
	/// under construction, when it has no working position for this unit, or while it is in use.
	/// Among the rest, a bed the unit owns by name wins, an assigned bed needs a matching
	/// profession flag, and a free bed is taken as is. A bed that matches none of these cases is
	/// passed over.
	/// </summary>
	public Transform FindBed (Transform unit) {
		if (bedStructures.Count == 0) {
			return null;
		}
		
		int index = -1;
		float distance = 1000;
		
		for (int i = 0; i < bedStructures.Count; i++) {
			if (bedStructures[i].GetComponent<BuildStructure>().beingBuilt) continue;
			if (bedStructures[i].GetComponent<BuildStructure>().GetWorkingPositions(unit) == null) continue;
			
			float testDist = Vector3.Distance(unit.position, bedStructures[i].transform.position);
			
			if (testDist < distance && !bedStructures[i].GetComponent<BuildStructure>().beingUsed) {
				if (bedStructures[i].GetComponent<BuildStructure>().bedOwned &&
					bedStructures[i].GetComponent<BuildStructure>().ownerName == unit.GetComponent<UnitController>().unitName) {
					index = i;
					// Distances are never negative, so once distance is below zero no later bed
					// can pass testDist < distance, and the owned bed stays chosen. The owned bed
					// must still be nearer than the best bed found before it: an owned bed at 20
					// that comes after a free bed at 5 is not taken.
					distance = -0.5f;
					continue;
				}
				
				if (bedStructures[i].GetComponent<BuildStructure>().bedAssigned) {
					if (checkProfessionAssignment (unit, bedStructures[i])) {
						index = i;
						distance = testDist;
					}
					continue;
				}
				
				if (bedStructures[i].GetComponent<BuildStructure>().bedFree) {
					index = i;
					distance = testDist;
					continue;
				}
			}
		}
		
		if (index != -1) {
			return bedStructures[index];
		}
		
		return null;
	}
	
	/// <summary>
	/// Maps the unit's profession text to the matching flag on the structure. Professions must
	/// match these strings exactly, including "Stone Mason" and "Wood Chopper" with spaces; any
	/// other profession gives false.
	/// </summary>
	public bool checkProfessionAssignment (Transform unit, Transform structure) {
		string profession = unit.GetComponent<UnitController>().profession;
		
		if (profession == "Archer") {
			if (structure.GetComponent<BuildStructure>().archer) return true;
		} else if (profession == "Blacksmith") {
			if (structure.GetComponent<BuildStructure>().blacksmith) return true;
		} else if (profession == "Builder") {
			if (structure.GetComponent<BuildStructure>().builder) return true;
		} else if (profession == "Carpenter") {
			if (structure.GetComponent<BuildStructure>().carpenter) return true;
		} else if (profession == "Engineer") {
			if (structure.GetComponent<BuildStructure>().engineer) return true;
		} else if (profession == "Farmer") {
			if (structure.GetComponent<BuildStructure>().farmer) return true;
		} else if (profession == "Forager") {
			if (structure.GetComponent<BuildStructure>().forager) return true;
		} else if (profession == "Fisherman") {
			if (structure.GetComponent<BuildStructure>().fisherman) return true;
		} else if (profession == "Infantry") {
			if (structure.GetComponent<BuildStructure>().infantry) return true;
		} else if (profession == "Miner") {
			if (structure.GetComponent<BuildStructure>().miner) return true;
		} else if (profession == "Stone Mason") {
			if (structure.GetComponent<BuildStructure>().stonemason) return true;
		} else if (profession == "Tailor") {
			if (structure.GetComponent<BuildStructure>().tailor) return true;
		} else if (profession == "Trader") {
			if (structure.GetComponent<BuildStructure>().trader) return true;
		} else if (profession == "Herder") {
			if (structure.GetComponent<BuildStructure>().herder) return true;
		} else if (profession == "Wood Chopper") {
			if (structure.GetComponent<BuildStructure>().woodchopper) return true;
		}
		
		return false;
	}
	
	//structure builing by player
	public bool FindStructures (Transform unit) {
		// Picks the nearest queued structure within 1000 units that is not being built, lists the
		// unit's profession among its crafters, and has every resource amount covered by current
		// stock. Nothing is reserved here; stock is only checked.
		if (structuresQue.Count == 0) {
			return false;
		}
		
		// A unit with nothing in weaponR cannot build; Tailors are told they need shears, and all
		// others are told they need a hammer.
		if (unit.GetComponent<UnitController>().weaponR == null) {
			if (unit.GetComponent<UnitController>().profession == "Tailor") {
				unit.GetComponent<UnitController>().AddBubble("I need shears.", false);
			} else {
				unit.GetComponent<UnitController>().AddBubble("I need a hammer.", false);
			}
			return false;
		}
		
		int index = -1;
		float distance = 1000;
		
		for (int i = 0; i < structuresQue.Count; i++) {
			if (structuresQue[i].GetComponent<BuildStructure>().beingBuilt) continue;
			
			float testDist = Vector3.Distance(unit.position, structuresQue[i].transform.position);
			
			if (testDist < distance) {
				for (int j = 0; j < structuresQue[i].GetComponent<BuildStructure>().crafters.Length; j++) {
					if (structuresQue[i].GetComponent<BuildStructure>().crafters[j] == unit.GetComponent<UnitController>().profession) {
						bool hasRequiredResources = true;
						// Each resourceTypes entry indexes the ResourceManager materials table and
						// is compared with the amount at the same index in resourceAmounts.
						for (int g = 0; g < structuresQue[i].GetComponent<BuildStructure>().resourceTypes.Length; g++) {
							if (resourceMgrObj.GetComponent<ResourceManager>().materials[structuresQue[i].GetComponent<BuildStructure>().resourceTypes[g]] <
								structuresQue[i].GetComponent<BuildStructure>().resourceAmounts[g]) {
								hasRequiredResources = false;
							}
						}
						
						if (hasRequiredResources) {
							index = i;
							distance = testDist;
						}
					}
				}
			}
		}
		
		if (index == -1) {
			return false;
		}
		
		// The structure's position in structuresQue goes into designationBlock, so it only stays
		// correct until an earlier entry leaves the queue.
		unit.GetComponent<UnitController>().craftNeedsHammer = true;
		unit.GetComponent<UnitController>().workingDesignation = structuresQue[index];
		unit.GetComponent<UnitController>().designationBlock = index;
		unit.GetComponent<UnitController>().workingChunk = structuresQue[index].GetComponent<BuildStructure>().startingChunk;
		unit.GetComponent<UnitController>().workingBlock = structuresQue[index].GetComponent<BuildStructure>().startingBlock;
		unit.GetComponent<UnitController>().craftingTime = structuresQue[index].GetComponent<BuildStructure>().craftingTime;
		// The structure records its crafter so CancelConstruction can stop that unit's work.
		structuresQue[index].GetComponent<BuildStructure>().crafter = unit;
		
		return true;
	}
	
	/// <summary>
	/// Gives the unit a crafting job, or the next workshop for a job it already holds. With
	/// craftingStage at -1, it claims the first unclaimed entry in queue order (not by distance)
	/// that lists the unit's profession and whose ingredients are in stock. Otherwise it only looks
	/// for a workshop tagged for the current stage of the entry at designationBlock.
	/// </summary>
	public bool FindCraftables (Transform unit) {
		
		if (unit.GetComponent<UnitController>().craftingStage == -1) {
			if (craftingQue.Count == 0) {
				unit.GetComponent<UnitController>().AddBubble("There is nothing queued for me to craft.", false);
				return false;
			}
			
			int index = -1;
			
			for (int i = 0; i < craftingQue.Count; i++) {
				
				if (workersQue[i] == null) {
					for (int j = 0; j < craftingQue[i].GetComponent<Resource>().crafters.Length; j++) {
						if (craftingQue[i].GetComponent<Resource>().crafters[j] == unit.GetComponent<UnitController>().profession) {
							
							bool hasRequiredResources = true;
							for (int g = 0; g < craftingQue[i].GetComponent<Resource>().resourceTypes.Length; g++) {
								if (resourceMgrObj.GetComponent<ResourceManager>().materials[craftingQue[i].GetComponent<Resource>().resourceTypes[g]] < 
								  	craftingQue[i].GetComponent<Resource>().resourceAmounts[g]) {
									hasRequiredResources = false;
									// This bubble is added for every short ingredient of every
									// matching entry, even when a later entry is then claimed.
									unit.GetComponent<UnitController>().AddBubble("We don't have the required resources.", false);
								}
							}
							
							if (hasRequiredResources) {
								index = i;
								// This break leaves only the crafters loop; the check below ends
								// the outer loop at the first match.
								break;
							}
						}
					}
				}

				if (index >= 0) {
					break;
				}
			}
			
			if (index < 0) {
				return false;	
			}
			
			// With no workshop tags the unit crafts in place: totalCraftStages becomes 0 and the
			// unit is marked as not needing a hammer.
			if (craftingQue[index].GetComponent<Resource>().workshopTags.Length == 0) {
				//can craft on their own, doesn't need a workshop
				unit.GetComponent<UnitController>().craftNeedsHammer = false;
				unit.GetComponent<UnitController>().designationBlock = index;
				unit.GetComponent<UnitController>().craftingTime = craftingQue[index].GetComponent<Resource>().craftTime;
				unit.GetComponent<UnitController>().totalCraftStages = craftingQue[index].GetComponent<Resource>().workshopTags.Length;
				workersQue[index] = unit;
				return true;
			} else if (FindWorkShops (craftingQue[index].GetComponent<Resource>().workshopTags[0], unit)) {
				if (unit.GetComponent<UnitController>().weaponR != null) {
					unit.GetComponent<UnitController>().craftNeedsHammer = true;
					unit.GetComponent<UnitController>().designationBlock = index;
					unit.GetComponent<UnitController>().craftingTime = craftingQue[index].GetComponent<Resource>().craftTime;
					unit.GetComponent<UnitController>().totalCraftStages = craftingQue[index].GetComponent<Resource>().workshopTags.Length;
					// Storing the unit in workersQue claims the entry, so other units skip it
					// until RemoveWorker or CraftResource clears the slot.
					workersQue[index] = unit;
					return true;
				}
			} else {
				return false;
			}
		} else {
			// craftingStage indexes the entry's workshopTags, so it must stay below that array's
			// length. The claim made in the first pass is left as it is.
			if (FindWorkShops (craftingQue[unit.GetComponent<UnitController>().designationBlock].GetComponent<Resource>().workshopTags[unit.GetComponent<UnitController>().craftingStage], unit)) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Chooses the nearest workshop within 1000 units that has the given tag and is not in use,
	/// then writes it, with its chunk and block, into the unit. A workshop qualifies when it has a
	/// working position for the unit or is 1X1. Otherwise it qualifies only when its stand position
	/// is held by this unit, or by a waiting or idle unit that Nudge moves.
	/// </summary>
	public bool FindWorkShops (string shopTag, Transform unit) {
		if (workshops.Count == 0) {
			return false;
		}
		
		int index = -1;
		float distance = 1000;
		
		for (int i = 0; i < workshops.Count; i++) {
			
			float testDist = Vector3.Distance(unit.position, workshops[i].transform.position);
			
			if (testDist < distance && workshops[i].tag == shopTag && !workshops[i].GetComponent<BuildStructure>().beingUsed) {
				// At a Forge, stone masons need the stonemason flag and blacksmiths need the
				// blacksmith flag; other professions pass unfiltered.
				if (shopTag == "Forge") {
					if ((unit.GetComponent<UnitController>().profession == "Stone Mason" && 
						!workshops[i].GetComponent<BuildStructure>().stonemason) 
					 || 
						(unit.GetComponent<UnitController>().profession == "Blacksmith" && 
						!workshops[i].GetComponent<BuildStructure>().blacksmith)) {
						continue;
					}
				}
				
				if (workshops[i].GetComponent<BuildStructure>().GetWorkingPositions(unit) != null || workshops[i].GetComponent<BuildStructure>().shape == "1X1") {
					index = i;
					distance = testDist;
				} else {//workshop is too small
					//find unit blocking workshop
					Transform tunit = unitMgrObj.GetComponent<UnitManager>().FindUnitAt(
						workshops[i].GetComponent<BuildStructure>().startingChunk, 
						workshops[i].GetComponent<BuildStructure>().startingBlock, 
						new Vector3(workshops[i].GetComponent<BuildStructure>().standPos2[0].x, 
						0, 
						workshops[i].GetComponent<BuildStructure>().standPos2[0].y));
					// The unit standing on the first entry of standPos2 is looked up, with that
					// entry's two components used as x and z. A blocked workshop with nobody on
					// that spot is skipped.
					if (tunit == null) continue;
					
					if (tunit == unit) {//you are the unit blocking the workshop
						index = i;
						distance = testDist;
					} else {//find another unit blocking
						if (tunit.GetComponent<UnitController>().action == "waiting" || tunit.GetComponent<UnitController>().action == "idle") {
							// Nudge runs for every blocked candidate that passes the distance
							// test, so a unit may be moved even when a nearer workshop wins later
							// in the loop.
							if (tunit.GetComponent<UnitController>().Nudge()) {
								index = i;
								distance = testDist;
							}
						}
					}
				}
			}
		}
		
		if (index == -1) {
			unit.GetComponent<UnitController>().AddBubble("There are no available workshops.", false);
			return false;
		}
		
		unit.GetComponent<UnitController>().workingDesignation = workshops[index];
		unit.GetComponent<UnitController>().workingChunk = workshops[index].GetComponent<BuildStructure>().startingChunk;
		unit.GetComponent<UnitController>().workingBlock = workshops[index].GetComponent<BuildStructure>().startingBlock;
		return true;
	}
	
	/// <summary>
	/// Settles the unit's work on crafting entry index at the given stage. Stock is checked again
	/// first, since it can drop between claiming and finishing; a shortfall stops the unit and
	/// makes it wait, and this method does not remove the entry. Only the last stage, or a craft
	/// with no tags, completes: it rolls for failure, updates stock, removes the entry and returns
	/// true. An earlier stage returns false and changes nothing.
	/// </summary>
	public bool CraftResource (int index, Transform unit, int stage) {
		for (int i = 0; i < craftingQue[index].GetComponent<Resource>().resourceTypes.Length; i++) {
			if (resourceMgrObj.GetComponent<ResourceManager>().materials[craftingQue[index].GetComponent<Resource>().resourceTypes[i]] < 
				craftingQue[index].GetComponent<Resource>().resourceAmounts[i]) {
				// preferences[15] gates failure messages in the GUI log, and preferences[14] gates
				// success messages.
				if (unit.GetComponent<UnitController>().preferences[15]) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+" failed at crafting "+
						craftingQue[index].GetComponent<Resource>().craftedName+" due to lack of materials while crafting.", unit, false);
				}
				unit.GetComponent<UnitController>().StopAllWork();
				unit.GetComponent<UnitController>().Wait (2);
				return false;
			}
		}
		
		if (craftingQue[index].GetComponent<Resource>().workshopTags.Length - 1 == stage || craftingQue[index].GetComponent<Resource>().workshopTags.Length == 0) {
			if (CheckCraftingFail (craftingQue[index].GetComponent<Resource>().difficulty, unit.GetComponent<UnitController>().currentLevel)) {
				// The roll runs from 1 to 100. Rolls 1 to 20 lose every ingredient, 21 to 45 lose
				// a random amount of one ingredient, 46 to 70 lose one unit of one ingredient, and
				// 71 to 100 lose nothing: 20, 25, 25 and 30 percent.
				int percentRet = UnityEngine.Random.Range (1,101);
				
				if (percentRet <= 20) {//lose all ingredients
					string rets = string.Empty;
					for (int i = 0; i < craftingQue[index].GetComponent<Resource>().resourceTypes.Length; i++) {
						resourceMgrObj.GetComponent<ResourceManager>().ReduceResource (craftingQue[index].GetComponent<Resource>().resourceTypes[i], craftingQue[index].GetComponent<Resource>().resourceAmounts[i], true);
						rets += " "+craftingQue[index].GetComponent<Resource>().resourceAmounts[i]+" "+resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[craftingQue[index].GetComponent<Resource>().resourceTypes[i]].GetComponent<Resource>().resourceName;
					}
					
					if (unit.GetComponent<UnitController>().preferences[15]) {
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+" failed at crafting "+
							craftingQue[index].GetComponent<Resource>().craftedName+".", unit, false);
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine("The loss in resources are"+rets, null, false);
					}
				} else if (percentRet <= 45) {//lose one ingredient randomly
					int ingredientIndex = UnityEngine.Random.Range (0, craftingQue[index].GetComponent<Resource>().resourceTypes.Length);
					// Random.Range with ints excludes its upper bound, so the amount runs from 1
					// up to the full required amount; with 4 required, it is 1 to 4.
					int amount = UnityEngine.Random.Range (1, craftingQue[index].GetComponent<Resource>().resourceAmounts[ingredientIndex]+1);
					resourceMgrObj.GetComponent<ResourceManager>().ReduceResource 
						(craftingQue[index].GetComponent<Resource>().resourceTypes[ingredientIndex], amount, true);
				
					if (unit.GetComponent<UnitController>().preferences[15]) {
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+" failed at crafting "+
							craftingQue[index].GetComponent<Resource>().craftedName+".", unit, false);
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine("The loss in resources are "+amount+" "+resourceMgrObj.GetComponent<ResourceManager>().
							resourceObjects[craftingQue[index].GetComponent<Resource>().resourceTypes[ingredientIndex]].GetComponent<Resource>().resourceName+".", null, false);
					}
				} else if (percentRet <= 70) {//lose one of one randomly
					int ingredientIndex = UnityEngine.Random.Range (0, craftingQue[index].GetComponent<Resource>().resourceTypes.Length);
					resourceMgrObj.GetComponent<ResourceManager>().ReduceResource 
						(craftingQue[index].GetComponent<Resource>().resourceTypes[ingredientIndex], 1, true);
					
					if (unit.GetComponent<UnitController>().preferences[15]) {
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+" failed at crafting "+
							craftingQue[index].GetComponent<Resource>().craftedName+".", unit, false);
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine("The only loss in resource is 1 "+resourceMgrObj.GetComponent<ResourceManager>().
							resourceObjects[craftingQue[index].GetComponent<Resource>().resourceTypes[ingredientIndex]].GetComponent<Resource>().resourceName+".", null, false);
					}
				} else {//total fail, no loss
					if (unit.GetComponent<UnitController>().preferences[15]) {
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+" failed at crafting "+
							craftingQue[index].GetComponent<Resource>().craftedName+".", unit, false);
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine("No resource loss.", null, false);
					}
				}
				
				// A failed craft still leaves the queue. Units holding later entries first have
				// their designationBlock lowered by one, so they still point to the same item once
				// RemoveAt shifts it down.
				for (int i = 0; i < craftingQue.Count; i++) {
					if (i > index && workersQue[i] != null) {
						workersQue[i].GetComponent<UnitController>().designationBlock --;
					}
				}
				
				craftingQue.RemoveAt (index);
				workersQue.RemoveAt (index);
			} else {//successfull crafting unit
				if (unit.GetComponent<UnitController>().preferences[14]) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+" successfully crafts "+
						craftingQue[index].GetComponent<Resource>().craftedName+".", unit, false);
				}
			
				// The product is added before the ingredients are taken; both come from the
				// entry's Resource.
				resourceMgrObj.GetComponent<ResourceManager>().AddResource (craftingQue[index].GetComponent<Resource>().resourceIndex, craftingQue[index].GetComponent<Resource>().amountCrafted);
			
				for (int i = 0; i < craftingQue[index].GetComponent<Resource>().resourceTypes.Length; i++) {
					resourceMgrObj.GetComponent<ResourceManager>().ReduceResource (craftingQue[index].GetComponent<Resource>().resourceTypes[i], craftingQue[index].GetComponent<Resource>().resourceAmounts[i], true);
				}
				
				for (int i = 0; i < craftingQue.Count; i++) {
					if (i > index && workersQue[i] != null) {
						workersQue[i].GetComponent<UnitController>().designationBlock --;
					}
				}
							
				craftingQue.RemoveAt (index);
				workersQue.RemoveAt (index);
			}
			// The GUI's queuePosIndex drops by one after any finished craft, whichever index was
			// removed, unless it is already -1.
			if (GUIMgrObj.GetComponent<GUIManager>().queuePosIndex > -1) {
				GUIMgrObj.GetComponent<GUIManager>().queuePosIndex--;
			}
			return true;
			
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Drops a structure from the built list and, depending on its tag, from workshops or beds.
	/// List.Remove does nothing for an item that is not in the list.
	/// </summary>
	public void RemoveStructure (Transform structure) {
		builtStructures.Remove (structure);
		
		if (structure.tag == "Loom" || structure.tag == "Forge" || structure.tag == "Anvil" || 
			structure.tag == "Masonry Bench" || structure.tag == "Carpentry Bench" || structure.tag == "Water Barrel") {
			workshops.Remove (structure);
		} else if (structure.tag == "Bed") {
			bedStructures.Remove (structure);
		}
	}
	
	/// <summary>
	/// True when at least one workshop with this tag exists, whether or not it is in use.
	/// </summary>
	public bool CheckWorkshop (string shopTag) {
		for (int i = 0; i < workshops.Count; i++) {
			if (workshops[i].tag == shopTag) {
				return true;
			}
		}
		return false;
	}
	
	//utility functions
	public bool CheckCraftingFail (int difficulty, int unitLevel) {
		// Returns true when a craft fails. Difficulty 0 never fails; difficulties 1 to 5 give a
		// base chance that each unit level lowers, and a roll of 1 to 100 fails when it is below
		// that chance. For difficulty 3 at level 5 the chance is 35 - 10 = 25, so rolls 1 to 24
		// fail, which is 24 percent. A chance of 1 or less never fails; this covers difficulty 1
		// at level 18 or above and any difficulty value outside 0 to 5.
		if (difficulty == 0) {
			return false;
		}
		
		float failChance = 0;
		if (difficulty == 1) {//simple
			failChance = 10 - (0.5f * unitLevel);
		} else if (difficulty == 2) {//clumsy
			failChance = 15 - (0.667f * unitLevel);
		} else if (difficulty == 3) {//challenging
			failChance = 35 - (2 * unitLevel);
		} else if (difficulty == 4) {//hard
			failChance = 65 - (3 * unitLevel);
		} else if (difficulty == 5) {//impossible
			failChance = 90 - (4 * unitLevel);
		}
		
		if(UnityEngine.Random.Range(1, 101) < failChance) {
			return true;			
		}
		
		return false;
	}
	
	/// <summary>
	/// Moves the queued structure at pos into builtStructures and closes the gap by lowering
	/// arrayPos on each queued structure stored after it. The returned value is the queue's last
	/// index taken before removal, which equals the queue's count after it: with 4 queued, it
	/// returns 3.
	/// </summary>
	public int StructureIsBuilt(int pos){
		builtStructures.Add (structuresQue[pos]);
		int arrayPos = structuresQue.Count - 1;
		
		for (int i = 0; i < structuresQue.Count; i++) {
			if (structuresQue[i].GetComponent<BuildStructure>().arrayPos > pos) {
				structuresQue[i].GetComponent<BuildStructure>().arrayPos -= 1;
			}
		}
		
		structuresQue.RemoveAt (pos);
		return arrayPos;
	}
	
	//cancel construction - will destroy designation
	public void CancelConstruction(int pos) {
		// Removes the queued structure at pos. Units building later structures are stopped,
		// because the positions they hold in designationBlock would now name a different entry;
		// those structures' arrayPos is then lowered by one.
		for (int i = 0; i < structuresQue.Count; i++) {
			if (structuresQue[i].GetComponent<BuildStructure>().arrayPos > pos) {
				if (structuresQue[i].GetComponent<BuildStructure>().crafter != null) {
					structuresQue[i].GetComponent<BuildStructure>().crafter.GetComponent<UnitController>().StopAllWork();
				}
				
				structuresQue[i].GetComponent<BuildStructure>().arrayPos -= 1;
			}
		}
		
		structuresQue.RemoveAt (pos);
	}
	
	
	//save game functions
	public string SaveGame (string gameFolder) {
		// Writes cr.sav in the order LoadGame reads it. The sections are: a count and one
		// GetSaveLine per queued structure; a count and one line per built structure; the crafting
		// queue count and one line of objIndex values, each followed by a slash; and the goblin
		// fire position as x/y/z/, or 0 when there is none. Returns an empty string on success or
		// the exception text on failure.
		StreamWriter writer = new StreamWriter ("saves/"+gameFolder+"/cr.sav");
		
		try {
			string line = string.Empty;
			
			//save data from structures being made
			line = string.Empty+structuresQue.Count;
			writer.WriteLine (line);
			line = string.Empty;
			for (int i = 0; i < structuresQue.Count; i++) {
				line = structuresQue[i].GetComponent<BuildStructure>().GetSaveLine();
				writer.WriteLine (line);
			}
			
			//save data from built structures
			line = string.Empty+builtStructures.Count;
			writer.WriteLine (line);
			line = string.Empty;
			for (int i = 0; i < builtStructures.Count; i++) {
				line = builtStructures[i].GetComponent<BuildStructure>().GetSaveLine();
				writer.WriteLine (line);
			}
						
			//save data from crafting que
			line = string.Empty+craftingQue.Count;
			writer.WriteLine (line);
			line = string.Empty;
			
			for (int i = 0; i < craftingQue.Count; i++) {
				// An empty crafting queue still writes an empty line here, which LoadGame reads
				// past.
				line = line+craftingQue[i].GetComponent<Resource>().objIndex+"/";
			}
			
			writer.WriteLine (line);
						
			//save firepit data
			if (chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().goblinFireObj == null) {
				line = "0";
			} else {
				Vector3 pos = chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().goblinFireObj.position;
				line = pos.x+"/"+pos.y+"/"+pos.z+"/";
			}

			writer.WriteLine (line);
			writer.Flush();
			writer.Close();
			
			return string.Empty;
		} catch (Exception e) {
			writer.Close();
			Debug.Log(e);
			return e.ToString();
		}
	}
	
	public void LoadGame (string gameFolder) {
		// Rebuilds the lists from cr.sav in the order SaveGame wrote them, splitting each line on
		// the slash character. The file must match that layout field for field, because parse
		// errors are not caught here.
		StreamReader reader = File.OpenText ("saves/"+gameFolder+"/cr.sav");
		
		//load structures that are still in progress
		int structuresQueCount = int.Parse (reader.ReadLine());
		string[] line;
		
		for (int i = 0; i < structuresQueCount; i++) {
			line = reader.ReadLine().Split("/"[0]);
			
			// Fields 0 to 4 give the build object index, the position and the yaw. Fields 5 to 7
			// and 8 to 10 are the starting chunk and block passed to SetStartPositions.
			Transform structure = Instantiate (resourceMgrObj.GetComponent<ResourceManager>().buildObjects[int.Parse(line[0])], new Vector3(float.Parse(line[1]), float.Parse(line[2]), float.Parse(line[3])), Quaternion.identity) as Transform;
			Vector3 oldRot = structure.eulerAngles;
			oldRot.y = int.Parse(line[4]);
			structure.eulerAngles = oldRot;
			
			structure.GetComponent<BuildStructure>().craftMgrObj = transform;		
			structure.GetComponent<BuildStructure>().GUIMgrObj = GUIMgrObj;
			structure.GetComponent<BuildStructure>().chunkMgrObj = chunkMgrObj;
			
			structure.GetComponent<BuildStructure>().Init(true);
			
			structure.GetComponent<BuildStructure>().rotation = int.Parse(line[4]);
			// AddStructure supplies the queue position used as arrayPos, and it also reparses
			// designations for each restored structure.
			structure.GetComponent<BuildStructure>().arrayPos = AddStructure(structure);
			structure.GetComponent<BuildStructure>().choosing = false;
			
			structure.GetComponent<BuildStructure>().SetStartPositions(
				new Vector3(int.Parse(line[5]), int.Parse(line[6]), int.Parse(line[7])), 
				new Vector3(int.Parse(line[8]), int.Parse(line[9]), int.Parse(line[10])));
		
			structure.GetComponent<BuildStructure>().ParseStandPos();
		}
		
		//load data from built structures
		int builtStructuresCount = int.Parse(reader.ReadLine());
		for (int i = 0; i < builtStructuresCount; i++) {
			line = reader.ReadLine().Split("/"[0]);
			Transform structure = Instantiate (resourceMgrObj.GetComponent<ResourceManager>().buildObjects[int.Parse(line[0])], new Vector3(float.Parse(line[1]), float.Parse(line[2]), float.Parse(line[3])), Quaternion.identity) as Transform;
			Vector3 oldRot = structure.eulerAngles;
			oldRot.y = int.Parse(line[4]);
			structure.eulerAngles = oldRot;
			
			structure.GetComponent<BuildStructure>().rotation = int.Parse(line[4]);
			structure.GetComponent<BuildStructure>().isBuilt = true;
			structure.GetComponent<BuildStructure>().beingBuilt = false;
			structure.GetComponent<BuildStructure>().choosing = false;
			
			structure.GetComponent<BuildStructure>().craftMgrObj = transform;		
			structure.GetComponent<BuildStructure>().GUIMgrObj = GUIMgrObj;
			structure.GetComponent<BuildStructure>().chunkMgrObj = chunkMgrObj;
			structure.GetComponent<BuildStructure>().Init(false);
			
			structure.GetComponent<BuildStructure>().SetStartPositions(
				new Vector3(int.Parse(line[5]), int.Parse(line[6]), int.Parse(line[7])), 
				new Vector3(int.Parse(line[8]), int.Parse(line[9]), int.Parse(line[10])));
						
			// Built structures also carry fields 13 to 37, in this order: fuel, name, fire,
			// health, the profession flags, fuel level and bed state.
			structure.GetComponent<BuildStructure>().woodFuel = bool.Parse(line[13]);
			structure.GetComponent<BuildStructure>().coalFuel = bool.Parse(line[14]);
			structure.GetComponent<BuildStructure>().givenName = line[15];
			structure.GetComponent<BuildStructure>().fire = float.Parse(line[16]);
			structure.GetComponent<BuildStructure>().health = float.Parse (line[17]);
			
			structure.GetComponent<BuildStructure>().stonemason = bool.Parse(line[18]);
			structure.GetComponent<BuildStructure>().blacksmith = bool.Parse(line[19]);
			structure.GetComponent<BuildStructure>().tailor = bool.Parse(line[20]);
			structure.GetComponent<BuildStructure>().carpenter = bool.Parse(line[21]);
			structure.GetComponent<BuildStructure>().archer = bool.Parse(line[22]);
			structure.GetComponent<BuildStructure>().infantry = bool.Parse(line[23]);
			structure.GetComponent<BuildStructure>().fisherman = bool.Parse(line[24]);
			structure.GetComponent<BuildStructure>().woodchopper = bool.Parse(line[25]);
			structure.GetComponent<BuildStructure>().builder = bool.Parse(line[26]);
			structure.GetComponent<BuildStructure>().miner = bool.Parse(line[27]);
			structure.GetComponent<BuildStructure>().farmer = bool.Parse(line[28]);
			structure.GetComponent<BuildStructure>().herder = bool.Parse(line[29]);
			structure.GetComponent<BuildStructure>().forager = bool.Parse(line[30]);
			structure.GetComponent<BuildStructure>().trader = bool.Parse(line[31]);
			structure.GetComponent<BuildStructure>().engineer = bool.Parse(line[32]);
			
			structure.GetComponent<BuildStructure>().fuelLevel = float.Parse(line[33]);
			if (structure.tag == "Forge") {
				// Refuel is called only after fuelLevel has been restored from the line.
				structure.GetComponent<BuildStructure>().Refuel (true);
			}
			
			structure.GetComponent<BuildStructure>().bedOwned = bool.Parse(line[34]);
			structure.GetComponent<BuildStructure>().bedFree = bool.Parse(line[35]);
			structure.GetComponent<BuildStructure>().bedAssigned = bool.Parse(line[36]);
			structure.GetComponent<BuildStructure>().ownerName = line[37];
			
			structure.GetComponent<BuildStructure>().RenderTextured();
			structure.GetComponent<BuildStructure>().AddBlocks (-98);
			
			builtStructures.Add (structure);
			// Built structures take their arrayPos from their index in builtStructures, not from
			// the saved line.
			structure.GetComponent<BuildStructure>().arrayPos = builtStructures.Count - 1;
			
			//check if workshop, check which ones need to have sound turned on
			if (structure.tag == "Masonry Bench" || structure.tag == "Forge" || structure.tag == "Loom" || structure.tag == "Water Barrel" || 
				structure.tag == "Anvil" || structure.tag == "Carpentry Bench") {
				// Workshops and beds are not saved as separate lists, so they are re-registered
				// here from the tags of built structures.
				AddWorkshop (structure);
			} else if (structure.tag == "Door") {
				structure.FindChild ("HingeObject").GetComponent<Door>().isBuilt = true;
			} else if (structure.tag == "Lamp Post" && !structure.GetComponent<BuildStructure>().stonemason) {
				// A Lamp Post's light is switched on only when its stonemason flag is false.
				structure.FindChild ("Point light").light.enabled = true;
			} else if (structure.tag == "Bed") {
				bedStructures.Add (structure);
			} else if (structure.tag == "Campfire") {
				structure.transform.Find ("Point light").light.enabled = true;
				structure.transform.Find ("Point light").light.range = 12;
				structure.transform.Find ("FIRE").particleSystem.Play();
				structure.audio.Play ();
			}
			
			if (structure.tag == "Camp Fire") {
				chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().campfireObj = structure;
			}
			
			//variables for special cases
			if (structure.tag == "Ballista") {
				// A Ballista keeps its own settings in the shared fields: fisherman holds
				// autoFire, infantry holds loaded, woodchopper holds autoReload and builder holds
				// showTargetZone. fire and fuelLevel hold the barrel's x and z angles.
				structure.GetComponent<Ballista>().autoFire = structure.GetComponent<BuildStructure>().fisherman;
				structure.GetComponent<Ballista>().loaded = structure.GetComponent<BuildStructure>().infantry;
				structure.GetComponent<Ballista>().autoReload = structure.GetComponent<BuildStructure>().woodchopper;
				structure.GetComponent<Ballista>().showTargetZone = structure.GetComponent<BuildStructure>().builder;
				structure.GetComponent<Ballista>().barrel.localEulerAngles = new Vector3 (structure.GetComponent<BuildStructure>().fire, 
					structure.GetComponent<Ballista>().barrel.localEulerAngles.y, structure.GetComponent<BuildStructure>().fuelLevel);
				if (structure.GetComponent<Ballista>().loaded) {
					structure.GetComponent<Ballista>().LoadLoaded();
				}
			}
			
			Vector3 chunk = structure.GetComponent<BuildStructure>().startingChunk;
			Vector3 block = structure.GetComponent<BuildStructure>().startingBlock;
			// The structure is parented to the chunk object at its starting chunk coordinates.
			structure.transform.parent = chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].chunkObj;
			
			structure.GetComponent<BuildStructure>().ParseStandPos();
		}
		
		//load data from crafting queue
		int craftingQueCount = int.Parse (reader.ReadLine());
		// The crafting line is read even when the count is zero. AddCraft restores each item
		// unclaimed, because claims are not saved.
		line = reader.ReadLine().Split("/"[0]);
		for (int i = 0; i < craftingQueCount; i++) {
			AddCraft (resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[int.Parse(line[i])]);
		}

		string fireLine = reader.ReadLine();
		// A line of 0 means no goblin fire was saved.
		if (fireLine != "0") {
			line = fireLine.Split("/"[0]);
			
			Transform fireObj = Instantiate (goblinFireObj, new Vector3(float.Parse(line[0]), float.Parse(line[1]), float.Parse(line[2])), Quaternion.identity) as Transform;
			
			fireObj.GetComponent<BuildStructure>().optionsMgrObj = chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().optionsMgrObj;
			chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().goblinFireObj = fireObj;
		}
		
		reader.Close();
	}
	
	/// <summary>
	/// Releases every crafting entry claimed by the unit so other units can take it; the entries
	/// stay queued.
	/// </summary>
	public void RemoveWorker (Transform unit) {
		for (int i = 0; i < workersQue.Count; i++) {
			if (unit == workersQue[i]) {
				workersQue[i] = null;
			}
		}
	}
	
	/// <summary>
	/// Resets each claiming unit's designationBlock to the index of its slot, restoring the link
	/// between a unit and its crafting entry after the queue has shifted.
	/// </summary>
	public void FixWorkerIndexes () {
		for (int i = 0; i < workersQue.Count; i++) {
			if (workersQue[i] != null) {
				workersQue[i].GetComponent<UnitController>().designationBlock = i;
			}
		}
	}
}
