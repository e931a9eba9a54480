/*
 * Drives a wandering or following animal on a voxel grid, all through the ChunkManager component
 * found on chunkMgrObj. Each frame Update picks a behaviour from the action string: an idle timer
 * starts random one-block steps, a follow target starts A* paths from FindPath, and "charging"
 * runs in a straight line. After every step FixPosition re-reads the grid cell under the animal,
 * writes 0 into the cell it left and -99 into the one it now holds. It also grows resources while
 * domesticated, eats material 40 in CheckHunger, dies when an arrow hits it, and serialises itself
 * in GetSaveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class WildFauna : MonoBehaviour
{
	/// <summary>
	/// Every grid query, occupancy write and manager lookup goes through the ChunkManager on this
	/// transform, so it must be assigned before Start runs.
	/// </summary>
	public Transform chunkMgrObj;
	public float voxelSize;
	/// <summary>
	/// Countdown in seconds-like units; it only drives random wandering and is rerolled each time
	/// it runs out while idle.
	/// </summary>
	public float AIStep;
	
	/// <summary>
	/// State string compared by exact text: "idle", "walking", "charging" and "dead" are the values
	/// this class tests for.
	/// </summary>
	public string action;
	public string animalType;
	public Vector3 walkToPosition;
	public Vector3 walkingDirection;
	/// <summary>
	/// Chunk and block indices of the cell the animal occupies, refreshed only by FixPosition;
	/// pathfinding works in block offsets relative to these.
	/// </summary>
	public Vector3 currentChunk;
	public Vector3 currentBlock;
	
	public float topHeight;
	public float walkSpeed;
	public float chargeSpeed;
	public int moveFrequency;
	
	public bool beingGathered;
	public bool domesticated;
	public bool taggedDomesticated;
	public Transform mainBone;
	public Transform unitToFollow;
	/// <summary>
	/// Relative one-cell steps of the current route, stored last-step-first, so path[path.Count-1]
	/// is always the next move and is removed when reached.
	/// </summary>
	public List<Vector3> path = new List<Vector3>();
	public float resourceCounter;
	public float resourceCounter2;
	public float resourceCounter3;
	/// <summary>
	/// Lowered by CheckHunger; stays alive only while it is at least 0.1.
	/// </summary>
	public float hunger;
	public bool slaughter;
	

	/// <summary>
	/// Snaps the animal onto the ground before any AI runs, so currentChunk and currentBlock are
	/// valid for the first Update.
	/// </summary>
	private void Start ()
	{
		action = "idle";
		
		voxelSize = chunkMgrObj.GetComponent<ChunkManager>().voxelSize;
		
		// Random.Range on ints excludes the upper bound, so the first wait is 1, 2 or 3.
		int startAI = Random.Range(1, 4);
		AIStep = startAI;
		
		// Picks downward from 0.3 above the feet; index 0 of the result is the chunk and index 1
		// the block, and the y is set half a voxel above that block's world position.
		Vector3[] blockPos = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, transform.position.y+.3f, transform.position.z), Vector3.down, false);
		transform.position = new Vector3(transform.position.x, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(blockPos[0], blockPos[1]).y + voxelSize/2.0f, transform.position.z);
		
		FixPosition();
	}
	
	private void Update ()
	{
		// A merchant that has lost its leader releases its grid cell and unregisters from
		// UnitManager before the object is destroyed.
		if(transform.tag == "Merchant" && unitToFollow == null) {
			FixPosition();
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentBlock, 0, false);
			chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().unitMgrObj.GetComponent<UnitManager>().RemoveAnimal(transform);
			Destroy(gameObject);
		}
		// Resource growth runs every frame, even while dead, as long as the animal is
		// domesticated.
		if(domesticated) {
			IncrementResources();
		}
		if(action != "dead") {
			PerformAI();
		} else {
			Dead();
		}
	}
	
	/// <summary>
	/// Following a unit takes over completely; the wander timer is not advanced while unitToFollow
	/// is set.
	/// </summary>
	private void PerformAI()
	{
		if(unitToFollow != null) {
			FollowUnit();
			return;
		}
		// The timer drops by 1.2 per second, so a value of 3 runs out after 2.5 seconds.
		AIStep -= (1.2f * Time.deltaTime);
		if(AIStep < 0 && action == "idle") {
			RandomMovement();
			
			// Later waits are 2 or 3, unlike the first wait which can also be 1.
			int nextAI = Random.Range(2, 4);
			AIStep = nextAI;
		}
		if(action == "walking") {
			Walk();
		} else if (action == "idle") {
			animation.CrossFade("idle", 0.1f);
		}
		if(action == "charging") {
			// Charging always uses the current facing; Charge matches it against the four axis
			// vectors, and Unity's Vector3 equality is approximate, so a facing off any axis
			// matches no branch and the animal does not move.
			walkingDirection = transform.forward;
			Charge();
		}
	}
	
	/// <summary>
	/// Rates are per second because they scale with Time.deltaTime; a chicken gains 0.06 on
	/// resourceCounter2 per minute whatever the frame rate. Tags other than Chicken, Sheep and Boar
	/// leave all three counters unchanged.
	/// </summary>
	public void IncrementResources()
	{
		if(transform.tag == "Chicken") {
			resourceCounter += (0.0001f * Time.deltaTime);
			resourceCounter2 += (0.001f * Time.deltaTime);
			resourceCounter3 = 0;
		} else if (transform.tag == "Sheep") {
			resourceCounter += (0.00005f * Time.deltaTime);
			resourceCounter2 = 0;
			resourceCounter3 = 0;
		} else if (transform.tag == "Boar") {
			resourceCounter += (0.0001f * Time.deltaTime);
			resourceCounter2 = 0;
			resourceCounter3 = 0;
		}
	}
	
	/// <summary>
	/// New paths are only searched while idle; once the animal is more than 0.8 units from the
	/// followed unit, it aims near that unit's destinationPos rather than its current position.
	/// </summary>
	private void FollowUnit()
	{
		if(action == "walking") {
			PathFindingWalk();
		} else if (action == "idle") {
			animation.CrossFade("idle", 0.1f);
			if(Vector3.Distance(transform.position, unitToFollow.transform.position) > 0.8f) {
				// Random offsets on x and z lie in [-0.2, 0.4), and the 0.4 lift lets the downward
				// Pick land on the ground block under the destination.
				Vector3 followPos = new Vector3(unitToFollow.GetComponent<UnitController>().destinationPos.x + Random.Range(-.2f, .4f), unitToFollow.GetComponent<UnitController>().destinationPos.y + 0.4f, unitToFollow.GetComponent<UnitController>().destinationPos.z + Random.Range(-.2f, .4f));
				Vector3[] blockPos = chunkMgrObj.GetComponent<ChunkManager>().Pick(followPos, Vector3.down, false);
				// On success the animal claims its first step through CheckNextBlockInPath before
				// switching to walking, so the next cell is reserved first.
				if(FindPath(blockPos[0] + Vector3.up, blockPos[1])) {
					FixPosition();
					action = "walking";
					CheckNextBlockInPath();
				}
			}
		}
	}
	
	/// <summary>
	/// Hands this animal to the GUIManager as its selected fauna; dead animals ignore the click.
	/// </summary>
	public void RightClick()
	{
		if(action != "dead") {
			chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().faunaObj = transform;
		}
	}
	
	/// <summary>
	/// Draws chance from [0, moveFrequency): values above 8 keep the animal idle, 0 to 3 pick a
	/// fixed axis direction, and 4 to 8 reuse the previous direction with its y cleared. For
	/// example, with moveFrequency 20, 11 of the 20 values sit still.
	/// </summary>
	private void RandomMovement()
	{
		walkingDirection.y = 0;
		int chance = Random.Range(0, moveFrequency);	
		
		if(chance > 8) {				//Sit still.
			action = "idle";
			return;
		} else if (chance == 0) {
			walkingDirection = Vector3.back;
		} else if (chance == 1) {
			walkingDirection = Vector3.forward;
		} else if (chance == 2) {
			walkingDirection = Vector3.left;
		} else if (chance == 3) {
			walkingDirection = Vector3.right;
		} else if (chance > 3) {
			walkingDirection = walkingDirection;
		}
		
		int walkableBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentBlock, walkingDirection, false, true, false);

		// Movement is refused when WalkableBlock returns -1, when the target cell holds block
		// value -19, or when that cell is being worked. Clearing walkingDirection makes a later
		// 4-to-8 roll stay still too.
		if(walkableBlock == -1 || chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentBlock, walkingDirection, false) == -19 || chunkMgrObj.GetComponent<ChunkManager>().BlockBeingWorked(currentChunk, currentBlock, walkingDirection)) {
			action = "idle";
			walkingDirection = Vector3.zero;
			return;
		} else if(walkableBlock == 1) {
			walkingDirection += Vector3.up;
		} else if(walkableBlock == 2) {
			walkingDirection += Vector3.down;
		}
		
		action = "walking";
		// The target lies exactly one voxel along walkingDirection, including any vertical part.
		walkToPosition = transform.position + voxelSize * walkingDirection;
	}
	
	/// <summary>
	/// Runs at chargeSpeed along an axis until the animal passes walkToPosition, then turns into an
	/// ordinary walk of 1 or 2 more voxels (Random.Range(1, 3) on ints). Each frame it first drops
	/// the animal onto the ground found by picking down from topHeight.
	/// </summary>
	private void Charge()
	{
		Vector3[] blockPos = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, topHeight, transform.position.z), Vector3.down, false);
		transform.position = new Vector3(transform.position.x, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(blockPos[0], blockPos[1]).y + voxelSize/2.0f, transform.position.z);
		
		animation.CrossFade("charge", 0.1f);
		if(walkingDirection == Vector3.right) {
			if(walkToPosition.x < transform.position.x) {
				walkToPosition = transform.position + voxelSize * (walkingDirection * Random.Range(1, 3));
				action = "walking";
				AIStep = 2;
				return;
			}
			transform.LookAt(transform.position + Vector3.right);
			transform.Translate(Vector3.forward * Time.deltaTime * chargeSpeed);
		} else if (walkingDirection == Vector3.left) {
			if(walkToPosition.x > transform.position.x) {
				walkToPosition = transform.position + voxelSize * (walkingDirection * Random.Range(1, 3));
				action = "walking";
				AIStep = 2;
				return;
			}
			transform.LookAt(transform.position + Vector3.left);
			transform.Translate(Vector3.forward * Time.deltaTime * chargeSpeed);
		} else if (walkingDirection == Vector3.forward) {
			if(walkToPosition.z < transform.position.z) {
				walkToPosition = transform.position + voxelSize * (walkingDirection * Random.Range(1, 3));
				action = "walking";
				AIStep = 2;
				return;
			}
			transform.LookAt(transform.position + Vector3.forward);
			transform.Translate(Vector3.forward * Time.deltaTime * chargeSpeed);
		} else if (walkingDirection == Vector3.back) {
			if(walkToPosition.z > transform.position.z) {
				walkToPosition = transform.position + voxelSize * (walkingDirection * Random.Range(1, 3));
				action = "walking";
				return;
			}
			transform.LookAt(transform.position + Vector3.back);
			transform.Translate(Vector3.forward * Time.deltaTime * chargeSpeed);
		}
	}
	
	/// <summary>
	/// Moves along path one step at a time at a fixed 0.45 speed, not walkSpeed. A step counts as
	/// reached when the animal passes walkToPosition on the step's x or z axis; that axis is then
	/// snapped, the step popped and the next target set one voxel along the following step.
	/// </summary>
	public void PathFindingWalk()
	{
		// If the leader is gone, the reserved next cell is cleared by writing 0 at currentBlock
		// plus the next step, and the emptied path sends the animal idle below.
		if(unitToFollow == null) {
			CheckNextBlockInPath();
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentBlock + path[path.Count-1], 0, false);
			path.Clear();
		}
		if(path.Count == 0) {
			action = "idle";
			FixPosition();
			return;
		}
		
		animation.CrossFade("walk", 0.1f);
		if(animalType == "sheep") {
			animation["walk"].speed = 4;
		}
		float moveSpeed = 0.45f;

		
		LookAtIgnoreHeight(transform.position + path[path.Count-1]);
		transform.Translate(Vector3.forward * Time.deltaTime * moveSpeed);
		bool reached = false;
		// Vertical motion is clamped at walkToPosition.y so a climb or drop does not overshoot the
		// step's height.
		if(path[path.Count-1].y > 0) {
			transform.Translate(Vector3.up * Time.deltaTime * moveSpeed);
			if(transform.position.y > walkToPosition.y) {
				transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
			}
		} else if (path[path.Count-1].y < 0) {
			transform.Translate(Vector3.down * Time.deltaTime * moveSpeed);
			if(transform.position.y < walkToPosition.y) {
				transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
			}
		}
		
		if(path[path.Count-1].x > 0) {
			if(transform.position.x > walkToPosition.x) {
				path.RemoveAt(path.Count-1);
				if(path.Count == 0) {
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					FixPosition();
					return;
				} else {
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					FixPosition();
					walkToPosition = transform.position + voxelSize * path[path.Count-1];
					reached = true;
				}
			}
		}
		if (path[path.Count-1].x < 0) {
			if(transform.position.x < walkToPosition.x) {
				path.RemoveAt(path.Count-1);
				if(path.Count == 0) {
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					FixPosition();
					return;
				} else {
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					FixPosition();
					walkToPosition = transform.position + voxelSize * path[path.Count-1];
					reached = true;
				}
			}
		}
		
		if(path[path.Count-1].z > 0) {
			if(transform.position.z > walkToPosition.z) {
				path.RemoveAt(path.Count-1);
				if(path.Count == 0) {
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					FixPosition();
					return;
				} else {
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					FixPosition();
					walkToPosition = transform.position + voxelSize * path[path.Count-1];
					reached = true;
				}
			}
		}
		if (path[path.Count-1].z < 0) {
			if(transform.position.z < walkToPosition.z) {
				path.RemoveAt(path.Count-1);
				if(path.Count == 0) {
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					FixPosition();
					return;
				} else {
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					FixPosition();
					walkToPosition = transform.position + voxelSize * path[path.Count-1];	
					reached = true;				
				}
			}
		}
		
		// After each reached step the next cell is checked and reserved. Walking on a road cell
		// has a 1-in-5 chance, since Random.Range(0,5) gives 0 to 4, to write block 4 into the
		// block below when that block's value is under 6.
		if(reached) {
			CheckNextBlockInPath();
			if(chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)currentChunk.x, (int)currentChunk.y-1, (int)currentChunk.z].isRoad[(int)currentBlock.x, (int)currentBlock.y, (int)currentBlock.z]) {
				if(Random.Range(0,5) == 1 && chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentBlock, Vector3.down, false) < 6) {
					chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk + Vector3.down, currentBlock, 4, true);
				}
			}
		}
	}
	
	/// <summary>
	/// Validates the next step before it is taken: if it is no longer walkable the whole route is
	/// dropped and the animal idles.
	/// </summary>
	public void CheckNextBlockInPath()
	{
		if(path.Count == 0) {
			FixPosition();
			return;
		}

		int walkableBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentBlock, path[path.Count-1], false, false, false);
		if(walkableBlock == -1) {
			path.Clear();
			FixPosition();
			action = "idle";
			return;
		}
		// FixPosition marks the current cell with -99, and the following write sets it back to 0,
		// so after these calls only the next cell in the path holds -99.
		FixPosition();
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentBlock, 0, false);
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentBlock + path[path.Count-1], -99, false);
	}
	
	/// <summary>
	/// A*-style search over cells relative to currentBlock, in currentChunk's frame, with four
	/// straight and four diagonal moves. On success path holds steps from the goal back to the
	/// start and walkToPosition is the first step's end; every cell marked with NodeList during the
	/// search is unmarked before returning.
	/// </summary>
	public bool FindPath(Vector3 targetChunk, Vector3 targetBlock)
	{	
		if(chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(targetChunk, targetBlock, Vector3.zero, false, false, false) == -1) {				//Are they allowed in this block?
			return false;
		}
		
		// A target block with y equal to 1 is moved to y 0 of the chunk above before the search.
		if(targetBlock.y == 1) {
			targetChunk.y++;
			targetBlock.y = 0;
		}
		
		List<Node> openNodes = new List<Node>();
		List<Node> closedNodes = new List<Node>();
		
		if(targetChunk == currentChunk && targetBlock == currentBlock) {
			path.Clear();
			return true;
		}

		float pathFindingTime = Time.realtimeSinceStartup;
		
		// Converts the target to block units relative to currentChunk; for example with
		// chunkSize.x of 16, a target one chunk east at block x 3 becomes x 19.
		Vector3 target = targetBlock;
		target.x += (targetChunk.x - currentChunk.x) * chunkMgrObj.GetComponent<ChunkManager>().chunkSize.x;
		target.y += (targetChunk.y - currentChunk.y) * chunkMgrObj.GetComponent<ChunkManager>().chunkSize.y;
		target.z += (targetChunk.z - currentChunk.z) * chunkMgrObj.GetComponent<ChunkManager>().chunkSize.z;
		
		// The root node has the default position, which stands for currentBlock itself, and no
		// parent, which ends the backtrack below.
		Node currentNode = new Node();
		currentNode.parent = null;
		
		openNodes.Add(currentNode);
		
		int infinityCounter = 0;
		while(openNodes.Count > 0) {
			// The whole open list is sorted each iteration so index 0 has the lowest fValue.
			openNodes.Sort((Node a, Node b) => {return a.fValue.CompareTo(b.fValue);});
			
			currentNode = openNodes[0];
			openNodes.RemoveAt(0);
			closedNodes.Add(currentNode);
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + currentNode.position, true);
			
			for(int i = 0; i < 8; i++) {
				Node neighbour = new Node();
				if(i == 0) neighbour.position = currentNode.position + Vector3.forward;
				else if(i == 1) neighbour.position = currentNode.position + Vector3.back;
				else if(i == 2) neighbour.position = currentNode.position + Vector3.left;
				else if(i == 3) neighbour.position = currentNode.position + Vector3.right;
				else if(i == 4) neighbour.position = currentNode.position + Vector3.right + Vector3.forward;
				else if(i == 5) neighbour.position = currentNode.position + Vector3.right + Vector3.back;
				else if(i == 6) neighbour.position = currentNode.position + Vector3.left + Vector3.forward;
				else if(i == 7) neighbour.position = currentNode.position + Vector3.left + Vector3.back;
				
				int walkableBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentBlock + currentNode.position, neighbour.position - currentNode.position, false, false, false);

				if(walkableBlock == -1) {		//Block is not free
					continue;
				}
				if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentBlock + currentNode.position, neighbour.position - currentNode.position, false) == -19) {
					continue;
				}

				// Vertical adjustments follow WalkableBlock codes: 1 up one, 2 down one, below
				// -100 down by -(code+101), above 100 up by code-100. For example -103 drops two
				// blocks and 102 climbs two.
				if(walkableBlock == 1) {
					neighbour.position += Vector3.up;
				} else if(walkableBlock == 2) {
					neighbour.position += Vector3.down;
				} else if(walkableBlock < -100) {
					neighbour.position += Vector3.down * (-(walkableBlock + 101));
				} else if(walkableBlock > 100) {
					neighbour.position += Vector3.up * (walkableBlock - 100);
				}
				
				// Diagonal moves cost the same 1 as straight ones.
				neighbour.gValue = currentNode.gValue + 1;
				neighbour.parent = currentNode;
				
				Vector3 neighbourPosition = currentBlock + neighbour.position;
				// The heuristic is straight-line distance plus 1.5 per block of height gap. It is
				// lowered by 20 percent over road and raised by 20 percent when the block under
				// the neighbour is 80.
				neighbour.hValue += Vector3.Distance(target, neighbourPosition);
				neighbour.hValue += Mathf.Abs(target.y - (currentBlock.y + neighbour.position.y)) * 1.5f;
				
				if(chunkMgrObj.GetComponent<ChunkManager>().CheckForRoadBlock(currentChunk + Vector3.down, currentBlock, neighbour.position)) {
					neighbour.hValue *= 0.8f;
				}
				if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk + Vector3.down, currentBlock, neighbour.position, false) == 80) {
					neighbour.hValue *= 1.2f;
				}
				
				//Set f value as g value multiplied by a weight plus h value multiplied
				//by a different weight.
				neighbour.fValue = neighbour.gValue * 0.5f 
					+ neighbour.hValue * 2.0f;
				
				// The goal is tested when a neighbour is generated, not when it is expanded, so
				// the first generated node that lands on the target ends the search.
				if(neighbourPosition == target) {
					// Holding F5 draws crosses for open nodes in blue and closed nodes in red for
					// 15 seconds, spaced 0.2 apart from the animal.
					if(Input.GetKey(KeyCode.F5)) {
						Debug.Log("Path Found!  " + openNodes.Count + " Open Nodes.  " + closedNodes.Count + " Closed Nodes.");
						for(int k = 0; k < openNodes.Count; k++) {
							Debug.DrawLine(transform.position + (openNodes[k].position * 0.2f) + new Vector3(-0.09f, Random.Range(0, 0.051f), -0.09f), transform.position + (openNodes[k].position * 0.2f) + new Vector3(0.09f, 0, 0.09f), Color.blue, 15);
							Debug.DrawLine(transform.position + (openNodes[k].position * 0.2f) + new Vector3(-0.09f, Random.Range(0, 0.051f), 0.09f), transform.position + (openNodes[k].position * 0.2f) + new Vector3(0.09f, 0, -0.09f), Color.blue, 15);
						}
						for(int k = 0; k < closedNodes.Count; k++) {
							Debug.DrawLine(transform.position + (closedNodes[k].position * 0.2f) + new Vector3(-0.09f, Random.Range(0, 0.051f), -0.09f), transform.position + (closedNodes[k].position * 0.2f) + new Vector3(0.09f, 0, 0.09f), Color.red, 15);
							Debug.DrawLine(transform.position + (closedNodes[k].position * 0.2f) + new Vector3(-0.09f, Random.Range(0, 0.051f), 0.09f), transform.position + (closedNodes[k].position * 0.2f) + new Vector3(0.09f, 0, -0.09f), Color.red, 15);
						}
					}
					
					// Each parent link adds the step from parent to child, so the first move from
					// the start ends up last in path.
					Node backtracker = neighbour;
					while(backtracker.parent != null) {
						Node last = backtracker;
						backtracker = last.parent;
						path.Add(last.position - backtracker.position);
					}
					
					if(path.Count > 0) {
						walkToPosition = transform.position + voxelSize * path[path.Count-1];
					}
					
					for(int k = 0; k < openNodes.Count; k++) {
						chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + openNodes[k].position, false);
					}
					for(int k = 0; k < closedNodes.Count; k++) {
						chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + closedNodes[k].position, false);
					}
					return true;
				}
				openNodes.Add(neighbour);
				chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + neighbour.position, true);
				chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + currentNode.position, true);
			}
			
			// Caps the search at 2001 expansions; when the cap is passed, the marks are cleared
			// and false is returned just as when the open list runs out.
			infinityCounter++;
			if(infinityCounter > 2000) {
				for(int k = 0; k < openNodes.Count; k++) {
					chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + openNodes[k].position, false);
				}
				for(int k = 0; k < closedNodes.Count; k++) {
					chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + closedNodes[k].position, false);
				}
				return false;
			}
		}

		for(int k = 0; k < openNodes.Count; k++) {
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + openNodes[k].position, false);
		}
		for(int k = 0; k < closedNodes.Count; k++) {
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentBlock + closedNodes[k].position, false);
		}
		return false;
	}
	
	/// <summary>
	/// Carries out one step started by RandomMovement at walkSpeed. When the animal passes
	/// walkToPosition on the moving axis it snaps to it, goes idle and re-registers its cell. An x
	/// component takes precedence over z.
	/// </summary>
	public void Walk()
	{
		// A zero direction sets idle, but the rest of this frame still runs and only plays the
		// walk animation.
		if(walkingDirection == Vector3.zero) {
			action = "idle";
			FixPosition();
		}
		
		animation.CrossFade("walk", 0.1f);
		if(animalType == "sheep") {
			animation["walk"].speed = 1.5f;
		}
		if(walkingDirection.y > 0) {
			transform.Translate(Vector3.up * Time.deltaTime * walkSpeed);
			if(transform.position.y > walkToPosition.y) {
				transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
			}
		} else if (walkingDirection.y < 0) {
			transform.Translate(Vector3.down * Time.deltaTime * walkSpeed);
			if(transform.position.y < walkToPosition.y) {
				transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
			}
		}
		

		if(walkingDirection.x > 0) {
			if(walkToPosition.x < transform.position.x) {
				transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
				action = "idle";
				FixPosition();
				return;
			}
			transform.LookAt(transform.position + Vector3.right);
			transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);
		} else if (walkingDirection.x < 0) {
			if(walkToPosition.x > transform.position.x) {
				transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
				action = "idle";
				FixPosition();
				return;
			}
			transform.LookAt(transform.position + Vector3.left);
			transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);
		} else if (walkingDirection.z > 0) {
			if(walkToPosition.z < transform.position.z) {
				transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
				action = "idle";
				FixPosition();				
				return;
			}
			transform.LookAt(transform.position + Vector3.forward);
			transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);
		} else if (walkingDirection.z < 0) {
			if(walkToPosition.z > transform.position.z) {
				transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
				action = "idle";
				FixPosition();
				return;
			}
			transform.LookAt(transform.position + Vector3.back);
			transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);
		}
	}
	
	/// <summary>
	/// Returns the chunk and block pair under the animal, picked from 0.1 above its position.
	/// </summary>
	public Vector3[] GetPosition()
	{
		Vector3[] blockPos = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, transform.position.y+0.1f, transform.position.z));
		return blockPos;
	}
	
	/// <summary>
	/// Only plays the death animation; nothing here frees the grid cell or removes the object.
	/// </summary>
	public void Dead()
	{
		animation.CrossFade("die", 0.1f);
	}
	
	public void OnTriggerEnter(Collider collider)
	{
		if(collider.transform.tag == "Arrow") {
			// Parenting the arrow to mainBone makes it follow the animated body after it sticks.
			collider.transform.parent = mainBone.transform;
			collider.transform.GetComponent<Arrow>().Stick();
			action = "dead";
		}
	}
	
	/// <summary>
	/// Re-registers the animal on the grid: it clears its old cell, picks the cell from 0.1 above
	/// the current position, marks that cell -99 and snaps to its world position lowered by 0.1.
	/// The -0.1 offset and the +0.1 pick match, so repeated calls keep resolving to the same cell.
	/// </summary>
	public void FixPosition()
	{
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentBlock, 0, false);
		Vector3[] blockPos = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, transform.position.y+.1f, transform.position.z));
		currentChunk = blockPos[0];
		currentBlock = blockPos[1];
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentBlock, -99, false);
		transform.position = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk, currentBlock) + Vector3.down * 0.1f;
	}
	
	/// <summary>
	/// Flattens the target to the animal's own height so only the yaw changes.
	/// </summary>
	public void LookAtIgnoreHeight(Vector3 lookAtPos)
	{
		lookAtPos.y = transform.position.y;
		transform.LookAt(lookAtPos);
	}
	
	/// <summary>
	/// Each call spends 0.1 hunger. Below 0.7 it eats one unit of material 40 if any is stocked and
	/// returns to 0.9. With no stock hunger keeps falling, and once under 0.1 the animal loses
	/// domestication and dies, about eight or nine calls from 0.9.
	/// </summary>
	public void CheckHunger()
	{
		if(!domesticated || action == "dead") {
			return;
		}
		hunger -= 0.1f;
		if(hunger < 0.7f) {
			if(chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[40] > 0) {
				chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(40, 1, true);
				hunger = .9f;
			}
		}
		if(hunger < 0.1f) {
			domesticated = false;
			action = "dead";
		}
	}
	
	/// <summary>
	/// Builds a slash-separated record of 11 fields: tag, x, y, z, yaw, hunger, the three resource
	/// counters, domesticated and slaughter. Numbers and bools are formatted by their default
	/// ToString, so a loader must split on "/" and parse in the same order and format.
	/// </summary>
	public string GetSaveData()
	{
		string data = string.Empty;
		data += transform.tag;
		data = data + "/" + transform.position.x + "/" + transform.position.y + "/" + transform.position.z;
		data = data + "/" + transform.localRotation.eulerAngles.y;
		data = data + "/" + hunger + "/" + resourceCounter + "/" + resourceCounter2 + "/" + resourceCounter3;
		data = data + "/" + domesticated + "/" + slaughter;
		return data;
	}
}
