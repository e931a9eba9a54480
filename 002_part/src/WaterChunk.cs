/*
 * Keeps the water cells of one chunk column, raises partly filled cells toward full over time, and
 * rebuilds a mesh made of one flat top quad per cell. AddWaterBlock appends a cell, and a partial
 * cell sets hasPartial. While hasPartial is set, Update calls IncrementWater after each 0.25
 * seconds of accumulated time, and IncrementWater rebuilds the mesh. ParseShoreLine recomputes the
 * shore and fish flags that FindClosestFish searches. newVertices and newTriangles are scratch
 * buffers shared between CreateWaterMesh calls and emptied at its end.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterBlock
{
	public Vector3 chunk;
	public Vector3 position;
	public float fillLevel;
	public bool onShore;
	public bool fish;
}

public class WaterChunk : MonoBehaviour
{
	public Transform waterMgrObj;
	public Transform chunkMgrObj;
	public Vector2 chunkPosition;
	public List<WaterBlock> waterBlocks;
	public List<Vector3> newVertices;
	public List<int> newTriangles;
	public float voxelSize;
	public float increment;
	public bool hasPartial;

	void Start () 
	{
	
	}

	void Update () 
	{
		if(hasPartial)
		{
			increment += 1f * Time.deltaTime;
			// Starting from 0.5, a cell gains 0.05 per tick and needs about ten ticks, roughly 2.5
			// seconds, to reach 1.
			if(increment > 0.25f)
			{
				IncrementWater();
				increment = 0;
			}
		}
	}

	public void IncrementWater()
	{	
		// This is set again only if some cell was still below 1 before this tick, so one more tick
		// runs after the last cell fills before Update stops calling.
		hasPartial = false;
		for(int a = 0; a < waterBlocks.Count; a++)
		{
			if(waterBlocks[a].fillLevel < 1)
			{
				hasPartial = true;
				waterBlocks[a].fillLevel += 0.05f;
				// Clamping absorbs float drift, so a cell never passes 1.
				if(waterBlocks[a].fillLevel > 1)
				{
					waterBlocks[a].fillLevel = 1;
				}
			}
		}
		CreateWaterMesh();
	}

	public void AddWaterBlock(Vector3 block, bool full)
	{
		waterBlocks.Add(new WaterBlock());
		waterBlocks[waterBlocks.Count - 1].position = block;
		// The y of this vector is the layer value that arrives as block.y, so each cell records
		// its chunk column and layer together.
		waterBlocks[waterBlocks.Count - 1].chunk = new Vector3(chunkPosition.x, block.y, chunkPosition.y);
		if(full)
		{
			waterBlocks[waterBlocks.Count - 1].fillLevel = 1;
		}
		else
		{
			waterBlocks[waterBlocks.Count - 1].fillLevel = 0.5f;
			hasPartial = true;
		}
		// Only partial adds reparse the shore; full adds leave every flag unchanged.
		if(!full)
		{
			ParseShoreLine();
		}
	}

	public void ParseShoreLine()
	{
		for(int a = 0; a < waterBlocks.Count; a++)
		{
			//water directly above means this block is not at the surface
			if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(waterBlocks[a].chunk + Vector3.up, new Vector3(waterBlocks[a].position.x, 0, waterBlocks[a].position.z), Vector3.zero, false) == 80)
			{
				waterBlocks[a].onShore = false;
			}
			else
			{
				waterBlocks[a].onShore = chunkMgrObj.GetComponent<ChunkManager>().BlockTouchingLand(waterBlocks[a].chunk, new Vector3(waterBlocks[a].position.x, 0, waterBlocks[a].position.z));
				// Random.Range on ints excludes 5, so a shore cell gets a fish with a 1 in 5
				// chance, rerolled on every call.
				if(waterBlocks[a].onShore && Random.Range(0, 5) == 1)
				{
					waterBlocks[a].fish = true;
				}
				else
				{
					waterBlocks[a].fish = false;
				}
			}
		}
	}

	public void RemoveWaterBlock(Vector3 block)
	{
		for(int a = 0; a < waterBlocks.Count; a++)
		{
			// Only the first matching cell is removed, and the method returns at once.
			if(waterBlocks[a].position == block)
			{
				waterBlocks.RemoveAt(a);
				ParseShoreLine();
				CreateWaterMesh();
				return;
			}
		}
	}

	public void CreateWaterMesh()
	{
		transform.GetComponent<MeshFilter>().mesh.Clear();
		
		Mesh newMesh = new Mesh();
		
		transform.GetComponent<MeshFilter>().mesh = newMesh;
		
		for(int a = 0; a < waterBlocks.Count; a++)
		{
			float xPos = waterBlocks[a].position.x * voxelSize;
			float zPos = waterBlocks[a].position.z * voxelSize;
			// With voxelSize 1, position.y 3 and fillLevel 0.5, yPos is 2.5 and the quad sits at
			// 3.5. At full fill it sits at 4.
			float yPos = ((waterBlocks[a].position.y - 1) * voxelSize) + (waterBlocks[a].fillLevel * voxelSize);
			
			Vector3 v1 = new Vector3(xPos + 0, yPos + voxelSize, zPos + 0);
			Vector3 v2 = new Vector3(xPos + 0, yPos + voxelSize, zPos + voxelSize);
			Vector3 v3 = new Vector3(xPos + voxelSize, yPos + voxelSize, zPos + voxelSize);
			Vector3 v4 = new Vector3(xPos + voxelSize, yPos + voxelSize, zPos + 0);
			
			newVertices.Add(v1);
			newVertices.Add(v2);
			newVertices.Add(v3);
			newVertices.Add(v4);
			
			// The indices are offsets back from the count after the four adds, so each quad's two
			// triangles share v1 and v3.
			int currTri = newVertices.Count;
			
			newTriangles.Add(currTri - 4);
			newTriangles.Add(currTri - 3);
			newTriangles.Add(currTri - 2);
			newTriangles.Add(currTri - 2);
			newTriangles.Add(currTri - 1);
			newTriangles.Add(currTri - 4);
		}
		
		newMesh.vertices = newVertices.ToArray();
		newMesh.triangles = newTriangles.ToArray();
		newMesh.RecalculateNormals();
		newMesh.RecalculateBounds();
		
		//clear variables
		newVertices.Clear();
		newTriangles.Clear();
	}

	public WaterBlock FindClosestFish(Transform unit)
	{
		if(waterBlocks.Count == 0)
		{
			return null;
		}
		int closestBlock = -1;
		// Fish 1000 or more units away are never chosen.
		float closestDin = 1000;
		for(int a = 0; a < waterBlocks.Count; a++)
		{
			if(waterBlocks[a].fish)
			{
				float din = Vector3.Distance(unit.position, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(waterBlocks[a].chunk, waterBlocks[a].position));
				if(din < closestDin)
				{
					closestBlock = a;
					closestDin = din;
				}
			}
		}
		if(closestBlock > -1)
		{
			return waterBlocks[closestBlock];
		}
		return null;
	}
}
