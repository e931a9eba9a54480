/*
 * Moves a unit through the voxel world one block step at a time, using `path` as a stack of step
 * offsets that is read and popped from its end. `PathToClosestNeighbor` picks a standable block
 * next to a target and asks `FindPath` for a route. `StartWalking` and `CheckNextBlockInPath`
 * check the next step, repath or give up work when it is blocked, and mark cells through
 * `AddBlock`. `Walk` scales movement by `Time.deltaTime` and snaps the unit at each block
 * boundary. For steps more than one block high or deep it hands off to `PlaceLadder` and
 * `RemoveLadder` through `action`. `GainEXP` raises the level counter of the unit's current
 * profession.
 */
using System;
using CoherentNoise;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class UnitController : MonoBehaviour
{
	/// <summary>
	/// Returns true at once if the unit already stands beside the block. Otherwise it finds a
	/// walkable neighbour and returns the result of `FindPath` to that neighbour. Once a neighbour
	/// is walkable, a failed `FindPath` returns false without trying any other neighbour. It
	/// returns false only when no neighbour is walkable or pathing to the first walkable one fails.
	/// </summary>
	public bool PathToClosestNeighbor(Vector3 chunk, Vector3 block, bool useClosestPath, bool working = false)	
	{
		if(CheckStandingOnNeighbor(chunk, block))
			return true;
		
		// The y of `forward` is set later from `WalkableBlock`. The vertical offset is added to
		// the chunk vector and the horizontal offset to the block vector.
		var forward = new Vector3(0, 0, 0);
		
		Vector3 work = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block);		

		
		// Tests first the neighbour on the unit's side, along the axis with the larger distance;
		// ties go to z. Example: unit at x=2, z=4 and work at x=5, z=5 gives |dx|=3 > |dz|=1 and
		// unit.x < work.x, so forward = (-1,0,0), the west neighbour facing the unit.
		if(Mathf.Abs(transform.position.x - work.x) > Mathf.Abs(transform.position.z - work.z))
		{
			if(transform.position.x < work.x)
				forward = new Vector3(-1, 0, 0);
			else
				forward = new Vector3(1, 0, 0);
		}
		else if(transform.position.z < work.z)
			forward = new Vector3(0, 0, -1);
		else
			forward = new Vector3(0, 0, 1);
		
		// A result of -1 means the neighbour cannot be stood on. A result of 1 raises the step one
		// level and 2 lowers it one level. Any other value keeps it level.
		int standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
				
		if(standOnNeighbor != -1)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			// With a ladder held, it first tries `FindPath` with the third argument false and
			// retries with true. The fallback directions below only call it with true.
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		// Saved so that the fixed fallback order skips the direction already tried. It still has y
		// = 0, because every branch that changes y has returned.
		var firstForward = forward;
		
		// The fallback order is +z, +x, -x, -z, then the diagonals (-x,-z), (+x,-z), (-x,+z),
		// (+x,+z). The first walkable one wins.
		forward = new Vector3(0, 0, 1);
		
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 &&  forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		forward = new Vector3(1, 0, 0);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 &&  forward != firstForward)
		{
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		forward = new Vector3(-1, 0, 0);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 &&  forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		forward = new Vector3(0, 0, -1);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 && forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		// Diagonal neighbours come after all four straight ones.
		forward = new Vector3(0, 0, -1) + new Vector3(-1, 0, 0);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 && forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		forward = new Vector3(0, 0, -1) + new Vector3(1, 0, 0);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 &&forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		forward = new Vector3(0, 0, 1) + new Vector3(-1, 0, 0);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 && forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		forward = new Vector3(0, 0, 1) + new Vector3(1, 0, 0);
		standOnNeighbor = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, forward, false, true, working);
		if(standOnNeighbor != -1 && forward != firstForward)
		{		
			if(standOnNeighbor == 1)
				forward.y += 1;
			else if(standOnNeighbor == 2)
				forward.y -= 1;
			
			if(weaponL && weaponL.GetComponent<Equipment>().equipmentName == "Ladder")
			{
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), true, useClosestPath, false))
						return false;
			}
			else
				if(!FindPath(chunk + new Vector3(0, forward.y, 0), block + new Vector3(forward.x, 0, forward.z), false, useClosestPath, false))
					return false;
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Checks the step at the end of `path` before the unit moves into it. If the step is blocked,
	/// it drops the route and either releases the crafting structure or repaths to a neighbour of
	/// the work or destination block. If it is clear, it claims the cell.
	/// </summary>
	public void CheckNextBlockInPath()
	{
		// With no steps left, it repaths to the block under the destination (fourth `FindPath`
		// argument true) only when more than one unit away. Within one unit it just returns.
		if(path.Count == 0)
		{
			SquareUp(true);
			
			if(Vector3.Distance(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(destinationChunk, destinationBlock), transform.position) > 1)
			{
				if(!FindPath(destinationChunk , destinationBlock + Vector3.down, false, true, false))
				{
					if(target == null)
						Wait(3.0f);
					return;
				}
			}
			else 
				return;
		}
		
		// `currentPosition` plus the last path entry is the cell to be entered next.
		int standOnBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentPosition, path[path.Count - 1],  false, false, false);
		
		// A blocked step invalidates the whole route, so `path` is cleared before any repath fills
		// it again.
		if(standOnBlock == -1)
		{
			path.Clear();
			Debug.Log("Interrupted");
			SquareUp(true);
			
			if(!forceWalk)
			{
				if(profession == "Stone Mason" || profession == "Blacksmith" || profession == "Carpenter")
				{
					// With `craftType` 2, a crafter frees its `BuildStructure` so that another
					// unit can take it, then waits a random 0.1 to 1.5 seconds instead of
					// repathing.
					if(craftType == 2)
					{
						workingDesignation.GetComponent<BuildStructure>().crafter = null;
						workingDesignation.GetComponent<BuildStructure>().beingUsed = false;
						Wait(Random.Range(0.1f, 1.5f));
						return;
					}
				}	
					
				// The last argument is true only for Miner, Builder and Fisherman. If no neighbour
				// can be reached, all work stops and the unit pauses briefly.
				if(!PathToClosestNeighbor(workingChunk, workingBlock, false, profession == "Miner" || profession == "Builder" || profession == "Fisherman"))
				{
					StopAllWork();
					Wait(Random.Range(0.1f, 0.3f));
				}
			}
			else
			{
				if(!PathToClosestNeighbor(destinationChunk, destinationBlock, false, profession == "Miner" || profession == "Builder" || profession == "Fisherman"))
				{
					StopAllWork();
					Wait(Random.Range(0.1f, 0.3f));
					return;
				}
			}
			return;
		}
		
		// Writes 0 into the unit's current cell and -99 into the cell of the next step.
		// `CheckNextBlockInPath` runs at each block boundary, so these cell marks move along with
		// the unit.
		GetPosition();
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition + path[path.Count - 1], -99, false);
	}
	
	/// <summary>
	/// Sets `action` before the first check, so a failed check can still replace it through `Wait`
	/// or `StopAllWork`.
	/// </summary>
	public void StartWalking()
	{
		action = "walking";
		CheckNextBlockInPath();
	}
	
	/// <summary>
	/// Builds up `workingPace` over frames. At fatigueLevel 0.75 it grows by 1.0 per second, so the
	/// ladder appears after about 1.7 seconds.
	/// </summary>
	public void PlaceLadder()
	{
		animation.CrossFade("placeladder", 0.1f);
		workingPace += 1.0f * Time.deltaTime * (fatigueLevel + 0.25f);
		LookAtIgnoreHeight(transform.position + path[path.Count - 1]);
		
		if(workingPace > 1.7f)
		{
			action = "walking";
			workingPace = 0;
			
			// Going up, the root ladder stands in the current cell. Child segments are stacked for
			// i = 1..y, so a step of y=3 adds children at 1, 2 and 3 voxels.
			if(path[path.Count - 1].y > 0)
			{
				myLadder = Instantiate(ladderObj, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk, currentPosition) + Vector3.down * voxelSize * 0.5f, transform.rotation) as Transform;
				myLadder.Translate(Vector3.forward * 0.08f);
			
			
			
				for(var i = 1; i < path[path.Count - 1].y + 1; i++)
				{
					var ladder = Instantiate(ladderObj, myLadder.position, myLadder.rotation) as Transform;
					ladder.parent = myLadder;
					ladder.localPosition = new Vector3(ladder.localPosition.x, i * voxelSize, ladder.localPosition.z);
				}
			}
			else
			{
				// Going down, the root stands in the lower destination cell, turned 180° to face
				// back. The loop runs i = y..0, so y=-3 adds children at 3, 2, 1 and 0 voxels.
				myLadder = Instantiate(ladderObj, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk + new Vector3(0, path[path.Count - 1].y, 0), currentPosition + new Vector3(path[path.Count - 1].x, 0, path[path.Count - 1].z)) + Vector3.down * voxelSize * 0.5f, transform.rotation) as Transform;
				myLadder.Rotate(new Vector3(0, 180.0f, 0));
				myLadder.Translate(Vector3.forward * 0.08f);
			
			
			
				for(var i = (int)path[path.Count - 1].y; i <= 0; i++)
				{
					var ladder = Instantiate(ladderObj, myLadder.position, myLadder.rotation) as Transform;
					ladder.parent = myLadder;
					ladder.localPosition = new Vector3(ladder.localPosition.x, -i * voxelSize, ladder.localPosition.z);
				}
			}
			
			// Lets `Walk` pass its ladder check and climb on the next frame.
			ladderDown = true;
		}
	}
		
	/// <summary>
	/// Ends after `workingPace` passes 1.4. Destroying `myLadder` also removes the child segments
	/// parented to it.
	/// </summary>
	public void RemoveLadder()
	{
		animation.CrossFade("pickupladder", 0.2f);
		workingPace += 1.0f * Time.deltaTime * (fatigueLevel + 0.25f);
		
		if(workingPace > 1.4f)
		{
			action = "walking";
			ladderDown = false;
			workingPace = 0;
			Destroy(myLadder.gameObject);
		}
	}
	
	/// <summary>
	/// Each call moves the unit a little toward `walkToPosition` for the current step. With an
	/// empty path it settles the unit's next activity instead.
	/// </summary>
	public void Walk()
	{		
		if(path.Count == 0)
		{
			if(profession == "Merchant")
			{
				Wait(20);
				return;
			}
			
			// Once `alreadyMet` is set, a migrant that has arrived clears its cell and removes
			// itself. Otherwise it keeps waiting.
			if(migrant)
			{
				if(alreadyMet)
				{
					SquareUp(true);
					chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
					Destroy(gameObject);
				}
				else
					Wait(3.0f);
				return;
			}	
			
			SquareUp(false);
			
			if(selected)
				destination.renderer.enabled = false;
			
			// A forced walk repaths while the unit is more than 1 unit from its destination. Under
			// 2.4 units the fourth `FindPath` argument is false, and farther away it is true. If
			// repathing fails, the forced walk is cancelled.
			if(forceWalk)
			{
				SquareUp(true);
			
				if(Vector3.Distance(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(destinationChunk, destinationBlock), transform.position) > 1)
				{
					Debug.Log(unitName + " repathing");
					
					if(Vector3.Distance(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(destinationChunk, destinationBlock), transform.position) < 2.4f)
					{
						if(!FindPath(destinationChunk , destinationBlock + Vector3.down, false, false, false))
						{
							Wait(3.0f);
							forceWalk = false;
							return;
						}
						else
							StartWalking();
					}
					else
					{
						if(!FindPath(destinationChunk , destinationBlock + Vector3.down, false, true, false))
						{
							Wait(3.0f);
							forceWalk = false;
							return;
						}
						else
							StartWalking();
					}
				}
				else 
				{
					if(target == null)
						Wait(3.0f);
					forceWalk = false;
					return;
				}
				
			}
			else
			{
				if(stockPiling)
				{
					stockPiling = false;
					action = "idle";
					return;
				}
				
				// Arriving at a built bed starts sleep. Any other designation switches the unit to
				// work.
				if(workingDesignation != null)
				{
					if(workingDesignation.tag == "Bed" && workingDesignation.GetComponent<BuildStructure>().isBuilt)
						Sleep(60000.0f);
					else
						action = "working";
				}
				else
				{
					Wait(0.1f);
				}
			}
		}
		else	
		{
			// Steps more than one block up or down need a ladder. Until `ladderDown` is set, the
			// unit switches to ladder placing and does not move this frame.
			if(path[path.Count - 1].y < -1 && ladderDown == false)
			{
				action = "placingLadder";
				return;
			}
			
			else if(path[path.Count - 1].y > 1 && ladderDown == false)
			{
				action = "placingLadder";
				return;
			}
			
			else if(path[path.Count - 1].y < -1)
				animation.CrossFade("climbdown", 0.1f);
			
			else if(path[path.Count - 1].y > 1)
				animation.CrossFade("climbup", 0.2f);
			
			else
				animation.CrossFade("walk", 0.1f);
			
			// Base speed is 0.5 units per second. It drops to 0.3 over block 80.
			float walkPace = 0.5f;
			
			if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentPosition, Vector3.down, false) == 80)
			{	
				animation.CrossFade("watermove", 0.01f);
				walkPace = 0.3f;
			}
			
			// Vertical motion is clamped at `walkToPosition.y`, so a large frame time cannot carry
			// the unit past the target height.
			if(path[path.Count - 1].y > 0)
			{	
				if(path[path.Count - 1].y > 1)
				{
					// While climbing a tall step, the unit may fall every 0.5 seconds. The chance
					// in percent is heightDifference − currentLevel/2, using integer division.
					// Example: heightDifference 6 at level 4 gives 6 − 2 = 4, so
					// `Random.Range(0,100)` (0..99) falls below it 4% of the time.
					var aboveUnit = chunkMgrObj.GetComponent<ChunkManager>().Pick(transform.position + transform.forward * -0.2f);
					var belowUnit = chunkMgrObj.GetComponent<ChunkManager>().Pick(transform.position + transform.forward * -0.2f, Vector3.down, false);
					
					var heightDifference = (int)aboveUnit[0].y - (int)belowUnit[0].y;
				
					ladderCounter += 1.0f * Time.deltaTime;
					
					if(ladderCounter > 0.5f)
					{
						Debug.Log(heightDifference);
						ladderCounter = 0;
						if(Random.Range(0, 100) < heightDifference - currentLevel/2)
						{
							// A fall drops the route and the ladder so that the unit does not keep
							// climbing a ladder that has been destroyed.
							StopAllWork();
							FallOffLadder(heightDifference);
							ladderDown = false;
							workingPace = 0;
							path.Clear();
							Destroy(myLadder.gameObject);
							return;
						}
					}
					
					transform.Translate(Vector3.up * Time.deltaTime * walkPace * 0.5f); 
				}
				else
				{
					transform.Translate(Vector3.up * Time.deltaTime * walkPace); 
				}
				
				if(transform.position.y > walkToPosition.y)
					transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
			}
			else if(path[path.Count - 1].y < 0)
			{
				transform.Translate(Vector3.down * Time.deltaTime * walkPace);
				
				if(transform.position.y < walkToPosition.y)
					transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
			}
			
			
			bool checkForBlockTransition = false;
			
			LookAtIgnoreHeight(transform.position + path[path.Count - 1]);
			
			// On tall steps, forward speed is divided by |y| so that horizontal motion spreads
			// over the climb. Climbing y=3 moves forward at 0.5·0.5/3 ≈ 0.083 per second, and
			// descending y=-3 at 0.5/3 ≈ 0.167.
			if(path[path.Count - 1].y > 1)
				transform.Translate(Vector3.forward * Time.deltaTime * Mathf.Abs(walkPace * 0.5f / path[path.Count - 1].y));

			else if(path[path.Count - 1].y < -1)
				transform.Translate(Vector3.forward * Time.deltaTime * Mathf.Abs(walkPace / path[path.Count - 1].y));
			
			else
			{
				// Diagonal steps are slowed to 90% of walkPace.
				if(path[path.Count - 1].x != 0 && path[path.Count - 1].z != 0)
					walkPace *= 0.9f;
				
				transform.Translate(Vector3.forward * Time.deltaTime * walkPace);	
			}
				
			// A boundary is crossed once the moving axis passes `walkToPosition`. That coordinate
			// is snapped, the step is popped, and the next target becomes the position plus
			// voxelSize times the next step. With a ladder down, the unit turns back toward it to
			// remove it.
			if(path[path.Count - 1].x > 0)
			{
				if(transform.position.x > walkToPosition.x)
				{
					if(ladderDown)
					{
						action = "removingLadder";
						transform.LookAt(transform.position + Vector3.left);
					}
					path.RemoveAt(path.Count - 1);
		
					// On the final step the unit snaps and returns without calling
					// `CheckNextBlockInPath`. The empty-path branch handles arrival on the next
					// call.
					if(path.Count == 0)
					{
						transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
						GetPosition();
						return;
					}
	
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					GetPosition();
					SquareUp(false);
					walkToPosition = transform.position + voxelSize * path[path.Count - 1];
					checkForBlockTransition = true;
				}
			}
			// Each axis test reads the last path entry again. After an earlier test pops a step,
			// later tests check the new step against the `walkToPosition` that was just set.
			if(path[path.Count - 1].x < 0)
			{
				if(transform.position.x < walkToPosition.x)
				{
					if(ladderDown)
					{
						action = "removingLadder";
						transform.LookAt(transform.position + Vector3.right);
					}
					path.RemoveAt(path.Count - 1);
		
					if(path.Count == 0)
					{
						transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
						GetPosition();
						return;
					}
	
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					GetPosition();
					SquareUp(false);
					walkToPosition = transform.position + voxelSize * path[path.Count - 1];
					checkForBlockTransition = true;
				}
			}
			if(path[path.Count - 1].z > 0)
			{
				if(transform.position.z > walkToPosition.z)
				{
					if(ladderDown)
					{
						action = "removingLadder";
						transform.LookAt(transform.position + Vector3.back);
					}
					path.RemoveAt(path.Count - 1);
		
					if(path.Count == 0)
					{
						transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
						GetPosition();
						return;
								
					}
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					GetPosition();
					SquareUp(false);
					walkToPosition = transform.position + voxelSize * path[path.Count - 1];
					checkForBlockTransition = true;
				}
			}
			if(path[path.Count - 1].z < 0)
			{
				if(transform.position.z < walkToPosition.z)
				{
					if(ladderDown)
					{
						action = "removingLadder";
						transform.LookAt(transform.position + Vector3.forward);
					}
					path.RemoveAt(path.Count - 1);
		
					if(path.Count == 0)
					{
						transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
						GetPosition();
						return;
						
					}
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					
					GetPosition();
					SquareUp(false);
					walkToPosition = transform.position + voxelSize * path[path.Count - 1];
					checkForBlockTransition = true;
				}
			}
			
			// Each boundary crossing checks and claims the next cell. An Infantry unit with a
			// target that is not on a forced walk also looks for enemies and repaths to its
			// target.
			if(checkForBlockTransition)
			{
				CheckNextBlockInPath();
				
				if(profession == "Infantry" && target != null && !forceWalk)
				{
					CheckForEnemies();
					PathToTarget();
				}

				// The road flag is read from the chunk one level below. On a road, each crossing
				// has a 1 in 5 chance (`Random.Range(0,5)` returns 0..4) to replace a block below
				// with an id under 6 by block 4.
				if(chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)currentChunk.x, (int)currentChunk.y - 1, (int)currentChunk.z].isRoad[(int)currentPosition.x, (int)currentPosition.y, (int)currentPosition.z])
				{
					if(Random.Range(0, 5) == 1)
					{
						if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentPosition, Vector3.down, false) < 6)
							chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk + Vector3.down, currentPosition, 4, true);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Stops all gain once `currentLevel` reaches 20. The threshold is 200 + level·75, so level 2
	/// needs 350. On a level up, EXP resets to 0 and any surplus is lost: 340 + 30 = 370 levels up
	/// and the extra 20 is dropped. At most one level is gained per call. A profession not listed
	/// collects EXP but never levels.
	/// </summary>
	public void GainEXP(int gain)
	{
		if(currentLevel >= 20)
			return;
		
		this.EXP += gain;
		
		if(profession == "Miner")
		{
			if(EXP >= 200 + levelMiner * 75)
			{
				levelMiner++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelMiner + " Miner.", transform, true);
				EXP = 0;
				// `currentLevel` follows whichever profession last levelled up. Both the 20 cap
				// and the ladder fall chance use it.
				currentLevel = levelMiner;
			}
		}
		else if(profession == "Wood Chopper")
		{
			if(EXP >= 200 + levelWoodChopper * 75)
			{
				levelWoodChopper++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelWoodChopper + " Wood Chopper.", transform, true);
				EXP = 0;
				currentLevel = levelWoodChopper;
			}
		}
		else if(profession == "Farmer")
		{
			if(EXP >= 200 + levelFarmer * 75)
			{
				levelFarmer++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelFarmer + " Farmer.", transform, true);
				EXP = 0;
				currentLevel = levelFarmer;
			}
		}
		else if(profession == "Carpenter")
		{
			if(EXP >= 200 + levelCarpenter * 75)
			{
				levelCarpenter++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelCarpenter + " Carpenter.", transform, true);
				EXP = 0;
				currentLevel = levelCarpenter;
			}
		}
		else if(profession == "Blacksmith")
		{
			if(EXP >= 200 + levelBlacksmith * 75)
			{
				levelBlacksmith++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelBlacksmith + " Blacksmith.", transform, true);
				EXP = 0;
				currentLevel = levelBlacksmith;
			}
		}
		else if(profession == "Stone Mason")
		{
			if(EXP >= 200 + levelStoneMason * 75)
			{
				levelStoneMason++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelStoneMason + " Stone Mason.", transform, true);
				EXP = 0;
				currentLevel = levelStoneMason;
			}
		}
		else if(profession == "Forager")
		{
			if(EXP >= 200 + levelForager * 75)
			{
				levelForager++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelForager + " Forager.", transform, true);
				EXP = 0;
				currentLevel = levelForager;
			}
		}
		else if(profession == "Builder")
		{
			if(EXP >= 200 + levelBuilder * 75)
			{
				levelBuilder++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelBuilder + " Builder.", transform, true);
				EXP = 0;
				currentLevel = levelBuilder;
			}
		}
		else if(profession == "Archer")
		{
			if(EXP >= 200 + levelArcher * 75)
			{
				levelArcher++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelArcher + " Archer.", transform, true);
				EXP = 0;
				currentLevel = levelArcher;
			}
		}
		else if(profession == "Infantry")
		{
			if(EXP >= 200 + levelInfantry * 75)
			{
				levelInfantry++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelInfantry + " Infantry.", transform, true);
				EXP = 0;
				currentLevel = levelInfantry;
			}
		}
		else if(profession == "Engineer")
		{
			if(EXP >= 200 + levelEngineer * 75)
			{
				levelEngineer++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelEngineer + " Engineer.", transform, true);
				EXP = 0;
				currentLevel = levelEngineer;
			}
		}
		else if(profession == "Fisherman")
		{
			if(EXP >= 200 + levelFisherman * 75)
			{
				levelFisherman++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelFisherman + " Fisherman.", transform, true);
				EXP = 0;
				currentLevel = levelFisherman;
			}
		}
		else if(profession == "Tailor")
		{
			if(EXP >= 200 + levelTailor * 75)
			{
				levelTailor++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelTailor + " Tailor.", transform, true);
				EXP = 0;
				currentLevel = levelTailor;
			}
		}
		else if(profession == "Trader")
		{
			if(EXP >= 200 + levelTrader * 75)
			{
				levelTrader++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelTrader + " Trader.", transform, true);
				EXP = 0;
				currentLevel = levelTrader;
			}
		}
		else if(profession == "Herder")
		{
			if(EXP >= 200 + levelHerder * 75)
			{
				levelHerder++;
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Level Up! " + unitName + " is now a Lv. " + levelHerder + " Herder.", transform, true);
				EXP = 0;
				currentLevel = levelHerder;
			}
		}
	}
}
