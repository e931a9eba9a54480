using UnityEngine;
using System.Xml.Serialization;

public partial class UnitController : MonoBehaviour {
	
	public void Attack()
	{
		action = "attacking";
		
		// Infantry with an empty right hand cannot attack. They re-check every 0.1 s rather than
		// using the work animation.
		if (profession == "Infantry" 
			&& weaponR == null) {
			Wait(0.1f);
			return;
		}
		
		string attackType;
		
		if (profession == "Infantry") {
			attackType = "1hattack";
		}
		else {
			attackType = "workattack";
		}
		
		//after attack reset animations, set attack hit
		if (animation[attackType].normalizedTime < 0.2) {
			// The hit flag is cleared only in the first fifth of the clip. This lets the damage
			// window after 0.55 fire exactly once per loop of the animation.
			attackHit = false;
		}
		
		//if in range to attack, attack
		if (Vector3.Distance(transform.position, target.position) < 0.3f) {
			LookAtIgnoreHeight(target.position);
			
			//if an enemy is locked on already, wait
			if (target.tag == "Goblin" || target.tag == "Skeleton"
				|| target.tag == "Necromancer" || target.tag == "Spider" 
				|| target.tag == "Wolf") {
				// If this enemy is already attacking this unit, the unit backs off for a second
				// instead of swinging. Both sides then avoid trading blows on the same frame.
				if (target.GetComponent<Enemy>().action == "attacking"
					&& target.GetComponent<Enemy>().target == transform) {
					Wait(1);
					return;
				}
			}
			
			animation.CrossFade(attackType, 0.1f);
			
			//deal damage
			if (animation[attackType].normalizedTime > 0.55f) {
				
				//do not attack twice per animation
				if (!attackHit) {
					
					if (target.tag == "Goblin" || target.tag == "Skeleton" 
						|| target.tag == "Necromancer" || target.tag == "Spider"
						|| target.tag == "Wolf") {
						int damage;
						
						//damage formula
						if (profession == "Infantry") {
							damage = 20 + (int)(currentLevel*1.5f);
						}
						else {
							// Non-infantry units always deal a flat 10. Infantry deal 20 plus 1.5
							// per level, truncated, so level 7 gives 20 + 10 = 30.
							damage = 10;
						}
						// GetAttacked returning true ends the fight here. The target is dropped
						// and 150 EXP is granted once, because attackHit blocks a second hit in
						// the same swing.
						if (target.GetComponent<Enemy>().GetAttacked(transform, damage)) {
							target = null;
							GainEXP(150);
						}
					}
					else if (target.tag == "Dummy") {
						target.GetComponent<Dummy>().GetAttacked(transform);
					}
					
					attackHit = true;
					Wait(1.5f);
				}
			}
		}
		//if not in range cancel attack and set to idle
		else {
			action = "idle";
			animation.CrossFade("idle", 0.1f);
		}
	}
	
	/// <summary>
	/// Runs each frame while shooting. One arrow is released per pass of the shoot clip past 0.6,
	/// gated by shotFired. Line of sight and target death are re-checked every frame after that.
	/// </summary>
	public void Shoot()
	{
		//cancel if no weapons, no target
		if (weaponR == null || weaponL == null ||
			target == null) {
			huntInRange = false;
			enemyInRange = false;
			StopAllWork();
			Wait(1);
			target = null;
			audio.Stop();
			return;
		}
		
		animation.CrossFade("shoot", 0.1f);
		
		//play sound effect for attack
		if ((animation["shoot"].normalizedTime%1 < 0.1f)
			&&  audio.isPlaying == false
			&&  Time.timeScale != 0) {
			audio.clip = attackSFX[Random.Range(0, attackSFX.Length)];
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();
		}
		
		LookAtIgnoreHeight(target.position);
		
		if (animation["shoot"].normalizedTime > 0.6f
			&& !shotFired) {
			
			//reduce ammo
			int curAmmo = resourceMgrObj.GetComponent<ResourceManager>()
					.materials[weaponR.GetComponent<Equipment>().resourceIndex];
			
			// The ammo type is the right-hand item's resourceIndex. With zero ammo the weapon is
			// unequipped, so the next frame takes the no-weapon exit.
			if (curAmmo < 1) {
				Equip("weaponR",null);
				Wait (1);
				audio.Stop();
				return;
			}
			
			//create arrow
			Transform newArrow = Instantiate(arrowObj, 
				transform.position + new Vector3(0f,0.27f,0f) + 0.15f*transform.forward,
				Quaternion.identity) as Transform;
			// The default aim is 0.1 above the target's origin. Only archers get spread and lead
			// added below, so other professions always aim true.
			newArrow.transform.LookAt(target.transform.position + new Vector3(0f,0.1f,0f));
			newArrow.GetComponent<Arrow>().chunkMgrObj = chunkMgrObj;
			
			//collect arrow
			if (profession == "Archer") {
				
				//add randomness based on tier
				float randomHeight = 0f;
				// The base vertical offset is 0.2 and changes with target type: 0.05 for the plain
				// Spider unit, 0.3 for archer targets.
				float randomForDepth = 0.2f;
				float randomSide = 0f;
				
				if (target.tag == "Spider") {
					if (target.GetComponent<Enemy>().unitName == "Spider") {
						randomForDepth = 0.05f;
					}
				}
				else if (target.tag == "ArcherTarget") {
					randomForDepth = 0.3f;
				}
				
				//the higher level the archer the less the randomness
				randomHeight += (20-levelArcher) * Random.Range(-0.007f, 0.007f);
				randomForDepth += (20-levelArcher) * Random.Range(-0.007f, 0.007f);
				randomSide += (20-levelArcher) * Random.Range(-0.007f, 0.007f);
				
				//if not archer target factors in enemies path
				if (target.tag != "ArcherTarget") {
					//if walking factor in the path
					if (target.GetComponent<Enemy>().action == "walking") {
						
						// A walking enemy is led by aiming at its walkToPosition instead of its
						// body. A non-walking enemy keeps the plain LookAt from above with no
						// spread.
						newArrow.transform.LookAt(target.GetComponent<Enemy>().walkToPosition 
							+ new Vector3(randomHeight,randomForDepth,randomSide));
					}
				}
				else {
					newArrow.transform.LookAt(target.transform.position 
							+ new Vector3(randomHeight,randomForDepth,randomSide));
				}
			}
			
			newArrow.GetComponent<Arrow>().shooter = transform;
			newArrow.GetComponent<Arrow>().shot = true;
			
			// Damage modifier by ammo resourceIndex 87–92. Any other index leaves the Arrow's own
			// default in place.
			if (weaponR.GetComponent<Equipment>().resourceIndex == 87) {
				newArrow.GetComponent<Arrow>().damageModifier = 0.75f;
			}
			if (weaponR.GetComponent<Equipment>().resourceIndex == 88) {
				newArrow.GetComponent<Arrow>().damageModifier = 0.9f;
			}
			if (weaponR.GetComponent<Equipment>().resourceIndex == 89) {
				newArrow.GetComponent<Arrow>().damageModifier = 1.0f;
			}
			if (weaponR.GetComponent<Equipment>().resourceIndex == 90) {
				newArrow.GetComponent<Arrow>().damageModifier = 1.25f;
			}
			if (weaponR.GetComponent<Equipment>().resourceIndex == 91) {
				newArrow.GetComponent<Arrow>().damageModifier = 1.50f;
			}
			if (weaponR.GetComponent<Equipment>().resourceIndex == 92) {
				newArrow.GetComponent<Arrow>().damageModifier = 1.75f;
			}
			
			// Shots at archer targets are free practice. Ammo is only spent on real targets.
			if (target.tag != "ArcherTarget") {
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(
					weaponR.GetComponent<Equipment>().resourceIndex, 1, true);
			}
			
			shotFired = true;
		}
		
		if (target != null) {
			//if our target is an archer target, check for LoS
			//reset and look for new target if no LoS
			if (target.tag == "ArcherTarget" && 
				!chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(
					currentChunk + Vector3.up, currentPosition,
					target.GetComponent<BuildStructure>().startingChunk + Vector3.up,
					target.GetComponent<BuildStructure>().startingBlock + Vector3.down,
					false, Vector3.zero
					)) {
				audio.Stop();
				StopAllWork();
				Wait(Random.Range(0.5f,1f));
				return;
			}
			
			//if our target is an enemy, check for line of sight
			else if (target.tag == "Goblin" || target.tag == "Skeleton" ||
				target.tag == "Necromancer" || target.tag == "Spider" ||
				target.tag == "Wolf") {
				
				Vector3 nextBlock;
				
				//setup for next block
				if (target.GetComponent<Enemy>().path.Count > 0) {
					nextBlock = target.GetComponent<Enemy>().path[
						target.GetComponent<Enemy>().path.Count-1];
				}
				else {
					nextBlock = Vector3.zero;
				}
				
				if (!chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(
					currentChunk + Vector3.up, currentPosition,
					target.GetComponent<Enemy>().currentChunk,
					target.GetComponent<Enemy>().currentPosition,
					false, nextBlock
					)) {
					audio.Stop();
					StopAllWork();
					Wait(Random.Range(0.5f,1f));
					return;
				}
				
				//if our target dies renew
				if (target.GetComponent<Enemy>().action == "dead" ||
					target.GetComponent<Enemy>().action == "pinned") {
					target = null;
					enemyInRange = false;
					Wait(1.5f);
				}
			}
			
			//if our target is not an enemy, it is fauna, keep reshooting
			//until target is dead
			else if (target.tag == "Chicken" || target.tag == "Boar"
				|| target.tag == "Sheep") {
				if (target.GetComponent<WildFauna>().action == "dead") {
					target = null;
					huntInRange = false;
					Wait(1.5f);
				}
			}
		}
		
		// Near the end of the clip a short wait is inserted between volleys.
		if (animation["shoot"].normalizedTime >= 0.95f) {
			Wait(0.5f);
		}		
	}
	
	/// <summary>
	/// Enemy gatherables are tried before terrain gatherables. Preference flags 41, 5, 6 and 7 gate
	/// whether gathering is possible at all.
	/// </summary>
	public void FindGatherables()
	{
		if (preferences[41] == false
			&& preferences[5] == false
			&& preferences[7] == false
			&& preferences[6] == false
			&& unitMgrObj.GetComponent<UnitManager>().gatherableEnemies.Count == 0) {
			
			Wait(Random.Range(2f,3f));
			AddBubble("I need to know what to gather.",false);
			return;
		}
		
		workingPace = 0.0f;
		
		//find working designation, if we found work, setup and start walking
		int gatherableIndex = unitMgrObj.GetComponent<UnitManager>().FindGatherableEnemy(transform);
		if (gatherableIndex != -1) {
			workingDesignation = unitMgrObj.GetComponent<UnitManager>().
				gatherableEnemies[gatherableIndex];
			// For enemies, designationBlock holds the index into gatherableEnemies, not a block
			// id. That same index is what goes into unpathableIndexes.
			designationBlock = gatherableIndex;
			workingChunk = workingDesignation.GetComponent<Enemy>().currentChunk;
			workingBlock = workingDesignation.GetComponent<Enemy>().currentPosition;
			
			//if we cannot find a neighbor, stop working and find other work
			if (!PathToClosestNeighbor(workingChunk, workingBlock, false, false)) {
				Debug.Log(unitName + "(" + profession + ") cannot reach gatherable: " + workingDesignation);
				unpathableIndexes.Add(designationBlock);
				Wait(0.5f);
			}
			//else start walking
			else {
				Debug.Log(unitName + "(" + profession + ") found neighbor to: " + designationBlock);
				
				StartWalking();
				// The enemy is marked beingGathered only after a path is found. This keeps
				// unreachable enemies open to other units.
				workingDesignation.GetComponent<Enemy>().beingGathered = true;
				return;
			}
		}
		
		//remove enemy designation
		workingDesignation = null;
		
		//find working designation, if we found work, setup and start walking
		workArray = terrainMgrObj.GetComponent<TerrainObjectManager>().FindClosestGatherable(transform);
		if (workArray == null) {
			if (preferences[6] == true
				|| preferences[7] == true) {
					
				//if player has preference to hunt, but has no weapon
				//let them know
				if (weaponR == null) {
					AddBubble("I need a weapon in order to hunt.",false);
				}
				//if player has preferences to hunt, but can't find animals
				//let them now
				else {
					AddBubble("I cannot find any animals to hunt.",false);
				}
			}
			//if player can't find any berries but wants to, let them know
			else {
				AddBubble("I cannot find any berries to gather.",false);
			}
			Wait(Random.Range(2f,3f));
			return;
		}
		// workArray[2].x holds the designation id as a float and is truncated to an int.
		designationBlock = (int)workArray[2].x;
		// Terrain results store the chunk one level lower than the chunk used for pathing, so it
		// is shifted up here. FindWork uses workArray chunks as-is.
		workingChunk = workArray[0]+Vector3.up;
		workingBlock = workArray[1];
		
		//if we cannot find a neighbor, stop working and find other work
		if (!PathToClosestNeighbor(workingChunk, workingBlock, false, false)) {
			Debug.Log(unitName + "(" + profession + ") cannot reach gatherable: " + designationBlock);
			unpathableIndexes.Add(designationBlock);
			
			//if player can't find any berries but wants to, let them know
			if (preferences[5] == true) {
				AddBubble("I cannot find any berries to gather.",false);
			}
			Wait(0.5f);
		}
		//else start walking
		else {
			Debug.Log(unitName + "(" + profession + ") found neighbor to: " + designationBlock);
			
			StartWalking();
		}
	}
	
	/// <summary>
	/// type is 1 for build, 2 for mining and 3 for farming. Returns true only when a neighbor was
	/// pathed, or when the unit already stands on one.
	/// </summary>
	public bool FindWork(int type)
	{
		workPercent = 0.0f;
		
		//if we don't have the correct tool, let them know
		if (weaponR == null) {
			
			Wait(Random.Range(2f,3f));
			
			//if allowed to re-equip, re-equip
			//we do this check here, because we may be re-equipping something
			if (preferences[3] == true) {
				// ReEquip runs after the wait and before the tool message. The message still shows
				// this time even if a tool is equipped now, and work is retried on a later call.
				ReEquip(0);
			}
			
			//if we still don't have a tool, let them know
			if (profession == "Builder") {
				AddBubble("I need a hammer.",false);
			}
			else if (profession == "Miner") {
				AddBubble("I need a pickaxe.",false);
			}
			else if (profession == "Farmer") {
				AddBubble("I need a hoe.",false);
			}
			return false;
		}
		
		//if we found work find it's neighbor and start walking
		if (designMgrObj.GetComponent<DesignManager>().FindDesignation(type, transform)) {
			// workArray is read here after FindDesignation returns true. FindDesignation must have
			// filled it.
			designationBlock = (int)workArray[2].x;
			workingChunk = workArray[0];
			workingBlock = workArray[1];
			Debug.Log(unitName + " finding " + workingChunk + "    " +
			workingBlock);
			
			//if we find a neighbor start walking
			if (PathToClosestNeighbor(workingChunk, workingBlock, false, true)) {
				
				//if we're breaking it, set it being worked on to true
				if (type != 3) { //not farming type
					// Farming designations are left unflagged. Only build and mine blocks are
					// marked as being worked so other units skip them.
					chunkMgrObj.GetComponent<ChunkManager>().
						chunkArray[(int)workingChunk.x,(int)workingChunk.y,(int)workingChunk.z].
						beingWorked[(int)workingBlock.x, (int)workingBlock.y, (int)workingBlock.z] = true;
				}
				
				//if we are mining then modify the swings towards us based on skill
				if (type == 2) {
					// Swings = block HP / (0.65 + 0.0125 × miner level). HP 10 at level 0 gives 10
					// / 0.65 → 15; at level 20 it gives 10 / 0.9 → 11.
					totalSwings = (int)(chunkMgrObj.GetComponent<ChunkManager>().
						chunkArray[(int)workingChunk.x,(int)workingChunk.y,(int)workingChunk.z].
						blockHP[(int)workingBlock.x, (int)workingBlock.y, (int)workingBlock.z]/
					    	(.65f + levelMiner * 0.0125f));
					numSwings = totalSwings;
				}
				
				//if we aren't close enough, walk
				 if (path.Count > 0) {
					StartWalking();
				}
				//else stop walking and start the working animation
				else {
					action = "working";
				}
				return true;
			}
			
			Debug.Log(unitName + " can't get to " + workingChunk + "    " +
			workingBlock);
			
			//if we can't get to the designation, let them know
			Wait(0.5f);
			unpathableIndexes.Add(designationBlock);
			if (type == 1) {
				AddBubble("I can't get to the building area.",false);
			}
			else if (type == 2) {
				AddBubble("I can't get to the mining area.",false);
			}
			else if (type == 3) {
				AddBubble("I can't get to the farming area.",false);
			}
			// The designation is cleared after being recorded as unpathable, so the failed block
			// is not reused.
			designationBlock = -1;
			return false;
		}
		
		return false;
	}
	
	//Check if the unit is within 1 block of the block being checked for pathing
	public bool CheckStandingOnNeighbor(Vector3 checkChunk, Vector3 checkBlock) {
	
		int chunkSize = worldMgrObj.GetComponent<WorldManager>().chunkSizeX;
		
		//setup current position and chunk
		GetPosition();
		
		//if the dude is more than a chunk-y away return false
		if (Mathf.Abs(currentChunk.y - checkChunk.y) > 1) {
			Debug.Log(Mathf.Abs(currentChunk.y - checkChunk.y));
			
			//if we are not a fisherman, we can't reach this neighbor
			if (profession != "Fisherman") {
				return false;
			}
		}
		
		//neighbors can't be reached while standing over block type 80
		if (chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, 
			currentPosition, Vector3.down, false) == 80) {
			return false;
		}
		
		//if unitchunk and checkblock are on the sides of a chunk,
		//check for closest neighbor on x axis
		if (checkChunk.x != currentChunk.x
			|| currentChunk.z != checkChunk.z) {
			
			//left
			if (checkBlock.x == 0 && currentPosition.x == (chunkSize-1)
				&& currentPosition.z == checkBlock.z) {
				return true;
			}
			//front
			if (checkBlock.z == 0 && currentPosition.z == (chunkSize-1)
				&& currentPosition.x == checkBlock.x) {
				return true;
			}
			//right
			if (checkBlock.x == chunkSize-1 && currentPosition.x == 0
				&& currentPosition.z == checkBlock.z) {
				return true;
			}
			//back
			if (checkBlock.z == chunkSize-1 && currentPosition.z == 0
				&& currentPosition.x == checkBlock.x) {
				return true;
			}
			
			//if no closest neighbor, return false
			return false;
		}
		
		//same "X" check as the one above
		Vector3 diffVector = new Vector3(checkBlock.x, 0, checkBlock.z) - new Vector3(currentPosition.x, 0, currentPosition.z);
		
		//left, right
		if (diffVector == Vector3.left || diffVector == Vector3.right) {
			return true;
		}
		//front
		else if (diffVector == Vector3.forward 
			|| diffVector == (Vector3.forward+Vector3.left)
			|| diffVector == (Vector3.forward+Vector3.right)) {
			return true;
		}
		//back
		else if (diffVector == Vector3.back
			|| diffVector == (Vector3.back+Vector3.left)
			|| diffVector == (Vector3.back+Vector3.right)) {
			return true;
		}
		
		//if no closest neighbor, return false
		return false;
	}
	
	/// <summary>
	/// The closest side is probed first. The remaining sides are then tried in the fixed order
	/// forward, right, left, back, back-left, back-right, forward-left, forward-right, and the
	/// first walkable one is pathed to.
	/// </summary>
	public bool PathtoNeighborFish(Vector3 chunk, Vector3 block)
	{
		if (CheckStandingOnNeighbor(chunk, block)) {
			return true;
		}
		
		Vector3 closestNeighbor;
		Vector3 newPos = chunkMgrObj.GetComponent<ChunkManager>().
			GetWorldPosition(chunk, block);
		// The closest side comes from the larger of the x and z gaps. On a tie the z axis wins.
		if (Mathf.Abs(transform.position.x-newPos.x) 
			> Mathf.Abs(transform.position.z-newPos.z)) {
			if (transform.position.x < newPos.x) {
				closestNeighbor = new Vector3(-1, 0, 0);
			}
			else {
				closestNeighbor = new Vector3(1, 0, 0);
			}
		}
		else {
			if (transform.position.z < newPos.z) {
				closestNeighbor = new Vector3(0, 0, -1);
			}
			else {
				closestNeighbor = new Vector3(0, 0, 1);
			}
		}
		
		// Each probe casts down from 0.8 above the block, offset 0.2 toward the side. This finds
		// the standing surface next to it.
		Vector3 [] neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block)
			+ new Vector3(0.0f, 0.8f, 0.0f) + (closestNeighbor * 0.2f), 
			Vector3.down, false);
		int closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0] + Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
			
		Debug.Log(unitName + " closest " + closestType + "  " + 
		closestNeighbor + "  " + neighborArray[0] + " " + neighborArray[1]);
		
		//check closest neighbor first
		//if it's free, return it
		if (closestType != -1) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				// The y adjustment for a step up or down only changes the local vector. The path
				// itself uses neighborArray.
				closestNeighbor.y += 1;
			}
			else if (closestType == 2) {
				closestNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			return true;
		}
		
		Vector3 tempNeighbor = Vector3.forward;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block)
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if forward isn't closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.right;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) 
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.left;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) 
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.back;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) 
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.back + Vector3.left;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) 
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.back + Vector3.right;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) 
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.forward + Vector3.left;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) 
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		tempNeighbor = Vector3.forward + Vector3.right;
		//check neighbor first
		
		neighborArray = chunkMgrObj.GetComponent<ChunkManager>().Pick(
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block)
			+ new Vector3(0.0f, 0.8f, 0.0f) + (tempNeighbor * 0.2f), 
			Vector3.down, false);
		closestType = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(
			neighborArray[0]+Vector3.up, neighborArray[1], 
			Vector3.zero, false, true, false);
		
		//if this isn't the closest neighbor && it's a viable path
		//set this as the path
		if (closestType != -1 && tempNeighbor != closestNeighbor) {
			
			//edit vector to reflect neighbor type
			if (closestType == 1) {
				tempNeighbor.y += 1;
			}
			else if (closestType == 2) {
				tempNeighbor.y -= 1;
			}
			
			//if we cannot get there stop working
			if (!FindPath(neighborArray[0]+Vector3.up, neighborArray[1], false, false, false)) {
				return false;
			}
			
			return true;
		}
		
		return false;
	}
}
