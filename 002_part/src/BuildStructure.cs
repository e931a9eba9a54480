/*
 * Runs one placeable structure from placement preview to built object and removal. While choosing,
 * Update lets the player turn it in 90-degree steps and CheckPositions tests the rotated footprint
 * against the chunk blocks. Once the structure is placed but unbuilt, Update rechecks placement
 * and resources every second and tints the model blue, yellow or red. Build spends the resources,
 * writes the footprint into the chunks with AddBlocks and registers the structure with the
 * crafting manager; DeConstruct, CancelConstruction and KickDoorOpen clear or replace it. The
 * footprint lists, stand offsets and the startingChunk/startingBlock pair are shared by the
 * placement, building and pathing methods, and Init must run before them because it fills the
 * footprint lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildStructure : MonoBehaviour {
	
	public string structureName;
	public int resourceObjIndex;
	public string[] crafters;
	/// <summary>
	/// resourceTypes and resourceAmounts are parallel arrays: entry i is an index into the resource
	/// manager's materials and the amount needed, so resourceAmounts must be at least as long as
	/// resourceTypes.
	/// </summary>
	public int[] resourceTypes;
	public int[] resourceAmounts;
	public int craftingTime;
	public int expAwarded;
	
	/// <summary>
	/// Selects the footprint list. The recognised values are LUL, LDL, 3X2, 3X1, D3X1, 1X1, 3X9 and
	/// 5X5. Any other value gives an empty footprint, so the placement checks pass and AddBlocks
	/// writes only the D3X1 extras, if any.
	/// </summary>
	public string shape;
	/// <summary>
	/// Offsets, in blocks from startingBlock, of where a unit stands to work, before rotation; x
	/// maps to world x and y to world z.
	/// </summary>
	public Vector2[] standPos;
	
	public Texture2D tile;
	public Material textures;
	public Material transBlue;
	public Material transRed;
	public Material transYellow;
	
	public bool beingBuilt;
	public bool beingUsed;
	public bool canBuild;
	
	/// <summary>
	/// True while the player is still positioning the structure; Update then follows the rotate key
	/// and placement checks instead of running the build-site loop.
	/// </summary>
	public bool choosing;
	public bool enoughResources;
	public bool isBuilt;
	
	public bool coalFuel;
	public bool woodFuel;
	public bool hasFuel;
	/// <summary>
	/// Set to 1 by each refuel and lowered by UseFuel.
	/// </summary>
	public float fuelLevel;
	
	public float bedQuality;
	
	/// <summary>
	/// Chunk coordinates, and the block inside that chunk (0 to 31 on x and z), that all footprint
	/// and stand offsets are measured from.
	/// </summary>
	public Vector3 startingChunk;
	public Vector3 startingBlock;
	public string givenName;
	public float health;
	/// <summary>
	/// Burn time left for a campfire; Build sets it to 5 and Campfire lowers it every frame.
	/// </summary>
	public float fire;
	
	/// <summary>
	/// Slot given by the crafting manager. Build and DeConstruct replace it with the manager's
	/// return values, and CancelConstruction passes it back.
	/// </summary>
	public int arrayPos;
	/// <summary>
	/// Yaw in degrees. Update only produces 0, 90, 180 and 270, and the offset rotation code only
	/// handles these four.
	/// </summary>
	public int rotation;
	public Transform crafter;
	
	public Transform craftMgrObj;
	public Transform chunkMgrObj;
	public Transform GUIMgrObj;
	public Transform optionsMgrObj;
	public GameObject doorFrameObj;
	
	/// <summary>
	/// standPos after rotation by ParseStandPos; GetWorkingPositions reads it, so ParseStandPos
	/// must have run first.
	/// </summary>
	public Vector2[] standPos2;
	
	/// <summary>
	/// Seconds gathered since the last build-site check in Update.
	/// </summary>
	public float resourceCheck;
	/// <summary>
	/// Footprint offsets per shape, in blocks from startingBlock, with y standing for world z. Init
	/// only appends to these lists, so they must already exist, and each call to Init adds another
	/// full set.
	/// </summary>
	public List<Vector2> LULBlocks;
	public List<Vector2> LDLBlocks;
	public List<Vector2> DX31Blocks;
	public List<Vector2> X31Blocks;
	public List<Vector2> X32Blocks;
	public List<Vector2> X39Blocks;
	public List<Vector2> X55Blocks;
	public List<Vector2> X11Blocks;
	
	/// <summary>
	/// Flags written out by GetSaveLine; stonemason is also passed to DeConstruct as its rebuild
	/// flag when health runs out.
	/// </summary>
	public bool stonemason;
	public bool blacksmith;
	public bool tailor;
	public bool carpenter;
	
	public bool archer;
	public bool infantry;
	public bool fisherman;
	public bool woodchopper;
	public bool builder;
	public bool miner;
	public bool farmer;
	public bool herder;
	public bool forager;
	public bool trader;
	public bool engineer;
	
	// Beds
	public bool bedOwned;
	public bool bedFree;
	public bool bedAssigned;
	public Transform sleeper;
	
	public string ownerName;
	
	void Start () {
	}
	
	/// <summary>
	/// Needs chunkMgrObj set, because the options manager is reached through the chunk manager's
	/// world manager. When blue is true the model is tinted with transBlue; otherwise bedFree is
	/// set.
	/// </summary>
	public void Init(bool blue)
	{
		optionsMgrObj = chunkMgrObj.GetComponent<ChunkManager>().worldMgrObj.GetComponent<WorldManager>().optionsMgrObj;
		if(blue)
			RenderBlue();
		else
			bedFree = true;
		
		if(transform.tag == "Ballista")
			GetComponent<Ballista>().GUIMgrObj = GUIMgrObj;

		LULBlocks.Add(new Vector2(0,0));
		LULBlocks.Add(new Vector2(0,-1));
		LULBlocks.Add(new Vector2(0,1));
		LULBlocks.Add(new Vector2(-1,1));
		
		LDLBlocks.Add(new Vector2(0,0));
		LDLBlocks.Add(new Vector2(0,-1));
		LDLBlocks.Add(new Vector2(0,1));
		LDLBlocks.Add(new Vector2(-1,-1));
		
		X32Blocks.Add(new Vector2(0,0));
		X32Blocks.Add(new Vector2(0,1));
		X32Blocks.Add(new Vector2(-1,1));
		X32Blocks.Add(new Vector2(1,1));
		X32Blocks.Add(new Vector2(1,0));
		X32Blocks.Add(new Vector2(-1,0));
		
		// 27 offsets: x from -1 to 1 for each y from -4 to 4, a three-by-nine block.
		X39Blocks.Add(new Vector2(0,0));
		X39Blocks.Add(new Vector2(-1,0));
		X39Blocks.Add(new Vector2(1,0));
		X39Blocks.Add(new Vector2(0,1));
		X39Blocks.Add(new Vector2(-1,1));
		X39Blocks.Add(new Vector2(1,1));
		X39Blocks.Add(new Vector2(0,2));
		X39Blocks.Add(new Vector2(-1,2));
		X39Blocks.Add(new Vector2(1,2));
		X39Blocks.Add(new Vector2(0,3));
		X39Blocks.Add(new Vector2(-1,3));
		X39Blocks.Add(new Vector2(1,3));
		X39Blocks.Add(new Vector2(0,4));
		X39Blocks.Add(new Vector2(-1,4));
		X39Blocks.Add(new Vector2(1,4));
		X39Blocks.Add(new Vector2(0,-1));
		X39Blocks.Add(new Vector2(-1,-1));
		X39Blocks.Add(new Vector2(1,-1));
		X39Blocks.Add(new Vector2(0,-2));
		X39Blocks.Add(new Vector2(-1,-2));
		X39Blocks.Add(new Vector2(1,-2));
		X39Blocks.Add(new Vector2(0,-3));
		X39Blocks.Add(new Vector2(-1,-3));
		X39Blocks.Add(new Vector2(1,-3));
		X39Blocks.Add(new Vector2(0,-4));
		X39Blocks.Add(new Vector2(-1,-4));
		X39Blocks.Add(new Vector2(1,-4));
		
		// 17 offsets. The centre column holds only (0,0); the other cells fill x -2 to 2 on rows
		// -1 to 1, plus x of plus or minus 1 on rows 2 and -2.
		X55Blocks.Add(new Vector2(0,0));
		X55Blocks.Add(new Vector2(-2,0));
		X55Blocks.Add(new Vector2(-1,0));
		X55Blocks.Add(new Vector2(1,0));
		X55Blocks.Add(new Vector2(2,0));
		X55Blocks.Add(new Vector2(-1,-2));
		X55Blocks.Add(new Vector2(1,-2));
		X55Blocks.Add(new Vector2(-2,-1));
		X55Blocks.Add(new Vector2(-1,-1));
		X55Blocks.Add(new Vector2(1,-1));
		X55Blocks.Add(new Vector2(2,-1));
		X55Blocks.Add(new Vector2(-1,2));
		X55Blocks.Add(new Vector2(1,2));
		X55Blocks.Add(new Vector2(-2,1));
		X55Blocks.Add(new Vector2(-1,1));
		X55Blocks.Add(new Vector2(1,1));
		X55Blocks.Add(new Vector2(2,1));
		
		X31Blocks.Add(new Vector2(1,0));
		X31Blocks.Add(new Vector2(0,0));
		X31Blocks.Add(new Vector2(-1,0));
		
		// Only the two side cells; the centre cell is handled by the separate D3X1 branches in
		// AddBlocks and CheckPositions.
		DX31Blocks.Add(new Vector2(1,0));
		DX31Blocks.Add(new Vector2(-1,0));
		
		X11Blocks.Add(new Vector2(0,0));
	}
	
	void Update () {
		
		if(choosing){
			if(transform.tag == "Door")
				animation.CrossFade("openloop", 0.1f);

			if(GUIMgrObj.GetComponent<GUIManager>().optionsMgrObj.GetComponent<options>().GetStructureRotateKey())
			{
				// Each key press adds 90 degrees, and 360 wraps back to 0, so rotation cycles
				// through 0, 90, 180 and 270.
				rotation += 90;
				if(rotation > 359)
					rotation = 0;
				Vector3 newRot = transform.eulerAngles;
				newRot.y = rotation;
				transform.eulerAngles = newRot;
			}
			// Placement is retested every frame while choosing, so the tint always matches the
			// current position and rotation.
			CheckPositions();
		}
		else if(!isBuilt){
			if(transform.tag == "Door")
				animation.CrossFade("shut", 0.1f);

			// Build-site loop, run at most once a second. A valid site gets AddBlocks(-97) across
			// its footprint and turns blue with enough resources or yellow without; an invalid
			// site turns red.
			resourceCheck += 1*Time.deltaTime;
			if(resourceCheck > 1){
				resourceCheck = 0;
				if(CheckResources()){
					enoughResources = true;
				}
				else{
					enoughResources = false;
				}
				// PostPlaceMentCheck already tints the model blue or red; the lines after it
				// replace blue with yellow when resources are short.
				PostPlaceMentCheck();
				if(canBuild){
					AddBlocks(-97);
					if(enoughResources)
						RenderBlue();
					else
						RenderYellow();
				}
				else
					RenderRed();
			}
		}
		
		// The campfire burn-down runs every frame for either tag, whether the structure is built
		// or not.
		if(base.tag == "Camp Fire" || base.tag == "Campfire")
			Campfire();
		
		if(isBuilt){
			// A built structure stops its sound while the game is paused (timeScale 0). Otherwise
			// a silent source is restarted at the options volume, but only for the Camp Fire tag
			// with fire left or for a Forge with fuel.
			if(GetComponent<AudioSource>() != null && Time.timeScale == 0 ){
				audio.Stop();
			}
			else if(GetComponent<AudioSource>() != null && !audio.isPlaying){
				audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
				if(transform.tag == "Camp Fire" && fire > 0)
					audio.Play();
				else if(transform.tag == "Forge" && hasFuel)
					audio.Play();
			}
		}
	}
	
	/// <summary>
	/// Lighter check for a placed but unbuilt site: only a -99 result from GetBlockAtPosition at
	/// floor level marks the site bad.
	/// </summary>
	public void PostPlaceMentCheck(){
		bool badPlacement = false;
		float newx = 0;
		float newz = 0;
		List<Vector2> curList = new List<Vector2>();
		if(shape == "LUL")
			curList = LULBlocks;
		else if(shape == "LDL")
			curList = LDLBlocks;
		else if(shape == "3X2")
			curList = X32Blocks;
		else if(shape == "3X1")
			curList = X31Blocks;
		else if(shape == "D3X1")
			curList = DX31Blocks;
		else if(shape == "1X1")
			curList = X11Blocks;
		else if(shape == "3X9")
			curList = X39Blocks;
		else if(shape == "5X5")
			curList = X55Blocks;
		
		// newx and newz are corrections added to the unrotated offset. At 90 degrees (x,y) becomes
		// (y,-x), at 270 it becomes (-y,x), at 180 it becomes (-x,-y), and at 0 both stay 0. For
		// example, offset (-1,1) at 90 lands on (1,1).
		for(int i = 0; i < curList.Count; i++)
		{
			if(rotation == 90){
				newx = curList[i].y - curList[i].x;
				newz = -curList[i].y - curList[i].x;
			}
			else if(rotation == 270){
				newx = -curList[i].y - curList[i].x;
				newz = -curList[i].y + curList[i].x;
			}
			else if(rotation == 180){
				newx = curList[i].x*-2;
				newz = curList[i].y*-2;
			}
			// only required to do the floor, the actual structures are a layer above
			
			int curType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(startingChunk, startingBlock, new Vector3(curList[i].x+newx,0,curList[i].y+newz),false);
			
			if(curType == -99)
				badPlacement = true;
		}
		if(badPlacement == false)
		{
			RenderBlue();
			canBuild = true;
		}
		else{
			RenderRed();
			canBuild = false;
		}
	}
	
	public void TakeDamage(int damage)
	{
		// Once health is below 0.1, further hits return at once, so DeConstruct is not triggered
		// again.
		if(health < 0.1f)
			return;
		
		health-=damage;
		if(health <= 0)
		{
			if(tag == "ArcherTarget")
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Archery Target has deteriorated.",null,false);
			else if(tag == "Dummy")
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Training Dummy has deteriorated.",null,false);
			// A target or dummy with stonemason set is turned back into an unbuilt site by
			// DeConstruct; anything else is destroyed.
			DeConstruct(stonemason);
		}
	}
	
	/// <summary>
	/// With load false, one unit of material index 9 is spent for coal or index 2 for wood, coal
	/// checked first, and fuelLevel is refilled to 1; if neither is available, all fuel flags are
	/// cleared. With load true nothing is spent, and hasFuel is only restored from a saved
	/// fuelLevel above 0. The FORGEFIRE particles, sound and Point light child then follow hasFuel,
	/// which is also returned.
	/// </summary>
	public bool Refuel(bool load = false)
	{
		if(!load)
		{
			if(coalFuel && GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[9] > 0)
			{
				GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(9,1,true);
				hasFuel = true;
				fuelLevel = 1f;
			}
			else if(woodFuel && GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[2] > 0)
			{
				GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(2,1,true);
				hasFuel = true;
				fuelLevel = 1f;
			}
			else{
				hasFuel = false;
				coalFuel = false;
				woodFuel = false; 
			}
		}
		else if(fuelLevel > 0)
		{
			hasFuel = true;
		}
		
		if(hasFuel)
		{
			transform.Find("FORGEFIRE").particleSystem.Play();
			audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
			audio.Play();
			transform.Find("Point light").light.enabled = true;
		}
		else
		{
			transform.Find("FORGEFIRE").particleSystem.Stop();
			audio.Stop();
			transform.Find("Point light").light.enabled = false;
		}
		return hasFuel;
	}
	
	public void UseFuel()
	{
		// Coal drops 0.166666 per use and wood 0.25. From 1.0, coal lasts six uses (1 - 6 times
		// 0.166666 is about 0.000004) and wood lasts four, before the level falls under 0.1 and a
		// refuel is tried.
		if(coalFuel)
			fuelLevel -= 0.166666f;
		else
			fuelLevel -= 0.25f;
		if(fuelLevel < 0.1f)
			if(!Refuel(false))
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(givenName+" has run out of fuel.",transform,false);
	}
	
	public void SetStartPositions(Vector3 chunk, Vector3 block)
	{
		// A block y of 0 is moved to y 1 in the chunk below. Then x and z are wrapped into 0 to 31
		// with a single 32-block step: for example, block x 34 becomes 2 with chunk x one higher,
		// and block z -1 becomes 31 with chunk z one lower.
		if(block.y == 0){
			block.y += 1;
			chunk.y -= 1;
		}
		startingChunk = chunk;
		startingBlock = block;
		if(startingBlock.x > 31)
		{
			startingBlock.x-= 32;
			startingChunk.x+= 1;
		}
		else if(startingBlock.x < 0)
		{
			startingBlock.x+= 32;
			startingChunk.x-= 1;
		}
		if(startingBlock.z > 31)
		{
			startingBlock.z-= 32;
			startingChunk.z+= 1;
		}
		else if(startingBlock.z < 0)
		{
			startingBlock.z+= 32;
			startingChunk.z-= 1;
		}
	}
	
	public void GetPosition(){
		// Picks the block 0.1 above the transform's position and uses the returned chunk and block
		// as the start.
		Vector3[] blocka = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x,transform.position.y + 0.1f,transform.position.z));
		startingChunk = blocka[0];
		startingBlock = blocka[1];
	}
	
	/// <summary>
	/// Writes blockIndex over the rotated footprint in the two chunk layers above startingChunk,
	/// each at block y one below startingBlock. D3X1 also fills a third layer and its centre cell,
	/// and with -98 that third layer is written again with -96. Build passes -98, the site loop
	/// -97, and removal 0.
	/// </summary>
	public void AddBlocks(int blockIndex){
		List<Vector2> curList = new List<Vector2>();
		if(shape == "LUL")
			curList = LULBlocks;
		else if(shape == "LDL")
			curList = LDLBlocks;
		else if(shape == "3X2")
			curList = X32Blocks;
		else if(shape == "3X9")
			curList = X39Blocks;
		else if(shape == "3X1")
			curList = X31Blocks;
		else if(shape == "D3X1")
			curList = DX31Blocks;
		else if(shape == "1X1")
			curList = X11Blocks;
		else if(shape == "5X5")
			curList = X55Blocks;
		
		for(int i = 0; i < curList.Count; i++){
			float newx = 0;
			float newz = 0;
			if(rotation == 90){
				newx = curList[i].y - curList[i].x;
				newz = -curList[i].y - curList[i].x;
			}
			else if(rotation == 270){
				newx = -curList[i].y - curList[i].x;
				newz = -curList[i].y + curList[i].x;
			}
			else if(rotation == 180){
				newx = curList[i].x*-2;
				newz = curList[i].y*-2;
			}
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(startingChunk+Vector3.up, startingBlock + new Vector3(curList[i].x+newx,-1,curList[i].y+newz), blockIndex, false);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(startingChunk+Vector3.up+Vector3.up, startingBlock + new Vector3(curList[i].x+newx,-1,curList[i].y+newz), blockIndex, false);
			
			if(shape == "D3X1"){
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(startingChunk+Vector3.up+Vector3.up+Vector3.up, startingBlock + new Vector3(curList[i].x+newx,-1,curList[i].y+newz), blockIndex, false);
				
				if(blockIndex == -98)
					chunkMgrObj.GetComponent<ChunkManager>().AddBlock(startingChunk+Vector3.up+Vector3.up+Vector3.up, startingBlock + new Vector3(curList[i].x+newx,-1,curList[i].y+newz), -96, false);
			}
		}
		
		if(shape == "D3X1")
		{
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(startingChunk+Vector3.up+Vector3.up+Vector3.up, startingBlock + new Vector3(0,-1,0), blockIndex, false);
			if(blockIndex == -98)
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(startingChunk+Vector3.up+Vector3.up+Vector3.up, startingBlock + new Vector3(0,-1,0), -96, false);
		}
	}
	
	public Vector3[] GetBallistaStandPosition(){
		// The first stand offset is chosen from the barrel's x euler angle: 20 gives (1,-3), 45
		// gives (2,-2) and 310 gives (-2,-2). Angles from 60 up to 270 reach the x < 270 branch,
		// and angles from 270 up to 300 reach the final else.
		float x = GetComponent<Ballista>().barrel.localEulerAngles.x;
		if(x >= 350 || x <= 10){
			// standPos[0] itself is overwritten, so after this call GetWorkingPositions also uses
			// the offset that follows the barrel.
			standPos[0].x = 0;
			standPos[0].y = -3;
		}
		else if(x >= 330 && x < 350){
			standPos[0].x = -1;
			standPos[0].y = -3;
		}
		else if(x >= 300 && x <= 330){
			standPos[0].x = -2;
			standPos[0].y = -2;
		}
		else if(x > 10 && x <= 30){
			standPos[0].x = 1;
			standPos[0].y = -3;
		}
		else if(x < 60 && x > 30){
			standPos[0].x = 2;
			standPos[0].y = -2;
		}
		else if(x < 270){
			standPos[0].x = 2;
			standPos[0].y = -2;
		}
		else{
			standPos[0].x = -2;
			standPos[0].y = -2;
		}
		
		ParseStandPos();
		
		Vector3[] standPos3 = {startingChunk, startingBlock + new Vector3(standPos2[0].x,0,standPos2[0].y)};
		
		// One 32-block wrap per axis moves the rotated stand block into its neighbouring chunk; y
		// is left unchanged.
		if(standPos3[1].x > 31)
		{
			standPos3[1].x-= 32;
			standPos3[0].x ++;
		}
		else if(standPos3[1].x < 0)
		{
			standPos3[1].x+=32;
			standPos3[0].x--;
		}
		if(standPos3[1].z > 31)
		{
			standPos3[1].z-= 32;
			standPos3[0].z++;
		}
		else if(standPos3[1].z < 0)
		{
			standPos3[1].z+=32;
			standPos3[0].z--;
		}
		return standPos3;
	}
	
	public void CheckPositions()
	{
		bool badPlacement = false;
		float newx = 0;
		float newz = 0;
		List<Vector2> curList = new List<Vector2>();
		if(shape == "LUL")
			curList = LULBlocks;
		else if(shape == "LDL")
			curList = LDLBlocks;
		else if(shape == "3X2")
			curList = X32Blocks;
		else if(shape == "3X1")
			curList = X31Blocks;
		else if(shape == "D3X1")
			curList = DX31Blocks;
		else if(shape == "1X1")
			curList = X11Blocks;
		else if(shape == "3X9")
			curList = X39Blocks;
		else if(shape == "5X5")
			curList = X55Blocks;
		
		for(int i = 0; i < curList.Count; i++)
		{
			if(rotation == 90){
				newx = curList[i].y - curList[i].x;
				newz = -curList[i].y - curList[i].x;
			}
			else if(rotation == 270){
				newx = -curList[i].y - curList[i].x;
				newz = -curList[i].y + curList[i].x;
			}
			else if(rotation == 180){
				newx = curList[i].x*-2;
				newz = curList[i].y*-2;
			}
			
			int curType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(startingChunk, startingBlock, new Vector3(curList[i].x+newx,0,curList[i].y+newz),false);
			int curType2 = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(startingChunk+Vector3.up, startingBlock, new Vector3(curList[i].x+newx,0,curList[i].y+newz),false);
			int curType3 = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(startingChunk, startingBlock, new Vector3(curList[i].x+newx,-1,curList[i].y+newz),false);
			// A cell is rejected if its floor block is neither 0 nor -99, if the layer above is
			// not 0, or if the block one below is under 1 or from 63 to 65. Because && binds
			// tighter than ||, the first two tests pair up.
			if(curType != 0 && curType != -99 || curType2 != 0 || (curType3 > 62 && curType3 < 66) || curType3 < 1)
				badPlacement = true;
			
			// Cells above a farm block are rejected as well.
			if(chunkMgrObj.GetComponent<ChunkManager>().CheckForFarmBlock(startingChunk, startingBlock, new Vector3(curList[i].x+newx,-1,curList[i].y+newz)))
				badPlacement = true;
			
			if(shape == "D3X1")
			{
				int curType4 = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(startingChunk+Vector3.up+Vector3.up, startingBlock, new Vector3(curList[i].x+newx,0,curList[i].y+newz),false);
				if(curType4 != 0)
					badPlacement = true;
			}
		}
		
		// because 0,0,0 is not one of the block positions for D3X1
		if(shape == "D3X1"){
			if(chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(startingChunk+Vector3.up+Vector3.up, startingBlock, new Vector3(0,0,0),false) != 0)
				badPlacement = true;
		}
		
		// Stand positions are rotated again after every check, so they match the current rotation.
		ParseStandPos();
		if(badPlacement == false)
		{
			RenderBlue();
			canBuild = true;
		}
		else{
			RenderRed();
			canBuild = false;
		}
	}
	
	public void ParseStandPos(){
		float newx = 0;
		float newz = 0;
		// Applies the footprint rotation to each standPos entry and stores the result in a fresh
		// standPos2 array; for example, (0,-3) at 90 degrees becomes (-3,0).
		standPos2 = new Vector2[standPos.Length];
		for(int i = 0; i < standPos.Length; i++)
		{
			if(rotation == 90){
				newx = standPos[i].y - standPos[i].x;
				newz = -standPos[i].y - standPos[i].x;
			}
			else if(rotation == 270){
				newx = -standPos[i].y - standPos[i].x;
				newz = -standPos[i].y + standPos[i].x;
			}
			else if(rotation == 180){
				newx = standPos[i].x*-2;
				newz = standPos[i].y*-2;
			}
			standPos2[i] = new Vector2(standPos[i].x + newx,standPos[i].y + newz);
		}
	}
	
	/// <summary>
	/// Returns true only if every listed material count in the resource manager meets its amount.
	/// The loop does not stop at the first shortfall, and an empty resourceTypes gives true.
	/// </summary>
	public bool CheckResources()
	{
		int i = 0;
		bool canCraft = true;
		while(i < resourceTypes.Length)
		{
			if(craftMgrObj.GetComponent<CraftingManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[resourceTypes[i]] < resourceAmounts[i]){
				canCraft = false;
			}
			i++;
		}
		return canCraft;
	}
	
	public void Build()
	{
		// A failed resource recheck releases the crafter and leaves the site unbuilt; otherwise
		// the cost is deducted before any visual or block change.
		if(!CheckResources())
		{
			beingBuilt = false;
			crafter = null;
			return;
		}
		for(int i = 0; i < resourceTypes.Length; i++)
		{
			craftMgrObj.GetComponent<CraftingManager>().resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(resourceTypes[i],resourceAmounts[i],true);
		}
		
		RenderTextured();
		isBuilt = true;
		beingBuilt = false;
		AddBlocks(-98);
		
		if(transform.tag == "Door"){
			transform.FindChild("HingeObject").GetComponent<Door>().isBuilt = true;
		}
		else if(transform.tag == "Lamp Post"){
			transform.Find("Point light").light.enabled = true;
		}
		else if(transform.tag == "Campfire"){
			fire = 5;
			transform.Find("Point light").light.enabled = true;
			transform.Find("Point light").light.range = 12f;
			transform.Find("FIRE").particleSystem.Play();
			audio.Play();
		}
		
		// arrayPos takes whatever slot the crafting manager returns for the built structure.
		arrayPos = craftMgrObj.GetComponent<CraftingManager>().StructureIsBuilt(arrayPos);
		
		if(base.tag == "Forge" || base.tag == "Masonry Bench" || base.tag == "Carpentry Bench" ||  base.tag == "Anvil" || 
			base.tag == "Water Barrel" || base.tag == "Loom"){
			craftMgrObj.GetComponent<CraftingManager>().AddWorkshop(transform);
		}
		else if(base.tag == "Bed"){
			craftMgrObj.GetComponent<CraftingManager>().bedStructures.Add(transform);
		}
		else if(base.tag == "ArcherTarget" || base.tag == "Dummy"){
			// Random.Range with ints excludes the upper bound, so base health is 130 to 159; a
			// crafter with levelEngineer 3 adds 24, giving 154 to 183. This line reads crafter, so
			// it must stay before crafter is cleared below.
			health = Random.Range(130,160) + crafter.GetComponent<UnitController>().levelEngineer*8;
		}
		crafter = null;
	}
	
	/// <summary>
	/// The structure is unregistered and its blocks are cleared to 0 first. With rebuild set, a
	/// target or dummy becomes an unbuilt blue site again and is re-added with a new arrayPos.
	/// Anything else is destroyed, after a unit sleeping with this structure as its
	/// workingDesignation is moved to its position, squared up, given its rotation and turned -90
	/// degrees on y.
	/// </summary>
	public void DeConstruct(bool rebuild = false)
	{
		if(crafter != null)
			crafter.GetComponent<UnitController>().StopAllWork();
		
		craftMgrObj.GetComponent<CraftingManager>().RemoveStructure(transform);
		AddBlocks(0);
		if(rebuild && (transform.tag == "ArcherTarget" || transform.tag == "Dummy"))
		{
			isBuilt = false;
			canBuild = true;
			RenderBlue();
			arrayPos = craftMgrObj.GetComponent<CraftingManager>().AddStructure(transform);
		}
		else{
			if(sleeper != null && sleeper.GetComponent<UnitController>().action == "sleeping" && 
				sleeper.GetComponent<UnitController>().workingDesignation == transform){
				sleeper.position = transform.position;
				sleeper.GetComponent<UnitController>().SquareUp(true);
				sleeper.rotation = transform.rotation;
				sleeper.Rotate(new Vector3(0,-90,0));
				Debug.Log(sleeper);
			}
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Like DeConstruct, but it hands arrayPos to the manager's CancelConstruction and has no
	/// rebuild or sleeper handling.
	/// </summary>
	public void CancelConstruction()
	{
		if(crafter != null)
			crafter.GetComponent<UnitController>().StopAllWork();
		craftMgrObj.GetComponent<CraftingManager>().CancelConstruction(arrayPos);
		AddBlocks(0);
		Destroy(gameObject);
	}
	
	public void RightClick()
	{
		// Opens the structure menu at the mouse position, rounded to whole pixels.
		GUIMgrObj.GetComponent<GUIManager>().StructureMenu(transform,Mathf.RoundToInt(Input.mousePosition.x),Mathf.RoundToInt(Input.mousePosition.y));
	}
	
	public void RenderBlue()
	{
		// Children tagged Particles keep their own material and every other renderer gets
		// transBlue; the yellow, red and textured versions follow the same rule.
		Renderer[] rend = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rend)
		{
			if(r.transform.tag != "Particles")
				r.material = transBlue;
		}
	}
	
	public void RenderYellow()
	{
		Renderer[] rend = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rend)
		{
			if(r.transform.tag != "Particles")
				r.material = transYellow;
		}
	}
	
	public void RenderRed()
	{
		Renderer[] rend = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rend)
		{
			if(r.transform.tag != "Particles")
				r.material = transRed;
		}
	}
	
	public void RenderTextured()
	{
		Renderer[] rend = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rend)
		{
			if(r.transform.tag != "Particles"){
				r.material = textures;
			}
		}
	}
	
	/// <summary>
	/// Builds one slash-separated record in which every field, including the last, is followed by a
	/// slash, and the field order is the record layout. For a Ballista, six slots carry barrel
	/// angles and firing settings in place of fire, infantry, fisherman, woodchopper, builder and
	/// fuelLevel.
	/// </summary>
	public string GetSaveLine()
	{
		string retVal = string.Empty;
		retVal+=resourceObjIndex+"/";
		retVal+=transform.position.x+"/"+transform.position.y+"/"+transform.position.z+"/";
		retVal+=rotation+"/";
		retVal+=startingChunk.x+"/"+startingChunk.y+"/"+startingChunk.z+"/";
		retVal+=startingBlock.x+"/"+startingBlock.y+"/"+startingBlock.z+"/";
		retVal+= 6 +"/"+ 6 +"/";// beingbuilt, beingused
		retVal+= woodFuel+"/"+coalFuel+"/";
		retVal+=givenName+"/";
		if(transform.tag == "Ballista")
			retVal+=GetComponent<Ballista>().barrel.localEulerAngles.x+"/";
		else
			retVal+=fire+"/";
		retVal+=health+"/";
		retVal+=stonemason+"/";
		retVal+=blacksmith+"/";
		retVal+=tailor+"/";
		retVal+=carpenter+"/";
		retVal+=archer+"/";
		if(transform.tag == "Ballista")
			retVal+=GetComponent<Ballista>().loaded+"/";
		else
			retVal+=infantry+"/";
		
		if(transform.tag == "Ballista")
			retVal+=GetComponent<Ballista>().autoFire+"/";
		else
			retVal+=fisherman+"/";
		
		if(transform.tag == "Ballista")
			retVal+=GetComponent<Ballista>().autoReload+"/";
		else
			retVal+=woodchopper+"/";
			
		if(transform.tag == "Ballista")
			retVal+=GetComponent<Ballista>().showTargetZone+"/";
		else
			retVal+=builder+"/";
			
		retVal+=miner+"/";
		retVal+=farmer+"/";
		retVal+=herder+"/";
		retVal+=forager+"/";
		retVal+=trader+"/";
		retVal+=engineer+"/";
		
		if(transform.tag == "Ballista")
			retVal+=GetComponent<Ballista>().barrel.localEulerAngles.z+"/";
		else
			retVal+=fuelLevel+"/";
		
		retVal+=bedOwned+"/";
		retVal+=bedFree+"/";
		retVal+=bedAssigned+"/";
		retVal+=ownerName+"/";
		
		return retVal;
	}
	
	/// <summary>
	/// Tries the rotated stand positions in order and returns, as a chunk/block pair, the first one
	/// where the unit already stands or that WalkableBlock does not report as -1; returns null when
	/// none qualify. x and z are wrapped in repeated 32-block steps, and the block's y is added to
	/// the chunk y and then set to 0.
	/// </summary>
	public Vector3[] GetWorkingPositions(Transform unit){
		Vector3[] workingPoints = new Vector3[2];
		for(int i = 0; i < standPos2.Length; i++){
			workingPoints[0] = startingChunk;
			workingPoints[1] = startingBlock + new Vector3(standPos2[i].x,0,standPos2[i].y);
			while(workingPoints[1].x < 0)
			{
				workingPoints[0].x--;
				workingPoints[1].x=32+workingPoints[1].x;
			}
			while(workingPoints[1].x > 31)
			{
				workingPoints[0].x++;
				workingPoints[1].x=workingPoints[1].x-32;
			}
			while(workingPoints[1].y < 0)
			{
				workingPoints[0].y+=workingPoints[1].y;
				workingPoints[1].y=0;
			}
			while(workingPoints[1].y > 0)
			{
				workingPoints[0].y+=workingPoints[1].y;
				workingPoints[1].y=0;
			}
			while(workingPoints[1].z < 0)
			{
				workingPoints[0].z--;
				workingPoints[1].z=32+workingPoints[1].z;
			}
			while(workingPoints[1].z > 31)
			{
				workingPoints[0].z++;
				workingPoints[1].z=workingPoints[1].z-32;
			}
			// if been to destination, return this destination
			if(unit != null && unit.GetComponent<UnitController>().currentChunk == workingPoints[0] && 
				unit.GetComponent<UnitController>().currentPosition == workingPoints[1]){
				return workingPoints;
			}
				
			if(chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(workingPoints[0], workingPoints[1], Vector3.zero, false, true, true) != -1){
				return workingPoints;
			}
		}
		return null;
	}
	
	public void Show()
	{
		// Enables every child renderer, particle renderers included.
		Renderer[] rend = GetComponentsInChildren<Renderer>();
		foreach(Renderer r in rend)
		{
			r.enabled = true;
		}
	}
	
	public void Campfire(){
		// fire drops by 0.005 per second, so from the 5 set by Build it takes 800 seconds to reach
		// 1. Below 1 the light range scales as 12 times fire, so 0.5 gives 6. Once fire is under
		// 0, the light, FIRE particles and sound are shut off, and this repeats on every later
		// frame.
		fire -= 0.005f*Time.deltaTime;
		if(fire < 1)
			transform.Find("Point light").light.range = 12f*fire;
		if(fire < 0){
			transform.Find("Point light").light.enabled = false;
			transform.Find("FIRE").particleSystem.Stop();
			audio.Pause();
		}
	}
	
	/// <summary>
	/// Replaces the door with a doorFrameObj instance at the same place and under the same parent.
	/// The frame is appended to builtStructures with arrayPos set to its index and is given this
	/// door's manager references and start position, before the door unregisters and destroys
	/// itself.
	/// </summary>
	public void KickDoorOpen()
	{
		if(crafter != null)
			crafter.GetComponent<UnitController>().StopAllWork();
		
		GameObject doorFrame;
		Transform doorFrameT;
		
		doorFrame = ((GameObject)Instantiate(doorFrameObj,transform.position,transform.rotation));
		doorFrameT = doorFrame.transform;
		doorFrameT.parent = transform.parent;
		craftMgrObj.GetComponent<CraftingManager>().builtStructures.Add(doorFrameT);
		doorFrameT.GetComponent<BuildStructure>().arrayPos = craftMgrObj.GetComponent<CraftingManager>().builtStructures.Count-1;
		doorFrameT.GetComponent<BuildStructure>().craftMgrObj = craftMgrObj;
		doorFrameT.GetComponent<BuildStructure>().chunkMgrObj = chunkMgrObj;
		doorFrameT.GetComponent<BuildStructure>().GUIMgrObj = GUIMgrObj;
		doorFrameT.GetComponent<BuildStructure>().startingChunk = startingChunk;
		doorFrameT.GetComponent<BuildStructure>().startingBlock = startingBlock;
		
		craftMgrObj.GetComponent<CraftingManager>().RemoveStructure(transform);
		Destroy(gameObject);
	}
}
