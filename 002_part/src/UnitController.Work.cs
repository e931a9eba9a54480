/*
 * Advances, one call at a time, the unit's current job: farming, building, fishing, crafting,
 * chopping trees, clearing stumps and bushes, and gathering or hunting. Each method first checks
 * that the unit stands next to its target and, where needed, holds a tool in weaponR, and
 * otherwise stops the work and waits. It then plays the job's animation and adds to workingPace an
 * amount scaled by Time.deltaTime, a skill level and fatigueLevel + 0.25, and mirrors that
 * progress into workPercent. When workingPace passes the job's threshold, the method applies the
 * result through the managers, awards experience, resets the shared job state and may break the
 * tool. The methods share workingChunk, workingBlock, workingDesignation, designationBlock,
 * workingPace and craftingStage, so a job must set these before its method runs.
 */
using UnityEngine;

public partial class UnitController : MonoBehaviour {

	/// <summary>
	/// Farming on workingBlock needs both adjacency and a tool; failing either drops all work and
	/// waits 1 to 3 seconds rather than walking to the block.
	/// </summary>
	public void Farm(){
		if((CheckStandingOnNeighbor(workingChunk, workingBlock) == false) || (weaponR == null)){
			StopAllWork();
			Wait(Random.Range(1f, 3f));
			return;
		}
		animation.CrossFade("farm", 0.1f);
		FaceMyWork();
		// normalizedTime % 1 is the position within the current loop of the animation, so the
		// sound is tried only in the 0.15 to 0.2 slice of each swing, only when no clip is playing
		// and the game is not paused, giving at most one sound per swing.
		if((animation["farm"].normalizedTime%1 > 0.15f) && (animation["farm"].normalizedTime%1 < 0.2f) && (!audio.isPlaying) && (Time.timeScale != 0)){
			audio.clip = workSFX[Random.Range(0, workSFX.Length)];
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();	
		}
		// Example: levelFarmer 5 and fatigueLevel 0.75 give (0.3 + 0.2) * 1.0 = 0.5 per second, so
		// the threshold of 8 is reached after 16 seconds; the + 0.25 keeps progress moving when
		// fatigueLevel is 0.
		workingPace = workingPace + ((0.3f + levelFarmer * 0.04f) * Time.deltaTime * (fatigueLevel +0.25f));
		workPercent = workingPace / 8f;
		if(workingPace > 8f){
			// The block's beingWorked flag is cleared before the designation is processed,
			// whatever ProcessBlock returns.
			chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)workingChunk.x, (int)workingChunk.y, (int)workingChunk.z].beingWorked[(int)workingBlock.x, (int)workingBlock.y, (int)workingBlock.z] = false;
			// When ProcessBlock returns -1 no resources are given and the tool is not tested for
			// breaking; progress and designationBlock are reset either way.
			int results = workingDesignation.GetComponent<Designation>().ProcessBlock(designationBlock, 3f);
			workingPace = 0;
			designationBlock = -1;
			GainEXP(3);
			if(results != -1){
				// Random.Range with int bounds excludes the maximum, so each 0..5 roll hits 1 one
				// time in six: seeds are 1 or 2, and the harvest starts at 2 or 3 and gains one
				// more when a 0..19 roll is below levelFarmer (25% at level 5, always from level
				// 20), giving 2 to 4.
				int chance1 = 1;
				if(Random.Range(0, 6) == 1){
					chance1++;
				}
				int chance2 = 2;
				if(Random.Range(0, 6) == 1){
					chance2++;
				}
				if(Random.Range(0, 20) < levelFarmer){
					chance2 += 1;
				}
				// Each results value picks a seed resource id and a harvest resource id; values 2
				// to 6 all add their harvest to resource 3, reported as Food, and each message
				// appears only when preferences[11] is set.
				if(results == 0){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(32, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Cotton Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(116, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Cotton.", transform, false);
					}
				}
				if(results == 1){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(33, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Wheat Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(40, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Wheat.", transform, false);
					}
				}
				else if(results == 2){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(34, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Potato Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Food (Potato).", transform, false);
					}
				}
				else if(results == 3){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(35, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Carrot Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Food (Carrot).", transform, false);
					}
				}
				else if(results == 4){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(36, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Pumpkin Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Food (Pumpkin).", transform, false);
					}
				}
				else if(results == 5){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(37, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Turnip Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, chance2);	
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Food (Turnip).", transform, false);
					}
				}
				else if(results == 6){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(38, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Corn Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Food (Corn).", transform, false);
					}
				}
				else if(results == 7){
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(39, chance1);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + chance1 + " Flax Seed.", transform, false);
					}
					resourceMgrObj.GetComponent<ResourceManager>().AddResource(41, chance2);
					if(preferences[11]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " harvests " + chance2 + " Flax Fibers.", transform, false);
					}
				}
				// After a harvest the tool may break; the object is destroyed and weaponR cleared,
				// so the next Farm call stops at the tool check.
				if(weaponR.GetComponent<Equipment>().CheckForBreak()){
					if(preferences[16]){
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + weaponR.GetComponent<Equipment>().equipmentName + " has broken.", transform, true);
					}
					Destroy(weaponR.gameObject);
					weaponR = null;
				}
			}
		}
	}

	/// <summary>
	/// Builds the tile at designationBlock of the DesignManager on workingDesignation;
	/// unpathableIndexes is emptied on every call.
	/// </summary>
	public void Build(){
		unpathableIndexes.Clear();
		if((CheckStandingOnNeighbor(workingChunk, workingBlock) == false) || (weaponR == null)){
			StopAllWork();
			Wait(Random.Range(1f, 3f));
			return;
		}
		// While the target block is occupied the build cannot go on: a unit there that is idle,
		// waiting or a Fisherman is nudged, and this builder drops its progress and
		// designationBlock and waits a second.
		if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(workingChunk, workingBlock, Vector3.zero, false) == -99){//Unit is inschunk
			//Move other unit over.
			Transform unit = unitMgrObj.GetComponent<UnitManager>().FindUnitAt(workingChunk, workingBlock, Vector3.zero);
			if(unit != null){
				if((unit.GetComponent<UnitController>().action == "waiting") || (unit.GetComponent<UnitController>().action == "idle") || (unit.GetComponent<UnitController>().profession == "Fisherman")){
					unit.GetComponent<UnitController>().Nudge();
				}
			}
			Wait(1f);
			workingPace = 0f;
			designationBlock = -1;
			return;
		}
		animation.CrossFade("hammer", 0.1f);
		if(((animation["hammer"].normalizedTime%1f > 0.2f) && (animation["hammer"].normalizedTime%1f < 0.25f)) && (!audio.isPlaying) && (Time.timeScale != 0)){
			audio.clip = workSFX[Random.Range(0, workSFX.Length)];
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();	
		}
		FaceMyWork();
		// Example: levelBuilder 5 and fatigueLevel 0.75 give 0.35 per second, so a block takes
		// about 2.9 seconds; the threshold is 1, so workingPace doubles as workPercent.
		workingPace = workingPace + ((0.175f + levelBuilder * 0.035f) * Time.deltaTime * (fatigueLevel +0.25f));
		workPercent = workingPace;
		if(workingPace > 1f){
			//Check resources
			if(!workingDesignation.GetComponent<DesignManager>().CheckBuildResources(workingDesignation.GetComponent<DesignManager>().buildTiles[designationBlock]))
			{
				// workingPace is not reset when resources are lacking, so a later Build call
				// repeats only the resource check and builds at once when it passes.
				Wait(3f);
				return;
			}
			// designationBlock is still needed by BuildBlock, so it is reset to -1 only after the
			// block is built and the worker is removed from the designation.
			workingDesignation.GetComponent<DesignManager>().BuildBlock(designationBlock);
			workingDesignation.GetComponent<DesignManager>().RemoveWorker(transform);
			workingDesignation = null;
			workingPace = 0;
			designationBlock = -1;
			action = "idle";
			animation.CrossFade("idle", 0.1f);
			GainEXP(7);
			// workingChunk and workingBlock are left unchanged here, so they still address the
			// built block when its beingWorked flag is cleared.
			chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)workingChunk.x, (int)workingChunk.y, (int)workingChunk.z].beingWorked[(int)workingBlock.x, (int)workingBlock.y, (int)workingBlock.z] = false;
			//Lose weapon
			if(weaponR.GetComponent<Equipment>().CheckForBreak()){
				if(preferences[16]){
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + weaponR.GetComponent<Equipment>().equipmentName + " has broken.", transform, true);
				}
				Destroy(weaponR.gameObject);
				weaponR = null;
			}
		}
	}
	
	/// <summary>
	/// craftingStage drives the animation: 0 casts until the castline clip is 95% done, 1 fishes
	/// until workPercent passes 0.9, 2 reels in. The rate ignores levelFisherman: at fatigueLevel
	/// 0.75 one catch takes 1 / 0.02 = 50 seconds.
	/// </summary>
	public void Fish(){
		FaceMyWork();
		if(weaponR == null){
			StopAllWork();
			Wait(2f);
			return;
		}
		if(craftingStage == 0){
			animation.CrossFade("castline", 0.1f);
			if(animation["castline"].normalizedTime > 0.95f){
				craftingStage = 1;
			}
		}
		else if(craftingStage == 1){
			animation.CrossFade("fish", 0.1f);
			if(workPercent > 0.9f){
				craftingStage = 2;
			}
		}
		else if(craftingStage == 2){
			animation.CrossFade("reelin", 0.1f);
		}
		workingPace = workingPace + ((0.02f) * Time.deltaTime * (fatigueLevel +0.25f));
		workPercent = workingPace;
		if(workingPace >= 1){
			workingPace = 0;
			workPercent = 0;
			craftingStage = 0;
			// The catch starts at 1 and each of three 0..19 rolls adds one when below 2x, 1x and
			// 0.5x levelFisherman; at level 4 the chances are 40%, 20% and 10%, giving 1 to 4
			// Food.
			int result = 1;
			if(Random.Range(0, 20) < levelFisherman * 2){
				result += 1;
			}
			if(Random.Range(0, 20) < levelFisherman){
				result += 1;
			}	
			if(Random.Range(0, 20) < levelFisherman * 0.5){
				result += 1;				
			}
			if(result > 0){
				chunkMgrObj.GetComponent<ChunkManager>().waterChunk.GetComponent<WaterManager>().ParseShore(workingChunk, workingBlock);
				GainEXP(8);
				unpathableIndexes.Clear();
				// Setting action to idle ends the fishing job after one catch; the tool is not
				// tested for breaking here.
				action = "idle";
				resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, result);
				if(preferences[18]){		
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + result + " Food. (Fish)", transform, false);
				}
			}
		}
	}
	
	/// <summary>
	/// Crafting either builds a structure designation (craftType 1) or produces a recipe through
	/// CraftingManager, in one go when totalCraftStages is 0 or stage by stage at a station; the
	/// tool is required only when craftNeedsHammer is set.
	/// </summary>
	public void Craft(){
		if((weaponR == null) && craftNeedsHammer){
			StopAllWork();
			Wait(2f);
			return;
		};
		if(workingDesignation != null){
			if(!workingDesignation.GetComponent<BuildStructure>().canBuild){
				StopAllWork();
				Wait(2f);
				return;
			}
			// Structures larger than 1X1 must be worked from the exact spot GetWorkingPositions
			// returns (index 0 chunk, index 1 block); a 1X1 structure only needs the unit beside
			// workingBlock.
			if(workingDesignation.GetComponent<BuildStructure>().shape != "1X1"){
				Vector3[] spotsNear = workingDesignation.GetComponent<BuildStructure>().GetWorkingPositions(transform);
				if((currentChunk != spotsNear[0]) || (currentPosition != spotsNear[1])){
					Wait(1f);
					return;
				}
			}
			else{
				if(!CheckStandingOnNeighbor(workingChunk, workingBlock)){
					Debug.Log("Not standing on neighbor");
					Wait(1f);
					return;
				}
			}
		}
		if(profession == "Tailor"){
			animation.CrossFade("gather", 0.1f);
		}
		else{
			animation.CrossFade("hammer", 0.1f);
		}
		if((totalCraftStages > 0) || craftType == 1){
			FaceMyWork();
		}
		// Example: currentLevel 3 and fatigueLevel 0.75 give 0.4 per second, so a craftingTime of
		// 4 takes 10 seconds.
		workingPace = workingPace + ((0.25f + currentLevel * 0.05f) * Time.deltaTime * (fatigueLevel +0.25f));
		if((craftType == 1) || (totalCraftStages == 0)){
			workPercent = workingPace / craftingTime;
		}
		else{
			// For staged crafts workPercent spans all stages: with 4 stages, craftingStage 1 and
			// half of craftingTime done, it is 0.25 * 1 + 0.5 * 0.25 = 0.375.
			float percPerStage = 1 / (totalCraftStages * 1f);
			workPercent = (percPerStage * craftingStage) + ((workingPace / craftingTime) * percPerStage);
		}
		if(workingPace > craftingTime){
			if(craftType == 1){//Crafting a build designation
				workingDesignation.GetComponent<BuildStructure>().Build();
				GainEXP(workingDesignation.GetComponent<BuildStructure>().expAwarded);
				designationBlock = -1;
				craftType = 0;
				workingDesignation = null;
				action = "idle";
				animation.CrossFade("idle", 0.1f);
			}
			else{	
				// A single-stage craft finishes in one CraftResource call, after which the craft
				// fields go back to their resting values: designationBlock -1, craftType 0,
				// craftingStage -1 and totalCraftStages 0.
				if(totalCraftStages == 0){
					craftMgrObj.GetComponent<CraftingManager>().CraftResource(designationBlock, transform, craftingStage);
					GainEXP(20);
					if(action == "waiting") return;//This is to make sure gain exp function doesn't nearly kill unit during fatigue fall
					designationBlock = -1;
					craftType = 0;
					action = "idle";
					animation.CrossFade("idle", 0.1f);
					craftingStage = -1;
					totalCraftStages = 0;
				}
				else{
					// A Forge uses fuel for each finished stage, and the station is released
					// before CraftResource so it is free whether or not more stages follow.
					if(workingDesignation.GetComponent<BuildStructure>().transform.tag == "Forge"){
						workingDesignation.GetComponent<BuildStructure>().UseFuel();
					}
					workingDesignation.GetComponent<BuildStructure>().crafter = null;
					workingDesignation.GetComponent<BuildStructure>().beingUsed = false;
					// A true result ends the craft and tests the tool for breaking; a false one
					// resets the pace, moves craftingStage on by one and calls FindCraftingWork to
					// go on.
					if(craftMgrObj.GetComponent<CraftingManager>().CraftResource(designationBlock, transform, craftingStage)){
						GainEXP(20);
						if(action == "waiting") return;//This is to make sure gain exp function doesn't nearly kill unit during fatigue fall
						designationBlock = -1;
						craftType = 0;
						action = "idle";
						animation.CrossFade("idle", 0.1f);
						craftingStage = -1;
						totalCraftStages = 0;
						if(weaponR.GetComponent<Equipment>().CheckForBreak()){
							if(preferences[16]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + weaponR.GetComponent<Equipment>().equipmentName + " has broken.", transform, true);
							}
							Destroy(weaponR.gameObject);
							weaponR = null;
						}
					}
					else{
						if(action == "waiting") return;
						workingPace = 0;
						craftingStage = craftingStage + 1;
						FindCraftingWork();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike Farm, Chop walks to the nearest neighbour of the tree when not adjacent, and waits
	/// half a second before retrying when no path is found.
	/// </summary>
	public void Chop(){
		if(weaponR == null){
			StopAllWork();
			Wait(Random.Range(1f, 3f));
			return;
		}
		if(CheckStandingOnNeighbor(workingChunk, workingBlock) == false){
			if(PathToClosestNeighbor(workingChunk, workingBlock, true, false)){
				StartWalking();
			}
			else{
				Wait(.5f);
			}
			return;
		}
		animation.CrossFade("chop", 0.1f);
		FaceMyWork();
		if(((animation["chop"].normalizedTime%1f > 0.08f) && (animation["chop"].normalizedTime%1f < 0.13f)) && (!audio.isPlaying) && (Time.timeScale != 0)){
			// Chop sounds come from workSFX entries 0 to 2, while DeStump uses entry 3 and DeBush
			// entry 4, so workSFX needs at least five clips for these jobs.
			audio.clip = workSFX[Random.Range(0,3)];
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();	
		}
		// Example: levelWoodChopper 5 and fatigueLevel 0.75 give 0.038 per second, so reaching 2
		// takes about 53 seconds.
		workingPace = workingPace + (((((0.028f) + (0.002f * levelWoodChopper)) * Time.deltaTime * (fatigueLevel +0.25f))));
		workPercent = workingPace / 2f;
		if(workingPace > 2f){
			workingPace = 0;
			terrainMgrObj.GetComponent<TerrainObjectManager>().Chop(transform, designationBlock);
			// The int upper bound is excluded, so a tree yields 2 to 4 Wood.
			int amount = Random.Range(2,5);
			resourceMgrObj.GetComponent<ResourceManager>().AddResource(2, amount);
			if(preferences[13]){
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects " + amount + " Wood.", transform, false);
			}
			GainEXP(25);
			workingDesignation = null;
			//Lose weapon
			if(weaponR.GetComponent<Equipment>().CheckForBreak()){
				if(preferences[16]){
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + weaponR.GetComponent<Equipment>().equipmentName + " has broken.", transform, true);
				}
				Destroy(weaponR.gameObject);
				weaponR = null;
			}
		}
	}
	
	/// <summary>
	/// Stump removal starts walking even when PathToClosestNeighbor fails. It needs no tool, so the
	/// break test below checks weaponR for null first.
	/// </summary>
	public void DeStump(){
		if(CheckStandingOnNeighbor(workingChunk, workingBlock) == false){
			PathToClosestNeighbor(workingChunk, workingBlock, true, false);
			StartWalking();
			return;
		}
		animation.CrossFade("mine", 0.1f);
		FaceMyWork();
		if(((animation["mine"].normalizedTime%1f > 0.2f) && (animation["mine"].normalizedTime%1f < 0.25f)) && (!audio.isPlaying) && (Time.timeScale != 0)){
			audio.clip = workSFX[3];
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();	
		}
		// The threshold is 0.25, hence workPercent = workingPace * 4; at level 0 and fatigueLevel
		// 0.75 a stump takes 0.25 / 0.04 = 6.25 seconds.
		workingPace = workingPace + ((0.04f + 0.0025f * levelWoodChopper) * Time.deltaTime * (fatigueLevel +0.25f));
		workPercent = workingPace * 4f;
		if(workingPace > 0.25f){
			workingPace = 0;
			terrainMgrObj.GetComponent<TerrainObjectManager>().DeStump(transform, designationBlock);
			resourceMgrObj.GetComponent<ResourceManager>().AddResource(2, 1);
			if(preferences[13]){
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " collects 1 Wood.", transform, false);
			}
			GainEXP(10);
			workingDesignation = null;
			//Lose weapon
			if((weaponR != null) && weaponR.GetComponent<Equipment>().CheckForBreak()){
				if(preferences[16]){
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + weaponR.GetComponent<Equipment>().equipmentName + " has broken.", transform, true);
				}
				Destroy(weaponR.gameObject);
				weaponR = null;
			}
		}
	}
		
	public void DeBush(){
		if(CheckStandingOnNeighbor(workingChunk, workingBlock) == false){
			PathToClosestNeighbor(workingChunk, workingBlock, true, false);
			StartWalking();
			return;
		}
		animation.CrossFade("mine", 0.1f);
		FaceMyWork();
		// Bush removal has a fixed rate and needs no tool: at fatigueLevel 0.75 it takes one
		// second, and its sound plays once, on completion.
		workingPace = workingPace + ((1f) * Time.deltaTime * (fatigueLevel +0.25f));
		workPercent = workingPace;
		if(workingPace > 1f){
			workingPace = 0;
			terrainMgrObj.GetComponent<TerrainObjectManager>().DeBush(transform, designationBlock);
			GainEXP(5);
			workingDesignation = null;
			audio.clip = workSFX[4];
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();
		}
	}
	
	/// <summary>
	/// Forage splits on workingDesignation.tag: shrubs are gathered, Boar, Chicken and Sheep are
	/// killed then butchered, and Spider, Skeleton, Goblin and Wolf are passed to Enemy.Forage.
	/// </summary>
	public void Forage(){
		if(CheckStandingOnNeighbor(workingChunk, workingBlock) == false){
			StopAllWork();
			Wait(Random.Range(1f, 3f));
			return;
		}
		animation.CrossFade("gather", 0.1f);
		FaceMyWork();
		// Example: levelForager 2 and fatigueLevel 0.75 give 0.042 per second; shrubs finish at 1,
		// butchering at 1.7, which is why workPercent is scaled by 1.7 when designationBlock is
		// -1.
		workingPace = workingPace + ((0.022f + 0.01f * levelForager) * Time.deltaTime * (fatigueLevel +0.25f));
		workPercent = workingPace;
		if(designationBlock == -1){
			workPercent = workingPace / 1.7f;
		}
		// A shrub below the threshold fails this test and matches none of the else-if tags, so the
		// call only accumulates progress.
		if((workingPace > 1f) && ((workingDesignation.tag != "Boar") && (workingDesignation.tag != "Chicken") && (workingDesignation.tag != "Spider") && (workingDesignation.tag != "Skeleton") && (workingDesignation.tag != "Goblin") && (workingDesignation.tag != "Wolf") && (workingDesignation.tag != "Sheep"))){
			workingPace=0;
			bool results = workingDesignation.GetComponent<Shrub>().Gather(transform);
			if(results){
				// Values 3 to 7 of a 0..7 roll remove the bush, five times in eight; the shrub
				// yields 1 to 3 Food.
				if(Random.Range(0, 8) > 2){
					terrainMgrObj.GetComponent<TerrainObjectManager>().DeBush(transform, workingDesignation.GetComponent<Shrub>().shrubIndex);
				}
				action = "idle";
				int amount = Random.Range(1, 4);
				resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, amount);
				if(preferences[10]){
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + amount + " Food. (Berries)", transform, false);
				}
				workingDesignation = null;
				GainEXP(10);
				unpathableIndexes.Clear();
			}
		}
		else if((workingDesignation.tag == "Boar") || (workingDesignation.tag == "Chicken") || (workingDesignation.tag == "Sheep")){
			if(target == null){
				StopAllWork();
				Wait(2f);
				return;
			}
			// While the animal lives, workingPace is held at 0 and the target block follows the
			// animal's current position, so butchering progress builds only after the kill.
			if(target.GetComponent<WildFauna>().action != "dead"){
				workingPace=0;
				LookAtIgnoreHeight(target.position);
				Vector3[] targetPosition = target.GetComponent<WildFauna>().GetPosition();
				workingChunk = targetPosition[0];
				workingBlock = targetPosition[1];
				if(CheckStandingOnNeighbor(workingChunk, workingBlock) == false){
					StopAllWork();
					Wait(.25f);
					return;
				}
				animation.CrossFade("hunt", 0.1f);
				if(animation["hunt"].normalizedTime > 0.7f){
					// Once marked dead, later Forage calls for this target take the butchering
					// branch below.
					target.GetComponent<WildFauna>().action = "dead";
					StopAllWork();
					Wait(1f);
					return;
				}
			}
			else{
				if(workingPace > 1.7f){
					// Food starts at 2 and gains one per 0..19 roll below 2x, 1x, 0.5x and 0.25x
					// levelForager (at level 4: 40%, 20%, 10%, 5%); Boar and Sheep add one more.
					int resultsFood = 2;
					if(Random.Range(0, 20) < levelForager * 2){
						resultsFood += 1;
					}
					if(Random.Range(0, 20) < levelForager){
						resultsFood += 1;
					}
					if(Random.Range(0, 20) < levelForager * 0.5){
						resultsFood += 1;
					}	
					if(Random.Range(0, 20) < levelForager * 0.25){
						resultsFood += 1;
					}
					// The secondary yield starts at 0 to 2; from level 4 its first bonus roll
					// always succeeds, since 5 * 4 = 20 exceeds every roll of 0..19.
					int resultsSomething = Random.Range(0, 3);
					if(Random.Range(0, 20) < levelForager * 5){
						resultsSomething += 1;
					}	
					if(Random.Range(0, 20) < levelForager * 2.5){
						resultsSomething += 1;
					}
					if(Random.Range(0, 20) < levelForager){
						resultsSomething += 1;
					}	
					if(Random.Range(0, 20) < levelForager * 0.5){
						resultsSomething += 1;
					}					
					// Fat starts at 0 and gains one for each 0..19 roll below 5x and 0.5x
					// levelForager, so level 4 gives 1 or 2.
					int resultsFat = 0;
					if(Random.Range(0, 20) < levelForager * 5){
						resultsFat += 1;
					}	
					if(Random.Range(0, 20) < levelForager * 0.5){
						resultsFat += 1;
					}
					workingPace=0;
					// Each species adds its own secondary resource id (8 for Boar, 124 for Sheep,
					// 7 for Chicken) and all add fat as resource 28; messages need
					// preferences[10].
					if(target.tag == "Boar"){
						resultsFood += 1;
						GainEXP(15);
						unpathableIndexes.Clear();
						action = "idle";
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, resultsFood);
						if(preferences[10]){
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsFood + " Food. (Pork)", transform, false);
						}
						if(resultsSomething > 0){
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(8, resultsSomething);
							if(preferences[10]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsSomething + " Animal Hair.", transform, false);
							}
						}
						if(resultsFat > 0){
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, resultsFat);
							if(preferences[10]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsFat + " Animal Fat.", transform, false);
							}
						}							
					}
					if(target.tag == "Sheep"){
						resultsFood += 1;
						GainEXP(15);
						unpathableIndexes.Clear();
						action = "idle";
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, resultsFood);
						if(preferences[10]){
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsFood + " Food. (Mutton)", transform, false);
						}
						if(resultsSomething > 0){
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(124, resultsSomething);
							if(preferences[10]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsSomething + " Wool.", transform, false);
							}
						}
						if(resultsFat > 0){
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, resultsFat);
							if(preferences[10]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsFat + " Animal Fat.", transform, false);
							}
						}							
					}
					if(target.tag == "Chicken"){
						GainEXP(15);
						action = "idle";
						resourceMgrObj.GetComponent<ResourceManager>().AddResource(3, resultsFood);
						if(preferences[10]){
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsFood + " Food. (Poultry)", transform, false);
						}
						if(resultsSomething > 0){
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(7, resultsSomething);
							if(preferences[10]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsSomething + " Feathers.", transform, false);
							}
						}
						if(resultsFat > 0){
							resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, resultsFat);
							if(preferences[10]){
								GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " gathers " + resultsFat + " Animal Fat.", transform, false);
							}
						}							
					}
					// The carcass is removed after its rewards are paid, whatever the tag.
					unitMgrObj.GetComponent<UnitManager>().RemoveAnimal(target);
				}
			}
		}
		else if((workingDesignation.tag == "Spider") || (workingDesignation.tag == "Skeleton") || (workingDesignation.tag == "Goblin") || (workingDesignation.tag == "Wolf")){
			// For enemy tags the unit only builds pace to 1, then hands itself to the enemy's
			// Forage method and stops.
			if(workingPace > 1f){
				workingDesignation.GetComponent<Enemy>().Forage(transform);
				StopAllWork();
				Wait(1f);
				return;
			}
		}
	}
	
}
