/*
 * Drives a 5 by 5 placement marker that follows the mouse over the voxel terrain. Each frame,
 * Update rebuilds the marker mesh from the heights grid. While selecting, CheckPosition picks the
 * block under the mouse, snaps the marker to it, samples the height and block id of each column in
 * the grid, and sets goodPosition and the marker material. Because the mesh is built before the
 * check, a new height sample shows up in the mesh on the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class StartSelector : MonoBehaviour {
	
	public Transform worldMgrObj;
	public Transform chunkMgrObj;
	public Transform GUIMgrObj;
	
	public bool goodPosition;
	public bool selecting;
	
	public Material goodTex;
	public Material badTex;
	
	public List<Vector3> newVertices;
	public List<int> newTriangles;
	public float voxelSize;
	
	
	
	public int[,] heights;

	// Use this for initialization
	void Start () {
	   
	   heights = new int[5,5];
	
	}
	
	// Update is called once per frame
	void Update () {
		CreateSelectorMesh();
		
		if(selecting)
		{
			CheckPosition();
		}
	}
	
	public void CheckPosition()
	{
		Vector3[] vects = null;
		RaycastHit hit;
			
			// A hit on a PickPlane-tagged object restarts the voxel pick at the hit point, along
			// the camera-to-hit direction. Any other hit, or no hit, picks from the camera along
			// the mouse ray.
			if(Physics.Raycast(Camera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit)) 
			{
				if((hit.transform as Transform).tag == "PickPlane")
				{
				Vector3 direction = hit.point - Camera.mainCamera.transform.position;
				direction = direction.normalized;
				
			
				vects = ((chunkMgrObj as Transform).GetComponent<ChunkManager>().Pick(hit.point, direction, true));
				}
				else
				{
				vects = ((chunkMgrObj as Transform).GetComponent<ChunkManager>().Pick(Camera.mainCamera.transform.position, 
							Camera.mainCamera.ScreenPointToRay(Input.mousePosition).direction, true));
				}
			}
			else
			{
			vects = ((chunkMgrObj as Transform).GetComponent<ChunkManager>().Pick(Camera.mainCamera.transform.position, 
							Camera.mainCamera.ScreenPointToRay(Input.mousePosition).direction, true));
			}
			
			
			
			if(vects == null)
			{
				// With nothing picked, the marker keeps its previous position, heights and
				// material.
				return;
			}
			
			transform.position = (chunkMgrObj as Transform).GetComponent<ChunkManager>().GetWorldPosition(vects[0],vects[1]);
			
			// y is forced to 0; the column samples below start from topHeight instead.
			transform.position = new Vector3(transform.position.x, 0, transform.position.z);
			
			bool good = true;
			for(int i = -2; i < 3; i++)
			{
				for(int j = -2; j < 3; j++)
				{
			// Casts straight down from topHeight through the column i, j voxels away, so the grid
			// spans -2 to +2 voxels around the marker.
			vects = ((chunkMgrObj as Transform).GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x + i*voxelSize, (worldMgrObj as Transform).GetComponent<WorldManager>().topHeight, transform.position.z + j*voxelSize), 
							Vector3.down, false));
			
			// A column beyond the world's edge makes the area bad.
			if(vects == null)
			{
				good = false;
				continue;
			}
							
			heights[i + 2, j + 2] = (int)vects[0].y;
			
			int id = ((chunkMgrObj as Transform).GetComponent<ChunkManager>().GetBlockAtPosition(vects[0],vects[1], Vector3.zero, false));
			
			// Any column whose block id is above 8 marks the whole area bad.
			if(id > 8)
			{
				good = false;
			}
				}
			}
			
			goodPosition = good;
			if(good)
			{
				RenderGood();
			}
			else
			{
				RenderBad();
			}
	}
	
	public void RenderGood()
	{
		
		(transform as Transform).renderer.material = goodTex;
	
	}
	public void RenderBad()
	{
		(transform as Transform).renderer.material = badTex;
	
	}
	
	public void CreateSelectorMesh()
	{
		
		(transform).GetComponent<MeshFilter>().mesh.Clear();
		// Make a new mesh and assign it to our mesh filter.
		Mesh mesh = new Mesh();
		(transform).GetComponent<MeshFilter>().mesh = mesh;
		
		for(int i = -2; i < 3; i++)
		{
			for(int j = -2; j < 3; j++)
			{
		float offsetX = i*voxelSize-0.1f;
		float offsetZ = j*voxelSize-0.1f;
		
		// Lowers the quad by topHeight and raises it by the sampled height in voxels.
		float height = -(worldMgrObj as Transform).GetComponent<WorldManager>().topHeight + heights[i+2,j+2]*voxelSize - 0.08f;
		
		newVertices.Add(new Vector3(0, voxelSize, 0) + new Vector3(offsetX,height,offsetZ));

		newVertices.Add(new Vector3(0, voxelSize, voxelSize) + new Vector3(offsetX,height,offsetZ));          

		newVertices.Add(new Vector3(voxelSize,voxelSize, voxelSize) + new Vector3(offsetX,height,offsetZ));          

		newVertices.Add(new Vector3(voxelSize,voxelSize, 0) + new Vector3(offsetX,height,offsetZ));
		
		
		// Read after the four adds, so this quad's vertices are count-4 to count-1; the first quad
		// gets indices 0,1,2 and 2,3,0.
		int firstTriCoor = newVertices.Count;
		
        	newTriangles.Add(firstTriCoor - 4);
			newTriangles.Add(firstTriCoor - 3);
			newTriangles.Add(firstTriCoor - 2);
			newTriangles.Add(firstTriCoor - 2); 
			newTriangles.Add(firstTriCoor - 1);  
			newTriangles.Add(firstTriCoor - 4);  

		
			}
		} 
		
		// Assign our mesh our new vertices and triangles.
		mesh.vertices = newVertices.ToArray();
		mesh.triangles = newTriangles.ToArray(); 
		   
		// Auto-calculate vertex normals from the mesh.
		mesh.RecalculateNormals();

		// Assign bounds.
		mesh.RecalculateBounds();
		
		// Clear our vertices and triangles each frame.
		newVertices.Clear();
		// Clearing both lists lets the next call start indices from 0 again.
		newTriangles.Clear();
	}
}
