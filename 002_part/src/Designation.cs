/*
 * Holds one player-marked zone as parallel lists of chunk and block coordinates, and for farm
 * zones drives crop growth. AddBlock fills the lists; for farms each entry also gets a farmState
 * value. Update calls GrowFarms, which advances those values on a timer and pauses them at fixed
 * stages. Workers, sent through FindClosestBlock and CheckForFarmWork, resume the paused stages
 * through ProcessBlock. Planting and harvest edit the world through ChunkManager and spend seed
 * counts from ResourceManager. Farm and road zones can be written to, and rebuilt from,
 * slash-separated save lines, and RemoveDesignation tears the zone down.
 */
using UnityEngine;
using System.Collections.Generic;

public class Designation : MonoBehaviour {

	/// <summary>
	/// Zone kind from 1 to 7; Start picks a material from it, Update grows crops only for 3, and
	/// RightClick and RemoveDesignation act only on 3 and 6.
	/// </summary>
	public int designType;
	/// <summary>
	/// Block coordinates inside their chunk; entry i pairs with chunks[i] and, for farms, with
	/// farmState[i].
	/// </summary>
	public List<Vector3> blocks;
	public List<Vector3> chunks;
	/// <summary>
	/// Per-block farm stage: -99 means unplanted, 0 and above means growing, and any other negative
	/// value means growth is paused until ProcessBlock flips its sign.
	/// </summary>
	public List<int> farmState;
	public List<Transform> workers;
	public int tile;
	public int crop;
	public float growthRate;
	public bool replant;
	public Transform designMgrObj;
	public Transform chunkMgrObj;
	public int designerIndex;
	public Material matBuild;
	public Material matMine;
	public Material matFarm;
	public Material matStock;
	public Material matShop;
	public Material matRoad;
	public Material matHall;
	public Vector3[] workArray;
	/// <summary>
	/// Accumulates growthRate per second; GrowFarms runs one growth step each time it reaches 40.
	/// </summary>
	public float farmCounter;

	public Transform debugGizmo;
	public List<Transform> edgeGizmos;
	public List<Transform> meetGizmos;


	//Use this for initialization
	void Start () {
		farmCounter=0;
		// Types outside 1 to 7 keep whatever material the renderer already has.
		if(designType==1){
			renderer.material=matBuild;
		}
		else if(designType==2){
			renderer.material=matMine;
		}
		else if(designType==3){
			renderer.material=matFarm;
		}
		else if(designType==4){
			renderer.material=matStock;
		}
		else if(designType==5){
			renderer.material=matShop;
			// Shop zones also get a thin, tall 0.2 by 10 by 0.2 collider.
			transform.GetComponent<BoxCollider>().size=new Vector3(0.2f,10,0.2f);
		}
		else if(designType==6){
			renderer.material=matRoad;
		}
		else if(designType==7){
			renderer.material=matHall;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(designType==3){
			GrowFarms();
		}
	}
	
	/// <summary>
	/// Overwrites designType on every call; farms start each block at -99 so farmState stays
	/// index-aligned with blocks and chunks.
	/// </summary>
	public void AddBlock(Vector3 chunk, Vector3 block,int type){
		blocks.Add(block);
		chunks.Add(chunk);
		designType=type;
		if(type==3){
			farmState.Add(-99);	
		}
	}
	
	/// <summary>
	/// True only when the same chunk and block pair sits at one index, so equal block coordinates
	/// in another chunk do not count.
	/// </summary>
	public bool CheckDuplicateZone(Vector3 chunk, Vector3 block){
		for(int i=0;i<chunks.Count;i++){
			if(chunks[i]==chunk){
				if(blocks[i]==block){
					return true;
				}
			}
		}
		return false;
	}
		
	/// <summary>
	/// Handles a worker finishing at the block with index block. Returns crop only on harvest and
	/// -1 otherwise, including when planting is refused for lack of seed.
	/// </summary>
	public int ProcessBlock(int block, float val){
		int cropType=-1;
		// Any worker of this zone still walking to or working on this block is set idle, because
		// the block's stage is about to change.
		for(int i=0;i<workers.Count;i++){
			if(workers[i].GetComponent<UnitController>().workingDesignation==transform){
				if(workers[i].GetComponent<UnitController>().designationBlock==block){
					if(workers[i].GetComponent<UnitController>().action=="working" ||
						workers[i].GetComponent<UnitController>().action=="walking"){
						workers[i].GetComponent<UnitController>().action="idle";	
					}
				}
			}
		}
		
		// Planting lays block type 40, starts growth at 0 and spends one unit of
		// materials[32+crop], the same slot that CheckFarmResources tests.
		if(farmState[block]==-99){
			if(CheckFarmResources()==false){
				return -1;
			}
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[block],blocks[block],40,true);
			farmState[block]=0;
			designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[32+crop]--;
		}
		else if(farmState[block]==-18){
			chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[block].x,(int)chunks[block].y,(int)chunks[block].z,
				(int)blocks[block].x,(int)blocks[block].y,(int)blocks[block].z,-42);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[block],blocks[block],4,true);
			farmState[block]=-99;
			cropType=crop;
		}
		else{
			// Any other pause, such as -8, becomes 8, so the next GrowFarms step moves it on to 9.
			farmState[block]=-farmState[block];
		}
		return cropType;
	}
	
	/// <summary>
	/// Each step raises every non-negative stage by one; the per-crop branches differ only in the
	/// object ids they place. With growthRate 10 the counter reaches 40 after 4 seconds. Stages 4,
	/// 8, 12, 15 and 18 turn negative and wait for work. Stage 7 places a first crop object, and 14
	/// swaps it for a second. A crop value outside 0 to 7 leaves every stage unchanged.
	/// </summary>
	public void GrowFarms(){
		farmCounter+=(growthRate*Time.deltaTime);
		if(farmCounter<40){
			return;	
		}
		// The counter resets to zero instead of subtracting 40, so any excess above 40 from the
		// last frame is dropped.
		farmCounter=0;
		if(crop==0){
			for(int i=0;i<farmState.Count;i++){
				// Negative stages, including unplanted -99, are skipped until ProcessBlock makes
				// them non-negative.
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						// Flipping before the 7 and 14 checks cannot clash with them, because 7
						// and 14 are never flipped.
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-55,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-55);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-56,false);
					}
				}
			}
		}
		else if(crop==1){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-41,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-41);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-42,false);
					}
				}
			}
		}
		else if(crop==2){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-43,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-43);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-44,false);
					}
				}
			}
		}
		else if(crop==3){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-51,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-51);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-52,false);
					}
				}
			}
		}
		else if(crop==4){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-47,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-47);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-48,false);
					}
				}
			}
		}
		else if(crop==5){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-45,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-45);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-46,false);
					}
				}
			}
		}
		else if(crop==6){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-53,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-53);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-54,false);
					}
				}
			}
		}
		else if(crop==7){
			for(int i=0;i<farmState.Count;i++){
				if(farmState[i]>=0){
					farmState[i]++;
					if(farmState[i]==4 || farmState[i]==8 || farmState[i]==12 || farmState[i]==15 || farmState[i]==18){
						farmState[i]=-farmState[i];
					}
					if(farmState[i]==7){
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-49,false);
					}
					if(farmState[i]==14){
						chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-49);
						chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],-50,false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Hands a farm or road zone to the matching GUIManager slot; other types do nothing.
	/// </summary>
	public void RightClick(){
		if(designType==3){
			chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().farmDesign=transform;
		}
		else if(designType==6){
			chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().roadDesign=transform;
		}
	}
	
	/// <summary>
	/// Adds the worker once; a repeat call with the same transform is ignored.
	/// </summary>
	public void AddWorker(Transform worker){
		if(workers.Count>0){
			for(int i=0;i<workers.Count;i++){
				if(workers[i]==worker){
					return;
				}
			}
		}
		workers.Add(worker);
	}
	
	/// <summary>
	/// For farms, detaches every worker and pauses it for half a second. It then restores block
	/// type 4 on every block, first clearing the object on any block whose stage magnitude is above
	/// 6, meaning it passed stage 7. The GameObject is destroyed for every type.
	/// </summary>
	public void RemoveDesignation(){
		if(designType==3){
			designMgrObj.GetComponent<DesignManager>().RemoveDesignation(3,designerIndex);
			int i=0;
			if(workers.Count>0){
				for(i=0;i<workers.Count;i++){
					workers[i].GetComponent<UnitController>().workingDesignation=null;
					workers[i].GetComponent<UnitController>().Wait(0.5f);
				}
			}
			for(i=0;i<farmState.Count;i++){
				if(Mathf.Abs(farmState[i])>6){
					chunkMgrObj.GetComponent<ChunkManager>().RemoveObj((int)chunks[i].x,(int)chunks[i].y,(int)chunks[i].z,(int)blocks[i].x,(int)blocks[i].y,(int)blocks[i].z,-42);
				}
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i],blocks[i],4,false);
			}
			// After the loop i equals farmState.Count, so this lays the last block again with the
			// true flag that the loop does not pass; it needs at least one block.
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunks[i-1],blocks[i-1],4,true);	
		}
		else if(designType==6){
			designMgrObj.GetComponent<DesignManager>().RemoveDesignation(6,designerIndex);
		}
		Destroy(gameObject);
	}
	
	public void RemoveWorker(Transform worker){
		if(workers.Count>0){
			for(int i=0;i<workers.Count;i++){
				if(workers[i]==worker){
					workers.RemoveAt(i);
				}
			}
		}
	}
	
	/// <summary>
	/// Returns null when nothing qualifies; otherwise returns chunk, block and the block index
	/// packed into x of a third vector. Blocks 1000 or more units away are never chosen.
	/// </summary>
	public Vector3[] FindClosestBlock(Vector3 position){
		int closestIndex=-1;
		float closestDist=1000;
		for(int i=0;i<blocks.Count;i++){
			bool isTaken=false;
			float dist=Vector3.Distance(position,chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunks[i],blocks[i]));
			if(dist<closestDist){
				//make sure nobody else is going to the same area.
				for(int j=0;j<workers.Count;j++){
					// A block counts as taken when any listed worker has its index as
					// designationBlock.
					if(workers[j]!=null && workers[j].GetComponent<UnitController>().designationBlock==i){
						isTaken=true;
						break;
					}
				}
				if(isTaken==false){
					// Eligible blocks are paused stages waiting for work, or unplanted ones when
					// replant is on and seed remains.
					if((farmState[i]<0 && farmState[i]!=-99) ||
						(farmState[i]==-99 && CheckFarmResources() && replant==true )){
						closestIndex=i;
						closestDist=dist;
					}
				}
			}
		}
		if(closestIndex<0){
			return null;	
		}
		return new Vector3[]{chunks[closestIndex],blocks[closestIndex],new Vector3(closestIndex,0,0)};
	}

	public void GetHallRoads(){
	}
	
	/// <summary>
	/// Marks each block on the world's outer boundary: block 0 in the first chunk along x or z, or
	/// block 31 in the last chunk along that axis. A corner block gets a single gizmo, because the
	/// checks only set a flag.
	/// </summary>
	public void GetWorldRoads(){
		for(int i=0;i<chunks.Count;i++){
			bool isEdge=false;
			if(chunks[i].x==0){
				if(blocks[i].x==0){
					isEdge=true;
				}
			}
			if(chunks[i].x==chunkMgrObj.GetComponent<ChunkManager>().worldSize.x-1){
				if(blocks[i].x==31){
					isEdge=true;
				}
			}
			if(chunks[i].z==0){
				if(blocks[i].z==0){
					isEdge=true;
				}
			}
			if(chunks[i].z==chunkMgrObj.GetComponent<ChunkManager>().worldSize.z-1){
				if(blocks[i].z==31){
					isEdge=true;
				}
			}
			if(isEdge==true){
				// The gizmo sits 0.2 above the block, is parented to this zone and is also
				// registered in DesignManager.edgeRoads.
				Transform gztf=(Transform)Instantiate(debugGizmo,chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunks[i],blocks[i])+new Vector3(0,0.2f,0),Quaternion.identity);
				gztf.parent=transform;
				edgeGizmos.Add(gztf);
				designMgrObj.GetComponent<DesignManager>().edgeRoads.Add(gztf);
			}
		}
	}
	
	/// <summary>
	/// Uses the same eligibility test as FindClosestBlock, without the distance or worker checks,
	/// and returns on the first match.
	/// </summary>
	public bool CheckForFarmWork(){
		for(int i=0;i<blocks.Count;i++){
			if((farmState[i]<0 && farmState[i]!=-99) ||
				(farmState[i]==-99 && CheckFarmResources() && replant==true )){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Seed for crop c lives at materials[32+c]; a count of exactly zero, or a crop outside 0 to 7,
	/// returns false.
	/// </summary>
	public bool CheckFarmResources(){
		if(crop==0){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[32]==0){
				return false;	
			}
		}
		else if(crop==1){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[33]==0){
				return false;	
			}
		}
		else if(crop==2){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[34]==0){
				return false;	
			}
		}
		else if(crop==3){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[35]==0){
				return false;	
			}
		}
		else if(crop==4){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[36]==0){
				return false;	
			}
		}
		else if(crop==5){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[37]==0){
				return false;	
			}
		}
		else if(crop==6){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[38]==0){
				return false;	
			}
		}
		else if(crop==7){
			if(designMgrObj.GetComponent<DesignManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[39]==0){
				return false;	
			}
		}
		else{
			return false;
		}

			
		return true;
	}
	
	/// <summary>
	/// Fields are joined by '/', with a trailing '/' at the end. The order is position xyz, scale
	/// xyz, crop, replant, count, then count stages, count blocks as x,y,z and count chunks as
	/// x,y,z.
	/// </summary>
	public string GetFarmSaveLine(){
		string line=string.Empty;
		line+=transform.position.x+"/"+transform.position.y+"/"+transform.position.z+"/";
		line+=transform.localScale.x+"/"+transform.localScale.y+"/"+transform.localScale.z+"/";
		line+=crop+"/";
		line+=replant+"/";
		line+=string.Empty+farmState.Count+"/";
		for(int i=0;i<farmState.Count;i++){
			line+=string.Empty+farmState[i]+"/";	
		}
		for(int i=0;i<blocks.Count;i++){
			line+=string.Empty+blocks[i].x+","+blocks[i].y+","+blocks[i].z+"/";	
		}
		for(int i=0;i<chunks.Count;i++){
			line+=string.Empty+chunks[i].x+","+chunks[i].y+","+chunks[i].z+"/";	
		}
		return line;
	}
	
	/// <summary>
	/// Uses the same layout as the farm line but leaves out crop, replant and stages, so the count
	/// sits at index 6.
	/// </summary>
	public string GetRoadSaveLine(){
		string line=string.Empty;
		line+=transform.position.x+"/"+transform.position.y+"/"+transform.position.z+"/";
		line+=transform.localScale.x+"/"+transform.localScale.y+"/"+transform.localScale.z+"/";
		line+=string.Empty+blocks.Count+"/";
		for(int i=0;i<blocks.Count;i++){
			line+=string.Empty+blocks[i].x+","+blocks[i].y+","+blocks[i].z+"/";	
		}
		for(int i=0;i<chunks.Count;i++){
			line+=string.Empty+chunks[i].x+","+chunks[i].y+","+chunks[i].z+"/";	
		}
		return line;
	}
	
	/// <summary>
	/// Appends to the existing lists and assumes that blocks and chunks each hold as many entries
	/// as farmState. With count 2, stages sit at 9 and 10, blocks at 11 and 12, and chunks at 13
	/// and 14. Block and chunk parts are read with int.Parse, so they must be whole numbers.
	/// </summary>
	public void LoadFarmSaveLine(string line){
		string[] lineArray=line.Split("/"[0]);
		//0,1,2 t.pos		3,4,5 t.scale		6. crop		7. replanting		8. count		9-ct2 farmState
		transform.position=new Vector3(float.Parse(lineArray[0]),float.Parse(lineArray[1]),float.Parse(lineArray[2]));
		transform.localScale=new Vector3(float.Parse(lineArray[3]),float.Parse(lineArray[4]),float.Parse(lineArray[5]));
		crop=int.Parse(lineArray[6]);
		replant=bool.Parse(lineArray[7]);
		//load the block states first
		int count=int.Parse(lineArray[8]);
		for(int i=0;i<count;i++){
			farmState.Add(int.Parse(lineArray[9+i]));	
		}
		for(int i=0;i<count;i++){
			string[] split=lineArray[9+count+i].Split(","[0]);
			blocks.Add(new Vector3(int.Parse(split[0]),int.Parse(split[1]),int.Parse(split[2])));
		}
		for(int i=0;i<count;i++){
			string[] split=lineArray[9+count+count+i].Split(","[0]);
			chunks.Add(new Vector3(int.Parse(split[0]),int.Parse(split[1]),int.Parse(split[2])));
		}
	}
	
	/// <summary>
	/// Reads the layout written by GetRoadSaveLine: blocks start at 7 and chunks at 7+count, and
	/// both are appended to the current lists.
	/// </summary>
	public void LoadRoadSaveLine(string line){
		string[] lineArray=line.Split("/"[0]);
		//0,1,2 t.pos		3,4,5 t.scale		6. blockscount
		transform.position=new Vector3(float.Parse(lineArray[0]),float.Parse(lineArray[1]),float.Parse(lineArray[2]));
		transform.localScale=new Vector3(float.Parse(lineArray[3]),float.Parse(lineArray[4]),float.Parse(lineArray[5]));
		int count=int.Parse(lineArray[6]);
		for(int i=0;i<count;i++){
			string[] split=lineArray[7+i].Split(","[0]);
			blocks.Add(new Vector3(int.Parse(split[0]),int.Parse(split[1]),int.Parse(split[2])));
		}
		for(int i=0;i<count;i++){
			string[] split=lineArray[7+count+i].Split(","[0]);
			chunks.Add(new Vector3(int.Parse(split[0]),int.Parse(split[1]),int.Parse(split[2])));
		}
	}
	
}
