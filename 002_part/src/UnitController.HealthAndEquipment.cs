using UnityEngine;

public partial class UnitController : MonoBehaviour {
	public bool GetAttacked(Transform unit, int damage) {	//Called if attacked.
		if (profession == "Infantry" && target != null) {		//If you're infantry, check to see if the attacker is closer than your current target.
			// The 0.2 margin keeps infantry from flipping between two attackers at nearly equal
			// distance; the attacker must be at least 0.2 closer before it replaces the target.
			if (Vector3.Distance(transform.position, unit.position) + 0.2f < Vector3.Distance(transform.position, target.position)) {	
				target = unit;
			}
		} else {
			target = unit;
		}

		Instantiate(bloodParticles, transform.position + new Vector3(0, 0.21f, 0), transform.rotation);	//Show blood spurt.

		// Unity's int Random.Range excludes the upper bound, so hitLimb is 1 to 4 and every branch
		// below is reachable; the instakill roll (0 to 499) is checked first and overrides the
		// limb.
		int hitLimb = Random.Range(1, 5);
		if (Random.Range(0, 500) == 1) {			//One in 500 hits are instakills. Enemies have this as well.
			health = 0;
			GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "heart", true, unit);
		} else if (hitLimb == 1) {		//Head
			if (armorHelm != null) {
				int helmDurabilityBonus = Random.Range(0, 8);
				// The float overload of Random.Range is used here, so with damage 10 and
				// damageReduction 0.5 the helm passes 5 to 7.5 health of damage.
				float damageToPass = armorHelm.GetComponent<Equipment>().damageReduction * Random.Range(damage, damage * 1.5f);	//Damage reduction is specific to each equipment.
				health -= damageToPass;						//Deal damage based on damage and equipment damage reduction.
				if (armorHelm.GetComponent<Equipment>().CheckForBreak()) {	//Check to see if equipment breaks.
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + 
						armorHelm.GetComponent<Equipment>().equipmentName + " was destroyed.", transform, false);
					armorHelm = null;
				}
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", false, unit);
			} else {
				health = 0;
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", true, unit);
			}
		} else if (hitLimb == 2) {	//Chest
			if (armorChest != null) {
				int chestDurabilityBonus = Random.Range(0, 8);
				float damageToPass = armorChest.GetComponent<Equipment>().damageReduction * Random.Range(damage * 0.75f, damage * 1.25f);
				health -= damageToPass;
				if (armorChest.GetComponent<Equipment>().CheckForBreak()) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + 
																 armorChest.GetComponent<Equipment>().equipmentName + " was destroyed.", transform, false);
					armorChest = null;
				}
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, unit);
			} else {
				// With no chest armour, damage 10 takes 15 to 20 health, more than any armoured
				// chest hit whose damageReduction is at most 1.
				health -= Random.Range(damage * 1.5f, damage * 2);	//Higher damage cause of higher availability.
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, unit);
			}
		} else if (hitLimb == 3) {	//Legs
			if (armorBoots != null) {
				int bootsDurabilityBonus = Random.Range(0, 8);
				float damageToPass = armorBoots.GetComponent<Equipment>().damageReduction * Random.Range(damage * 0.75f, damage * 1.25f);
				health -= damageToPass;
				if (armorBoots.GetComponent<Equipment>().CheckForBreak()) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + 
																 armorBoots.GetComponent<Equipment>().equipmentName + " were destroyed.", transform, false);
					armorBoots = null;
				}
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "legs", false, unit);
			} else {
				health -= Random.Range(damage, damage * 1.5f);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "legs", false, unit);
			}
		} else if (hitLimb == 4) {	//Arms
			// An arm hit with a left weapon only tests that weapon for breaking and costs no
			// health; health drops only when that hand is empty.
			if (weaponL != null) {
				int weaponDurabilityBonus = Random.Range(0, 8);
				if (weaponL.GetComponent<Equipment>().CheckForBreak()) {
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + "'s " + 
						weaponL.GetComponent<Equipment>().equipmentName + " was destroyed.", transform, false);
					Destroy(weaponL.gameObject);
					weaponL = null;
				}
			} else {
				// With damage 10 this takes 0.25 to 5 health, so unarmed arm hits are the
				// lightest.
				health -= Random.Range(damage * 0.025f, damage * 0.5f);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "arms", false, unit);
			}
		}
		// This runs after every branch, so any hit that drops health to zero or below, instakill
		// or not, goes through Die.
		if (health <= 0) {
			Die(false);
		}
		// The return is read from action rather than health, so the caller learns of a death only
		// once Die has set action to "dead".
		if (action == "dead") {
			return true; 
		} else {
			return false;//If ungun'd, then returns false and attacker continues attack.
		}
	}

	/// <summary>
	/// The ranges are contiguous: 0 or less is dead, above 0 to 20, above 20 to 50, above 50 to 80,
	/// then above 80. Only the dead band changes action.
	/// </summary>
	public void ParseHealth() {	//Called every time you take damage to see what to display above the unit's head.
		if (health <= 0) {
			healthString = "is dead";
			action = "dead";
		} else if (health > 0 && health <= 20) {
			healthString = "is near death";
		} else if (health > 20 && health <= 50) {
			healthString = "is severely wounded";
		} else if (health > 50 && health <= 80) {
			healthString = "has minor wounds";
		} else if (health > 80) {
			healthString = "is in good health";
		}
	}

	public void Pinned() {		//Called if the unit is pinned. It used to temporarily immobilize, then die.
		animation.CrossFade("pin", 0.1f);
	}



	public void Die (bool load) {	//Called on each unit's death. Handles the "holocaust" at the end of the game. Also handles Ladder destruction.
		// A load passes true so that a unit restored as dead neither pauses the game nor triggers
		// the game-over check at the end.
		if (!load && optionsMgrObj.GetComponent<options>().toggleOptions[2]) {
			GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Game paused.", null, false);
			Time.timeScale = 0;
		}
		if (myLadder != null) {
			Destroy(myLadder.gameObject);
		}
		StopAllWork();//Stops all work associated with this unit.
		Deselect();//Prevents player from being able to control this unit.
		animation.CrossFade("die", 0.1f);
		action = "dead";
		// Unequipping here returns each worn item's material to the shared stores before the unit
		// is gone.
		Equip("unequip all", null);//Unequips everything so that all equipment is returned to the player.
		if (GetComponent<BoxCollider>()) {
			// The unit's block is cleared only while the BoxCollider is still there, and the
			// collider is then destroyed, so a second Die call skips this block.
			SquareUp(true);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);//Removes collider from physics calculations.
			Destroy(GetComponent<BoxCollider>());//Removes collider name.
		}
		if (profession == "Archer" || profession == "Forager") {
			bowRangeObj.localScale = Vector3.zero;//Turns the white, flat range indicator for archers or foragers off.
		}
		if (!load) {
			unitMgrObj.GetComponent<UnitManager>().CheckForGameOver();//We can reuse this function when loading a death, so we prevent it from being called again if so.
		}
	}

	//Doesn't account for unit rolling about their local x axis.
	public void LookAtIgnoreHeight(Vector3 lookAtPos) {
		lookAtPos.y = transform.position.y;
		transform.LookAt(lookAtPos);
	}

	public void PathToTarget() {
		Vector3 targetChunkIsh = Vector3.zero;
		Vector3 targetPositionIsh = Vector3.zero;
		// Within 0.3 the unit attacks instead of pathing, and it clears the block reserved at its
		// path's end so no stale reservation is left behind.
		if (Vector3.Distance(transform.position, target.position) < 0.3f) {		//If we're nearly in attack range...
			Attack();															//We check to see if we're already in it...
			if (path.Count != 0) {												//Then we basticate our path.
				// The last path entry is an offset from currentPosition; that cell is where a
				// block was reserved, so clearing it means using the same sum.
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition + path[path.Count - 1], 0, false);
				path.Clear();
			}
			GetPosition();
			return;
		}

		if (target.tag == "Goblin" || target.tag == "Skeleton" || target.tag == "Necromancer" || target.tag == "Spider" || target.tag == "Wolf") {	//If target is enemy...
			targetChunkIsh = target.GetComponent<Enemy>().currentChunk;											//Then we get our current and target postion, taking into account our path.
			targetPositionIsh = target.GetComponent<Enemy>().currentPosition;
			// A dead or pinned enemy is dropped as a target, the reserved end cell is freed, and
			// the unit waits one second before choosing again.
			if (target.GetComponent<Enemy>().action == "dead" || target.GetComponent<Enemy>().action == "pinned") {		//We check to see if our target is valid. If not, then we unfuck it.
				if (path.Count != 0) {
					chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition + path[path.Count - 1], 0, false);
					path.Clear();
				}
				GetPosition();
				target = null;
				Wait(1);
				return;
			}
		} else if (target.tag == "Dummy") {							//This is called when we're commanding units to move around.
			// For a move order the walk ends at startingBlock one block down inside the chunk one
			// step up, which is the cell the order marker stands for.
			targetChunkIsh = target.GetComponent<BuildStructure>().startingChunk + Vector3.up;	//Note: we assume an enemy target. When a target is specified by the WASD'ing script, startingChunk is where the path ends.
			targetPositionIsh = target.GetComponent<BuildStructure>().startingBlock + Vector3.down;
			if (path.Count != 0) {															//As opposed to assumign an enemy target, where path ends as where the target is.
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition + path[path.Count - 1], 0, false);
			}
			PathToClosestNeighbor(targetChunkIsh, targetPositionIsh, true, false);	//Sloppy, so we just kinda handle this situation on its own.
			StartWalking();
			return;
		}


		// abspos is the enemy's next path step while it walks, and zero otherwise; CheckLOS uses
		// it to judge whether the current path has gone stale.
		Vector3 abspos = Vector3.zero;
		if (target.tag != "Dummy") {
			if (target.GetComponent<Enemy>().action == "walking") {
				abspos = target.GetComponent<Enemy>().path[target.GetComponent<Enemy>().path.Count - 1];
			} else {
				abspos = Vector3.zero;
			}
		}

		// A new path is built when there is none or when CheckLOS returns true, and the old
		// reserved end cell is freed first so that only one stays reserved.
		if (path.Count == 0 || chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, targetChunkIsh, targetPositionIsh, true, abspos)) {
																										//If we don't have a path, or we need to update path,
																										//Check to see if we need to update path.
			if (path.Count != 0) {
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition + path[path.Count - 1], 0, false);
			}
			if (target.tag != "Dummy") {
				if (target.GetComponent<Enemy>().action == "walking") {	//If the target is a living enemy, then we path towards them, accounting for their movement.
					// Aiming at the end of the enemy's current path lets the unit meet it where it
					// is going rather than where it was.
					PathToClosestNeighbor(targetChunkIsh, targetPositionIsh + //Accounts for enemy's movement so that their corpse does not have to be attacked.
											target.GetComponent<Enemy>().path[target.GetComponent<Enemy>().path.Count - 1],true, false);	
				} else {												//SO HACKY
					PathToClosestNeighbor(targetChunkIsh, targetPositionIsh, true, false);
				}
			}

			StartWalking();
		}
	}

	public void Equip(string slot, Transform item = null) {	//Rather ridiculous, but better than the previous version, which featured a lot of copypasta.
		if (slot == "helm") {
			// When a slot is filled, the item already in it goes back to the stores as one unit of
			// its material first, so swapping never loses stock.
			if (armorHelm != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[armorHelm.GetComponent<Equipment>().resourceIndex]++;
			}
			if (item != null) {
				armorHelm = item.gameObject;
			} else {
				armorHelm = null;
			}
		} else if (slot == "chest") {
			if (armorChest != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[armorChest.GetComponent<Equipment>().resourceIndex]++;
			}
			if (item != null) {
				armorChest = item.gameObject;
			} else {
				armorChest = null;
			}
		} else if (slot == "boots") {
			if (armorBoots != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[armorBoots.GetComponent<Equipment>().resourceIndex]++;
			}
			if (item != null) {
				armorBoots = item.gameObject;
			} else {
				armorBoots = null;
			}
		} else if (slot == "weaponR") {
			if (weaponR != null) {
				// Archers and foragers get no refund for the right-hand item unless it is the
				// Hunting Knife, which always returns one unit; any other profession gets two
				// units for a Hunting Knife.
				if (profession != "Archer" && profession != "Forager") {
					resourceMgrObj.GetComponent<ResourceManager>().materials[weaponR.GetComponent<Equipment>().resourceIndex] += 1;
				}
				if (weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife") {
					resourceMgrObj.GetComponent<ResourceManager>().materials[weaponR.GetComponent<Equipment>().resourceIndex] += 1;
				}
				Destroy (weaponR.gameObject);
			}
			if (item != null) {
				if (item == knifeObj && weaponL != null && weaponL.GetComponent<Equipment>().equipmentName.Contains("bow")) {
					Equip("weaponL", null);//Can't wield a knife AND a ranged weapon, so we check for that.
				}

				// The right and left weapons are new copies of the given item parented to the hand
				// bone, so destroying them later leaves the source item untouched.
				weaponR = (GameObject)Instantiate(item.gameObject, Vector3.zero, Quaternion.identity);
				weaponR.transform.parent = weaponBoneR.transform;
				weaponR.transform.localPosition = Vector3.zero;
				weaponR.transform.localRotation = weaponBoneR.transform.localRotation;
			} else {
				weaponR = null;
			}
		} else if (slot == "weaponL") {
			if (weaponL != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[weaponL.GetComponent<Equipment>().resourceIndex] += 1;
				Destroy (weaponL.gameObject);
			}
			if (item != null) {
				// This test reads the new item, since a held left weapon has already been
				// destroyed above, so the incoming weapon's name decides it.
				if (profession == "Forager" && weaponR != null && weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife" && item.GetComponent<Equipment>().equipmentName.Contains("bow")) {
					Equip("weaponR", null);//Can't wield a knife AND a ranged weapon, so we check for that.
				}

				weaponL = (GameObject)Instantiate(item.gameObject, Vector3.zero, Quaternion.identity);
				weaponL.transform.parent = weaponBoneL.transform;
				weaponL.transform.localPosition = Vector3.zero;
				// bowRange follows whatever is put in the left hand, whether or not it is a bow.
				bowRange = weaponL.GetComponent<Equipment>().range;
				weaponL.transform.localRotation = weaponBoneL.transform.localRotation;
			} else {
				weaponL = null;
			}
		} 
		// This is a separate if, not another else, so it runs only when slot is exactly "unequip
		// all"; any other unknown slot name changes nothing here.
		if (slot == "unequip all") {	//Since we're unequipping all, we just delete everything and return a lot of resources.
			if (armorHelm != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[armorHelm.GetComponent<Equipment>().resourceIndex]++;
				armorHelm = null;
			}
			if (armorChest != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[armorChest.GetComponent<Equipment>().resourceIndex]++;
				armorChest = null;
			}
			if (armorBoots != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[armorBoots.GetComponent<Equipment>().resourceIndex]++;
				armorBoots = null;
			}
			if (weaponL != null) {
				resourceMgrObj.GetComponent<ResourceManager>().materials[weaponL.GetComponent<Equipment>().resourceIndex] += 1;
				Destroy (weaponL.gameObject);
			}
			if (weaponR != null) {
				if (profession != "Archer" && profession != "Forager") {
					resourceMgrObj.GetComponent<ResourceManager>().materials[weaponR.GetComponent<Equipment>().resourceIndex] += 1;
				}
				if (weaponR.GetComponent<Equipment>().equipmentName == "Hunting Knife") {
					resourceMgrObj.GetComponent<ResourceManager>().materials[weaponR.GetComponent<Equipment>().resourceIndex] += 1;
				}
				Destroy (weaponR.gameObject);
			}
		}
		// For archers the arrows on the back follow the right-hand slot, so an archer's right-hand
		// item stands for its quiver.
		if (profession == "Archer") {
			if (weaponR != null) {
				transform.Find("arrows").renderer.enabled = true;//Shows arrows on back if equipped.
			} else {
				transform.Find("arrows").renderer.enabled = false;
			}
		}
	}

	public void Wait(float timeInSeconds) {
		action = "waiting";
		waiting = timeInSeconds;
	}

	public void Sleep(float timeInSeconds) {//Prefers beds to go to sleep in. Not all idle units will do this anymore.
		if (workingDesignation == null) {	//(Cannot differ from territorial designs yet)
			action = "sleeping";
			waiting = timeInSeconds;
		} else {
			// A bed already in use is let go and the unit waits half a second, so it can look for
			// another bed on a later pass.
			if (workingDesignation.GetComponent<BuildStructure>().beingUsed) {//If the bed is taken, try again at a later date.
				workingDesignation = null;
				Wait(0.5f);
			} else {
				action = "sleeping";
				waiting = timeInSeconds;
				
				if (workingDesignation != null && workingDesignation.tag == "Bed") {
					Vector3[] newChunkAndBlock = workingDesignation.GetComponent<BuildStructure>().GetWorkingPositions(transform);
					// If the unit is not on the bed's working cell it searches for a bed again
					// instead of sleeping off the spot.
					if (currentChunk != newChunkAndBlock[0] || currentPosition != newChunkAndBlock[1]) {	//Maybe there's an npc in our destination... or something else
						FindBed();
						workingDesignation = null;
						return;
					}
					// The bed is marked as used and its sleeper is set only after the position
					// check passes, so a unit that failed the check holds no bed.
					workingDesignation.GetComponent<BuildStructure>().beingUsed = true;
					workingDesignation.GetComponent<BuildStructure>().sleeper = transform;
					transform.LookAt(new Vector3(workingDesignation.position.x, transform.position.y, workingDesignation.position.z));	//Sleeps facing the bed.
					chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
				}
			}
		}
	}
	
	public void CheckHunger(int time) {
		// timeToEat must equal the hour exactly; the hour is kept in 0 to 23 by the wrap below, so
		// a unit whose hour is skipped eats only when that hour comes round again.
		if (timeToEat == time) {	//If the unit is doing something else, it won't eat here, but will attempt to eat next hour.
			if(migrant) {//Migrants are just objects to be leveled through occurances of events and random interactions, so they don't actually eat. It just cycles here for dramatic effect.
				// The int Random.Range gives 2 or 3 hours; from hour 22 adding 3 gives 25, which
				// wraps to 1.
				timeToEat += Random.Range(2, 4);
				if (timeToEat >= 24) {
					timeToEat -= 24;
				}
			} else {
				int amountOfFood = Random.Range(2, 5);
				// Food is eaten only when the store holds more than the amount rolled, so a store
				// of exactly 3 will not feed a roll of 3.
				if (resourceMgrObj.GetComponent<ResourceManager>().materials[3] > amountOfFood) {	//If we can eat,
					if (action != "sleeping") {
						resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(3, amountOfFood, true);	//eat food. (Reduces hunger level, which is replaced by health if it runs out.)
						hungerLevel -= Random.Range(0.1f,0.3f);
					}
					if (hungerLevel < 0) {
						hungerLevel = 0;
					}
					timeToEat += Random.Range(2, 4);//Randomizes time so that it isn't constant. (Not constant, but only eats once every 2 to 3 game hours).
					if (timeToEat >= 24) {
						timeToEat -= 24;
					}
				} else {//If we can't eat, we either lose hunger, or despawn if at 100%.
					// Starvation adds 0.1 per missed meal outside sleep, so from 0 it takes eleven
					// missed meals to pass 1 and die.
					if (action != "sleeping") {	//We don't count time sleeping, since it causes major problems and inconsistencies.
						hungerLevel += 0.1f;
						if (hungerLevel > 1) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + 
							                             " has died due to starvation.", transform, true);
							health = 0;
							Die(false);
						} else if (hungerLevel > 0.9f) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + 
																			" is nearly starved.", transform, true);
						} else if (hungerLevel > 0.5f) {
							GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + 
							                             " is hungry.", transform, false);
						}
					}
					// Here the delay is 2 to 4 hours, one longer at most than after a meal.
					timeToEat += Random.Range(2, 5);//Randomizes time, since aesthetically, it looks a bit better.
					if (timeToEat >= 24) {
						timeToEat -= 24;
					}
				}
			}
		}
	}

	public void OnTriggerEnter(Collider collider) {//Basically, when enemies shoot arrows at units, this is what happens.
		if (collider.transform.tag == "Arrow") {
			
			if (collider.transform.GetComponent<Arrow>().type == "ballistabolt") {	//Different if it's a ballistabolt
				action = "pinned";
				Vector3 newRoation = transform.eulerAngles;							//Basicaly, we just turn the unit 180 degrees and leave it where it was shot.
				newRoation.y += 180f;
				transform.eulerAngles = newRoation;
				// The unit is moved to the bolt, dropped 0.15 and parented to it, so it travels
				// with the bolt from then on.
				transform.position = collider.transform.position;
				transform.position = new Vector3(transform.position.x, transform.position.y - 0.15f, transform.position.z);
				transform.parent = collider.transform;
			} else {
				// This guard comes before the arrow is stuck, so the shooter's own arrow passes
				// through untouched.
				if (collider.transform.GetComponent<Arrow>().shooter == transform) {//Prevents units from attacking themselves
					return;
				}
				collider.transform.parent = mainBone.transform;
				collider.transform.GetComponent<Arrow>().Stick();
				// The range is 0 to 13, so an arrow is fatal to the heart 1 time in 14, hits the
				// head 2 times in 14 and the chest the other 11.
				int hitLimb = Random.Range(0, 14);
				if (hitLimb == 1) {//Instakill
					health = 0; //Stuck in heart? >_< Always fatal.
					GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "heart", true, collider.transform.GetComponent<Arrow>().shooter);
				} else if (hitLimb == 2 || hitLimb == 3) {//head
					if (armorHelm != null) {
						// Arrow damage ignores the shooter's damage value; 20 to 49 is scaled by
						// the armour, so with a reduction of 0.5 it is 10 to 24.5.
						health -= armorHelm.GetComponent<Equipment>().damageReduction * Random.Range(20, 50);
						GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", false, collider.transform.GetComponent<Arrow>().shooter);
					} else {
						health = 0;
						GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", true, collider.transform.GetComponent<Arrow>().shooter);
					}
				} else {//Chest
					if (armorChest != null) {
						health -= armorChest.GetComponent<Equipment>().damageReduction * Random.Range(20, 50);
						GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, collider.transform.GetComponent<Arrow>().shooter);
					} else {
						health -= Random.Range(30, 80);
						GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, collider.transform.GetComponent<Arrow>().shooter);
					}
				}
				if (health <= 0) {
					Die(false);
				}
			}

			Instantiate(bloodParticles, transform.position + new Vector3(0, 0.21f, 0), transform.rotation);//Blood spurt.
		}
	}
	
	public void FallOffLadder(int height) {				
		// For a height of 4 the fall costs 35 to 44 health; it does not call Die, so a death comes
		// from the later ground check.
		health -= Random.Range(15,25) + height*5;	//Takes fall damage, basically.
		action = "falling";
		// Only x and z are reset to the cell above the ladder; the current height is kept so the
		// fall continues from there.
		Vector3 aboveLadder = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(lastChunk, lastBlock);
		transform.position = new Vector3(aboveLadder.x,
		                                  transform.position.y,
		                                  aboveLadder.z);
	}
	
	public void Fall() {					//Self-explanatory.
		Debug.Log ("Falling");
		animation.CrossFade("sleep2", 0.01f);
		transform.Translate(Vector3.down * Time.deltaTime * 1.5f);//CLOSE ENOUGH.
		CheckForGround(false);				//Checks to see if we hit ground yet.
	}
		
	public void Fly() {						//Fairly accurate.
		animation.CrossFade("die", 0.01f);
		animation["die"].normalizedTime = 1;
		// Gravity of 4 units per second squared pulls the unit down, so a starting yVelocity of 2
		// to 5 peaks after half a second to 1.25 seconds.
		yVelocity -= 4f * Time.deltaTime;
		transform.Rotate(xRotation * Time.deltaTime, 0, 0);
		transform.Translate((forwardVector * xVelocity + new Vector3(0, yVelocity, 0)) * Time.deltaTime, Space.World);
		CheckForGround(true);				//Also checks for ground, so that we can die at a later point.
	}
	
	public void Fling(Vector3 angle) {		
		action = "flung";
		forwardVector = angle;
		// Lifting the unit by 0.2 keeps the first ground check from hitting the block it stood on.
		transform.position = new Vector3(transform.position.x, transform.position.y + 0.2f, transform.position.z);
		yVelocity = Random.Range(2f, 5f);
		xVelocity = Random.Range(2f, 5f);
		xRotation = Random.Range(50f, 180f);
	}

	//Based on position, unrelated to collider, unexpected octree behavior.
	public void CheckForGround(bool die) {
		int blockId = 0;
		Vector3[] chunkAndBlock;
		chunkAndBlock= chunkMgrObj.GetComponent<ChunkManager>().Pick(transform.position);
		blockId = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(chunkAndBlock[0], chunkAndBlock[1], Vector3.zero, false);
		Debug.Log (blockId);
		if (blockId != 0) {
			// A flung unit always dies on landing; a falling unit dies only if its health is
			// already gone, otherwise it lies down for 3 seconds.
			if (die || health <= 0) {			//Kills units, making a blood mass on impact with ground.
				action = "dead";
				// The ground height comes from a downward pick from the world's top height, so the
				// unit lands on the highest solid block in that column.
				chunkAndBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z), Vector3.down, false);
				transform.position = new Vector3(transform.position.x,
				                                 chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunkAndBlock[0], chunkAndBlock[1]).y + voxelSize / 2,
				                                 transform.position.z);
				 // Only the y and w parts are kept, which removes the tumble from the fling while
				 // keeping the heading, though the quaternion is not normalized here.
				 transform.rotation = new Quaternion(0, transform.rotation.y, 0, transform.rotation.w);
				Instantiate(bloodParticles, transform.position + new Vector3(0, 0.21f, 0), transform.rotation);//Blood on impact.
				Die(false);
			} else {							//Stops unit on impact with ground.
				Sleep(3);
				chunkAndBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, worldMgrObj.GetComponent<WorldManager>().topHeight, transform.position.z), Vector3.down, false);
				transform.position = new Vector3(transform.position.x,
				                                 chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunkAndBlock[0], chunkAndBlock[1]).y + voxelSize / 2,
				                                 transform.position.z);
				Instantiate(bloodParticles, transform.position + new Vector3(0, 0.21f, 0), transform.rotation);
			}
		}
	}
}
