/*
 * Chooses a fence model and yaw from whether each of the four horizontal neighbour blocks is also
 * a fence (block id -19), queried through ChunkManager. On Start the flags and rotation are reset
 * and the neighbours are checked. Each neighbouring fence is told to recheck itself, so both ends
 * of a new join update their shape.
 */
using UnityEngine;

public class Fence : MonoBehaviour {

	public Vector3 chunkPos;
	public Vector3 blockPos;
	public Transform chunkMgrObj;

	public int rotation;
	public bool fenceNorth;
	public bool fenceSouth;
	public bool fenceEast;
	public bool fenceWest;
	
	void Start(){
		rotation = 0;
		
		fenceNorth = false;
		fenceSouth = false;
		fenceEast = false;
		fenceWest = false;
		ShowFence();
	}
	
	void Update(){
		
	}
	
	public void CheckNeighbors(bool init){
		// West is -x, east +x, south -z and north +z, relative to this block in its chunk.
		if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(chunkPos, blockPos, new Vector3(-1, 0, 0), false) == -19){					
			fenceWest = true;
			// Only the first call passes init true; neighbours are called with false so they
			// update themselves without calling back into this fence again.
			if(init){

				Transform goTemp = chunkMgrObj.GetComponent<ChunkManager>().GetObjAtPosition(chunkPos, blockPos, new Vector3(-1, 0, 0));
				goTemp.GetComponent<Fence>().CheckNeighbors(false);
			}
		}
		if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(chunkPos, blockPos, new Vector3(1, 0, 0), false) == -19){
			
			fenceEast = true;
			if(init){
				Transform goTemp = chunkMgrObj.GetComponent<ChunkManager>().GetObjAtPosition(chunkPos, blockPos, new Vector3(1, 0, 0));
				goTemp.GetComponent<Fence>().CheckNeighbors(false);
			}
		}
		if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(chunkPos, blockPos, new Vector3(0, 0, -1), false) == -19){
			
			fenceSouth = true;
			if(init){
				Transform goTemp = chunkMgrObj.GetComponent<ChunkManager>().GetObjAtPosition(chunkPos, blockPos, new Vector3(0, 0, -1));
				goTemp.GetComponent<Fence>().CheckNeighbors(false);
			}
		}
		if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(chunkPos, blockPos, new Vector3(0, 0, 1), false) == -19){
			
			fenceNorth = true;
			if(init){
				Transform goTemp = chunkMgrObj.GetComponent<ChunkManager>().GetObjAtPosition(chunkPos, blockPos, new Vector3(0, 0, 1));		
				goTemp.GetComponent<Fence>().CheckNeighbors(false);
			}
		}
		
		SetProperRotation();
	}
	
	/// <summary>
	/// Corners: north+east 0, north+west 270, south+east 90, south+west 180 degrees, with east
	/// checked before west. A lone north or south neighbour turns the straight piece 90 degrees;
	/// otherwise rotation keeps its current value.
	/// </summary>
	public void SetProperRotation(){
		if(fenceNorth){
			
			if(fenceEast){
				ShowFence3(0);
			} else if(fenceWest){
				ShowFence3(270);
			} else {
				ShowFence1();
				rotation = 90;
			}
			
		} else if(fenceSouth){
			if(fenceEast){
				ShowFence3(90);
			} else if(fenceWest){
				ShowFence3(180);
			} else{
				ShowFence1();
				
				rotation = 90;
			}
		} else {
			ShowFence1();	
		}
		
		Vector3 rot = transform.eulerAngles;
		rot.y = rotation;
		transform.eulerAngles = rot;
		
	}
	
	public void ShowFence1(){
		Renderer[] rs = transform.Find("FENCE01").GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs){
			r.enabled = true;
		}
	}
	
	/// <summary>
	/// Hides every child renderer, including the straight piece, before showing only the FENCE03
	/// corner model.
	/// </summary>
	public void ShowFence3(int angle){
		rotation = angle;
		
		Renderer[] rs = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs){
			r.enabled = false;
		}
		
		rs = transform.Find("FENCE03").GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rs){
			r.enabled = true;
		}
		
	}
	
	public void ShowFence(){
		CheckNeighbors(true);
	}
}
