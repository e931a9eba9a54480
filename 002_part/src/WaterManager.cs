/*
 * Owns a grid of WaterChunk copies, one per world chunk column, and sends each water operation to
 * the right one. Block coordinates that spill one cell past a chunk edge are first moved into the
 * neighbour chunk. InitWater must run first because it builds the grid and each chunk's list.
 * AddWaterBlock records the cell and, with physics enabled, calls WaterPhysics. WaterPhysics
 * places the value 80 through ChunkManager in every empty neighbour and schedules AddNewWater.
 * AddNewWater adds a partial cell that spreads in turn, so water floods step by step. FindFish
 * compares each chunk's nearest fish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WaterManager : MonoBehaviour
{
	public Transform worldMgrObj;
	public Transform chunkMgrObj;
	public Transform waterChunkObj;
	public Transform[,] waterChunks;
	public List<Vector4> waterBlocks;
	public int chunkSizeX;
	public int chunkSizeZ;
	public int worldSizeX;
	public int worldSizeZ;
	public float voxelSize;
	
	void Start ()
	{
	}

	void Update ()
	{
	}

	public void InitWater(int wx, int wz, int cx, int cz, float vs)
	{
		worldSizeX = wx;
		worldSizeZ = wz;
		chunkSizeX = cx;
		chunkSizeZ = cz;
		voxelSize = vs;
		
		//make a container to store the water chunks in
		waterChunks = new Transform[worldSizeX, worldSizeZ];
		
		//build a new water chunk for each dimension in our 2d chunk array
		for(int x = 0; x < worldSizeX; x ++)
		{
			for(int z = 0; z < worldSizeZ; z ++)
			{
				// worldSizeX/2 uses integer division. With worldSizeX 4, chunkSizeX 16 and
				// voxelSize 1, the chunks start at x -32, -16, 0 and 16, all at height -4.85.
				Vector3 position = new Vector3(-(worldSizeX/2 * voxelSize * chunkSizeX) + x * chunkSizeX * voxelSize, -4.85f, -(worldSizeZ/2 * voxelSize * chunkSizeZ) + z * chunkSizeZ * voxelSize);
				waterChunks[x, z] = (Transform)Instantiate(waterChunkObj, position, Quaternion.identity);
				waterChunks[x, z].GetComponent<WaterChunk>().waterMgrObj = transform;
				waterChunks[x, z].GetComponent<WaterChunk>().chunkMgrObj = chunkMgrObj;
				waterChunks[x, z].GetComponent<WaterChunk>().chunkPosition = new Vector2(x, z);
				waterChunks[x, z].GetComponent<WaterChunk>().voxelSize = voxelSize;
				// Each chunk gets its own list here, because WaterChunk.AddWaterBlock appends to
				// it without creating one.
				waterChunks[x, z].GetComponent<WaterChunk>().waterBlocks = new List<WaterBlock>();
			}
		}
	}

	public void CreateWaterMeshes()
	{
		for(int x = 0; x < worldSizeX; x ++)
		{
			for(int z = 0; z < worldSizeZ; z ++)
			{
				waterChunks[x, z].GetComponent<WaterChunk>().CreateWaterMesh();
			}
		}
	}

	public void ParseAllShores()
	{
		for(int x = 0; x < worldSizeX; x ++)
		{
			for(int z = 0; z < worldSizeZ; z ++)
			{
				waterChunks[x, z].GetComponent<WaterChunk>().ParseShoreLine();
			}
		}
	}

	public void DeleteWater()
	{
		waterBlocks.Clear();
		
		//destroy every water chunk in our 2d chunk array
		for(int x = 0; x < worldSizeX; x ++)
		{
			for(int z = 0; z < worldSizeZ; z ++)
			{
				// The array keeps its references after this, so InitWater has to build a new grid
				// before any other call.
				Destroy(waterChunks[x, z].gameObject);
			}
		}
	}

	public void RemoveWaterBlock(Vector3 chunk, Vector3 block)
	{
		// This shifts by exactly one chunk. With chunkSizeX 16, x 16 becomes 0 in chunk.x + 1, and
		// x -1 becomes 15 in chunk.x - 1.
		if(block.x > chunkSizeX - 1)
		{
			block.x -= chunkSizeX;
			chunk.x += 1;
		}
		else if(block.x < 0)
		{
			block.x += chunkSizeX;
			chunk.x -= 1;
		}
		if(block.z > chunkSizeZ - 1)
		{
			block.z -= chunkSizeZ;
			chunk.z += 1;
		}
		else if(block.z < 0)
		{
			block.z += chunkSizeZ;
			chunk.z -= 1;
		}
		// The y passed is chunk.y, matching how AddWaterBlock stores cells, so block.y plays no
		// part in the match.
		waterChunks[(int)chunk.x, (int)chunk.z].GetComponent<WaterChunk>().RemoveWaterBlock(new Vector3(block.x, chunk.y, block.z));
	}

	public void ParseShore(Vector3 chunk, Vector3 block)
	{
		waterChunks[(int)chunk.x, (int)chunk.z].GetComponent<WaterChunk>().ParseShoreLine();
	}

	public void AddWaterBlock(Vector3 chunk, Vector3 block, bool physics, bool fullBlock)
	{
		if(block.x > chunkSizeX - 1)
		{
			block.x -= chunkSizeX;
			chunk.x += 1;
		}
		else if(block.x < 0)
		{
			block.x += chunkSizeX;
			chunk.x -= 1;
		}
		if(block.z > chunkSizeZ - 1)
		{
			block.z -= chunkSizeZ;
			chunk.z += 1;
		}
		else if(block.z < 0)
		{
			block.z += chunkSizeZ;
			chunk.z -= 1;
		}
		// The record holds chunk x, chunk z, block x and block z but no layer. FindFish reads only
		// its count.
		waterBlocks.Add(new Vector4(chunk.x, chunk.z, block.x, block.z));
		waterChunks[(int)chunk.x, (int)chunk.z].GetComponent<WaterChunk>().AddWaterBlock(new Vector3(block.x, chunk.y, block.z), fullBlock);
		if(physics)
		{
			// The wrapped coordinates are passed on, so neighbour offsets start from a cell inside
			// this chunk.
			WaterPhysics(chunk, block);
		}
	}
	
	public void WaterPhysics(Vector3 chunk, Vector3 block)
	{
		//check to my right for air
		if(chunkMgrObj.GetComponent<ChunkManager>().CheckEmpty(chunk, block, Vector3.right, false, true))
		{
			Debug.Log("right");
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunk, new Vector3(block.x + 1, block.y, block.z), 80, false);
			// The block is placed at once, but its water cell is added only after the 0.25 second
			// delay.
			StartCoroutine(AddNewWater(chunk, new Vector3(block.x + 1, block.y, block.z)));
		}
		//check to my left for air
		if(chunkMgrObj.GetComponent<ChunkManager>().CheckEmpty(chunk, block, Vector3.left, false, true))
		{
			Debug.Log("left");
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunk, new Vector3(block.x - 1, block.y, block.z), 80, false);
			StartCoroutine(AddNewWater(chunk, new Vector3(block.x - 1, block.y, block.z)));
		}
		//check to my back for air
		if(chunkMgrObj.GetComponent<ChunkManager>().CheckEmpty(chunk, block, Vector3.back, false, true))
		{
			Debug.Log("back");
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunk, new Vector3(block.x, block.y, block.z - 1), 80, false);
			StartCoroutine(AddNewWater(chunk, new Vector3(block.x, block.y, block.z - 1)));
		}
		//check to my front for air
		if(chunkMgrObj.GetComponent<ChunkManager>().CheckEmpty(chunk, block, Vector3.forward, false, true))
		{
			Debug.Log("front");
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunk, new Vector3(block.x, block.y, block.z + 1), 80, false);
			StartCoroutine(AddNewWater(chunk, new Vector3(block.x, block.y, block.z + 1)));
		}
		//check under me for air
		if(chunkMgrObj.GetComponent<ChunkManager>().CheckEmpty(chunk, block, Vector3.down, false, true))
		{
			Debug.Log("down");
			// Falling keeps the block coordinates and lowers chunk.y by one, which is the layer
			// each WaterChunk stores as position.y.
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(new Vector3(chunk.x, chunk.y - 1, chunk.z), block, 80, false);
			StartCoroutine(AddNewWater(new Vector3(chunk.x, chunk.y - 1, chunk.z), block));
		}
	}

	IEnumerator AddNewWater(Vector3 chunk, Vector3 block)
	{
		yield return new WaitForSeconds(0.25f);
		// Spread cells always start partial with physics on, so each one starts filling, reparses
		// its chunk's shore and keeps spreading.
		AddWaterBlock(chunk, block, true, false);
	}

	public Vector3[] FindFish(Transform unit)
	{
		// An empty record list returns null without asking any chunk.
		if(waterBlocks.Count == 0)
		{
			return null;
		}
		Vector3[] rePos = new Vector3[2];
		WaterBlock closestBlock = null;
		float closestDin = 1000;
		for(int x = 0; x < worldSizeX; x ++)
		{
			for(int z = 0; z < worldSizeZ; z ++)
			{
				WaterBlock wb = waterChunks[x, z].GetComponent<WaterChunk>().FindClosestFish(unit);
				if(wb != null)
				{
					// The distance is computed again here so that results from different chunks
					// can be compared, under the same 1000 cap.
					float din = Vector3.Distance(unit.position, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(wb.chunk, wb.position));
					if(din < closestDin)
					{
						closestBlock = wb;
						closestDin = din;
					}
				}
			}
		}
		if(closestBlock == null)
		{
			return null;
		}
		// The result has the same shape ParseShoreLine gives ChunkManager: the chunk column with
		// its layer, then the block x and z with y 0.
		rePos[0] = new Vector3(closestBlock.chunk.x, closestBlock.position.y, closestBlock.chunk.z);
		rePos[1] = new Vector3(closestBlock.position.x, 0, closestBlock.position.z);
		return rePos;
	}
}
