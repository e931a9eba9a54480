/*
 * Runs a unit's mining job frame by frame, batches the dirt and stone messages, handles speech
 * bubbles, selection, waking from a bed, right-click move orders and the search for livestock
 * jobs. Mine is called repeatedly while the unit works: it adds frame time to workingPace and,
 * when a swing completes, calls DesignManager.MineBlock, hands out resources, bumps dirtCounter
 * and stoneCounter, and ProcessMiningText later reports and resets those counters. The Find
 * methods share workingDesignation, workingChunk, workingBlock, craftType and workingPace, filling
 * them before StartWalking so the later work step knows its target.
 */
using UnityEngine;
using System.Xml.Serialization;

public partial class UnitController : MonoBehaviour {
	public void Mine () {
		// The unit must stand next to the work block and hold a right-hand tool; otherwise all
		// work stops and it idles for a random 1 to 3 seconds.
		if (!CheckStandingOnNeighbor(workingChunk, workingBlock) || weaponR == null) {
			StopAllWork();			
			Wait(Random.Range(1f, 3f));
			return;
		}
		
		
		// designationBlock is an index into the DesignManager's mineBlocks list; anything outside
		// that range cancels the job.
		if (designationBlock < 0 || designationBlock >= designMgrObj.GetComponent<DesignManager>().mineBlocks.Count) {
			StopAllWork();
			Wait(0.5f);
			return;
		}
		
		// When the lookup one step above the work block returns -99, no swing happens: a waiting
		// or idle unit found at that position is nudged, otherwise a type 0 block is added there,
		// and the designation is dropped after a one second wait.
		if (chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(workingChunk, workingBlock, Vector3.up, false) == -99) {
			Transform unitFound = unitMgrObj.GetComponent<UnitManager>().FindUnitAt(workingChunk + Vector3.up, workingBlock, Vector3.zero);
			if (unitFound != null) {
				if (unitFound.GetComponent<UnitController>().action == "waiting" || unitFound.GetComponent<UnitController>().action == "idle") {
					unitFound.GetComponent<UnitController>().Nudge();
				}
			}
			else {
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(workingChunk + Vector3.up, workingBlock, 0, false);				
			}
			Wait(1);
			workingPace = 0;
			designationBlock = -1;
			return;
		}
		
		animation.CrossFade("mine", 0.1f);
		
		// The swing sound starts only in the 20 to 25 percent window of each animation loop, when
		// nothing is already playing and the game is not paused, so at most one clip plays per
		// swing.
		if ((animation["mine"].normalizedTime % 1.0f) > 0.2 && (animation["mine"].normalizedTime % 1.0f) < 0.25 && !audio.isPlaying && Time.timeScale != 0) {
			audio.clip = workSFX[ UnityEngine.Random.Range(0, workSFX.Length)];		
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;		
			audio.Play();
		}		
		
		FaceMyWork();
		
		// Pace grows at (fatigueLevel + 0.25) per second; with fatigueLevel 0.75 a swing lands
		// every second, with 0 it takes four seconds.
		workingPace += 1.0f * Time.deltaTime * (fatigueLevel + 0.25f);
		// Progress counts finished swings plus the current partial one over totalSwings + 1; with
		// totalSwings 3, numSwings 3 and pace 0.5 this gives 0/4 + 0.5/4 = 0.125.
		workPercent = 1f * (totalSwings - numSwings) / (totalSwings * 1f + 1) + workingPace * (1f / (totalSwings * 1f + 1));
		if (workingPace > 1) {
			numSwings--;
			// Mining strength is 0.65 plus 0.0125 per miner level, so level 8 gives 0.75; a return
			// of 0 leaves the unit swinging with pace reset, any other value ends the job.
			int minedType = workingDesignation.GetComponent<DesignManager>().MineBlock(designationBlock, 0.65f + levelMiner * 0.0125f);
			workingPace = 0;
			if (minedType != 0) {
				Instantiate(miningParticles, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(workingChunk, workingBlock), Quaternion.identity);
				// Clears the block's beingWorked flag so it is no longer marked as taken.
				chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)workingChunk.x, (int)workingChunk.y, (int)workingChunk.z].beingWorked[(int)workingBlock.x, (int)workingBlock.y, (int)workingBlock.z] = false;	
				if (minedType == 1) {
					// Type 1 adds one unit of resource 0 and counts it as dirt for the batched
					// message.
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(0, 1);
					dirtCounter ++;
					GainEXP(6);
				}
				else if (minedType == 8) {
					// Type 8 always yields one stone, then two independent coin flips can add one
					// each.
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(1, 1);
					stoneCounter ++;
					if (Random.Range(0, 2) == 1) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(1, 1);
						stoneCounter ++;
					}
					if (Random.Range(0, 2) == 1) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(1, 1);
						stoneCounter ++;
					}
					// Random.Range(0, 30) returns 0 to 29, so this extra stone comes with chance
					// (currentLevel + 1) / 30, certain from level 29; a stone block therefore
					// gives 1 to 4 stone.
					if (Random.Range(0, 30) <= currentLevel) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(1, 1);
						stoneCounter ++;
					}
					GainEXP(6);
					
					// Each mineral is rolled independently from 0 to 99; the coal, copper, tin and
					// iron values are scaled by 10, so a value of 3 means a 30 percent chance,
					// while silverChance and goldChance are used directly as percentages.
					int discoverChance = Random.Range(0, 100);
					if (discoverChance < worldMgrObj.GetComponent<WorldManager>().mineralCoal * 10) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(9, 1);
						if (preferences[12] == true) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines Coal.", transform, false);
						}
					}
					
					discoverChance = Random.Range(0, 100);
					if (discoverChance < worldMgrObj.GetComponent<WorldManager>().mineralCopper * 10) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(12, 1);
						if (preferences[17] == true) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines Copper Ore.", transform, false);
						}
					}	

					discoverChance = Random.Range(0, 100);
					if (discoverChance < worldMgrObj.GetComponent<WorldManager>().mineralTin * 10) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(11, 1);
						if (preferences[17] == true) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines Tin Ore.", transform, false);
						}
					}	
					
					discoverChance = Random.Range(0, 100);
					if (discoverChance < worldMgrObj.GetComponent<WorldManager>().mineralIron * 10) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(10, 1);
						if (preferences[17] == true) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines Iron Ore.", transform, false);
						}
					}	

					discoverChance = Random.Range(0, 100);
					if (discoverChance < worldMgrObj.GetComponent<WorldManager>().silverChance) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(13, 1);

						if (preferences[17] == true) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines Silver Ore.", transform, false);
						}
					}	

					discoverChance = Random.Range(0, 100);
					if (discoverChance < worldMgrObj.GetComponent<WorldManager>().goldChance) {
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(15, 1);
						if (preferences[17] == true) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines Gold Ore.", transform, false);
						}
					}					
				}
				else {
					Debug.Log(minedType);
					// Any other mined type is used as an index into resourceObjects to find which
					// resource it adds.
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[minedType].GetComponent<Resource>().resourceIndex, 1);
					if (preferences[12] == true) {
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[minedType].GetComponent<Resource>().resourceName + ".", transform, false);
					}
				}
				
				// Releases this unit from the designation and returns it to idle before the tool
				// check.
				workingDesignation.GetComponent<DesignManager>().RemoveWorker(transform);
				workingDesignation = null;
				workingPace = 0;
				designationBlock = -1;
				action = "idle";
				animation.CrossFade("idle", 0.1f);
				
				// The tool can break after each finished block; once it is destroyed and weaponR
				// is null, the next Mine call stops at the first check.
				if (weaponR.GetComponent<Equipment>().CheckForBreak() == true) {
					if (preferences[16] == true) {
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + weaponR.GetComponent<Equipment>().equipmentName + " has broken.", transform, true);
					}
					Destroy(weaponR.gameObject);
					weaponR = null;
				}
				
			}
		}
	}
	
	public void ProcessMiningText() {
		// Called every frame; messages go out at most once per 30 seconds of game time, and the
		// counters are reset even when the message preference is off.
		mineTextCounter += 1.0f * Time.deltaTime;
		if (mineTextCounter > 30) {
			mineTextCounter = 0;
			if (dirtCounter > 0) {
				if (preferences[12] == true) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines " + dirtCounter + " Dirt.", transform, false);
					
				}
				dirtCounter = 0;
			}
			if (stoneCounter > 0) {
				if (preferences[12] == true) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " mines " + stoneCounter + " Stone.", transform, false);
				}
				stoneCounter = 0;
			}
		}
	}
	
	public void AddBubble(string text, bool show = false) {
		// Repeating the current text is ignored, so it does not restart the display timer.
		if (bubbleText == text) {
			return;
		}
		
		bubbleText = text;	
		if (show == true) {
			// show sets the bubble to be displayed for 5 on bubbleCounter; without it only the
			// text changes.
			bubbleCounter = 5;
		}
	}
	
	public void Select() {
		selected = true;
		// A sleeping unit gets no highlight, and the destination marker is shown only while
		// walking.
		if (action != "sleeping") {
			highlight.renderer.enabled = true;
		}
		if (action == "walking") {
			destination.position = destinationPos;
			destination.renderer.enabled = true;
		}
	}
	
	public void Deselect() {
		selected = false;
		// Deselecting always clears the GUI's current unit, whichever unit it was showing.
		GUIMgrObj.GetComponent<GUIManager>().unit = null;
		highlight.renderer.enabled = false;
		destination.renderer.enabled = false;
	}
	
	public bool WakeFromBed() {
		// Expects workingDesignation to carry a BuildStructure; the returned array holds a chunk
		// at [0] and a block at [1], and null means there is no spot to stand on, so the unit
		// stays in bed.
		Vector3[] foundBed = workingDesignation.GetComponent<BuildStructure>().GetWorkingPositions(null);
		if (foundBed == null) {
			return false;
		}
		workingDesignation.GetComponent<BuildStructure>().beingUsed = false;
		transform.position = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(foundBed[0], foundBed[1]);
		SquareUp(true);
		// Resets the collider centre to its standing position.
		GetComponent<BoxCollider>().center = new Vector3(0, 0.2f, 0);		
		
		return true;
	}
	
	
	public bool RightClick(Transform Camera) {
		if (action == "dead") {
			return false;
		}
		// A sleeping unit is woken, losing a little morale, before the target is checked, so it
		// wakes even if no path is found later.
		if (action == "sleeping") {
			if (workingDesignation != null && workingDesignation.tag == "Bed") {
				if (WakeFromBed() == false) {
					return false;
				}
			}
			ReduceMoral(Random.Range(0.05f, 0.1f));
			animation.CrossFade("idle", 0);
		}
		
		RaycastHit hit;
		// If the mouse ray hits a collider, the block is picked from the hit point along the
		// camera-to-hit direction; otherwise it is picked from the camera along the mouse ray.
		if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			Vector3 dir = hit.point - Camera.transform.position;
			dir = dir.normalized;
			Vector3[] pickedBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(hit.point, dir, true);
			if (pickedBlock == null) {
				return false;
			}
			// The target is the picked block plus the offset in [2], and it must be walkable,
			// where WalkableBlock returns 0.
			int walk = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(pickedBlock[0], pickedBlock[1] + pickedBlock[2], Vector3.zero, false, false, false);
			if (walk != 0) {
				return false;
			}
			
			// A unit holding a Ladder tries FindPath with its first two flags false and then
			// retries with both true; any other unit makes a single attempt with (false, true,
			// false).
			if (weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder") {
				if (FindPath(pickedBlock[0], pickedBlock[1] + pickedBlock[2], false, false, false) == false) {
					if (FindPath(pickedBlock[0], pickedBlock[1] + pickedBlock[2], true, true, false) == false) {
						return false;
					}
				}
			}
			else {
				if (FindPath(pickedBlock[0], pickedBlock[1] + pickedBlock[2], false, true, false) == false) {
					return false;
				}				
			}
			
			// Current work is only dropped after a path is found, so a failed order leaves the
			// unit's job alone.
			StopAllWork();
			action = "walking";
			forceWalk = true;
		}
		else {
			Vector3[] centerPicked = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
			if (centerPicked == null) {
				return false;
			}
			int walk = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(centerPicked[0], centerPicked[1] + centerPicked[2], Vector3.zero, false, false, false);
			if (walk != 0) {
				return false;
			}
			
			if (weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder") {
				if (FindPath(centerPicked[0], centerPicked[1] + centerPicked[2], false, false, false) == false) {
					if (FindPath(centerPicked[0], centerPicked[1] + centerPicked[2], true, true, false) == false) {
						return false;
					}
				}
			}
			else {
				if (FindPath(centerPicked[0], centerPicked[1] + centerPicked[2], false, true, false) == false) {
					return false;
				}				
			}
			StopAllWork();
			action = "walking";
			forceWalk = true;
		}
		
		// A successful order clears unpathableIndexes.
		unpathableIndexes.Clear();
		
		return true;
	}
	
	public bool FindSlaughter() {
		Transform foundAnimal = unitMgrObj.GetComponent<UnitManager>().FindAnimalToSlaughter(transform.position);
		if (foundAnimal == null) {
			return false;
		}
		// Without a Knife the unit tries ReEquip(3) when preference 3 allows it, and it gives up
		// if it still has no Knife afterwards.
		if (weaponR == null || !weaponR.GetComponent<Equipment>().equipmentName.Contains("Knife")) {
			if (preferences[3] == true) {
				ReEquip(3);
			}
		}
		if (weaponR == null || !weaponR.GetComponent<Equipment>().equipmentName.Contains("Knife")) {
			return false;
		}
		
		workingDesignation = foundAnimal;
		workingChunk = foundAnimal.GetComponent<WildFauna>().currentChunk;
		workingBlock = foundAnimal.GetComponent<WildFauna>().currentBlock;
		// The unit paths to a neighbour of the animal's current cell; the animal's position is
		// copied now and not followed if it moves.
		if (PathToClosestNeighbor(foundAnimal.GetComponent<WildFauna>().currentChunk, foundAnimal.GetComponent<WildFauna>().currentBlock, true, false)) {
			StartWalking();
		}
		else {
			return false;
		}
		
		// craftType 3 is the value this search leaves for the job that runs when the unit arrives.
		craftType = 3;
		workingPace = 0;
		
		return true;
	}
	
	public bool FindDomesticate() {
		// Unlike FindSlaughter, the tool is checked before searching, so a unit without a
		// Shepherd's Crook never queries for an animal.
		if (weaponR == null || weaponR.GetComponent<Equipment>().equipmentName != "Shepherd's Crook") {
			if (preferences[3] == true) {
				ReEquip(1);
			}
		}	
		if (weaponR == null || weaponR.GetComponent<Equipment>().equipmentName != "Shepherd's Crook") {
			return false;
		}
		
		Transform foundAnimal = unitMgrObj.GetComponent<UnitManager>().FindAnimalToDomesticate(transform.position);
		if (foundAnimal == null) {
			return false;
		}
		
		workingDesignation = foundAnimal;
		workingChunk = foundAnimal.GetComponent<WildFauna>().currentChunk;
		workingBlock = foundAnimal.GetComponent<WildFauna>().currentBlock;
		if (PathToClosestNeighbor(foundAnimal.GetComponent<WildFauna>().currentChunk, foundAnimal.GetComponent<WildFauna>().currentBlock, true, false)) {
			StartWalking();
		}
		else {
			return false;
		}
		
		craftType = 1;
		workingPace = 0;
		
		return true;		
	}
	
	public bool FindLiveStockWork() {
		// Scans wildFaunaUnits in list order and takes the first reachable domesticated animal
		// with any resource counter above 1.
		for (int i = 0; i < unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits.Count; i ++) {
			if (unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].GetComponent<WildFauna>().domesticated == true) {
				if (unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].GetComponent<WildFauna>().resourceCounter > 1 || unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].GetComponent<WildFauna>().resourceCounter2 > 1 || unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].GetComponent<WildFauna>().resourceCounter3 > 1) {
					// Only sheep need Shears; when none can be equipped the sheep is skipped and
					// the scan goes on, while other animals need no tool.
					if (unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].tag == "Sheep") {
						if ((weaponR == null || !weaponR.GetComponent<Equipment>().equipmentName.Contains("Shears")) && preferences[3] == true) {
							ReEquip(2);
						}
						if (weaponR == null || !weaponR.GetComponent<Equipment>().equipmentName.Contains("Shears")) {
							continue;
						}
					}
					// Fields are set and walking starts only once a path exists, so an unreachable
					// animal leaves the unit's current state unchanged.
					if (PathToClosestNeighbor(unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].GetComponent<WildFauna>().currentChunk, unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i].GetComponent<WildFauna>().currentBlock, true, false)) {
						workingDesignation = unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits[i];
						workingChunk = workingDesignation.GetComponent<WildFauna>().currentChunk;
						workingBlock = workingDesignation.GetComponent<WildFauna>().currentBlock;
						craftType = 2;
						workingPace = 0;
						StartWalking();
						return true;
					}	
				}
			}
		}
		return false;
	}
}
