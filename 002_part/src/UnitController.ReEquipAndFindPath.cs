/*
 * Gives a unit its profession's tool from shared stock, plans its walk across voxel chunks, and
 * changes its work, morale and fatigue state, which can send it to bed or to a ballista. ReEquip
 * checks the ResourceManager's material counts, equips the first tool found and takes one off
 * stock. FindPath runs a weighted A* search over block offsets relative to currentPosition in
 * currentChunk. It writes the result into the shared path list, walkToPosition and destinationPos,
 * and marks visited blocks in the ChunkManager through NodeList. FindSiegeWeapons calls FindPath
 * and then StartWalking, and IncreaseFatigue may call FindBed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class UnitController : MonoBehaviour
{
	/// <summary>
	/// Only the Herder branch reads type, where 1, 2 and 3 pick the tool; any other type equips
	/// nothing for a Herder and shows no message.
	/// </summary>
	public void ReEquip(int type)
	{
		// Indices are tried from highest to lowest, so the first one with stock above zero wins;
		// for example, with no stock at 106 but some at 105, index 105 is equipped and one unit of
		// it is taken from stock.
		if (profession == "Miner") // needs a pickaxe
		{
			if (resourceMgrObj.GetComponent<ResourceManager>().materials[106] > 0) // equip a pickaxe
			{
				// The stock removed is the one named by the equipped object's own
				// Resource.resourceIndex, not the array index used in the check above.
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[106]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[106].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[105] > 0) // equip a war pick
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[105]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[105].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[104] > 0) // equip a spear
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[104]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[104].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[103] > 0) // equip a mace
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[103]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[103].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[102] > 0) // equip a sword
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[102]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[102].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip a pickaxe, but there are none available.", null, true);
		}
		// Each profession test is a separate if, but string equality means a unit matches at most
		// one branch, so at most one tool is equipped per call.
		if (profession == "Builder" || profession == "Engineer" || profession == "Carpenter" || profession == "Blacksmith" || profession == "Stone Mason") // needs a hammer
		{
			if (resourceMgrObj.GetComponent<ResourceManager>().materials[96] > 0) // equip a hammer
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[96]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[96].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[95] > 0) // equip a war hammer
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[95]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[95].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[94] > 0) // equip a mace
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[94]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[94].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[93] > 0) // equip a club
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[93]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[93].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip a hammer, but there are none available.", null, true);
		}
		// Same priority scheme as the miner: index 101 first, down to 97, then a message if none
		// are in stock.
		if (profession == "Wood Chopper") // needs a axe
		{
			if (resourceMgrObj.GetComponent<ResourceManager>().materials[101] > 0) // equip a battleaxe
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[101]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[101].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[100] > 0) // equip a war axe
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[100]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[100].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[99] > 0) // equip a spear
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[99]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[99].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[98] > 0) // equip a mace
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[98]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[98].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[97] > 0) // equip a sword
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[97]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[97].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip an axe, but there are none available.", null, true);
		}
		// Checked from 111 down to 107; only one item is taken from stock, and only when its count
		// is above zero.
		if (profession == "Farmer") // needs a hoe
		{
			if (resourceMgrObj.GetComponent<ResourceManager>().materials[111] > 0) // equip a ware hoe
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[111]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[111].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[110] > 0) // equip a hoe
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[110]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[110].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[109] > 0) // equip a mace
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[109]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[109].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[108] > 0) // equip a axe
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[108]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[108].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else if (resourceMgrObj.GetComponent<ResourceManager>().materials[107] > 0) // equip a sword
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[107]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[107].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip a hoe, but there are none available.", null, true);
		}
		// Tailors have a single choice at index 59, which is also the Herder's type 2 tool, so
		// both professions draw on the same stock.
		if (profession == "Tailor") // needs shears
		{
			if (resourceMgrObj.GetComponent<ResourceManager>().materials[59] > 0) // equip a pair of shears
			{
				Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[59]);
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[59].GetComponent<Resource>().resourceIndex, 1, false);
			}
			else
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip shears, but there are none available.", null, true);
		}
		if (profession == "Herder") // needs a shepherds crook, shears or knife
		{
			// The caller picks the herding tool explicitly, so there is no fallback between crook,
			// shears and knife.
			if (type == 1) // shepherd's crook
			{
				if (resourceMgrObj.GetComponent<ResourceManager>().materials[125] > 0) // equip a shepherds crook
				{
					Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[125]);
					resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[125].GetComponent<Resource>().resourceIndex, 1, false);
				}
				else
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to a Shepherd's Crook, but there are none available.", null, true);
			}
			else if (type == 2) // shears
			{
				if (resourceMgrObj.GetComponent<ResourceManager>().materials[59] > 0) // equip a pair of shears
				{
					Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[59]);
					resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[59].GetComponent<Resource>().resourceIndex, 1, false);
				}
				else
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip shears, but there are none available.", null, true);
			}
			else if (type == 3) // knife
			{
				if (resourceMgrObj.GetComponent<ResourceManager>().materials[60] > 0) // equip a hunting knife
				{
					Equip("weaponR", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[60]);
					resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[60].GetComponent<Resource>().resourceIndex, 1, false);
				}
				else
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unitName + " wishes to equip a Hunting Knife, but there are none available.", null, true);
			}
		}
	}

	/// <summary>
	/// Returns true when a full or partial path was built, when the request was queued behind an
	/// active path, or when the unit is already on the target. Returns false when the target isn't
	/// walkable, when the search times out without usePartial, or when the open list runs dry. path
	/// stores per-step offsets from the goal back toward the start.
	/// </summary>
	public bool FindPath (Vector3 targetChunk, Vector3 targetBlock, bool useLadder, bool usePartial = false, bool stickToRoads = false)
	{
		// Pathfinding, build a path of Nodes from currentPos to targetPos
		if (chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(targetChunk, targetBlock, Vector3.zero, false, false, false) == -1)
		{
			// Rejecting an unwalkable target here avoids a search that could never reach it; the
			// one-second Wait keeps the unit from retrying on every frame.
			Debug.Log(unitName + "(" + profession + ") =>" + targetChunk + " " + targetBlock + " isn't a walkable block.");
			Wait(1.0f);
			newPath = false;
			return false;
		}
		// A target at block height 1 is rewritten as height 0 in the chunk above, so the goal
		// comparison later uses the same form as the neighbours the search produces.
		if (targetBlock.y == 1)
		{
			targetChunk.y++;
			targetBlock.y = 0;
		}
		// Both lists hold Node objects. The open list is re-sorted on every pass, so it works as a
		// simple priority queue.
		List<Node> opened = new List<Node>();	// Create an open list
		List<Node> closed = new List<Node>();
		// destinationBlock keeps the y = 1 form, while the search itself uses the normalized
		// targetBlock.
		destinationChunk = targetChunk;
		destinationBlock = new Vector3(targetBlock.x, 1, targetBlock.z);
		// While a path is being walked, no search runs now: the target goes into nextPath, only
		// the last entry (the step under way, since steps are stored from the goal back) is kept,
		// and newPath flags that a new route is wanted.
		if (path.Count > 0)
		{
			nextPath[0] = targetChunk;
			nextPath[1] = targetBlock;
			Vector3 tempPos = (Vector3)path[path.Count - 1];
			newPath = true;
			path.Clear();
			path.Add(tempPos);
			return true;
		}
		newPath = false;
		// Standing on the target counts as success with an empty path.
		if (targetChunk == currentChunk && targetBlock == currentPosition)
		{
			path.Clear();
			return true;
		}
		// The real-time start is only used for the F2 timing line shown when a path is found.
		float time = Time.realtimeSinceStartup;
		// The target is turned into block coordinates relative to the current chunk. For example,
		// with a chunk width of 16, target chunk x one above the current one and block x 3,
		// trgtPos.x becomes 3 + 1 × 16 = 19.
		Vector3 trgtPos = targetBlock;
		trgtPos.x += (targetChunk.x - currentChunk.x) * worldMgrObj.GetComponent<WorldManager>().chunkSizeX;
		trgtPos.y += (targetChunk.y - currentChunk.y) * worldMgrObj.GetComponent<WorldManager>().chunkSizeY;
		trgtPos.z += (targetChunk.z - currentChunk.z) * worldMgrObj.GetComponent<WorldManager>().chunkSizeZ;
		// Node offsets are relative to currentPosition. The start node is added with no position
		// set, and its null parent ends the backtrack loops below.
		Node first = new Node();	// Create the first node
		first.parent = null;			// Set its parent to null as it is the first node, no parent coordinates for the first node
		opened.Add(first);		// Add first node to the open list
		// Counts expansions. The check below gives up after 2001 of them, which caps the search
		// time for far or unreachable targets.
		int timeoutCount = 0;
		while (opened.Count > 0)	// Loop while the open list has nodes in it  !!!TIMEOUT CHECK!!!
		{
			// The lowest fValue comes first, so index 0 is the most promising node. Sorting the
			// whole list each pass costs O(n log n) per expansion.
			opened.Sort (delegate(Node a, Node b) {return a.fValue.CompareTo (b.fValue);});	// Sort open Nodes by fCost
			first = (Node)opened[0];	// Select highest priority open node, this is the new node to close out and check all adjacent blocks
			opened.RemoveAt (0);	// Pull highest priority open node out and store as 'GO BACK HERE IF YOU HIT A DEADEND' node
			closed.Add(first);		// Add open node to the closed list
			// Marks the expanded block in the ChunkManager. Every exit that gets past the early
			// returns clears these marks again with false, and this method keeps no other record
			// of visited blocks.
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + first.position, true);
			//***LOOP THROUGH ADJACENT NODES AND ASSIGN PARENT NODE, GCOST, & FCOST***
			for (int i = 0; i < 8; i++)
			{
				// Setup position vectors for the 8 adjacent blocks
				Node newNode = new Node();
				// Order is the four straight moves, then the four diagonals. Each costs one step
				// of g, so diagonals are not penalized.
				if (i == 0)
					newNode.position = first.position + Vector3.forward;
				else if (i == 1)
					newNode.position = first.position + Vector3.back;
				else if (i == 2)
					newNode.position = first.position + Vector3.left;
				else if (i == 3)
					newNode.position = first.position + Vector3.right;
				else if (i == 4)
					newNode.position = first.position + Vector3.right + Vector3.forward;
				else if (i == 5)
					newNode.position = first.position + Vector3.right + Vector3.back;
				else if (i == 6)
					newNode.position = first.position + Vector3.left + Vector3.forward;
				else if (i == 7)
					newNode.position = first.position + Vector3.left + Vector3.back;
				// Check if adjacent block is walkable and safe
				int canMove = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk,
				                                                                     currentPosition + first.position,
				                                                                     newNode.position - first.position,
				                                                                     useLadder,
				                                                                     false,
				                                                                     false);
				// WalkableBlock result codes: -1 blocked; 1 step up; 2 step down; below -100 a
				// drop of -(code + 101) blocks, e.g. -103 drops 2; above 100 a climb of code -
				// 100, e.g. 104 climbs 4. Any other value keeps the same height.
				if (canMove == -1)
					continue;
				if (canMove == 1)
					newNode.position += Vector3.up;
				else if (canMove == 2)
					newNode.position += Vector3.down;
				else if (canMove < -100)
					newNode.position += Vector3.down * (-(canMove + 101));
				else if (canMove > 100)
					newNode.position += Vector3.up * (canMove - 100);

				// With stickToRoads, a neighbour is dropped unless CheckForRoadBlock reports a
				// road at the block just below it.
				if (stickToRoads && !chunkMgrObj.GetComponent<ChunkManager>().CheckForRoadBlock(currentChunk, currentPosition + first.position, newNode.position - first.position + Vector3.down))
					continue;

				// g rises by one per step, whatever the vertical change.
				newNode.gValue = first.gValue + 1.0f;
				newNode.parent = first;

				// pos is the neighbour in the same current-chunk block coordinates as trgtPos, so
				// the two can be compared directly.
				Vector3 pos = currentPosition + newNode.position;
				// h is the straight-line distance plus 1.5 times the height gap. For a target 3
				// across and 4 up: 5 + 4 × 1.5 = 11.
				newNode.hValue += Vector3.Distance (trgtPos, pos);
				newNode.hValue += Mathf.Abs (trgtPos.y - (currentPosition.y + newNode.position.y)) * 1.5f;

				// A road reported at this neighbour cuts h by 20%, which pulls the search toward
				// roads even without stickToRoads.
				if (chunkMgrObj.GetComponent<ChunkManager>().CheckForRoadBlock(currentChunk + Vector3.down, currentPosition, newNode.position))
					newNode.hValue *= 0.8f;

				// A block of type 80 at this neighbour raises h by 20%, which steers the search
				// away from it.
				if (chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk + Vector3.down, currentPosition, newNode.position, false) == 80)
					newNode.hValue *= 1.2f;

				// Weighting h four times as much as g makes the search greedy: it reaches the goal
				// with fewer expansions, but the path is not guaranteed to be the shortest.
				// Example: g = 3, h = 11 gives 1.5 + 22 = 23.5.
				newNode.fValue = (newNode.gValue * 0.5f) + (newNode.hValue * 2.0f);

				// The goal is tested when a neighbour is created, not when it is expanded, using
				// exact Vector3 equality, so any fractional offset in trgtPos would never match.
				if (pos == trgtPos)	// If new node was destination loop thru back setting position vectors to build path
				{
					// Holding F2 draws open nodes as blue crosses and closed nodes as red ones for
					// 15 seconds, at 0.2 scale around the unit.
					if (Input.GetKey(KeyCode.F2))
					{
						Debug.Log("Path Found!  " + opened.Count + " Open Nodes.  " + closed.Count + " Closed Nodes.");
						for (int j = 0; j < opened.Count; j++)
						{
							Debug.DrawLine(this.transform.position + ((Node)opened[j]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), -0.09f), this.transform.position + ((Node)opened[j]).position * 0.2f + new Vector3(0.09f, 0, 0.09f), Color.blue, 15);
							Debug.DrawLine(this.transform.position + ((Node)opened[j]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), 0.09f), this.transform.position + ((Node)opened[j]).position * 0.2f + new Vector3(0.09f, 0, -0.09f), Color.blue, 15);
						}
						for (int j = 0; j < closed.Count; j++)
						{
							Debug.DrawLine(this.transform.position + ((Node)closed[j]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), -0.09f), this.transform.position + ((Node)closed[j]).position * 0.2f + new Vector3(0.09f, 0, 0.09f), Color.red, 15);
							Debug.DrawLine(this.transform.position + ((Node)closed[j]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), 0.09f), this.transform.position + ((Node)closed[j]).position * 0.2f + new Vector3(0.09f, 0, -0.09f), Color.red, 15);
						}
					}
					// Each stored entry is a child minus its parent, so path[0] is the final step
					// into the target and the last entry is the first step from the start.
					Node fPath = newNode;
					while (fPath.parent != null)
					{
						Node deadend = fPath;
						fPath = deadend.parent;
						path.Add(deadend.position - fPath.position);
					}
					// walkToPosition is the world point of the first step, scaled by voxelSize
					// from the unit's transform.
					if (path.Count > 0)
						walkToPosition = this.transform.position + (voxelSize * (Vector3)path[path.Count - 1]);
					// The marker position is the target's world position lowered by 0.09. It is
					// shown only while the unit is selected.
					destinationPos = (chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk, trgtPos) + new Vector3(0, -0.09f, 0));
					if (selected)
					{
						destination.position = destinationPos;
						destination.renderer.enabled = true;
					}
					// Clears every mark this search set in the ChunkManager, so the next search
					// doesn't inherit them.
					for (int j = 0; j < opened.Count; j++)
						chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + ((Node)opened[j]).position, false);
					for (int j = 0; j < closed.Count; j++)
						chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + ((Node)closed[j]).position, false);
					if (Input.GetKey(KeyCode.F2))
						GUIMgrObj.GetComponent<GUIManager>().AddTextLine("[Dev Log] " + unitName + " (" + profession + ")  => Path found in " + (int)((Time.realtimeSinceStartup - time) * 1000) + " ms.  " + (opened.Count + closed.Count) + " nodes checked.", null, false);
					return true;
				}
				// The neighbour is marked, and the parent is marked again even though it was
				// already marked when expanded.
				opened.Add(newNode);		// Add new node to list of open nodes
				chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + newNode.position, true);
				chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + first.position, true);
			}
			timeoutCount++;
			// On timeout the marks are cleared first, so both the failure and the partial-path
			// branches leave the ChunkManager clean.
			if (timeoutCount > 2000)
			{
				for (int i = 0; i < opened.Count; i++)
					chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + ((Node)opened[i]).position, false);
				for (int i = 0; i < closed.Count; i++)
					chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + ((Node)closed[i]).position, false);
				if (Input.GetKey(KeyCode.F2))
				{
					Debug.Log(opened.Count + " Open Nodes.  " + closed.Count + " Closed Nodes.");
					for (int i = 0; i < opened.Count; i++)
					{
						Debug.DrawLine(this.transform.position + ((Node)opened[i]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), -0.09f), this.transform.position + ((Node)opened[i]).position * 0.2f + new Vector3(0.09f, 0, 0.09f), Color.blue, 15);
						Debug.DrawLine(this.transform.position + ((Node)opened[i]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), 0.09f), this.transform.position + ((Node)opened[i]).position * 0.2f + new Vector3(0.09f, 0, -0.09f), Color.blue, 15);
					}
					for (int i = 0; i < closed.Count; i++)
					{
						Debug.DrawLine(this.transform.position + ((Node)closed[i]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), -0.09f), this.transform.position + ((Node)closed[i]).position * 0.2f + new Vector3(0.09f, 0, 0.09f), Color.red, 15);
						Debug.DrawLine(this.transform.position + ((Node)closed[i]).position * 0.2f + new Vector3(-0.09f, UnityEngine.Random.Range(0.0f, 0.051f), 0.09f), this.transform.position + ((Node)closed[i]).position * 0.2f + new Vector3(0.09f, 0, -0.09f), Color.red, 15);
					}
				}
				// path was empty on entry, since the queued case returned earlier, so failing here
				// leaves the unit with no steps.
				if (!usePartial) // return failed to pathfind!
				{
					Debug.Log(unitName + " (" + profession + ") Cannot find path to => " + targetChunk + "  " + targetBlock + ".");
					return false;
				}
				else // return path to part way!
				{
					// The partial route ends at the open node with the most steps from the start,
					// which need not be the one nearest the target.
					opened.Sort (delegate(Node a, Node b) {return a.gValue.CompareTo (b.gValue);});	// Sort open Nodes by gCost
					Node fPath = (Node)opened[opened.Count - 1];
					while (fPath.parent != null)
					{
						Node deadend = fPath;
						fPath = deadend.parent;
						path.Add(deadend.position - fPath.position);
					}
					if (path.Count > 0)
						walkToPosition = this.transform.position + (voxelSize * (Vector3)path[path.Count - 1]);
					// destinationPos still points at the real target, even though the partial path
					// stops short of it.
					destinationPos = (chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk, trgtPos) + new Vector3(0, -0.09f, 0));
					if (selected)
					{
						destination.position = destinationPos;
						destination.renderer.enabled = true;
					}
					return true;
				}
			}
		}
		// The open list ran dry with no neighbour matching the target: marks are cleared and the
		// search reports failure.
		for (int i = 0; i < opened.Count; i++)
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + ((Node)opened[i]).position, false);
		for (int i = 0; i < closed.Count; i++)
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + ((Node)closed[i]).position, false);
		return false;
	}

	public void Stop()
	{
		// The speech bubble and StopAllWork run before the stopped flag is set.
		AddBubble("I've been told to stop working.", false);
		StopAllWork();
		stopped = true;
	}

	public void ReduceMoral(float amount)
	{
		// Morale never drops below 0; for example, 0.3 minus 0.5 gives 0.
		moralLevel -= amount;
		if (moralLevel < 0)
			moralLevel = 0;
	}

	public void IncreaseFatigue(float amount)
	{
		// Fatigue is counted down, so a lower fatigueLevel means a more tired unit. It is held at
		// 0.5 or above; for example, 0.6 minus 0.3 gives 0.5.
		fatigueLevel -= amount;
		if (fatigueLevel < 0.5f)
			fatigueLevel = 0.5f;
		// Bedtime is only checked while the unit is idle or waiting, so a working unit keeps
		// working however tired it is.
		if (action == "idle" || action == "waiting")
		{
			// Threshold mode takes precedence over the hourly mode below. Thresholds are checked
			// from lowest to highest; the 0.5 one is met exactly at the floor.
			if (this.preferences[20]) // sleep by fatigue
			{
				if (this.preferences[24] && fatigueLevel <= 0.5f)
					FindBed();
				else if (this.preferences[23] && fatigueLevel <= 0.675f)
					FindBed();
				else if (this.preferences[22] && fatigueLevel <= 0.85f)
					FindBed();
			}
			else if (this.preferences[21]) // sleep at hour time specified
			{
				// Preferences 28 to 39 each cover a two-hour slot starting at hour 0. For example,
				// hour 15 is checked against preferences[35].
				int hour = worldMgrObj.GetComponent<WorldManager>().timeMgrObj.GetComponent<TimeManager>().hour;
				if (this.preferences[28] && (hour == 0 || hour == 1))
				{ FindBed(); }
				else if (this.preferences[29] && (hour == 2 || hour == 3))
				{ FindBed(); }
				else if (this.preferences[30] && (hour == 4 || hour == 5))
				{ FindBed(); }
				else if (this.preferences[31] && (hour == 6 || hour == 7))
				{ FindBed(); }
				else if (this.preferences[32] && (hour == 8 || hour == 9))
				{ FindBed(); }
				else if (this.preferences[33] && (hour == 10 || hour == 11))
				{ FindBed(); }
				else if (this.preferences[34] && (hour == 12 || hour == 13))
				{ FindBed(); }
				else if (this.preferences[35] && (hour == 14 || hour == 15))
				{ FindBed(); }
				else if (this.preferences[36] && (hour == 16 || hour == 17))
				{ FindBed(); }
				else if (this.preferences[37] && (hour == 18 || hour == 19))
				{ FindBed(); }
				else if (this.preferences[38] && (hour == 20 || hour == 21))
				{ FindBed(); }
				else if (this.preferences[39] && (hour == 22 || hour == 23))
					FindBed();
			}
		}
	}

	/// <summary>
	/// Returns true once the unit is at, or walking to, the stand point of a ballista whose
	/// closestOperator is this unit. A failed FindPath moves on to the next such ballista, and
	/// false means none could be reached.
	/// </summary>
	public bool FindSiegeWeapons()
	{
		for (int i = 0; i < craftMgrObj.GetComponent<CraftingManager>().builtStructures.Count; i++)
		{
			if (craftMgrObj.GetComponent<CraftingManager>().builtStructures[i].tag == "Ballista" && craftMgrObj.GetComponent<CraftingManager>().builtStructures[i].GetComponent<Ballista>().closestOperator == this.transform)
			{
				// Index 0 is a chunk and index 1 a block, the same pair FindPath takes.
				Vector3[] standPositions = craftMgrObj.GetComponent<CraftingManager>().builtStructures[i].GetComponent<BuildStructure>().GetBallistaStandPosition();
				// The extra up and down offsets express the same stand point in the form FindPath
				// stores after moving a y = 1 block into the chunk above.
				if (currentChunk == standPositions[0] + Vector3.up && currentPosition == standPositions[1] + Vector3.down) // already there!
				{
					// Already standing there: the unit turns to face the ballista, pauses, and
					// clears target.
					LookAtIgnoreHeight(craftMgrObj.GetComponent<CraftingManager>().builtStructures[i].position);
					Wait(0.5f);
					target = null;
					return true;
				}
				else if (FindPath(standPositions[0], standPositions[1], false, false, false))
				{
					// StartWalking also runs when FindPath only queued the request behind a path
					// still being walked.
					StartWalking();
					target = null;
					return true;
				}
			}
		}
		return false;
	}
}
