/*
 * Builds, edits and queries a block world stored as a grid of ChunkData, each chunk backed by an
 * instantiated chunk object. CreateChunkData (from noise textures) or LoadChunkData (from a save)
 * fills the block codes. CreateMeshBlocks then meshes each mixed chunk through the shared new*
 * buffers, which the face methods and UVMapFace fill in step and CreateMeshBlocks empties.
 * AddBlock and DamageBlock change cells, rebuild the touched chunk meshes and keep WaterManager
 * informed. The lookup helpers convert between world positions and chunk/block coordinates,
 * several of them reaching vertical neighbours by moving whole chunk layers, while ZLevelUp and
 * ZLevelDown show or hide chunk layers.
 */
using UnityEngine;
using System.Collections.Generic;
using Coherent.Noise;

/// <summary>
/// Start and Update are empty, so all work happens when other components call the public methods
/// below.
/// </summary>
public class ChunkManager : MonoBehaviour {

	/// <summary>
	/// Prefab list indexed by block code; LoadChunkData reads the Resource.blockHealth of the entry
	/// at a block's code to restore that block's hit points.
	/// </summary>
	public List<Transform> blockObjects;
	/// <summary>
	/// Single mesh shared by every chunk flagged fullStone; CreateMeshBlocks checks for it before
	/// destroying a chunk's old mesh, because destroying it would strip the mesh from every other
	/// full stone chunk.
	/// </summary>
	public Mesh fullStoneMesh;	
	/// <summary>
	/// Indexed [chunk x, chunk layer, chunk z]; CreateChunkData and LoadChunkData replace the whole
	/// array.
	/// </summary>
	public ChunkData[,,] chunkArray;		// Multidimensional Array - Stores all the ChunkData objects in the world
	/// <summary>
	/// Save, load and Pick read and write only block layer 0 of each chunk.
	/// </summary>
	public Vector3 chunkSize;				// Size of chunks - all are cubes (i.e. x, y, and z the same)
	/// <summary>
	/// Its y component is used throughout as the number of stacked chunk layers; chunk indices run
	/// from 0 to worldSize minus 1 on each axis, and chunk objects are placed so the grid is
	/// centred on the world origin.
	/// </summary>
	public Vector3 worldSize;				// Size of world - only x and z since y is used to stack chunks
	/// <summary>
	/// A chunk spans chunkSize * voxelSize world units on each axis.
	/// </summary>
	public float voxelSize;					// Size of 1 block in the world - scale factor
	/// <summary>
	/// Carries the Noise component that supplies the generation textures and the WorldManager
	/// component read for coast, river, tree density, GUI references and the saved mineral and
	/// animal values.
	/// </summary>
	public Transform worldMgrObj;	
	/// <summary>
	/// Holds the TerrainObjectManager that registers spawned trees and shrubs and hands back their
	/// indices.
	/// </summary>
	public Transform terrainObjMgr;	
	/// <summary>
	/// Holds the WaterManager that is told about water cells (code 80) as they are generated,
	/// loaded, placed, replaced or exposed by digging.
	/// </summary>
	public Transform waterChunk;
	/// <summary>
	/// Prefab instantiated once per chunk; meshing needs its MeshFilter and the level show/hide
	/// code needs its renderer.
	/// </summary>
	public Transform chunkObject;
	public string dataline;
	
	public Vector3[] pickArray;
	
	// Used to determine how many/what type of blocks a chunk will have
	public Texture2D heightmap;
	public Texture2D sandMap;
	public Texture2D treeMap;
	public Texture2D dirtMap;
	public Texture2D stoneMap;	
	public Texture2D riverMap;
	
	// Objects to spawn
	public Transform tree;
	public Transform shrub;
	public Transform fence;
	
	/// <summary>
	/// Crop prefabs chosen by CreateObj from codes -41 to -56: each crop has an odd code for its
	/// half prefab and the next even code for its full prefab, e.g. -41 half wheat and -42 full
	/// wheat.
	/// </summary>
	public Transform fullWheat;
	public Transform halfWheat;
	public Transform fullCorn;
	public Transform halfCorn;
	public Transform fullPumpkin;
	public Transform halfPumpkin;
	public Transform fullPotato;
	public Transform halfPotato;
	public Transform fullTurnip;
	public Transform halfTurnip;
	public Transform fullCarrot;
	public Transform halfCarrot;
	public Transform fullFlax;
	public Transform halfFlax;
	public Transform halfCotton;
	public Transform fullCotton;
	
	/// <summary>
	/// Number of chunk layers currently shown: layers below it are visible; ZLevelDown and ZLevelUp
	/// move it between 0 and worldSize.y.
	/// </summary>
	public int shownZLevel;
	
	/// <summary>
	/// Scratch buffers for the mesh being built: each face method appends four vertices, four
	/// colours and six indices, UVMapFace appends the matching four UVs, and CreateMeshBlocks
	/// copies them into the mesh and clears them.
	/// </summary>
	public List<Vector3> newVertices;
	public List<int> newTriangles;
	public List<Vector2> newUV;
	public List<Color> newAmbience;
	/// <summary>
	/// Scratch arrays that CombineMeshes fills from each child mesh before appending its contents
	/// to the buffers above.
	/// </summary>
	public Vector3[] addVertices;
	public int[] addTriangles;
	public Vector2[] addUV;
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	// Gets chunkpos and blockpos from world position
	public Vector3[] Pick (Vector3 pos) {
		Vector3[] pickArray = new Vector3[2];
		// Chunk index: divide by the chunk's world width and add half the world's chunk count,
		// because chunk 0 starts half the world to the negative side. With chunkSize.x 16,
		// voxelSize 1 and worldSize.x 8, pos.x -20 gives floor(-1.25 + 4) = 2.
		int chunk_x = (int)Mathf.Floor (pos.x / (chunkSize.x * voxelSize) + (worldSize.x * 0.5f));
		int chunk_y = (int)Mathf.Floor (pos.y / (chunkSize.y * voxelSize) + (worldSize.y * 0.5f));
		int chunk_z = (int)Mathf.Floor (pos.z / (chunkSize.z * voxelSize) + (worldSize.z * 0.5f));
		
		float sizeX = chunkSize.x * 1.0f;
		float sizeY = chunkSize.y * 1.0f;
		float sizeZ = chunkSize.z * 1.0f;
		
		
		// Block index is the offset from the chunk object's origin in whole voxels: in the example
		// chunk 2 sits at x = 32 - 64 = -32, so block_x = floor((-20 + 32) / 1) = 12. Block y is
		// fixed at 0, and a position outside the grid throws when chunkArray is indexed.
		float block_x = (int)Mathf.Floor ((pos.x - chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform.position.x) / voxelSize);
		float block_y = 0.0f;
		float block_z = (int)Mathf.Floor ((pos.z - chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform.position.z) / voxelSize);		
		
		// Add Chunk and Block Positions to return value
		pickArray[0] = new Vector3 (chunk_x, chunk_y, chunk_z);
		pickArray[1] = new Vector3 (block_x, block_y, block_z);
		
		return pickArray;
	}
	
	/// <summary>
	/// Marches from pos along dir until a block stops the pick, then returns the hit chunk in index
	/// 0, the hit block (with y 0) in index 1 and a face normal in block units in index 2.
	/// </summary>
	public Vector3[] Pick (Vector3 pos, Vector3 dir, bool mousePick) {
		Vector3[] pickArray = new Vector3[3];
		
		int chunk_x = 0;
		int chunk_y = 0;
		int chunk_z = 0;
		
		float sizeX = 0;
		float sizeY = 0;
		float sizeZ = 0;
		
		float block_x = 0;
		float block_y = 0;
		float block_z = 0;
		
		int tmpType = 0;
		
		// The loop ends on a hit. A ray that leaves the grid first returns null: nothing is picked.
		while (true) {			
			
			// First, find the chunk the block will be in
			chunk_x = (int)Mathf.Floor (pos.x / (chunkSize.x * voxelSize) + (worldSize.x * 0.5f));
			chunk_y = (int)Mathf.Floor (pos.y / (chunkSize.y * voxelSize) + (worldSize.y * 0.5f));
			chunk_z = (int)Mathf.Floor (pos.z / (chunkSize.z * voxelSize) + (worldSize.z * 0.5f));			
			
			// A position above the world is clamped to the top chunk layer, so a ray starting
			// above the world keeps marching down instead of ending on the first out-of-range
			// index.
			if(chunk_y >= worldSize.y) {
				chunk_y = (int)worldSize.y - 1;
			}
			
			sizeX = chunkSize.x * 1.0f;
			sizeY = chunkSize.y * 1.0f;
			sizeZ = chunkSize.z * 1.0f;
			
			
			try {
				
				// Second, find the block within the chunk
				block_x = (int)Mathf.Floor ((pos.x - chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform.position.x) / voxelSize);
				// The march samples only block layer 0; height is resolved by the chunk layer
				// alone.
				block_y = 0;
				block_z = (int)Mathf.Floor ((pos.z - chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform.position.z) / voxelSize);
			
			} catch {
				Debug.Log(chunk_x + "  " + chunk_y + "  " + chunk_z);
				return null;
			}
			
			tmpType = chunkArray[chunk_x, chunk_y, chunk_z].blockType[(int)block_x, (int)block_y, (int)block_z];
			
			// Codes 0, -97 and -99 let the ray pass. Any other code stops a plain pick; a mouse
			// pick also needs the chunk's renderer enabled, so hidden layers are passed through,
			// and it ignores water (80).
			if (tmpType != -97 && tmpType != 0 && tmpType != -99) {
				if (!mousePick || ((chunkArray[chunk_x, chunk_y, chunk_z].chunkObj).renderer.enabled && mousePick && tmpType != 80)) {
					break;	
				}
			}
				
			
			// Add raycast direction to position - largely arbitrary
			pos += (dir * voxelSize) * 0.1f;
			
		}
		
		// Each march step was a tenth of a voxel for a unit dir, so the hit point lies at most 0.1
		// voxel inside the hit block; backing off 0.8 voxel puts pos at least 0.7 voxel back along
		// the ray from where it entered that block.
		pos -= (dir * voxelSize) * 0.8f;
		
		// Unlike the march, the backed-off cell is resolved with its y included, so the difference
		// from the hit block can carry a vertical component.
		int new_chunk_x = (int)Mathf.Floor (pos.x / (sizeX * voxelSize) + (worldSize.x * 0.5f));
		int new_chunk_y = (int)Mathf.Floor (pos.y / (sizeY * voxelSize) + (worldSize.y * 0.5f));
		int new_chunk_z = (int)Mathf.Floor (pos.z / (sizeZ * voxelSize) + (worldSize.z * 0.5f));
		
		
		int new_block_x = (int)Mathf.Floor ((pos.x - chunkArray[new_chunk_x, new_chunk_y, new_chunk_z].chunkObj.transform.position.x) / voxelSize);
		int new_block_y = (int)Mathf.Floor ((pos.y - chunkArray[new_chunk_x, new_chunk_y, new_chunk_z].chunkObj.transform.position.y) / voxelSize);
		int new_block_z = (int)Mathf.Floor ((pos.z - chunkArray[new_chunk_x, new_chunk_y, new_chunk_z].chunkObj.transform.position.z) / voxelSize);			
		
		
		// Calculate difference between final block coord and block coord to get surface normal
		float dif_x = new_block_x - block_x + (sizeX * (new_chunk_x - chunk_x));
		float dif_y = new_block_y - block_y + (sizeY * (new_chunk_y - chunk_y));
		float dif_z = new_block_z - block_z + (sizeZ * (new_chunk_z - chunk_z));
				
		// When the backed-off cell is one vertical and one horizontal step away and the hit
		// block's horizontal neighbour is empty, the vertical part is dropped so the normal points
		// to that open side face.
		if(Mathf.Abs(dif_y) == 1.0f && Mathf.Abs(dif_x) == 1.0f || (Mathf.Abs(dif_y) == 1.0f && Mathf.Abs(dif_z) == 1.0f) ) {
			
			if(CheckEmpty(new Vector3 (chunk_x, chunk_y, chunk_z), new Vector3 (block_x, block_y, block_z), 
						new Vector3(dif_x, 0.0f, dif_z), false, false)) {
				
				dif_y = 0.0f;				
			}			
		}
		
		
		// Return chunk and block info, in addition to surface normal	
		pickArray[0] = new Vector3 (chunk_x, chunk_y, chunk_z);
		pickArray[1] = new Vector3 (block_x, block_y, block_z);
		pickArray[2] = new Vector3 (dif_x, dif_y, dif_z);
		
		return pickArray;		
	}
	
	/// <summary>
	/// True when the cell one step from bPos along check counts as empty. Each component of check
	/// is a step of -1, 0 or 1: a step past a chunk edge moves to the neighbouring chunk's opposite
	/// edge, and a step out of the world returns true, so faces on the world boundary count as
	/// exposed.
	/// </summary>
	public bool CheckEmpty(Vector3 cPos, Vector3 bPos, Vector3 check, bool occlusion, bool water) {
				
		Vector3 checkChunkPos = cPos;
		Vector3 checkBlockPos = bPos + check;
		
		// Each axis is remapped separately, so a diagonal offset such as (-1, 1, -1) can land in a
		// chunk that differs on two or three axes.
		if ((int) checkBlockPos.x < 0) {
			if ((int)checkChunkPos.x == 0) {
				// Boundary of world
				return true;
			}
			checkChunkPos.x -= 1;
			checkBlockPos.x = chunkSize.x - 1;
		} else if ((int) checkBlockPos.x > chunkSize.x -1) {
			if ((int)checkChunkPos.x == worldSize.x - 1) {
				// Boundary of world
				return true;
			}
			checkChunkPos.x += 1;
			checkBlockPos.x = 0;
		}
		
		if ((int) checkBlockPos.y < 0) {
			if ((int)checkChunkPos.y == 0) {
				// Boundary of world
				return true;
			}
			checkChunkPos.y -= 1;
			checkBlockPos.y = chunkSize.y - 1;
		} else if ((int) checkBlockPos.y > chunkSize.y - 1) {
			if ((int)checkChunkPos.y == worldSize.y - 1) {
				// Boundary of world
				return true;
			}
			checkChunkPos.y += 1;
			checkBlockPos.y = 0;
		}
		
		if ((int) checkBlockPos.z < 0) {
			if ((int)checkChunkPos.z == 0) {
				// Boundary of world
				return true;
			}
			checkChunkPos.z -= 1;
			checkBlockPos.z = chunkSize.z - 1;
		} else if ((int) checkBlockPos.z > chunkSize.z - 1) {
			if ((int)checkChunkPos.z == worldSize.z - 1) {
				// Boundary of world
				return true;
			}
			checkChunkPos.z += 1;
			checkBlockPos.z = 0;
		}
		
		// Occlusion for dropped blocks - doesn't make sense for picked coords
		if(occlusion) {
			// With occlusion set, a 64 or 63 block directly under the checked cell makes it count
			// as occupied; CreateTopFace relies on this so such blocks beside a top face darken
			// its corners. At block layer 0 that cell is read from the top layer of the chunk
			// below.
			if((int)checkBlockPos.y > 0) {
				if(chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)checkBlockPos.y-1, (int)checkBlockPos.z] == 64 
				  || chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)checkBlockPos.y-1, (int)checkBlockPos.z] == 63)  {
					return false;
				}
			} else {
				if(chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y-1, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)chunkSize.y - 1, (int)checkBlockPos.z] == 64 
				  || chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y-1, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)chunkSize.y - 1, (int)checkBlockPos.z] == 63)  {
					return false;
				}
			}
		}
		
		int tmpVal = chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)checkBlockPos.y, (int)checkBlockPos.z];
		
		// Empty codes are 0, -99, -98, -97 and -19, plus water (80) unless the water flag is set.
		// Every call in this class passes water false, so faces toward water are drawn.
		if (tmpVal == 0 || tmpVal == -99 || ((tmpVal == 80 && !water) || (tmpVal == -98 || tmpVal == -97 || tmpVal == -19)) ) {
			return true;	
		}
		
		return false;
		
	}	
	
	/// <summary>
	/// Tears down the current world: clears the water, destroys every chunk object and empties the
	/// tree and shrub registries. chunkArray still refers to the destroyed chunks afterwards, so
	/// CreateChunkData or LoadChunkData must run before other methods here are used.
	/// </summary>
	public void DeleteChunkData() {		
		
		waterChunk.GetComponent<WaterManager>().DeleteWater();
		
		for (int x = 0; x < worldSize.x; x++) {
			
			for (int z = 0; z < worldSize.z; z++) {
				
				for (int y = (int)worldSize.y - 1; y >= 0; y--) {
					
					// Destroying a chunk object also removes the trees, shrubs, crops and fences
					// parented to it; Unity carries out Destroy at the end of the frame.
					Destroy(chunkArray[x, y, z].chunkObj.gameObject);
					// The registries can simply be emptied because the tree and shrub objects they
					// list are children of the chunks being destroyed.
					terrainObjMgr.GetComponent<TerrainObjectManager>().shrubObjects.Clear();
					terrainObjMgr.GetComponent<TerrainObjectManager>().treeObjects.Clear();
				}
			}
		}		
	}
	
	/// <summary>
	/// Generates a new world in two passes over the grid: the first picks a block code and hit
	/// points for every cell and flags chunks that are all air or fully covered, the second meshes
	/// the chunks; WaterManager then builds shores and water meshes once every block code is final.
	/// </summary>
	public void CreateChunkData () {
		
		// Water storage is sized to the world before any block is generated, because water cells
		// are registered with AddWaterBlock as they are produced.
		waterChunk.GetComponent<WaterManager>().InitWater((int)worldSize.x, (int)worldSize.z, (int)chunkSize.x, (int)chunkSize.z, voxelSize);
		
		chunkArray = new ChunkData[(int)worldSize.x, (int)worldSize.y, (int)worldSize.z];
			
		// Each texture is sampled at pixel (blockX + firstChunkIndex * chunkSize.x, blockZ +
		// thirdChunkIndex * chunkSize.z), and its grayscale value decides the blocks of that
		// column.
		heightmap = worldMgrObj.GetComponent<Noise>().texture;
		sandMap = worldMgrObj.GetComponent<Noise>().riverSand;
		treeMap = worldMgrObj.GetComponent<Noise>().treeMap;
		dirtMap = worldMgrObj.GetComponent<Noise>().dirtMap;
		stoneMap = worldMgrObj.GetComponent<Noise>().stoneMap;		
		riverMap = worldMgrObj.GetComponent<Noise>().rivers;
				
		// Iterate through z
		for (int z = 0; z < worldSize.x; z++) {
			
			// Iterate through x
			for (int x = 0; x < worldSize.z; x++) {
				
				// Iterate through y - decrement to ensure Y chunks are instantiated in reverse (up > down)
				for (int y = (int)worldSize.y-1; y >= 0; y--) {
				
					// Instantiate chunk
					chunkArray[z, y, x] = new ChunkData();
		
					// Every chunk gets its own block code, beingWorked, isRoad, isHall, isFarm,
					// closedNode and hit point arrays sized to chunkSize, plus an empty
					// childObjects list; the lookups below index them without null checks.
					chunkArray[z, y, x].blockType = new int[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].beingWorked = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].isRoad = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].isHall = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].isFarm = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].closedNode = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].blockHP = new float[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[z, y, x].childObjects = new List<Transform>();
	
					chunkArray[z, y, x].chunkObj = Object.Instantiate(chunkObject, Vector3.zero, Quaternion.identity) as Transform;
					// The position puts chunk index i at i * chunkSize * voxelSize minus half the
					// world's width on each axis. With chunkSize.x 16, voxelSize 1 and worldSize.x
					// 8, chunk 2 sits at x = 32 - 64 = -32.
					chunkArray[z, y, x].chunkObj.GetComponent<Transform>().position = new Vector3(voxelSize*chunkSize.x*z-(voxelSize*(chunkSize.x)*(worldSize.x/2)), voxelSize*chunkSize.y*y-(voxelSize*(chunkSize.y)*(worldSize.y/2)), voxelSize*chunkSize.z*x-(voxelSize*(chunkSize.z)*(worldSize.z/2)));
					
					// If true, will determine if chunk needs to be rendered - if isn't full air or full stone, render - else ignore
					bool tmpAir = true;
					// tmpAir stays true only if no cell becomes solid or water; tmpHeight stays
					// true only if every cell has a non-empty cell above it (per CheckEmpty) and
					// none is water, which is what marks the chunk fullStone.
					bool tmpHeight = true;
					
					// Iterate through x
					for (int blockX = 0; blockX < chunkSize.x; blockX++) {
						
						// Iterate through z
						for (int blockZ = 0; blockZ < chunkSize.z; blockZ++) {
							
							// Iterate through y
							for (int blockY = 0; blockY < chunkSize.y; blockY++) {
								
								// Block type and health at position
								byte blockVal = 0;
								int objVal = 0;
								
								// Column height as a 0 to 1 grayscale value; a cell is solid when
								// its normalised height yAdjust is at or below it.
								float value = heightmap.GetPixel((int)blockX + (z * (int)chunkSize.x), (int)blockZ + (x * (int)chunkSize.z)).grayscale;																
								
								float tmpY = (float)blockY;
								float chunkHeight = (float)chunkSize.y;
								float tmpChunkY = (float)y;
								// yAdjust works out to blockY + y / (worldSize.y - 10), so
								// worldSize.y must exceed 10 for a positive scale. With
								// worldSize.y 30, chunk layer 3 at blockY 0 gives 3 / 20 = 0.15,
								// exactly the water cut-off below.
								float normalize = 1.0f / (chunkHeight * (worldSize.y - 10.0f));
								float yAdjust = tmpY + tmpChunkY * chunkHeight * normalize;								
								
								// On coast or river maps every cell with yAdjust below 0.15 starts
								// as water (80); the terrain branch below replaces it wherever the
								// ground reaches that high.
								if(worldMgrObj.GetComponent<WorldManager>().coast || worldMgrObj.GetComponent<WorldManager>().river) {										
									if(yAdjust < 0.15f)
									{
										blockVal = 80;
										objVal = 15;
										tmpAir = false;
									} 
								} 
									
								// Above the terrain a cell keeps the water set just above,
								// otherwise becomes air.
								if (yAdjust > value) {
										
									// Air block
									if(blockVal != 80) {
										blockVal = 0;
										objVal = 0;
									}
								} else {
											
									tmpAir = false;
									
									// Terrain cells are chosen in priority order: stone where
									// stoneMap exceeds 0.5, sand near the water line on coast or
									// river maps, the tree and dirt mix where dirtMap exceeds 0.5,
									// and the shrub and grass mix elsewhere.
									if(stoneMap.GetPixel((int)blockX + (z * (int)chunkSize.x), (int)blockZ + (x * (int)chunkSize.z)).grayscale > 0.5f) {
										blockVal = 8;	// Stone
										objVal = 15;
									} else {
										
										// Sand needs a sandMap value above 0.03 and yAdjust below
										// 0.152, which covers the cells under the 0.15 water line
										// and a thin band just above it.
										if((worldMgrObj.GetComponent<WorldManager>().coast || worldMgrObj.GetComponent<WorldManager>().river) &&
												sandMap.GetPixel((int)(blockX + (z * chunkSize.x)), (int)(blockZ + (x * chunkSize.z))).grayscale > 0.03f &&
												 yAdjust < 0.152f) {
											blockVal = 6;			// Sand
											objVal = 3;
										} else if(dirtMap.GetPixel((int)blockX + (z * (int)chunkSize.x), (int)blockZ + (x * (int)chunkSize.z)).grayscale > 0.5f) {
										
											// Integer Random.Range excludes its maximum, so
											// treeChance is 0 to 499: 0 to 9 (2%) make a tree, 10
											// to 79 (14%) make code 5, and the rest code 3.
											int treeChance = Random.Range(0, 500);
											
											if(treeChance < 10) {
												
												// The pine chance is a percentage from treeMap and
												// WorldManager.trees: grayscale 0.5 with trees 1.0
												// gives 50, and rnd in 0 to 100 falls below it in 50
												// of 101 cases.
												int pineChance = (int)(treeMap.GetPixel((int)blockX + (z * (int)chunkSize.x), (int)blockZ + (x * (int)chunkSize.z)).grayscale * worldMgrObj.GetComponent<WorldManager>().trees * 100.0f);
												int rnd = Random.Range(0, 101);
											
												if(rnd < pineChance) {
													blockVal = 62; // Pine	
												} else {
													blockVal = 5; // Oak													
												}												
												
											} else if(treeChance < 80) {
												blockVal = 5; // Oak	
											} else {
												blockVal = 3;	// Dirt
											}
											
											objVal = 5;
											
											// Reads the chunk layer above, which is already filled
											// because layers are generated from the top down; a
											// cell of the dirt area under water becomes sand (6).
											if(chunkArray[z, y + 1, x].blockType[blockX, blockY, blockZ] == 80) {
												blockVal = 6;
											}
										
										} else {
											
											// shrubChance is 0 to 499: 0 to 9 make code 64 or 1 by
											// the same treeMap percentage, exactly 10 makes 63, 11
											// to 49 make grass (2), and the rest code 1.
											int shrubChance = Random.Range(0, 500);
											
											if(shrubChance < 10) {
												
												int tallChance = (int)(treeMap.GetPixel((int)blockX + (z * (int)chunkSize.x), (int)blockZ + (x * (int)chunkSize.z)).grayscale * worldMgrObj.GetComponent<WorldManager>().trees * 100.0f);
												int rnd = Random.Range(0, 101);
											
												if(rnd < tallChance) {
													blockVal = 64; // Tall Shrub	
												} else {
													blockVal = 1; // Medium Shrub													
												}												
											} else if(shrubChance ==10) {
												blockVal = 63;	// Tiny shrub
											} else if(shrubChance < 50) {
												blockVal = 2;	// Grass
											} else {
												blockVal = 1;	// Dirt
											}											
										}
									}											
								}
								
								// Assign block to chunk
								chunkArray[z, y, x].blockType[blockX, blockY, blockZ] = blockVal;								
								
								// These codes become sand when the cell in the chunk layer above
								// is water, and all of them end with 5 hit points.
								if(blockVal == 1 || blockVal == 2 || blockVal == 64 || blockVal == 63 || blockVal == 62) {
									if(y != worldSize.y && (chunkArray[z, y+1, x].blockType[blockX, blockY, blockZ] == 80)) {
										chunkArray[z, y, x].blockHP[blockX, blockY, blockZ] = 3.0f;
										chunkArray[z, y, x].blockType[blockX, blockY, blockZ] = 6;		// Sand
									}				
									
									chunkArray[z, y, x].blockHP[blockX, blockY, blockZ] = 5.0f;
									
								} else if(blockVal == 80) {
									// Water cells are registered with WaterManager as they are
									// produced and get no hit points here.
									waterChunk.GetComponent<WaterManager>().AddWaterBlock(new Vector3(z, y, x), new Vector3(blockX, blockY, blockZ), false, true);									
								} else {									
									// Other codes take objVal as hit points: 15 for stone, 3 for
									// sand, 5 for the dirt area codes and 0 for air.
									chunkArray[z, y, x].blockHP[blockX, blockY, blockZ] = objVal;
								}
								
								// Covered blocks become stone
								if(!CheckEmpty (new Vector3(z, y, x), new Vector3(blockX, blockY, blockZ), Vector3.up, false, false) && blockVal != 80) {
									
									if(blockVal == 1 || blockVal == 2 || blockVal == 3 || blockVal == 5 || blockVal == 62 || blockVal == 63 || blockVal == 64 || blockVal == 6) {
										chunkArray[z, y,x].blockType[blockX, blockY, blockZ] = 8;
										chunkArray[z, y, x].blockHP[blockX, blockY, blockZ] = 15.0f;
									}
								} else {
									// Any cell with an empty cell above it, and any water cell,
									// stops the chunk from counting as fullStone.
									tmpHeight = false;
								}
							}
						}
					}
					
					// Let Chunk know it's empty
					if(tmpAir) {
						chunkArray[z, y, x].fullAir = true;
					}
					
					// fullStone chunks skip per-block meshing and share fullStoneMesh; DamageBlock
					// and the level code clear or read this flag.
					if(tmpHeight) {
						chunkArray[z, y, x].fullStone = true;
					}
				}
			}
		}
		
		// Create Mesh data for chunk
		for (int z = 0; z < worldSize.x; z++) {
			
			// Iterate through x
			for (int x = 0; x < worldSize.z; x++) {
				
				// Iterate through y
				for (int y = 0; y < worldSize.y; y++) {
					
					// Only create mesh data for chunks without all air - no reason to
					if(!chunkArray[z,y,x].fullAir && !chunkArray[z, y, x].fullStone) {				
						// Meshing waits until the first pass is done because face and shading
						// tests read neighbouring chunks; rebuild false lets UVMapFace spawn the
						// objects for codes 62, 63 and 64 on this first meshing.
						CreateMeshBlocks(false, z, y, x);
					} else if(chunkArray[z, y, x].fullStone) {
						// Fully covered chunks get the shared mesh, while fully air chunks are
						// left without one assigned here.
						chunkArray[z, y, x].chunkObj.GetComponent<MeshFilter>().mesh = fullStoneMesh;						
					}
				}
			}
		}
		
		// Shores and water meshes are built only after every block code in the world is final.
		waterChunk.GetComponent<WaterManager>().ParseAllShores();
		
		waterChunk.GetComponent<WaterManager>().CreateWaterMeshes();
	}
	
	/// <summary>
	/// True when the cell to the -x, +x, +z or -z side or the cell above is water (80); the cell
	/// below is not tested. Out-of-world neighbours read as stone (8) in GetBlockAtPosition, so
	/// they never count.
	/// </summary>
	public bool BlockTouchingWater(Vector3 chunk, Vector3 block) {
		
		if(GetBlockAtPosition(chunk, block, Vector3.left, false) == 80) {
			return true;
		}
		
		if(GetBlockAtPosition(chunk, block, Vector3.right, false) == 80) {
			return true;
		}
		
		if(GetBlockAtPosition(chunk, block, Vector3.forward, false) == 80) {
			return true;
		}
		
		if(GetBlockAtPosition(chunk, block, Vector3.back, false) == 80) {
			return true;
		}
		
		if(GetBlockAtPosition(chunk, block, Vector3.up, false) == 80) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Uses GetBlockAtPosition with blockOnTop, which climbs from the given neighbour and returns
	/// the last code before the first air layer above it.
	/// </summary>
	public bool BlockTouchingLand(Vector3 chunk, Vector3 block) {
		
		int emptyTest = GetBlockAtPosition(chunk, block, Vector3.up, true);
		int waterTest = 0;
		
		// A non-zero result above means the block is covered, and a covered block never counts as
		// touching land.
		if(emptyTest != 0) {
			return false;
		} 
		
		waterTest = GetBlockAtPosition(chunk, block, Vector3.left, true);
		
		// The first horizontal neighbour whose result is not water returns true, so only a block
		// with water on all four sides returns false; out-of-world neighbours read as 8 and count
		// as land.
		if(waterTest != 80) {
			return true;
		}
		
		waterTest = GetBlockAtPosition(chunk, block, Vector3.right, true);
		
		if(waterTest != 80) {
			return true;
		}
		
		waterTest = GetBlockAtPosition(chunk, block, Vector3.forward, true);
		
		if(waterTest != 80) {
			return true;
		}
		
		waterTest = GetBlockAtPosition(chunk, block, Vector3.back, true);
		
		if(waterTest != 80) {
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// World y of the bottom of block layer y in a chunk: the chunk origin's y plus y voxels. With
	/// the chunk at y -15 and voxelSize 1, layer 0 gives -15.
	/// </summary>
	public float GetBlockHeight(int chunk_x, int chunk_y, int chunk_z, int y) {
		
		Vector3 tmpPos = chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform.position;
		
		Vector3 tmpBlock = new Vector3(0, y * voxelSize, 0);
		
		float endHeight = tmpPos.y + tmpBlock.y;
		
		return endHeight; 
	}
	
	/// <summary>
	/// Rebuilds one chunk's mesh from its block codes. rebuild is passed to UVMapFace: false spawns
	/// trees and shrubs for codes 62, 63 and 64, true only maps textures, so any remeshing after
	/// the first must pass true or those objects would be spawned again.
	/// </summary>
	public void CreateMeshBlocks(bool rebuild, int chunk_x, int chunk_y, int chunk_z) {
		
		// Destroy old mesh located in MeshFilter.sharedMesh, unless it is the shared full stone mesh
		if(chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.GetComponent<MeshFilter>().sharedMesh != fullStoneMesh) {
			DestroyImmediate(chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.GetComponent<MeshFilter>().sharedMesh, true);
		}
		
		chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.GetComponent<MeshFilter>().mesh.Clear();
		
		// Create Mesh
		Mesh mesh = new Mesh();
		// The new mesh is attached now and filled from the buffers once every face has been added.
		chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.GetComponent<MeshFilter>().mesh = mesh;
		
		Vector3 tmpPos = Vector3.zero;
		
		// Iterate through x
		for (int x = 0; x < chunkSize.x; x++) {
						
			// Iterate through z
			for (int z = 0; z < chunkSize.z; z++) {
								
				// Iterate through y
				for (int y = 0; y < chunkSize.y; y++) {
				
					// Gets block at x, y, z
					int val = chunkArray[chunk_x, chunk_y, chunk_z].blockType[x, y, z];
					
					// Skipped codes are air (0), fences (-19), which exist only as objects, and
					// codes at or below -90; other negative codes such as crops still get faces.
					if(val != 0 && val != -19 && val > -90) {
						
						// Vertex positions are local to the chunk object, one voxel per block
						// index.
						tmpPos = new Vector3(x * voxelSize, y * voxelSize, z * voxelSize);
					
					// Does block need top face drawn?
					if(CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), Vector3.up, false, false) && val != 80) {
							
									// Both branches draw the top face, so every non-water block
									// gets one whether or not the cell above is empty.
									CreateTopFace(tmpPos, chunk_x, chunk_y, chunk_z, x, y, z);
									UVMapFace(val, x, y, z, false, rebuild, chunk_x, chunk_y, chunk_z);
						} else if(val != 80) {
								val = chunkArray[chunk_x, chunk_y, chunk_z].blockType[x, y, z];
							
							CreateTopFace(tmpPos, chunk_x, chunk_y, chunk_z, x, y, z);
								UVMapFace(val, x, y, z, false, rebuild, chunk_x, chunk_y, chunk_z);
						}			
						
						
						// Side faces are drawn only toward empty neighbours as CheckEmpty defines
						// them: left is -x, right is +x, Vector3.back (-z) uses CreateFrontFace
						// and Vector3.forward (+z) uses CreateBackFace. Water (80) gets no faces
						// here.
						if(CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), Vector3.left, false, false) && val != 80) {					
							CreateLeftFace(tmpPos, chunk_x, chunk_y, chunk_z, x, y, z);
							// sideFace true makes UVMapFace choose the side tile for codes that
							// have one.
							UVMapFace(val, x, y, z, true, rebuild, chunk_x, chunk_y, chunk_z);
						}			
						
						
						if(CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), Vector3.right, false, false) && val != 80) {
							CreateRightFace(tmpPos, chunk_x, chunk_y, chunk_z, x, y, z);
								UVMapFace(val, x, y, z, true, rebuild, chunk_x, chunk_y, chunk_z);
						}
						
						if(CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), Vector3.back, false, false) && val != 80) {
							CreateFrontFace(tmpPos, chunk_x, chunk_y, chunk_z, x, y, z);
								UVMapFace(val, x, y, z, true, rebuild, chunk_x, chunk_y, chunk_z);
						}			
						
						if(CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), Vector3.forward, false, false) && val != 80) {								
							CreateBackFace(tmpPos, chunk_x, chunk_y, chunk_z, x, y, z);
								UVMapFace(val, x, y, z, true, rebuild, chunk_x, chunk_y, chunk_z);
						}				
					}				
				}
			}
		}	
		
		// The vertex, UV and colour lists have equal length because each face adds four of each;
		// Unity requires the uv and colors arrays to match the vertex count.
		mesh.vertices = newVertices.ToArray();
		mesh.triangles = newTriangles.ToArray();
		mesh.uv = newUV.ToArray();
		mesh.colors = newAmbience.ToArray();		
		
		// Normals are derived from the triangles, so each face's lighting follows its winding.
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();		
		
		// Clearing is needed because the face methods compute triangle indices from
		// newVertices.Count, which must start from 0 for the next mesh.
		newVertices.Clear();
		newTriangles.Clear();
		newUV.Clear();
		newAmbience.Clear();
	}
			
	/// <summary>
	/// Collects the geometry of every MeshFilter under the chunk object, its own included, into the
	/// shared build buffers in world space with white colours, then destroys all children. Nothing
	/// here assigns the buffers to a mesh; the next CreateMeshBlocks call places this data ahead of
	/// its own faces.
	/// </summary>
	public void CombineMeshes(int chunk_x, int chunk_y, int chunk_z) {
		
		Transform chunk = chunkArray[chunk_x, chunk_y, chunk_z].chunkObj;
		
		MeshFilter[] meshFilters = chunk.GetComponentsInChildren<MeshFilter>();
		for (int i = 0; i < meshFilters.Length; i++)
        {
            addVertices = meshFilters[i].sharedMesh.vertices;
            for (int x = 0; x < addVertices.Length; x++)
            {
                // TransformPoint converts each child vertex from the child's local space to world
                // coordinates.
                newVertices.Add(meshFilters[i].transform.TransformPoint(addVertices[x]));
                newAmbience.Add(new Color(1.0f, 1.0f, 1.0f, 1.0f));
            }
 
            int t = newVertices.Count;
            addTriangles = meshFilters[i].sharedMesh.triangles;
            for (int x = 0; x < addTriangles.Length; x++)
            {
                // Indices are offset by the vertex count that preceded this child: with 8 vertices
                // already buffered and a 4-vertex child, t is 12 and child index 2 becomes 12 - 4
                // + 2 = 10.
                int tmpCount = t - addVertices.Length + addTriangles[x];
                newTriangles.Add(tmpCount);
            }
 
            addUV = meshFilters[i].sharedMesh.uv;
            for (int x = 0; x < addUV.Length; x++)
            {
                newUV.Add(addUV[x]);
            }            
        }
		
		// Children are destroyed only after their meshes were read; Destroy is deferred, so they
		// remain until the end of the frame.
		foreach (Transform quad in chunk.transform) {			
			Destroy(quad.gameObject);
		}
	}
	
	/// <summary>
	/// Appends the four UVs of one face from a 16 by 16 tile atlas: tile (column c, row r) spans u
	/// from c/16 to (c+1)/16 and v from r/16 to (r+1)/16. For codes 62, 63 and 64 on a top face
	/// with rebuild false it also spawns the object standing on the block; codes without a branch
	/// leave all four UVs at (0,0).
	/// </summary>
	public void UVMapFace(int texTile, int x, int y, int z, bool sideFace, bool rebuild, int chunk_x, int chunk_y, int chunk_z) {
		
		Vector2 uv00 = Vector2.zero;
		Vector2 uv01 = Vector2.zero;
		Vector2 uv10 = Vector2.zero;
		Vector2 uv11 = Vector2.zero;
		
		if(texTile == 1 && !sideFace) {			
			uv00 = new Vector2(0.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(1.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(0.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));			
		} else if(texTile == 1 && sideFace || texTile == 64 && sideFace || texTile == 64 && sideFace) {
			uv00 = new Vector2(1.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(2.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(2.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
		} else if(texTile == 62 && !sideFace) {
			uv00 = new Vector2(2.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11= new Vector2(3.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(3.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(2.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			
			// Spawning only when rebuild is false keeps later remeshing from adding a second tree
			// on the same block.
			if(!rebuild) {
				Transform tmpTree = Object.Instantiate(tree, Vector3.zero, Quaternion.identity) as Transform;
				
				tmpTree.transform.parent = chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform;
				
				tmpTree.GetComponent<TreeFlora>().GUIMgrObj = worldMgrObj.GetComponent<WorldManager>().GUIMgrObj;
				
				// Placed at the centre of the block's x-z footprint, on its top surface.
				tmpTree.localPosition = new Vector3((x * voxelSize) + (voxelSize / 2), (y * voxelSize) + (voxelSize), (z * voxelSize) + (voxelSize / 2));
				tmpTree.GetComponent<TreeFlora>().blockPos = new Vector3(x, y, z);
				tmpTree.GetComponent<TreeFlora>().chunkPos = new Vector3(chunk_x, chunk_y, chunk_z);												
				
				// Random.Range(1, 3) yields type 1 or 2.
				tmpTree.GetComponent<TreeFlora>().type = Random.Range(1, 3);
				
				// Init runs last, after the parent, position, block and chunk coordinates, type
				// and the index returned by AddTree have all been assigned.
				tmpTree.GetComponent<TreeFlora>().treeIndex = terrainObjMgr.GetComponent<TerrainObjectManager>().AddTree(tmpTree);
				
				tmpTree.GetComponent<TreeFlora>().Init();
			}
			
		} else if(texTile == 63 && !sideFace) {
			uv00 = new Vector2(0.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(1.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(0.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			
			if(!rebuild) {
				// Code 63 spawns the shrub prefab, registered through AddShrub and set up with
				// Init(false); codes 62 and 64 spawn the tree prefab.
				Transform tmpShrub = Object.Instantiate(shrub, Vector3.zero, Quaternion.identity) as Transform;
				
				tmpShrub.transform.parent = chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform;
				tmpShrub.GetComponent<Shrub>().GUIMgrObj = worldMgrObj.GetComponent<WorldManager>().GUIMgrObj;
				
				tmpShrub.localPosition = new Vector3((x * voxelSize) + (voxelSize / 2), (y * voxelSize) + (voxelSize), (z * voxelSize) + (voxelSize / 2));
				tmpShrub.GetComponent<Shrub>().blockPos = new Vector3(x, y, z);
				tmpShrub.GetComponent<Shrub>().chunkPos = new Vector3(chunk_x, chunk_y, chunk_z);
				
				tmpShrub.GetComponent<Shrub>().shrubIndex = terrainObjMgr.GetComponent<TerrainObjectManager>().AddShrub(tmpShrub);
				
				tmpShrub.GetComponent<Shrub>().Init(false);
			}
			
		} else if(texTile == 64 && !sideFace) {			
			uv00 = new Vector2(0.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(1.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(0.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));		
			
			if(!rebuild) {			
				Transform tmpTree = Object.Instantiate(tree, Vector3.zero, Quaternion.identity) as Transform;
							
				tmpTree.transform.parent = chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform;
				
				tmpTree.GetComponent<TreeFlora>().GUIMgrObj = worldMgrObj.GetComponent<WorldManager>().GUIMgrObj;
				
				tmpTree.localPosition = new Vector3((x * voxelSize) + (voxelSize / 2), (y * voxelSize) + (voxelSize), (z * voxelSize) + (voxelSize / 2));
				tmpTree.GetComponent<TreeFlora>().blockPos = new Vector3(x, y, z);
				tmpTree.GetComponent<TreeFlora>().chunkPos = new Vector3(chunk_x, chunk_y, chunk_z);
				
				tmpTree.GetComponent<TreeFlora>().type = Random.Range(1, 3);
				
				tmpTree.GetComponent<TreeFlora>().treeIndex = terrainObjMgr.GetComponent<TerrainObjectManager>().AddTree(tmpTree);
				
				tmpTree.GetComponent<TreeFlora>().Init();
			}
			
		} else if(texTile == 2) {
			uv00 = new Vector2(0.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(1.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(0.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));			
		} else if(texTile == 80) {
			uv00 = new Vector2(0.0f * (1.0f/16.0f), 8.0f * (1.0f/16.0f));
			uv11 = new Vector2(1.0f * (1.0f/16.0f), 8.0f * (1.0f/16.0f));
			uv10 = new Vector2(1.0f * (1.0f/16.0f), 9.0f * (1.0f/16.0f));
			uv01 = new Vector2(0.0f * (1.0f/16.0f), 9.0f * (1.0f/16.0f));	
		} else if(texTile == 4) {
			uv00 = new Vector2(1.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(2.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(2.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));			
		} else if(texTile == 5) {
			uv00 = new Vector2(1.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(2.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(2.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(1.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));			
		} else if(texTile == 3) {
			uv00 = new Vector2(2.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(3.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(3.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(2.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));			
		} else if(texTile == 6) {
			// Example: sand (6) uses column 4, row 0, so u runs from 0.25 to 0.3125 and v from 0
			// to 0.0625.
			uv00 = new Vector2(4.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(5.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(5.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(4.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));			
		} else if(texTile == 8) {
			uv00 = new Vector2(3.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(4.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(4.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(3.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));			
		} else if(texTile == 13) {
			uv00 = new Vector2(6.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv11 = new Vector2(7.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv10 = new Vector2(7.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv01 = new Vector2(6.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));			
		} else if(texTile == 14) {
			uv00 = new Vector2(7.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv11 = new Vector2(8.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv10 = new Vector2(8.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv01 = new Vector2(7.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));			
		} else if(texTile == 15) {
			uv00 = new Vector2(8.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv11 = new Vector2(9.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv10 = new Vector2(9.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv01 = new Vector2(8.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));			
		} else if(texTile == 16) {
			uv00 = new Vector2(6.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(7.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(7.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(6.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));			
		} else if(texTile == 17) {
			uv00 = new Vector2(7.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(8.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(8.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(7.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));			
		} else if(texTile == 18) {
			uv00 = new Vector2(8.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(9.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(9.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(8.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));			
		} else if(texTile == 20 && !sideFace) {
			uv00 = new Vector2(3.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv11 = new Vector2(4.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv10 = new Vector2(4.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
			uv01 = new Vector2(3.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));			
		} else if(texTile == 20 && sideFace) {
			uv00 = new Vector2(5.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(6.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(6.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(5.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));			
		} else if(texTile == 21) {
			uv00 = new Vector2(5.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(6.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(6.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(5.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));	
		} else if(texTile == 22) {
			uv00 = new Vector2(5.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv11 = new Vector2(6.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv10 = new Vector2(6.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv01 = new Vector2(5.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));	
		} else if(texTile == 24) {
			uv00 = new Vector2(6.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(7.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(7.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(6.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));	
		} else if(texTile == 25) {
			uv00 = new Vector2(7.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(8.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(8.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(7.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));	
		} else if(texTile == 26) {
			uv00 = new Vector2(8.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(9.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(9.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(8.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));	
		} else if(texTile == 23) {
			uv00 = new Vector2(4.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv11 = new Vector2(5.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv10 = new Vector2(5.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv01 = new Vector2(4.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
		} else if(texTile == 27) {
			uv00 = new Vector2(4.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv11 = new Vector2(5.0f * (1.0f/16.0f), 2.0f * (1.0f/16.0f));
			uv10 = new Vector2(5.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv01 = new Vector2(4.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
		} else if(texTile == 28) {
			uv00 = new Vector2(5.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv11 = new Vector2(6.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv10 = new Vector2(6.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
			uv01 = new Vector2(5.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));	
		} else if(texTile == 29) {
			uv00 = new Vector2(6.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv11 = new Vector2(7.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv10 = new Vector2(7.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
			uv01 = new Vector2(6.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
		} else if(texTile == 30) {
			uv00 = new Vector2(7.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv11 = new Vector2(8.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv10 = new Vector2(8.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
			uv01 = new Vector2(7.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
		} else if(texTile == 31) {
			uv00 = new Vector2(8.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv11 = new Vector2(9.0f * (1.0f/16.0f), 3.0f * (1.0f/16.0f));
			uv10 = new Vector2(9.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
			uv01 = new Vector2(8.0f * (1.0f/16.0f), 4.0f * (1.0f/16.0f));
		} else if(texTile == 40 || texTile < -40 && texTile > -57) {
			// Code 40 and the crop codes -41 to -56 share tile (15, 0).
			uv00 = new Vector2(15.0f * (1.0f/16.0f), 0.0f);
			uv11 = new Vector2(16.0f * (1.0f/16.0f), 0.0f);
			uv10 = new Vector2(16.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
			uv01 = new Vector2(15.0f * (1.0f/16.0f), 1.0f * (1.0f/16.0f));
		}		
		
		// The nth UV pairs with the nth vertex the face method pushed, so this order fixes how the
		// tile sits on the quad.
		newUV.Add(uv00);
		newUV.Add(uv01);
		newUV.Add(uv10);
		newUV.Add(uv11);
		
	}
	
	/// <summary>
	/// True when at least one of the eight horizontal neighbours, four straight and four diagonal,
	/// is walkable, meaning WalkableBlock with water avoidance on returns anything other than -1.
	/// </summary>
	public bool WalkableNeighbor(Vector3 cPos, Vector3 bPos, bool ladder, bool workCheck) {
		
		if(WalkableBlock(cPos, bPos, Vector3.left, ladder, true, workCheck) != -1) {
			return true;	
		}
		
		if(WalkableBlock(cPos, bPos, Vector3.right, ladder, true, workCheck) != -1) {
			return true;	
		}
		
		if(WalkableBlock(cPos, bPos, Vector3.forward, ladder, true, workCheck) != -1) {
			return true;	
		}
		
		if(WalkableBlock(cPos, bPos, Vector3.back, ladder, true, workCheck) != -1) {
			return true;	
		}		
		
		if(WalkableBlock(cPos, bPos, Vector3.back + Vector3.left, ladder, true, workCheck) != -1) {
			return true;	
		}
		
		if(WalkableBlock(cPos, bPos, Vector3.back + Vector3.right, ladder, true, workCheck) != -1) {
			return true;	
		}
		
		if(WalkableBlock(cPos, bPos, Vector3.forward + Vector3.left, ladder, true, workCheck) != -1) {
			return true;	
		}
		
		if(WalkableBlock(cPos, bPos, Vector3.forward + Vector3.right, ladder, true, workCheck) != -1) {
			return true;	
		}		
		
		return false;
	}
	
	/// <summary>
	/// Reports the isFarm flag of the cell at bPos + checkPos. x and z wrap into neighbouring
	/// chunks for offsets of any size, while a y offset is added to the chunk layer and the block
	/// layer reset to 0; with chunkSize.x 16, block x 15 and offset +2 land in chunk x + 1, block
	/// 1.
	/// </summary>
	public bool CheckForFarmBlock(Vector3 cPos, Vector3 bPos, Vector3 checkPos) {
		
		Vector3 blockPos = bPos;
		Vector3 chunkPos = cPos;
		
		blockPos += checkPos;
		
		while (blockPos.x < 0) {
			chunkPos.x -= 1;
			blockPos.x += chunkSize.x;
		}

		while (blockPos.x > chunkSize.x - 1) {
			chunkPos.x += 1;
			blockPos.x -= chunkSize.x;
		}

		while (blockPos.z < 0) {
			chunkPos.z -= 1;
			blockPos.z += chunkSize.z;
		}

		while (blockPos.z > chunkSize.z - 1) {
			chunkPos.z += 1;
			blockPos.z -= chunkSize.z;
		}

		// The chunk layer reached here is not range-checked, so the offset must keep it inside the
		// world.
		if(blockPos.y != 0.0f) {
			chunkPos.y += blockPos.y;
			blockPos.y = 0;
		}
		
		// The chunk index is compared with worldSize, so cells outside the world report false.
		if(chunkPos.x < 0 || chunkPos.z < 0 || chunkPos.x > worldSize.x - 1 || chunkPos.z > worldSize.z - 1) {
			return false;
		}
		
		return chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].isFarm[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z];
	}
	
	/// <summary>
	/// Same wrapping and bounds rules as CheckForFarmBlock, reading the isRoad flag instead.
	/// </summary>
	public bool CheckForRoadBlock(Vector3 cPos, Vector3 bPos, Vector3 checkPos) {
		
		Vector3 blockPos = bPos;
		Vector3 chunkPos = cPos;
		
		blockPos += checkPos;
		
		while (blockPos.x < 0) {
			chunkPos.x -= 1;
			blockPos.x += chunkSize.x;
		}

		while (blockPos.x > chunkSize.x - 1) {
			chunkPos.x += 1;
			blockPos.x -= chunkSize.x;
		}

		while (blockPos.z < 0) {
			chunkPos.z -= 1;
			blockPos.z += chunkSize.z;
		}

		while (blockPos.z > chunkSize.z - 1) {
			chunkPos.z += 1;
			blockPos.z -= chunkSize.z;
		}

		if(blockPos.y != 0.0f) {
			chunkPos.y += blockPos.y;
			blockPos.y = 0;
		}
		
		if(chunkPos.x < 0 || chunkPos.z < 0 || chunkPos.x > worldSize.x - 1 || chunkPos.z > worldSize.z - 1) {
			return false;
		}
		
		return chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].isRoad[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z];
	}
	
	/// <summary>
	/// Stores open directly into closedNode for the cell at bPos, with no offset; true marks the
	/// cell so NodeOnList, and WalkableBlock through it, refuse it. bPos is wrapped like the other
	/// helpers, and the resulting chunk must exist.
	/// </summary>
	public void NodeList(Vector3 cPos, Vector3 bPos, bool open) {
		
		Vector3 blockPos = bPos;
		Vector3 chunkPos = cPos;
		
		while (blockPos.x < 0) {
			chunkPos.x -= 1;
			blockPos.x += chunkSize.x;
		}

		while (blockPos.x > chunkSize.x - 1) {
			chunkPos.x += 1;
			blockPos.x -= chunkSize.x;
		}

		while (blockPos.z < 0) {
			chunkPos.z -= 1;
			blockPos.z += chunkSize.z;
		}

		while (blockPos.z > chunkSize.z - 1) {
			chunkPos.z += 1;
			blockPos.z -= chunkSize.z;
		}

		if(blockPos.y != 0.0f) {
			chunkPos.y += blockPos.y;
			blockPos.y = 0;
		}
		
		chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].closedNode[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] = open;
		
	}
	
	/// <summary>
	/// Decides whether a walker in cell bPos of chunk cPos can move one step along check, and how.
	/// Returns -1 when blocked, 0 for a level step, 1 for a step up one layer, 2 for a step down
	/// one layer, 102 or more for a ladder climb and -103 or less for a ladder descent; vertical
	/// neighbours are other chunk layers.
	/// </summary>
	public int WalkableBlock(Vector3 cPos, Vector3 bPos, Vector3 check, bool ladder, bool water, bool workCheck) {

		// The start cell is wrapped into range first, so callers may pass block coordinates that
		// have stepped past a chunk edge.
		while (bPos.x < 0) {
			cPos.x -= 1;
			bPos.x += chunkSize.x;
		}

		while (bPos.x > chunkSize.x - 1) {
			cPos.x += 1;
			bPos.x -= chunkSize.x;
		}

		while (bPos.z < 0) {
			cPos.z -= 1;
			bPos.z += chunkSize.z;
		}

		while (bPos.z > chunkSize.z - 1) {
			cPos.z += 1;
			bPos.z -= chunkSize.z;
		}
		
		// Moves that would leave the world on x or z are refused.
		if(cPos.x == 0 && bPos.x + check.x < 0) {
			return -1;
		}
		
		if(cPos.x == worldSize.x - 1 && bPos.x + check.x > chunkSize.x - 1) {
			return -1;
		}
		
		if(cPos.z == 0 && bPos.z + check.z < 0) {
			return -1;
		}
		
		if(cPos.z == worldSize.z - 1 && bPos.z + check.z > chunkSize.z - 1) {
			return -1;
		}
		
		// Cells already marked in closedNode are refused.
		if(NodeOnList(cPos, bPos, check)) {
			return -1;
		}

		// The neighbourhood is read once: the cell under the walker and the target column from two
		// layers below to two above. GetBlockAtPosition turns each y offset into a chunk-layer
		// step and reports 8 below the world or outside it on x and z.
		int belowBlock = GetBlockAtPosition(cPos, bPos, (Vector3.down), false);
		int frontBlock = GetBlockAtPosition(cPos, bPos, check, false);
		int frontBelowBlock = GetBlockAtPosition(cPos, bPos, check + Vector3.down, false);
		int frontBelowBelowBlock = GetBlockAtPosition(cPos, bPos, check + Vector3.down + Vector3.down, false);
		int frontAboveBlock = GetBlockAtPosition(cPos, bPos, check + Vector3.up, false);
		int frontAboveAboveBlock = GetBlockAtPosition(cPos, bPos, check + Vector3.up + Vector3.up, false);
		
		// With water set, open water ahead, or an empty target over water, refuses the move.
		if(water) {
			if(frontBlock == 80 || (frontBlock == 0 && frontBelowBlock == 80)) {
				return -1;
			}
		}
		
		// -97 is treated exactly like air in every test that follows.
		if(frontBlock == -97) {
			frontBlock = 0;
		}
		
		if(frontBelowBlock == -97) {
			frontBelowBlock = 0;
		}
		
		if(frontBelowBelowBlock == -97) {
			frontBelowBelowBlock = 0;
		}
		
		if(frontAboveBlock == -97) {
			frontAboveBlock = 0;
		}
		
		if(frontAboveAboveBlock == -97) {
			frontAboveAboveBlock = 0;
		}
		
		// -99 or -98 in the target cell or the cell under it refuses the move.
		if(frontBlock == -99 || frontBelowBlock == -99) {
			return -1;
		}
		
		if(frontBlock == -98 || frontBelowBlock == -98)	{
			return -1;
		}
		
		// Refused when the target or the cell one layer below it is flagged beingWorked;
		// out-of-world lookups count as worked.
		if(BlockBeingWorked(cPos, bPos, check) || BlockBeingWorked(cPos + Vector3.down, bPos, check)) {
			return -1;
		}
		

		// An empty target with occupied cells both above and below it is a one-cell gap and is
		// refused.
		if(frontAboveBlock != 0 && frontBelowBlock != 0 && frontBlock == 0) {
			return -1;
		}

		// Codes 62 to 64 in the target, above it or below it refuse the move.
		if((frontBlock <= 64 && frontBlock >= 62) || 
			(frontAboveBlock <= 64 && frontAboveBlock >= 62) || 
			(frontBelowBlock <= 64 && frontBelowBlock >= 62)) {
			return -1;	
		}

		bool diagonal = false;

		
		// Diagonal moves may not cut corners: both cells sharing an edge with start and target
		// must be air. For check (1,0,1) these are check + left = (0,0,1) and check + back =
		// (1,0,0).
		if(Mathf.Abs(check.x) == 1.0f && Mathf.Abs(check.z) == 1.0f) {
			diagonal = true;
			
			if(check.x > 0.0f) {
				if(check.z > 0.0f) {
					if(GetBlockAtPosition (cPos, bPos, check + Vector3.left, false) != 0 ||
						GetBlockAtPosition (cPos, bPos, check + Vector3.back, false) != 0) {
						return -1;	
					}
				} else {
					if(GetBlockAtPosition (cPos, bPos, check + Vector3.left, false) != 0 ||
						GetBlockAtPosition (cPos, bPos, check + Vector3.forward, false) != 0) {
						return -1;	
					}
				}
			} else {
				if(check.z > 0.0f) {
					if(GetBlockAtPosition (cPos, bPos, check + Vector3.right, false) != 0 ||
						GetBlockAtPosition (cPos, bPos, check + Vector3.back, false) != 0) {
						return -1;	
					}
				} else {
					if(GetBlockAtPosition (cPos, bPos, check + Vector3.right, false) != 0 ||
						GetBlockAtPosition (cPos, bPos, check + Vector3.forward, false) != 0) {
						return -1;	
					}
				}
			}
		}
		
		if(frontBelowBlock <= 64 && frontBelowBlock >= 62)				// Trees
		{
			return -1;
		}
			
		// With a solid target, a free cell above it allows a one-layer step up; a solid cell above
		// it as well is a wall, passable only by ladder.
		if(frontBlock != 0)
		{
			if(frontAboveBlock != 0) {
				
				// special case - if dude is on a ladder, and is trying to reach a ladder above
				if(ladder && !workCheck)
				{
					// Ladder climb: upCount is 2 on the first test; the walker's own column at
					// that layer must be air and not worked, and the target there must not be -98.
					// The loop stops at the first layer where the target holds 0 or -99. Above the
					// world BlockBeingWorked's catch reports true, so the climb ends with -1.
					int upCount = 1;
					
					while(true) {
						
						upCount++;
				
						int testFrontBlock = GetBlockAtPosition (cPos + (Vector3.up * upCount), bPos, check, false);
						
						if(GetBlockAtPosition (cPos + (Vector3.up * upCount), bPos, Vector3.zero, false) != 0 || testFrontBlock == -98) {
							return -1;
						}
						
						if(BlockBeingWorked(cPos + (Vector3.up * upCount), bPos, Vector3.zero)) {
							return -1;
						}
						
						if(testFrontBlock == 0 || testFrontBlock == -99) {
							break;
						}
					}
					
					// Example: target and the cell above it solid, target free two layers up and
					// own column clear there: upCount 2, result 102.
					return 100 + upCount;
				} else {				
					return -1;
				}
				
				
			} else // front check 
			{				
				// A step up needs the cell two above the target free and the cell above the target
				// not closed; unless workCheck is set, a walker standing on water (80) cannot step
				// up.
				if(frontAboveAboveBlock == 0 && !NodeOnList(cPos + Vector3.up, bPos, check)) {
					if(workCheck || belowBlock != 80) {
						return 1;
					}
				}
				
				return -1;
			}			
		} else // below checks
		{
			// An empty target over an empty cell means a drop of at least two layers, allowed only
			// by ladder.
			if(frontBelowBlock == 0)								// Holes and ladders
			{	
				if(frontBelowBelowBlock == -99)
				{
					return -1;
				}
				else if(frontBelowBelowBlock == 0)
				{
					// special case - if dude is on a ladder, and is trying to reach a ladder below
					if(ladder && !workCheck)
					{
						// Ladder descent: downCount is 3 on the first test and grows until the
						// target column holds a code other than 0, -99 or -98. Below the world
						// GetBlockAtPosition reports 8, which ends the loop.
						int downCount = 2;
						
						while(true) {							
							
							downCount++;													
							
							int testFrontBlock = GetBlockAtPosition (cPos + (Vector3.down * downCount), bPos, check, false);
							
							if(BlockBeingWorked(cPos + (Vector3.down * downCount), bPos, check)) {
								return -1;
							}
							
							if(testFrontBlock != 0 && testFrontBlock != -99 && testFrontBlock != -98) {
								break;
							}							
						}						
						
						// Example: target column empty at layers 0, -1 and -2 and solid at -3
						// gives -103.
						return (-100 - downCount);
					} else {
						return -1;
					}
				}
				else
				{				
					// One-layer step down: the walker drops into the empty cell below the target
					// and stands on the solid cell under it, which may not be 62 to 64 or water,
					// and the cell it drops into must not be closed.
					if((frontBelowBelowBlock <= 64 && frontBelowBelowBlock >= 62) ||
						(frontBelowBelowBlock == 80) ||
							NodeOnList(cPos + Vector3.down, bPos, check))
					{
						return -1;
					}
					
					// The corner test for diagonals is repeated one layer down, where the walker
					// ends up.
					if(diagonal)	// Check side blocks if checking diagional blocks
					{
						if(check.x > 0.0f) {
							if(check.z > 0.0f) {
								if(GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.left, false) != 0 ||
									GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.back, false) != 0) {
									return -1;	
								}
							} else {
								if(GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.left, false) != 0 ||
									GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.forward, false) != 0) {
									return -1;	
								}
							}
						} else {
							if(check.z > 0.0f) {
								if(GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.right, false) != 0 ||
									GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.back, false) != 0) {
									return -1;	
								}
							} else {
								if(GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.right, false) != 0 ||
									GetBlockAtPosition (cPos + Vector3.down, bPos, check + Vector3.forward, false) != 0) {
									return -1;	
								}
							}
						}
					}
									
					return 2;
				}
				
			}
		}
		
		// Target empty with a solid cell under it: a level step.
		return 0;		
	}
	
	/// <summary>
	/// True when the cell at bPos + check is flagged in closedNode. x and z wrap for offsets of any
	/// size, while a y offset moves whole chunk layers, so (0,-1,0) from block layer 0 reads block
	/// layer 0 of the chunk below. Chunk indices are not range-checked.
	/// </summary>
	public bool NodeOnList (Vector3 cPos, Vector3 bPos, Vector3 check) {
		
		Vector3 checkChunkPos = cPos;
		Vector3 checkBlockPos = bPos + check;
		
		while (checkBlockPos.x < 0) {
			checkChunkPos.x -= 1;
			checkBlockPos.x += chunkSize.x;
		}
		
		while (checkBlockPos.x > chunkSize.x - 1) {
			checkChunkPos.x += 1;
			checkBlockPos.x -= chunkSize.x;
		}
		
		while (checkBlockPos.y < 0) {
			checkChunkPos.y += checkBlockPos.y;
			checkBlockPos.y = 0;
		}
		while (checkBlockPos.y > chunkSize.y - 1) {
			checkChunkPos.y += checkBlockPos.y;
			checkBlockPos.y = 0;
		}
		
		while (checkBlockPos.z < 0) {
			checkChunkPos.z -= 1;
			checkBlockPos.z += chunkSize.z;
		}
		
		while (checkBlockPos.z > chunkSize.z - 1) {
			checkChunkPos.z += 1;
			checkBlockPos.z -= chunkSize.z;
		}
				
		if(chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].closedNode[(int)checkBlockPos.x, (int)checkBlockPos.y, (int)checkBlockPos.z]) {
			return true;
		}
		
		return false;
		
	}
	
	/// <summary>
	/// Returns the beingWorked flag of the cell at bPos + check, wrapping like NodeOnList. Any
	/// index outside the grid is caught, logged and reported as true, so out-of-world cells count
	/// as busy.
	/// </summary>
	public bool BlockBeingWorked (Vector3 cPos, Vector3 bPos, Vector3 check) {
				
		Vector3 checkChunkPos = cPos;
		Vector3 checkBlockPos = bPos + check;
		
		while ((int)checkBlockPos.x < 0) {
			checkChunkPos.x -= 1;
			checkBlockPos.x += chunkSize.x;
		}
		
		while ((int)checkBlockPos.x > chunkSize.x - 1) {
			checkChunkPos.x += 1;
			checkBlockPos.x -= chunkSize.x;
		}
		
		while ((int)checkBlockPos.y < 0) {
			checkChunkPos.y += checkBlockPos.y;
			checkBlockPos.y = 0;
		}
		while ((int)checkBlockPos.y > chunkSize.y - 1) {
			checkChunkPos.y += checkBlockPos.y;
			checkBlockPos.y = 0;
		}
		
		while ((int)checkBlockPos.z < 0) {
			checkChunkPos.z -= 1;
			checkBlockPos.z += chunkSize.z;
		}
		
		while ((int)checkBlockPos.z > chunkSize.z - 1) {
			checkChunkPos.z += 1;
			checkBlockPos.z -= chunkSize.z;
		}

		try {
			return chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].beingWorked[(int)checkBlockPos.x, (int)checkBlockPos.y, (int)checkBlockPos.z];
		} catch {
			Debug.Log(cPos + "   " + bPos + " = > " + checkChunkPos + "  " + checkBlockPos);
			return true;
		}
		
	}
	
	// For neighbor checks, etc.
	public int GetBlockAtPosition (Vector3 cPos, Vector3 bPos, Vector3 check = default(Vector3), bool blockOnTop = false) {
		
		// Returns the block code at bPos + check. x and z wrap into neighbouring chunks for
		// offsets of any size, and a y offset moves whole chunk layers with block layer 0; cells
		// below the world or outside it on x or z read as stone (8), cells above it fail inside
		// the try and read as air (0).
		Vector3 checkChunkPos = cPos;
		Vector3 checkBlockPos = bPos + check;
		
		while (checkBlockPos.x < 0) {
			checkChunkPos.x -= 1;
			checkBlockPos.x += chunkSize.x;
		}
		
		while (checkBlockPos.x > chunkSize.x - 1) {
			checkChunkPos.x += 1;
			checkBlockPos.x -= chunkSize.x;
		}
		
		while (checkBlockPos.y < 0) {
			checkChunkPos.y += checkBlockPos.y;
			checkBlockPos.y = 0;
		}
		while (checkBlockPos.y > chunkSize.y - 1) {
			checkChunkPos.y += checkBlockPos.y;
			checkBlockPos.y = 0;
		}
		
		while (checkBlockPos.z < 0) {
			checkChunkPos.z -= 1;
			checkBlockPos.z += chunkSize.z;
		}
		
		while (checkBlockPos.z > chunkSize.z - 1) {
			checkChunkPos.z += 1;
			checkBlockPos.z -= chunkSize.z;
		}
		
		if((int)checkChunkPos.y < 0) {
			return 8;	
		}
		
		if(checkChunkPos.x < 0 || checkChunkPos.x >= worldSize.x || checkChunkPos.z < 0 || checkChunkPos.z >= worldSize.z) {
			return 8;	
		}
		
		int tmpVal = 0;
		
		try {
		
			tmpVal = chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)checkBlockPos.y, (int)checkBlockPos.z];
		
			int i = 0;
		
			// With blockOnTop, climbs chunk layers from the found cell and returns the last code
			// before the first air layer: 6 with 5 above it and air above that returns 5. A climb
			// past the top of the world is caught and keeps the last code read.
			while(blockOnTop) {
				
				tmpVal = chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y + i, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)checkBlockPos.y, (int)checkBlockPos.z];
		
				int tmp = chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y + i + 1, (int)checkChunkPos.z].blockType[(int)checkBlockPos.x, (int)checkBlockPos.y, (int)checkBlockPos.z];
				
				if(tmp == 0) {
					blockOnTop = false;
				}
		
				i++;
			}
		} catch {
		
		}		
		
		return tmpVal;
	}
	
	/// <summary>
	/// Adds a block's top quad with per-corner brightness for ambient occlusion. Each corner starts
	/// at 1; codes 63 and 64 are darkened by 0.3, a negative code above -99 in the chunk layer
	/// above takes 0.05, each occupied diagonal cell above takes 0.2 from its corner, and each
	/// occupied side cell above takes 0.25 from its two corners.
	/// </summary>
	public void CreateTopFace(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z) {		

		Vector3 tl = new Vector3(0.0f, (1.0f) * voxelSize, 0.0f) + pos;
		Vector3 tr = new Vector3(0.0f, (1.0f) * voxelSize, (1.0f) * voxelSize) + pos;
		Vector3 br = new Vector3((1.0f) * voxelSize, (1.0f) * voxelSize, (1.0f) * voxelSize) + pos;
		Vector3 bl = new Vector3((1.0f) * voxelSize, (1.0f) * voxelSize, 0.0f) + pos;
		
		newVertices.Add(tl);
		newVertices.Add(tr);
		newVertices.Add(br);
		newVertices.Add(bl);
		
		float tlVal = 1.0f;
		float trVal = 1.0f;
		float brVal = 1.0f;
		float blVal = 1.0f;
		
		if(chunkArray[chunk_x, chunk_y, chunk_z].blockType[x, y, z] == 64 || chunkArray[chunk_x, chunk_y, chunk_z].blockType[x, y, z] == 63) {
			tlVal -= 0.3f;
			blVal -= 0.3f;
			brVal -= 0.3f;
			trVal -= 0.3f;
		}
		
		if(chunk_y < worldSize.y - 1 && (chunkArray[chunk_x, chunk_y + 1, chunk_z].blockType[x, y, z] < 0 && chunkArray[chunk_x, chunk_y + 1, chunk_z].blockType[x, y, z] > -99)) {
			tlVal -= 0.05f;
			blVal -= 0.05f;
			brVal -= 0.05f;
			trVal -= 0.05f;
		}		
		
		// Occlusion mode is on, so codes 63 and 64 in the neighbouring cells at the block's own
		// level also darken these corners.
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, -1), true, false)) {
			tlVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, 1), true, false)) {
			trVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, 1), true, false)) {
			brVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, -1), true, false)) {
			blVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, 0), true, false)) {
			brVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(0, 1, 1), true, false)) {
			trVal -= 0.25f;
			brVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, 0), true, false)) {
			tlVal -= 0.25f;
			trVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(0, 1, -1), true, false)) {
			tlVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		// Colours are pushed in the same order as the vertices, so each brightness lands on its
		// corner. A corner with both side cells and its diagonal occupied reaches 1 - 0.2 - 0.25 -
		// 0.25 = 0.3, lower still on codes 63 and 64.
		newAmbience.Add(new Color(tlVal, tlVal, tlVal, 1.0f));
		newAmbience.Add(new Color(trVal, trVal, trVal, 1.0f));
		newAmbience.Add(new Color(brVal, brVal, brVal, 1.0f));
		newAmbience.Add(new Color(blVal, blVal, blVal, 1.0f));		
		
		int t = newVertices.Count;
		
		// Two triangles over the last four vertices, (0,1,2) and (2,3,0) in push order; t is read
		// after pushing, so t - 4 is this quad's first vertex.
		newTriangles.Add(t - 4);
		newTriangles.Add(t - 3);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 1);
		newTriangles.Add(t - 4);
	}
	
	/// <summary>
	/// Adds a quad on the block's lower plane with solid red vertex colours and no occlusion;
	/// vertices are pushed as tr, tl, bl, br.
	/// </summary>
	public void CreateBottomFace(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z) {
		
		Vector3 tl = new Vector3(0.0f * voxelSize, 0.0f, 0.0f) + pos;
		Vector3 tr = new Vector3(0.0f * voxelSize, 0.0f, (1.0f) * voxelSize) + pos;
		Vector3 br = new Vector3((1.0f) * voxelSize, 0.0f, (1.0f) * voxelSize) + pos;
		Vector3 bl = new Vector3((1.0f) * voxelSize, 0.0f, 0.0f) + pos;
		
		newVertices.Add(tr);
		newVertices.Add(tl);
		newVertices.Add(bl);
		newVertices.Add(br);		
		
		newAmbience.Add(new Color(1.0f, 0.0f, 0.0f, 1.0f));
		newAmbience.Add(new Color(1.0f, 0.0f, 0.0f, 1.0f));
		newAmbience.Add(new Color(1.0f, 0.0f, 0.0f, 1.0f));
		newAmbience.Add(new Color(1.0f, 0.0f, 0.0f, 1.0f));
		
		int t = newVertices.Count;
		
		newTriangles.Add(t - 4);
		newTriangles.Add(t - 3);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 1);
		newTriangles.Add(t - 4);
	}
	
	/// <summary>
	/// Adds the -x quad (x = 0 plane of the block) with the same per-corner scheme: 0.2 for each
	/// occupied diagonal neighbour on the -x side and 0.25 for each occupied edge neighbour on the
	/// two corners of that edge, with occlusion mode off.
	/// </summary>
	public void CreateLeftFace(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z) {
		Vector3 tl = new Vector3(0.0f * voxelSize, (1.0f) * voxelSize, 0.0f) + pos;
		Vector3 tr = new Vector3(0.0f * voxelSize, (1.0f) * voxelSize, (1.0f) * voxelSize) + pos;
		Vector3 br = new Vector3(0.0f, 0.0f, 0.0f) + pos;
		Vector3 bl = new Vector3(0.0f * voxelSize, 0.0f, (1.0f) * voxelSize) + pos;
		
		// Pushed as bl, tr, tl, br with colours following the same order, so the triangles (bl,
		// tr, tl) and (tl, br, bl) cover the quad.
		newVertices.Add(bl);
		newVertices.Add(tr);
		newVertices.Add(tl);
		newVertices.Add(br);
		
		float tlVal = 1.0f;
		float trVal = 1.0f;
		float brVal = 1.0f;
		float blVal = 1.0f;
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, -1, -1), false, false)) {
			brVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, -1), false, false)) {
			tlVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, 1), false, false)) {
			trVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, -1, 1), false, false)) {
			blVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, 0), false, false)) {
			trVal -= 0.25f;
			tlVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 0, 1), false, false)) {
			blVal -= 0.25f;
			trVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 0, -1), false, false)) {
			tlVal -= 0.25f;
			brVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, -1, 0), false, false)) {
			brVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		newAmbience.Add(new Color(blVal, blVal, blVal, 1.0f));
		newAmbience.Add(new Color(trVal, trVal, trVal, 1.0f));
		newAmbience.Add(new Color(tlVal, tlVal, tlVal, 1.0f));
		newAmbience.Add(new Color(brVal, brVal, brVal, 1.0f));		
		
		int t = newVertices.Count;
		
		newTriangles.Add(t - 4);
		newTriangles.Add(t - 3);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 1);
		newTriangles.Add(t - 4);
	}
	
	
	
	/// <summary>
	/// Adds the +x quad (x = 1 plane), mirroring CreateLeftFace with the neighbour offsets on the
	/// +x side.
	/// </summary>
	public void CreateRightFace(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z) {
		Vector3 tl = new Vector3((1.0f) * voxelSize, (1.0f) * voxelSize, (1.0f) * voxelSize) + pos;
		Vector3 tr = new Vector3((1.0f) * voxelSize, (1.0f) * voxelSize, 0.0f) + pos;
		Vector3 br = new Vector3((1.0f) * voxelSize, 0.0f, (1.0f) * voxelSize) + pos;
		Vector3 bl = new Vector3((1.0f) * voxelSize, 0.0f, 0.0f) + pos;
		
		newVertices.Add(bl);
		newVertices.Add(tr);
		newVertices.Add(tl);
		newVertices.Add(br);
		
		float tlVal = 1.0f;
		float trVal = 1.0f;
		float brVal = 1.0f;
		float blVal = 1.0f;
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, -1, -1), false, false)) {
			blVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, -1), false, false)) {
			trVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, 1), false, false)) {
			tlVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, -1, 1), false, false)) {
			brVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, 0), false, false)) {
			trVal -= 0.25f;
			tlVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 0, -1), false, false)) {
			blVal -= 0.25f;
			trVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 0, 1), false, false)) {
			tlVal -= 0.25f;
			brVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, -1, 0), false, false)) {
			blVal -= 0.25f;
			brVal -= 0.25f;
		}
		
		newAmbience.Add(new Color(blVal, blVal, blVal, 1.0f));
		newAmbience.Add(new Color(trVal, trVal, trVal, 1.0f));
		newAmbience.Add(new Color(tlVal, tlVal, tlVal, 1.0f));
		newAmbience.Add(new Color(brVal, brVal, brVal, 1.0f));		
		
		int t = newVertices.Count;
		
		newTriangles.Add(t - 4);
		newTriangles.Add(t - 3);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 1);
		newTriangles.Add(t - 4);
	}
	
	/// <summary>
	/// Adds the -z quad (z = 0 plane), which CreateMeshBlocks calls for the Vector3.back neighbour;
	/// vertices go in as br, tl, tr, bl with colours in the same order.
	/// </summary>
	public void CreateFrontFace(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z) {
		Vector3 tl = new Vector3(0.0f * voxelSize, (1.0f) * voxelSize, 0.0f) + pos;
		Vector3 tr = new Vector3((1.0f) * voxelSize, (1.0f) * voxelSize, 0.0f) + pos;
		Vector3 br = new Vector3(0.0f, 0.0f, 0.0f) + pos;
		Vector3 bl = new Vector3((1.0f) * voxelSize, 0.0f, 0.0f) + pos;
		
		newVertices.Add(br);
		newVertices.Add(tl);
		newVertices.Add(tr);
		newVertices.Add(bl);		
		
		float tlVal = 1.0f;
		float trVal = 1.0f;
		float brVal = 1.0f;
		float blVal = 1.0f;
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, -1, -1), false, false)) {
			brVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, -1), false, false)) {
			tlVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, -1), false, false)) {
			trVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, -1, -1), false, false)) {
			blVal -= 0.2f;
		}		
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 0, -1), false, false)) {
			brVal -= 0.25f;
			tlVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(0, -1, -1), false, false)) {
			brVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 0, -1), false, false)) {
			trVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(0, 1, -1), false, false)) {
			tlVal -= 0.25f;
			trVal -= 0.25f;
		}
		
		newAmbience.Add(new Color(brVal, brVal, brVal, 1.0f));
		newAmbience.Add(new Color(tlVal, tlVal, tlVal, 1.0f));
		newAmbience.Add(new Color(trVal, trVal, trVal, 1.0f));
		newAmbience.Add(new Color(blVal, blVal, blVal, 1.0f));		
		
		int t = newVertices.Count;
		
		newTriangles.Add(t - 4);
		newTriangles.Add(t - 3);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 1);
		newTriangles.Add(t - 4);
	}
	
	/// <summary>
	/// Adds the +z quad (z = 1 plane), called for the Vector3.forward neighbour, with shading from
	/// the +z neighbour offsets.
	/// </summary>
	public void CreateBackFace(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z) {
		Vector3 tl = new Vector3(0.0f * voxelSize, (1.0f) * voxelSize, (1.0f) * voxelSize) + pos;
		Vector3 tr = new Vector3((1.0f) * voxelSize, (1.0f) * voxelSize, (1.0f) * voxelSize) + pos;
		Vector3 br = new Vector3(0.0f * voxelSize, 0.0f, (1.0f) * voxelSize) + pos;
		Vector3 bl = new Vector3((1.0f) * voxelSize, 0.0f, (1.0f) * voxelSize) + pos;
		
		newVertices.Add(bl);
		newVertices.Add(tr);
		newVertices.Add(tl);
		newVertices.Add(br);
		
		float tlVal = 1.0f;
		float trVal = 1.0f;
		float brVal = 1.0f;
		float blVal = 1.0f;
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, -1, 1), false, false)) {
			brVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 1, 1), false, false)) {
			tlVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 1, 1), false, false)) {
			trVal -= 0.2f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, -1, 1), false, false)) {
			blVal -= 0.2f;
		}		
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(-1, 0, 1), false, false)) {
			brVal -= 0.25f;
			tlVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(0, -1, 1), false, false)) {
			brVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(1, 0, 1), false, false)) {
			trVal -= 0.25f;
			blVal -= 0.25f;
		}
		
		if(!CheckEmpty (new Vector3(chunk_x, chunk_y, chunk_z), new Vector3(x, y, z), new Vector3(0, 1, 1), false, false)) {
			tlVal -= 0.25f;
			trVal -= 0.25f;
		}
		
		newAmbience.Add(new Color(blVal, blVal, blVal, 1.0f));
		newAmbience.Add(new Color(trVal, trVal, trVal, 1.0f));
		newAmbience.Add(new Color(tlVal, tlVal, tlVal, 1.0f));
		newAmbience.Add(new Color(brVal, brVal, brVal, 1.0f));	
		
		int t = newVertices.Count;
		
		newTriangles.Add(t - 4);
		newTriangles.Add(t - 3);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 2);
		newTriangles.Add(t - 1);
		newTriangles.Add(t - 4);
	}
	
	/// <summary>
	/// Instantiates the object for a fence (-19) or crop (-41 to -56) code and parents it to the
	/// chunk at the centre of the block's footprint. Callers must pass one of these codes, since no
	/// other value creates a transform.
	/// </summary>
	public void CreateObj(Vector3 pos, int chunk_x, int chunk_y, int chunk_z, int x, int y, int z, int val) {
		
		// Centring on x and z gives the exact localPosition that GetObjAtPosition and RemoveObj
		// later compare against.
		pos.x += voxelSize / 2;
		pos.z += voxelSize / 2;
		
		Transform tmpTransform = null;
		
		if(val == -19) {
			tmpTransform = Object.Instantiate(fence, Vector3.zero, Quaternion.identity) as Transform;		
			
			tmpTransform.GetComponent<Fence>().chunkMgrObj = this.transform;
			tmpTransform.GetComponent<Fence>().chunkPos = new Vector3(chunk_x, chunk_y, chunk_z);
			tmpTransform.GetComponent<Fence>().blockPos = new Vector3(x, y, z);
		} else if(val == -41) {
			tmpTransform = Object.Instantiate(halfWheat, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -42) {
			tmpTransform = Object.Instantiate(fullWheat, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -43) {
			tmpTransform = Object.Instantiate(halfPotato, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -44) {
			tmpTransform = Object.Instantiate(fullPotato, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -45) {
			tmpTransform = Object.Instantiate(halfTurnip, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -46) {
			tmpTransform = Object.Instantiate(fullTurnip, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -47) {
			tmpTransform = Object.Instantiate(halfPumpkin, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -48) {
			tmpTransform = Object.Instantiate(fullPumpkin, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -49) {
			tmpTransform = Object.Instantiate(halfFlax, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -50) {
			tmpTransform = Object.Instantiate(fullFlax, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -51) {
			tmpTransform = Object.Instantiate(halfCarrot, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -52) {
			tmpTransform = Object.Instantiate(fullCarrot, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -53) {
			tmpTransform = Object.Instantiate(halfCorn, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -54) {
			tmpTransform = Object.Instantiate(fullCorn, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -55) {
			tmpTransform = Object.Instantiate(halfCotton, Vector3.zero, Quaternion.identity) as Transform;			
		} else if(val == -56) {
			tmpTransform = Object.Instantiate(fullCotton, Vector3.zero, Quaternion.identity) as Transform;			
		}
		
		// Crops are turned by a random multiple of 90 degrees, since Random.Range(0, 4) gives 0 to
		// 3.
		if(val < -40 && val > -57) {
			tmpTransform.Rotate(new Vector3(0.0f, (90 * Random.Range(0, 4)), 0.0f));
		}
		
		// childObjects is the per-chunk list that the lookup and removal methods search.
		chunkArray[chunk_x, chunk_y, chunk_z].childObjects.Add(tmpTransform);
		
		tmpTransform.parent = chunkArray[chunk_x, chunk_y, chunk_z].chunkObj.transform;
		tmpTransform.localPosition = pos;
	}
	
	// For neighbor checks, etc.
	public Transform GetObjAtPosition (Vector3 cPos, Vector3 bPos, Vector3 check) {
		
		// Finds the object in the cell at bPos + check by matching the centred local position
		// CreateObj assigns. Only one-cell steps past a chunk edge are handled and the world edge
		// is not tested; with several matches the last is returned, with none null.
		Vector3 checkChunkPos = cPos;
		Vector3 checkBlockPos = bPos + check;
		
		if(checkBlockPos.x < 0) {
			checkChunkPos.x -= 1;
			checkBlockPos.x = chunkSize.x - 1;
		} else if(checkBlockPos.x > chunkSize.x - 1) {
			checkChunkPos.x += 1;
			checkBlockPos.x = 0;
		}
		
		if(checkBlockPos.y < 0) {
			checkChunkPos.y -= 1;
			checkBlockPos.y = chunkSize.y - 1;
		} else if(checkBlockPos.y > chunkSize.y - 1) {
			checkChunkPos.y += 1;
			checkBlockPos.y = 0;
		}
		
		if(checkBlockPos.z < 0) {
			checkChunkPos.z -= 1;
			checkBlockPos.z = chunkSize.z - 1;
		} else if(checkBlockPos.z > chunkSize.z - 1) {
			checkChunkPos.z += 1;
			checkBlockPos.z = 0;
		}
		
		// The (int) casts drop any fraction from the block coordinate before the centred position
		// is rebuilt.
		Vector3 locPos = new Vector3((int)checkBlockPos.x * voxelSize, (int)checkBlockPos.y * voxelSize, (int)checkBlockPos.z * voxelSize);
		locPos.x += voxelSize / 2;
		locPos.z += voxelSize / 2;
		
		Transform foundObj = null;
		
		for(int i = 0; i < chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].childObjects.Count; i++) {
			if(chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].childObjects[i].localPosition == locPos) {
				foundObj = chunkArray[(int)checkChunkPos.x, (int)checkChunkPos.y, (int)checkChunkPos.z].childObjects[i];
			}
		}
		
		return foundObj;
	}
	
	/// <summary>
	/// Destroys the fence or crop object in a cell and removes it from childObjects; other codes do
	/// nothing. DestroyImmediate removes the object at once rather than at the end of the frame.
	/// </summary>
	public void RemoveObj(int chunk_x, int chunk_y, int chunk_z, int x, int y, int z, int val) {
		
		Vector3 locPos = new Vector3(x * voxelSize, y * voxelSize, z * voxelSize);
		locPos.x += voxelSize / 2;
		locPos.z += voxelSize / 2;
		
		if(val < -40 && val > -57 || val == -19) {
			for(int i = 0; i < chunkArray[chunk_x, chunk_y, chunk_z].childObjects.Count; i++) {
				if(chunkArray[chunk_x, chunk_y, chunk_z].childObjects[i].localPosition == locPos) {
					DestroyImmediate(chunkArray[chunk_x, chunk_y, chunk_z].childObjects[i].gameObject);
					chunkArray[chunk_x, chunk_y, chunk_z].childObjects.RemoveAt(i);
				}
			}
		}
	}
	
	// returns -1 if there is no block to damage
	public int DamageBlock (Vector3 cPos, Vector3 bPos, Vector3 targetPos, float damage) {
				
		// Returns 0 at the world edge or when the block survives, and for a destroyed block the
		// value mapped from its code below; one-cell steps past a chunk edge move to the
		// neighbouring chunk.
		Vector3 destChunkPos = cPos;
		Vector3 destBlockPos = bPos + targetPos;
		
		if (destBlockPos.x < 0) {			
			if(destChunkPos.x == 0.0f) {
				// Boundary of world
				return 0;	
			}			
			destChunkPos.x -= 1;
			destBlockPos.x = chunkSize.x - 1;
		} else if (destBlockPos.x > chunkSize.x - 1) {
			if(destChunkPos.x == worldSize.x - 1) {
				// Boundary of world
				return 0;	
			}			
			destChunkPos.x += 1;
			destBlockPos.x = 0;
		}
		
		if (destBlockPos.y < 0) {			
			if(destChunkPos.y == 0.0f) {
				// Boundary of world
				return 0;	
			}			
			destChunkPos.y -= 1;
			destBlockPos.y = chunkSize.y - 1;
			
		} else if (destBlockPos.y > chunkSize.y - 1) {
			if(destChunkPos.y == worldSize.y - 1) {
				// Boundary of world
				return 0;	
			}			
			destChunkPos.y += 1;
			destBlockPos.y = 0;
			
		}
		
		if (destBlockPos.z < 0) {
			if((int)destChunkPos.z == 0) {
				// Boundary of world
				return 0;	
			}			
			destChunkPos.z -= 1;
			destBlockPos.z = chunkSize.z - 1;			
		} else if (destBlockPos.z > chunkSize.z - 1) {
			if(destChunkPos.z == worldSize.z - 1) {
				// Boundary of world
				return 0;	
			}
			destChunkPos.z += 1;
			destBlockPos.z = 0;
		}
		
		int retVal = 0;		
		
		// The chunk is no longer full stone
		chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].fullStone = false;
					
		int val = chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z];
		
		if(val != 0) {			
			
			// Hit points are reduced in place, and the block is destroyed once they reach 0 or
			// less.
			chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].blockHP[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z] -= damage;
			
			if(chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].blockHP[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z] <= 0) {
				
				if(val < 0) {					
					RemoveObj((int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z, (int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z, val);
				}

				// Mapping from destroyed block code to result: stone 8 gives 8, sand 6 gives 4, a
				// fence -19 gives 5 and every crop gives 1; codes not listed keep 0.
				if(val == 1) {
					retVal = 1;
				} else if(val == 2) {
					retVal = 1;	
				} else if(val == 3) {
					retVal = 1;
				} else if(val == 4) {
					retVal = 1;
				} else if(val == 5) {
					retVal = 1;
				} else if(val == 8) {
					retVal = 8;
				} else if(val == 20) {
					retVal = 2;
				} else if(val == 6) {
					retVal = 4;
				} else if(val == -19) {
					retVal = 5;
				} else if(val == 13) {
					retVal = 45;
				} else if(val == 14) {
					retVal = 46;
				} else if(val == 15) {
					retVal = 47;
				} else if(val == 16) {
					retVal = 48;
				} else if(val == 17) {
					retVal = 49;
				} else if(val == 18) {
					retVal = 44;
				} else if(val == 21) {
					retVal = 26;
				} else if(val == 22) {
					retVal = 26;
				} else if(val == 23) {
					retVal = 27;
				} else if(val == 24) {
					retVal = 24;
				} else if(val == 25) {
					retVal = 25;
				} else if(val == 26) {
					retVal = 30;
				} else if(val == 27) {
					retVal = 27;
				} else if(val == 28) {
					retVal = 50;
				} else if(val == 29) {
					retVal = 51;
				} else if(val == 30) {
					retVal = 52;
				} else if(val == 31) {
					retVal = 53;
				} else if(val == 40) {
					retVal = 1;
				} else if(val < -40 && val > -57) {
					retVal = 1;
				}
				
				byte blockVal = 0;
				
				// The cell becomes air before any mesh is rebuilt, so the rebuilt faces see the
				// opening.
				chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z] = blockVal;
				
				// Recreate Mesh data for local chunk
				CreateMeshBlocks(true, (int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z);
				
				// Update mesh for surrounding chunks				
				if(destBlockPos.x == 0.0f && destChunkPos.x != 0.0f) {
					
					// A block on a chunk's x or z edge exposes a face in the adjacent chunk, which
					// is rebuilt too. A fullStone neighbour was showing the shared mesh, so its
					// flag is cleared and its renderer enabled.
					CreateMeshBlocks(true, (int)destChunkPos.x - 1, (int)destChunkPos.y, (int)destChunkPos.z);
					
					if(chunkArray[(int)destChunkPos.x - 1, (int)destChunkPos.y, (int)destChunkPos.z].fullStone) {
						chunkArray[(int)destChunkPos.x - 1, (int)destChunkPos.y, (int)destChunkPos.z].fullStone = false;					
				        chunkArray[(int)destChunkPos.x - 1, (int)destChunkPos.y, (int)destChunkPos.z].chunkObj.renderer.enabled = true;
						
					}
				}
				
				if(destBlockPos.x == chunkSize.x - 1 && destChunkPos.x != worldSize.x - 1) {
					CreateMeshBlocks(true, (int)destChunkPos.x + 1, (int)destChunkPos.y, (int)destChunkPos.z);
					
					if(chunkArray[(int)destChunkPos.x + 1, (int)destChunkPos.y, (int)destChunkPos.z].fullStone) {
						chunkArray[(int)destChunkPos.x + 1, (int)destChunkPos.y, (int)destChunkPos.z].fullStone = false;					
				        chunkArray[(int)destChunkPos.x + 1, (int)destChunkPos.y, (int)destChunkPos.z].chunkObj.renderer.enabled = true;
						
					}
				}
				
				if(destBlockPos.z == 0.0f && destChunkPos.z != 0.0f) {
					CreateMeshBlocks(true, (int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z - 1);
				
					if(chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z - 1].fullStone) {
						chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z - 1].fullStone = false;					
				        chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z - 1].chunkObj.renderer.enabled = true;						
					}
				}
				
				if(destBlockPos.z == chunkSize.z - 1 && destChunkPos.z != worldSize.z - 1) {
					CreateMeshBlocks(true, (int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z + 1);
				
					if(chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z + 1].fullStone) {
						chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z + 1].fullStone = false;					
				        chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z + 1].chunkObj.renderer.enabled = true;
						
					}
				}
				
				// heights need to be taken care of separately because the top/bottom blocks in other columns may be solid
				if(destChunkPos.y < worldSize.y - 1 && chunkArray[(int)destChunkPos.x, (int)destChunkPos.y + 1, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z] > 0) {
						// The chunk layers above and below are rebuilt only when the same block
						// index there holds a positive code.
						CreateMeshBlocks(true, (int)destChunkPos.x, (int)destChunkPos.y + 1, (int)destChunkPos.z);
					
					if(chunkArray[(int)destChunkPos.x, (int)destChunkPos.y + 1, (int)destChunkPos.z].fullStone) {
						chunkArray[(int)destChunkPos.x, (int)destChunkPos.y + 1, (int)destChunkPos.z].fullStone = false;					
				        chunkArray[(int)destChunkPos.x, (int)destChunkPos.y + 1, (int)destChunkPos.z].chunkObj.renderer.enabled = true;
						
					}
				}
				
				if(destChunkPos.y > 0.0f && chunkArray[(int)destChunkPos.x, (int)destChunkPos.y - 1, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z] > 0) {
					CreateMeshBlocks(true, (int)destChunkPos.x, (int)destChunkPos.y - 1, (int)destChunkPos.z);
					
					if(chunkArray[(int)destChunkPos.x, (int)destChunkPos.y - 1, (int)destChunkPos.z].fullStone) {
						chunkArray[(int)destChunkPos.x, (int)destChunkPos.y - 1, (int)destChunkPos.z].fullStone = false;					
				        chunkArray[(int)destChunkPos.x, (int)destChunkPos.y - 1, (int)destChunkPos.z].chunkObj.renderer.enabled = true;
						
					}
				}
				
				// A cleared cell next to water fills with water (80) and is handed to
				// WaterManager.
				if(BlockTouchingWater(destChunkPos, destBlockPos)) {
					Debug.Log ("Block touching Water");
					chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z] = 80;					
					waterChunk.GetComponent<WaterManager>().AddWaterBlock(destChunkPos, destBlockPos, true, false);
				}
				
			} else {
				retVal = 0;
			}
			
		} else {			
			retVal = -1;
		}
		
		return retVal;	
	}
	
	/// <summary>
	/// Writes tile into a cell, optionally rebuilds the affected meshes, and creates the object for
	/// negative codes above -90. x and z wrap by at most one chunk, and a y offset moves whole
	/// chunk layers.
	/// </summary>
	public void AddBlock (Vector3 chunkPos, Vector3 blockPos, int tile, bool rebuild) {		
		 	// the block might not be in the same chunk, so test...
			if (blockPos.x < 0) {
				blockPos.x += chunkSize.x;
				chunkPos.x -= 1;
			} else if (blockPos.x > chunkSize.x - 1) {
				blockPos.x -= chunkSize.x;
				chunkPos.x += 1;
			}
			
			if (blockPos.z < 0) {
				blockPos.z += chunkSize.z;
				chunkPos.z -= 1;
			} else if (blockPos.z > chunkSize.z - 1) {
				blockPos.z -= chunkSize.z;
				chunkPos.z += 1;
			}			
			
			if (blockPos.y < 0) {
				chunkPos.y += blockPos.y;
				blockPos.y = 0;
			} else if (blockPos.y > 0) {				
				chunkPos.y += (blockPos.y);
				blockPos.y = 0;
			}

			// Code 1 becomes 2 one time in ten, since Random.Range(0, 10) equals 1 for one of its
			// ten values.
			if(tile == 1) {
				if(Random.Range(0, 10) == 1) {
					tile = 2;	
				}
			}
			
			// A cell that held water is removed from WaterManager before it is overwritten.
			if(chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].blockType[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] == 80) {
				waterChunk.GetComponent<WaterManager>().RemoveWaterBlock(chunkPos, blockPos);	
			}
			
			// Water placed on a -99 cell looks up the unit there; a ControllableUnit is lifted 0.2
			// and made to refresh its position and wait half a second.
			if(tile == 80 && GetBlockAtPosition(chunkPos, blockPos, Vector3.zero, false) == -99) {				
				Transform tmpUnit = ((UnitManager)worldMgrObj.GetComponent<WorldManager>().unitMgrObj.GetComponent<UnitManager>()).FindUnitAt(chunkPos, blockPos, Vector3.zero);
	
				if(tmpUnit != null && (tmpUnit.transform.tag == "ControllableUnit")) {
					tmpUnit.transform.position += new Vector3(0.0f, 0.2f, 0.0f);
					tmpUnit.transform.GetComponent<UnitController>().GetPosition();
						tmpUnit.transform.GetComponent<UnitController>().Wait(0.5f);
						tmpUnit.transform.GetComponent<UnitController>().GetPosition();
				}
			}
			
			// This probably isn't an ideal way to do this, but... 
			chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].blockType[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] = tile;
			
			// Any placement makes the chunk non-air, so the world meshing passes no longer skip
			// it.
			if(chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].fullAir) {
				chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].fullAir = false;	
			}
			
			// Codes 13 to 17 get 20 hit points and everything else 5; LoadChunkData overwrites
			// this with the blockObjects value afterwards.
			if(tile > 12 && tile < 18) {
				chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].blockHP[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] = 20;
			} else {
				chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].blockHP[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] = 5;
			}
			
			
			// With rebuild, the edited chunk is remeshed, then any x or z neighbour sharing the
			// edited edge, then the layers above and below when they hold a positive code at the
			// same block index. LoadChunkData passes false and meshes everything once at the end.
			if(rebuild) {
					
				// Update local chunk
				CreateMeshBlocks(true, (int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z);
			
					
				// Update Meshes of surrounding blocks to account for new block addition - only if not at an edge of the world
				if(blockPos.x == 0.0f && chunkPos.x > 0.0f) {
					CreateMeshBlocks(true, (int)chunkPos.x - 1, (int)chunkPos.y, (int)chunkPos.z);
				}
				
				if(blockPos.x == chunkSize.x - 1 && chunkPos.x < worldSize.x - 1) {
					CreateMeshBlocks(true, (int)chunkPos.x + 1, (int)chunkPos.y, (int)chunkPos.z);
				}
				
				if(blockPos.z == 0.0f && chunkPos.z > 0.0f) {
					CreateMeshBlocks(true, (int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z - 1);
				}
				
				if(blockPos.z == chunkSize.z - 1 && chunkPos.z < worldSize.z - 1) {
					CreateMeshBlocks(true, (int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z + 1);
				}
				
				// heights need to be taken care of separately because the top/bottom blocks in other columns may be solid
				if(chunkPos.y < worldSize.y - 1.0f && chunkArray[(int)chunkPos.x, (int)chunkPos.y + 1, (int)chunkPos.z].blockType[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] > 0) {
						CreateMeshBlocks(true, (int)chunkPos.x, (int)chunkPos.y + 1, (int)chunkPos.z);
				}
				
				if(chunkPos.y > 0.0f && chunkArray[(int)chunkPos.x, (int)chunkPos.y - 1, (int)chunkPos.z].blockType[(int)blockPos.x, (int)blockPos.y, (int)blockPos.z] > 0) {
					CreateMeshBlocks(true, (int)chunkPos.x, (int)chunkPos.y - 1, (int)chunkPos.z);
				}
				
			}
			
			// CreateObj handles only -19 and -41 to -56 among these codes.
			if(tile < 0 && tile > -90) {
				Vector3 pos = new Vector3(blockPos.x * voxelSize, blockPos.y * voxelSize, blockPos.z * voxelSize);
				CreateObj(pos, (int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z, (int)blockPos.x, (int)blockPos.y, (int)blockPos.z, tile);
			}
	}
	
	// Returns position in world of a block in a chunk
	public Vector3 GetWorldPosition (Vector3 chunkPos, Vector3 blockPos) {
		// World centre of a block: chunk origin plus block index times voxelSize plus half a
		// voxel. With the chunk at (-32, -15, -64), block (12, 0, 3) and voxelSize 1 this is
		// (-19.5, -14.5, -60.5).
		Vector3 worldPos;
		
		worldPos.x = chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].chunkObj.transform.position.x + (blockPos.x * voxelSize) + (voxelSize / 2);
		worldPos.y = chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].chunkObj.transform.position.y + (blockPos.y * voxelSize) + (voxelSize / 2);
		worldPos.z = chunkArray[(int)chunkPos.x, (int)chunkPos.y, (int)chunkPos.z].chunkObj.transform.position.z + (blockPos.z * voxelSize) + (voxelSize / 2);
		
		return worldPos;
	}
	
	/// <summary>
	/// Writes cd.sav under saves/gameFolder: one line per chunk in x, then y, then z order,
	/// followed by seven WorldManager values. Returns an empty string on success or the exception
	/// text on failure.
	/// </summary>
	public string SaveChunkData(string gameFolder) {
		
		System.IO.StreamWriter writer = new System.IO.StreamWriter("saves/" + gameFolder + "/cd.sav");
		
		try {
			
			//Write data to the file.
			string tmpLine = string.Empty;
			
			// First pass - landscape
			// Each iteration is a layer
			for (int x = 0; x < worldSize.x; x++) {
				for (int y = 0; y < worldSize.y; y++) {	
					for (int z = 0; z < worldSize.z; z++) {
						
						
						// A full-air chunk is the single character 254 and a full-stone chunk 253;
						// any other chunk is one character per column of block layer 0, blockX
						// outer and blockZ inner.
						if(chunkArray[x, y, z].fullAir) {
							writer.WriteLine(System.Convert.ToChar(254));	// 254 represents full air chunk
						} else if(chunkArray[x, y, z].fullStone) {
							writer.WriteLine(System.Convert.ToChar(253));	// 253 represents full stone chunk
						} else {
					
					for(int blockX = 0; blockX < chunkSize.x; blockX++) {
						
						for(int blockZ = 0; blockZ < chunkSize.z; blockZ++) {
						
							// Only block layer 0 is saved and the sign of negative codes is
							// dropped, so the loader restores negatives only for the codes it
							// recognises.
							int tmpVal = chunkArray[x, y, z].blockType[blockX, 0, blockZ];
							
							// Objects are stored as negatives so need to convert for writing						
							if(tmpVal < 0) {
								tmpVal = -tmpVal;
							}
							
							// Character code is the code's absolute value plus 128: stone 8 is
							// written as 136 and full wheat (-42) as 170. StreamWriter writes
							// UTF-8 and File.OpenText reads UTF-8, so each character comes back
							// unchanged.
							tmpLine += System.Convert.ToChar(tmpVal + 128);	// Adds 128 to avoid having to bother with negatives
						}
					}
					
					writer.WriteLine(tmpLine);
					tmpLine = string.Empty;
					
					}
				}
			}
			}
			
			
			// These values follow the last chunk line and LoadChunkData reads them back in this
			// order.
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().mineralCopper);
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().mineralIron);
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().mineralCoal);
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().mineralTin);
			
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().animalBoar);
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().animalChicken);
			writer.WriteLine(worldMgrObj.GetComponent<WorldManager>().animalSheep);
			
			writer.Flush();
			// Closes the stream
			writer.Close();
			
			return string.Empty;
		} catch (System.Exception e) {
			writer.Close();
			return e.ToString();
		}
	}
	
	/// <summary>
	/// Rebuilds the world from cd.sav: it reads chunks in the same x, y, z order SaveChunkData
	/// wrote them, one line per chunk, then the seven WorldManager values, and only after that
	/// meshes every chunk and builds the water.
	/// </summary>
	public void LoadChunkData (string gameFolder) {
		
		chunkArray = new ChunkData[(int)worldSize.x, (int)worldSize.y, (int)worldSize.z];

		waterChunk.GetComponent<WaterManager>().InitWater((int)worldSize.x, (int)worldSize.z, (int)chunkSize.x, (int)chunkSize.z, voxelSize);

		
		System.IO.StreamReader reader = System.IO.File.OpenText("saves/" + gameFolder + "/cd.sav");				
		
		// Iterate through x
		for (int x = 0; x < worldSize.x; x++) {
			
			// Iterate through y
			for (int y = 0; y < worldSize.y; y++) {				
				
				// Iterate through z 
				for (int z = 0; z < worldSize.z; z++) {
					
					// Instantiate chunk
					chunkArray[x, y, z] = new ChunkData();
		
					chunkArray[x, y, z].blockType = new int[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].blockHP = new float[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].beingWorked = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].isRoad = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].isFarm = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].isHall = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].closedNode = new bool[(int)chunkSize.x, (int)chunkSize.y, (int)chunkSize.z];
					chunkArray[x, y, z].childObjects = new List<Transform>();
	
					chunkArray[x, y, z].chunkObj = Object.Instantiate(chunkObject, Vector3.zero, Quaternion.identity) as Transform;
					// Same centred placement formula as CreateChunkData, here with the indices in
					// x, y, z order.
					chunkArray[x, y, z].chunkObj.GetComponent<Transform>().position = new Vector3(voxelSize*chunkSize.x*x-(voxelSize*(chunkSize.x)*(worldSize.x/2)), voxelSize*chunkSize.y*y-(voxelSize*(chunkSize.y)*(worldSize.y/2)), voxelSize*chunkSize.z*z-(voxelSize*(chunkSize.z)*(worldSize.z/2)));
					
					string tmpLine = reader.ReadLine();
					
					int aCount = 0;
							
					// First character encodes whether chunk is all air or stone
					if(tmpLine[0] == System.Convert.ToInt16(254)) {
						// Full-air chunks keep zeroed block arrays and are never meshed.
						chunkArray[x, y, z].fullAir = true;
					} else if(tmpLine[0] == System.Convert.ToInt16(253)) {
						chunkArray[x, y, z].fullStone = true;
						
						// Iterate through x
						for (int blockX = 0; blockX < chunkSize.x; blockX++) {
														
							// Iterate through z
							for (int blockZ = 0; blockZ < chunkSize.z; blockZ++) {								
									
							    // A full-stone chunk is rebuilt as stone (8) across block layer 0
							    // with hit points from blockObjects[8].
							    chunkArray[x, y, z].blockType[blockX, 0, blockZ] = 8;
								chunkArray[x, y, z].blockHP[blockX, 0, blockZ] = blockObjects[8].GetComponent<Resource>().blockHealth;							
								
							}
						}
					} else {						
					
					for(int blockX = 0; blockX < chunkSize.x; blockX++) {
						
						for(int blockZ = 0; blockZ < chunkSize.z; blockZ++) {
						
							char tmpChar = tmpLine[aCount];
							// Decoding reverses the 128 offset; values above 90 load as air, so
							// codes saved as 97 to 99 come back as 0.
							int tmpVal = System.Convert.ToInt16(tmpChar) - 128;
							
							if(tmpVal > 90) {
								chunkArray[x, y, z].blockType[blockX, 0, blockZ] = 0;
							} else if((tmpVal > 40 && tmpVal < 57) || tmpVal == 19) {						
								// 19 and 41 to 56 are restored as the negative fence and crop
								// codes through AddBlock without rebuild, which also creates their
								// objects; hit points then come from blockObjects at the positive
								// code.
								AddBlock(new Vector3(x, y, z), new Vector3(blockX, 0, blockZ), -tmpVal, false);						
								chunkArray[x, y, z].blockHP[blockX, 0, blockZ] = blockObjects[tmpVal].GetComponent<Resource>().blockHealth;							
							} else if(tmpVal == 80) {
								waterChunk.GetComponent<WaterManager>().AddWaterBlock(new Vector3(x, y, z), new Vector3(blockX, 0, blockZ), false, true);
								chunkArray[x, y, z].blockType[blockX, 0, blockZ] = tmpVal;
							} else {
								// All remaining codes, air included, read hit points from
								// blockObjects at their own index, so each such entry needs a
								// Resource component.
								chunkArray[x, y, z].blockType[blockX, 0, blockZ] = tmpVal;
								chunkArray[x, y, z].blockHP[blockX, 0, blockZ] = blockObjects[tmpVal].GetComponent<Resource>().blockHealth;
							}
							
							aCount++;
						}
					}
					
					}
				}
			}
		}
	
	
		// float.Parse and WriteLine both use the current culture, so a save reads back under the
		// same culture settings.
		worldMgrObj.GetComponent<WorldManager>().mineralCopper = float.Parse(reader.ReadLine());
		worldMgrObj.GetComponent<WorldManager>().mineralIron = float.Parse(reader.ReadLine());
		worldMgrObj.GetComponent<WorldManager>().mineralCoal = float.Parse(reader.ReadLine());
		worldMgrObj.GetComponent<WorldManager>().mineralTin = float.Parse(reader.ReadLine());
	
		worldMgrObj.GetComponent<WorldManager>().animalBoar = float.Parse(reader.ReadLine());
		worldMgrObj.GetComponent<WorldManager>().animalChicken = float.Parse(reader.ReadLine());
		worldMgrObj.GetComponent<WorldManager>().animalSheep = float.Parse(reader.ReadLine());		
				
		reader.Close();
		
		for (int x = 0; x < worldSize.x; x++) {
			for (int z = 0; z < worldSize.z; z++) {	
				for (int y = 0; y < worldSize.y; y++) {
					
					// Only create mesh data for chunks without all air - no reason to
					if(!chunkArray[x, y, z].fullAir && !chunkArray[x, y, z].fullStone) {				
						// rebuild true here, so meshing a loaded world spawns no trees or shrubs
						// for codes 62 to 64.
						CreateMeshBlocks(true, x, y, z);					
					} else if(chunkArray[x, y, z].fullStone) {
						chunkArray[x, y, z].chunkObj.GetComponent<MeshFilter>().mesh = fullStoneMesh;						
					}
				}
			}
		}		
		waterChunk.GetComponent<WaterManager>().ParseAllShores();
		
		waterChunk.GetComponent<WaterManager>().CreateWaterMeshes();
	}		
	
	/// <summary>
	/// True when a straight trace from myBlock reaches the target's x-z column without an
	/// obstruction; with heightCheck set, positions more than one chunk layer apart fail at once.
	/// </summary>
	public bool CheckLOS (Vector3 myChunk, Vector3 myBlock, Vector3 targetChunk, Vector3 targetBlock, bool heightCheck, Vector3 walkingDirection) {
	
		// check height difference, to save computation
		if(Mathf.Abs(myChunk.y - targetChunk.y) > 1 && heightCheck) {
			return false;
		}
		
		// The target moves one step along the walking direction and wraps into the chunk range.
		// The chunk index follows this wrap.
		targetBlock += walkingDirection;
		
		if(targetBlock.x < 0) {
			targetBlock.x += chunkSize.x;
			targetChunk.x -= 1;
		} else if(targetBlock.x > chunkSize.x - 1) {
			targetBlock.x -= chunkSize.x;
			targetChunk.x += 1;
		}
		
		if(targetBlock.z < 0) {
			targetBlock.z += chunkSize.z;
			targetChunk.z -= 1;
		} else if(targetBlock.z > chunkSize.z - 1) {
			targetBlock.z -= chunkSize.z;
			targetChunk.z += 1;
		}	
		
		// Get World Positions
		Vector3 myPos = GetWorldPosition(myChunk, myBlock) + Vector3.up * 0.1f;
		// Both ends are raised 0.1 above the block centres, and each loop pass advances the trace
		// half a voxel.
		Vector3 targetPos = GetWorldPosition(targetChunk, targetBlock) + Vector3.up * 0.1f;
		
		Vector3 direction = targetPos - myPos;
		
		direction.Normalize();
		
		while(true) {
			
			// Move position by half a block along the direction
			myPos += direction * (voxelSize * 0.5f);
			
			Vector3 destChunkPos;
			Vector3 destBlockPos;
			
			// Get chunk and block based on that world position
			
			// First, get the coord of the block that is theoretically there: its block in the world,
			// then its chunk, so that a step landing on a block face falls in one block (two
			// separate floors can disagree there and index block -1 or chunkSize)
			
			destBlockPos.x = Mathf.Floor(myPos.x / voxelSize + chunkSize.x * worldSize.x / 2);
			destBlockPos.y = Mathf.Floor(myPos.y / voxelSize + chunkSize.y * worldSize.y / 2);
			destBlockPos.z = Mathf.Floor(myPos.z / voxelSize + chunkSize.z * worldSize.z / 2);
			
			// Example: chunkSize.x 16, worldSize.x 8, voxelSize 1 and myPos.x -19.5 give global
			// block floor(-19.5 + 64) = 44, chunk floor(44 / 16) = 2 and local block 44 - 32 = 12.
			destChunkPos.x = Mathf.Floor(destBlockPos.x / chunkSize.x);
			destChunkPos.y = Mathf.Floor(destBlockPos.y / chunkSize.y);
			destChunkPos.z = Mathf.Floor(destBlockPos.z / chunkSize.z);
			
			destBlockPos.x -= destChunkPos.x * chunkSize.x;
			destBlockPos.y -= destChunkPos.y * chunkSize.y;
			destBlockPos.z -= destChunkPos.z * chunkSize.z;
			
			// Then, check to see the block below, to see if it allows a trace - exit if it does
			int tmpCheck = chunkArray[(int)destChunkPos.x, (int)destChunkPos.y, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z];
			// tmpCheck2 reads the same block index one chunk layer down, so the traced cells must
			// lie above layer 0.
			int tmpCheck2 = chunkArray[(int)destChunkPos.x, (int)destChunkPos.y - 1, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z];
			
			
			// Code 62 or 64 one layer down blocks sight; when both ends are above layer 1, so does
			// one two layers down.
			if(tmpCheck2 == 62 || tmpCheck2 == 64) {
				return false;
			}
			
			if(myChunk.y > 1 && targetChunk.y > 1) {			
				int tmpCheck3 = chunkArray[(int)destChunkPos.x, (int)destChunkPos.y - 2, (int)destChunkPos.z].blockType[(int)destBlockPos.x, (int)destBlockPos.y, (int)destBlockPos.z];

				if(tmpCheck3 == 62 || tmpCheck3 == 64) {
					return false;
				}
			}

			
			// Reaching the target's x and z ends the trace whatever the height.
			if(destBlockPos.x == targetBlock.x && destBlockPos.z == targetBlock.z) {				
				return true;
			}
			
			// -99 here or one layer down blocks sight except while the trace is still in the
			// starting column.
			if(tmpCheck == -99 || tmpCheck2 == -99) {
				if(destBlockPos.x != myBlock.x || destBlockPos.z != myBlock.z) {
					
					return false;
				}
			}
			
			// Any other non-air code except -99 and -97 blocks sight.
			if(tmpCheck != 0 && tmpCheck != -99 && tmpCheck != -97) {
				return false;
			}
		}
	}
	
	// Don't need to worry about assigning new shownLevels...
	public void ZLevelDown ()
	{		
		// Hides one more chunk layer: shownZLevel drops by one and that layer's chunk renderers
		// and all their child renderers are turned off, e.g. going from 5 to 4 hides layer 4.
		if(shownZLevel < 1) {
			return;
		}
		
		shownZLevel--;
		
		for (int x = 0; x < worldSize.x; x++) {
			for (int z = 0; z < worldSize.z; z++) {	
				
				// A fullStone layer directly under the new top is switched on because it is now
				// the visible top of its column; ZLevelUp switches it off again.
				if(shownZLevel >= 1 && chunkArray[x, shownZLevel - 1, z].fullStone)	{
					chunkArray[x, shownZLevel - 1, z].chunkObj.renderer.enabled = true;
				}
				
				chunkArray[x, shownZLevel, z].chunkObj.renderer.enabled = false;
				
				// GetComponentsInChildren includes the chunk's own renderer, so trees, crops and
				// other children are hidden with it.
				Renderer[] rds = chunkArray[x, shownZLevel, z].chunkObj.GetComponentsInChildren<Renderer>();

                foreach (Renderer render in rds)
                {
                    render.enabled = false;

                }
			}
		}		
	}
	
	/// <summary>
	/// Shows one more chunk layer, or with showAll every layer from shownZLevel up, and advances
	/// shownZLevel; once it reaches worldSize.y everything is shown and the call does nothing.
	/// </summary>
	public void ZLevelUp(bool showAll)
	{				
		if(shownZLevel > worldSize.y - 1) {
			return;
		}
		
		if(showAll) {
			for (int x = 0; x < worldSize.x; x++) {
				for (int z = 0; z < worldSize.z; z++) {	
					for (int y = shownZLevel; y < worldSize.y; y++) {
						// fullStone chunks stay hidden even when everything is shown.
						if(!chunkArray[x, y, z].fullStone)	{
							chunkArray[x, y, z].chunkObj.renderer.enabled = true;
						}
						
						// Children are shown by tag: Tree, Shrub and Fence through their own show
						// methods, Crop by enabling its renderer; any other child must carry a
						// BuildStructure component.
						foreach(Transform obj in chunkArray[x, y, z].chunkObj.transform) {
							if(obj.tag == "Tree") {
								obj.GetComponent<TreeFlora>().ShowTree();
							} else if(obj.tag == "Shrub") {
								obj.GetComponent<Shrub>().ShowShrub();
							} else if(obj.tag == "Crop") {
								obj.renderer.enabled = true;
							} else if(obj.tag == "Fence") {
								obj.GetComponent<Fence>().ShowFence();
							} else {
								obj.GetComponent<BuildStructure>().Show();
							}
						}
					}
				}
			}
		} else {		
			for (int x = 0; x < worldSize.x; x++) {
				for (int z = 0; z < worldSize.z; z++) {	
					
					// Showing layer n covers the fullStone layer n - 1 beneath it, so that layer's
					// renderer is turned off.
					if(shownZLevel >= 1 && chunkArray[x, shownZLevel - 1, z].fullStone)	{
						chunkArray[x, shownZLevel - 1, z].chunkObj.renderer.enabled = false;
					}
					
					chunkArray[x, shownZLevel, z].chunkObj.renderer.enabled = true;
					
					foreach(Transform obj in chunkArray[x, shownZLevel, z].chunkObj.transform) {
						if(obj.tag == "Tree") {
							obj.GetComponent<TreeFlora>().ShowTree();
						} else if(obj.tag == "Shrub") {
							obj.GetComponent<Shrub>().ShowShrub();
						} else if(obj.tag == "Crop") {
							obj.renderer.enabled = true;
						} else if(obj.tag == "Fence") {
							obj.GetComponent<Fence>().ShowFence();
						} else {
							obj.GetComponent<BuildStructure>().Show();
						}
					}
				}
			}
		}
		
		// Example: 4 becomes 5 after layer 4 is shown; showAll instead jumps straight to
		// worldSize.y.
		shownZLevel++;
		
		if(showAll || shownZLevel > worldSize.y) {
			shownZLevel = (int)worldSize.y;
		}
	}
}
