using UnityEngine;

public class ControlPlayer : MonoBehaviour {

	public int designType;
	public bool canControl;
	public bool designing;
	public bool selecting;
	public bool startSelecting;
	public bool gameHasFocus;
	public bool mouseInGUI;
	public bool cameraRotate;
	public bool targetting;
	
	public float topHeight;
	public int scrollArea;
	
	public float rightClickCounter;
	
	public Vector3 selectedChunk;
	public Vector3 startSelectPick;

	public Vector3 posVelocity;
	public Vector3 newPosition;

	//obj references
	public Transform worldMgrObj;
	public Transform chunkMgrObj;
	public Transform craftMgrObj;
	public Transform designMgrObj;
	public Transform resourceMgrObj;
	public Transform GUIMgrObj;
	public Transform optionsMgrObj;
	
	public Transform selector;
	public Transform selectedObject;
	public Transform currentSelectBox; 
	public Transform buildObj;
	
	public int buildTile;
	public int cropType;
	
	public float worldEdge;
	
	//для быстрой ссылки на данные
	public int chunkSizeX;
	public int chunkSizeZ;
	public int worldSizeX;
	public int worldSizeZ;
	public float voxelSize;
	
	public Transform Camera;
	public Transform unit;
	public Transform targetBox;
	
	//for the game speed
	public float _timeAtLastFrame;
	
	// Use this for initialization
	void Start () {
		canControl = false;
		
		designing = false;
		selecting = false;
		startSelecting = false;
		mouseInGUI = false;
		targetting = false;
		
		designType = 0;//тип дизайна, выбранный по умолчанию
		scrollArea = 1; //ширина полосы, где возможен захват указателей мыши захвата камеры
		
		gameHasFocus = true;
		
		rightClickCounter = 0f;
		
		chunkSizeX = worldMgrObj.GetComponent<WorldManager>().chunkSizeX;
		chunkSizeZ = worldMgrObj.GetComponent<WorldManager>().chunkSizeZ;
		worldSizeX = worldMgrObj.GetComponent<WorldManager>().worldSizeX;
		worldSizeZ = worldMgrObj.GetComponent<WorldManager>().worldSizeZ;
		voxelSize = worldMgrObj.GetComponent<WorldManager>().voxelSize;
	
	}
	
	//запоминает, имеет ли игра фокус
	public void OnApplicationFocus(bool focus){
		gameHasFocus = focus;
	}
	
	public void MoveToPosition(Vector3 pos){
		transform.position = pos;
		
		Vector3[] returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, topHeight, transform.position.z), Vector3.down, false);
		// The ray is cast straight down from topHeight, and the rig is placed half a voxel above
		// the surface voxel hit.
		transform.position = new Vector3(pos.x, 
			chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(returns[0], returns[1]).y + voxelSize/2, 
			pos.z);
		// newPosition is synced so SmoothDamp does not drift back to the old spot.
		newPosition = transform.position;
		MovePlayer();
	}
	
	// Update is called once per frame
	void Update () {
		
		//применение настроек из меню паузы
		float dd = optionsMgrObj.GetComponent<options>().drawDistance;
		Camera.camera.farClipPlane = dd;
		// Fog starts 20 units and ends 10 units before the far clip, so terrain fades out before
		// it is cut off.
		RenderSettings.fogStartDistance = dd -20;
		RenderSettings.fogEndDistance = dd - 10;
		if(optionsMgrObj.GetComponent<options>().toggleOptions[3])
			QualitySettings.vSyncCount = 1;
		else
			QualitySettings.vSyncCount = 0;
		
		mouseInGUI = GUIMgrObj.GetComponent<GUIManager>().mouseInGUI;
		if(canControl){
			MovePlayer();
			
			
			if(optionsMgrObj.GetComponent<options>().GetDepthLevelUpKey() || (Input.GetAxis("Mouse ScrollWheel") > 0 && Input.GetKey(KeyCode.LeftAlt))){
				chunkMgrObj.GetComponent<ChunkManager>().ZLevelUp(false);
			}
			if(optionsMgrObj.GetComponent<options>().GetDepthLevelDownKey() || (Input.GetAxis("Mouse ScrollWheel") < 0 && Input.GetKey(KeyCode.LeftAlt))){
				chunkMgrObj.GetComponent<ChunkManager>().ZLevelDown();
			}
			
			
			if(targetting){
				FindTarget();
			}
			
			
			//if designing, control the design
			if(designing){
				Design();
			}
			//right click deoen't enter designing mode
			if(Input.GetMouseButtonUp(1) && !designing && !mouseInGUI && !cameraRotate){
				//if selected a unit, enter unit control logic
				if(selectedObject != null && selectedObject.gameObject.tag == "ControllableUnit"){
					// If the selected unit handles the right click (RightClick returns true), the
					// world object under the cursor gets no right click this frame.
					if(selectedObject.GetComponent<UnitController>().RightClick(Camera)){						
						return;
					}
				}
				
				RaycastHit hit;
				// Layers 8 and 10 are excluded from the right-click ray and layers 8 and 9 from
				// the left-click ray, so each click sees a different set of objects.
				LayerMask layerMask = (1 << 10) + (1 << 8);
				layerMask = ~layerMask;
				
				
				if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit, 50, layerMask)) {
					
					if(hit.transform.gameObject.tag == "Tree"){
						hit.transform.GetComponent<TreeFlora>().RightClick();
					} else if(hit.transform.gameObject.tag == "Shrub"){
						hit.transform.GetComponent<Shrub>().RightClick();
					} else if(hit.transform.tag == "Forge" || 
						hit.transform.tag == "Water Barrel" || 
						hit.transform.tag == "Masonry Bench" || 
						hit.transform.tag == "Carpentry Bench" || 
						hit.transform.tag == "Anvil" || 
						hit.transform.tag == "Loom"){
						// For workshop tags, a collider on a child named "GameObject" forwards to
						// the BuildStructure on its parent.
						if(hit.transform.name == "GameObject"){
							hit.transform.parent.transform.GetComponent<BuildStructure>().RightClick();
						} else {
							hit.transform.GetComponent<BuildStructure>().RightClick();
						}
					} else if(hit.transform.tag == "Camp Fire" || hit.transform.tag == "Campfire"){
						hit.transform.GetComponent<BuildStructure>().RightClick();
					} else if(hit.transform.tag == "Lamp Post"){
						hit.transform.GetComponent<BuildStructure>().RightClick();
					} else if(hit.transform.tag == "Door" || hit.transform.tag == "Door Frame"){
						hit.transform.GetComponent<BuildStructure>().RightClick();
					} else if(hit.transform.tag == "Designation"){
						hit.transform.root.GetComponent<Designation>().RightClick();
					} else if(hit.transform.tag == "ArcherTarget" || 
						hit.transform.tag == "Dummy" ||
						hit.transform.tag == "Table" ||
						hit.transform.tag == "Chair" ||
						hit.transform.tag == "Bed" ||
						hit.transform.tag == "Ballista"){
						hit.transform.GetComponent<BuildStructure>().RightClick();
					} else if(hit.transform.tag == "Goblin" || hit.transform.tag == "Spider" || hit.transform.tag == "Wolf" || hit.transform.tag == "Skeleton"){
						hit.transform.GetComponent<Enemy>().RightClick();
					} else if(hit.transform.tag == "Chicken" || hit.transform.tag == "Boar" || hit.transform.tag == "Sheep"){
						hit.transform.GetComponent<WildFauna>().RightClick();
					}
				}
				
			}
			
			//left click no designing
			if(Input.GetMouseButtonUp(0) && !designing && !mouseInGUI && !GUIMgrObj.GetComponent<GUIManager>().showUnitRename){
			
				//if selected a unit, deselect it
				if(selectedObject != null){
					if(selectedObject.gameObject.tag == "ControllableUnit"){
						selectedObject.GetComponent<UnitController>().Deselect();
						selectedObject = null;
					} else if(selectedObject.gameObject.tag == "Ballista") {
						selectedObject.GetComponent<Ballista>().Deselect();
						selectedObject = null;
					} else if(selectedObject.gameObject.tag == "Catapult") {
						//catapult deslect routine
					}
				}
				
				
				RaycastHit hit;
				LayerMask layerMask = (1 << 9) + (1 << 8);
				layerMask = ~layerMask;
				if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit, 50, layerMask)) {
					if(hit.transform.gameObject.tag == "ControllableUnit"){
						// Migrant units cannot be selected.
						if(!hit.transform.GetComponent<UnitController>().migrant){
							selectedObject = hit.transform;
							hit.transform.GetComponent<UnitController>().Select();
						}
					} else if(hit.transform.gameObject.tag == "Catapult") {
						//catapult control
					} else if(hit.transform.gameObject.tag == "Ballista" && hit.transform.GetComponent<BuildStructure>().isBuilt) {
						selectedObject = hit.transform;
						hit.transform.GetComponent<Ballista>().Select();
					}
				}
			}
		}
	}
	
	//enable designation GUI
	public void StartDesigning(){
		GUIMgrObj.GetComponent<GUIManager>().showDesign = true;
		designing = true;
		designMgrObj.GetComponent<DesignManager>().ShowDesignations();
		
		if(currentSelectBox != null) {
			// DestroyImmediate removes the old box at once, so only one select box is active
			// before the new one is made.
			DestroyImmediate(currentSelectBox.gameObject);
		}
		
		//build
		if(designType == 1){
			// New boxes start at y -4 and are moved under the cursor on the next Design call.
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//mine
		} else if(designType == 2){
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//plant
		} else if(designType == 3){
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//cut
		} else if(designType == 4){
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//chop
		} else if(designType == 5){
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//help to cut
		} else if(designType == 6){
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//help to build
		} else if(designType == 7){
			currentSelectBox = Instantiate(selector, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			((Designation)currentSelectBox.GetComponent<Designation>()).designType = designType;
		//build structures
		} else if(designType == 9){
			if(currentSelectBox != null){
				Destroy(currentSelectBox.gameObject);
			}
			currentSelectBox = Instantiate(buildObj, new Vector3(0,-4,0), Quaternion.identity) as Transform;
			currentSelectBox.GetComponent<BuildStructure>().GUIMgrObj = GUIMgrObj;
			currentSelectBox.GetComponent<BuildStructure>().chunkMgrObj = chunkMgrObj;
			currentSelectBox.GetComponent<BuildStructure>().Init(true);
			
			//deselect selected unit
		if(selectedObject != null){
				if(selectedObject.gameObject.tag == "ControllableUnit"){
					selectedObject.GetComponent<UnitController>().Deselect();
				} else if(selectedObject.gameObject.tag == "Ballista") {
					selectedObject.GetComponent<Ballista>().Deselect();
				}
				selectedObject = null;
			}
		}
	}
	
	//designing logic
	public void Design(){
		//if right clicked, deselect
		if(Input.GetMouseButtonUp(1) && !mouseInGUI && !cameraRotate){
			//then cancel selection
			if(designType == 9 || !selecting){
				// A right click ends design mode only for structures or before an area drag has
				// started. During a drag, SelectDesignArea handles the right click instead.
				CancelDesigning(true);
				Input.ResetInputAxes();
				return;
			}
		}
		//select area after clicking
		if(Input.GetMouseButtonUp(0) && !selecting && !mouseInGUI){
			// lastSize is cleared so DesignManager treats the new drag as a fresh area.
			designMgrObj.GetComponent<DesignManager>().lastSize = Vector3.zero;
			selecting = true;
			if(designType != 9){
				GUIMgrObj.GetComponent<GUIManager>().designSelection = currentSelectBox;
			}
		}
		//selcting not activated, so select a 1x1x1 block
		if(!selecting){
			ChooseStartDesignation();
		}
		//if selecting activated, choose to unit selection that either ends at the mouse position
		else if(selecting){
			SelectDesignArea(designType);
		}
	}
	
	//no area is being selected, click on objects to choose 1x1x1 object
	public void ChooseStartDesignation(){
		RaycastHit hit;
		Vector3[] returns;
		if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			if(hit.transform.tag == "PickPlane"){
				//if the camera is in the same z height as the mouse position on a far side of the cube, we have to move the pick vector backwards
				Vector3 forward = hit.point - Camera.transform.position;
				forward = forward.normalized;
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(hit.point, forward, true);
				
			} else {
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
			}
		} else {
			returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
		}
		// A ray that leaves the world picks nothing, and the box stays where it was.
		if(returns == null){
			return;
		}
		selectedChunk = returns[0];
		Vector3 ps = new Vector3(returns[1].x, returns[1].y, returns[1].z);
		
		//if picked place horizontal 
		if(designType == 1 || designType == 5){
			if(designType == 5)
				currentSelectBox.transform.tag = "Chop Designation";
			
			// Build, chop and targeting add the picked face offset (returns[2]) to mark the empty
			// cell in front of the hit face. Mining and other types use the hit voxel itself.
			Vector3 pos = ps + returns[2];
			startSelectPick = pos;
			Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(selectedChunk, pos);
			// The box pivot sits at a voxel corner, so half a voxel is subtracted on each axis to
			// line it up with the cell.
			worldPos += new Vector3(-voxelSize/2,-voxelSize/2,-voxelSize/2);
			currentSelectBox.position = worldPos;
			
		}
		//if chosing mine
		else if(designType == 2){
			Vector3 pos = ps;
			startSelectPick = pos;
			Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(selectedChunk, pos);
			worldPos += new Vector3(-voxelSize/2,-voxelSize/2,-voxelSize/2);
			currentSelectBox.position = worldPos;
		}
		//if choosing plants
		else if(designType == 3
				|| designType == 4
				|| designType == 6
				|| designType == 7){
			Vector3 pos = ps;
			startSelectPick = pos;
			Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(selectedChunk, pos);
			worldPos += new Vector3(-voxelSize/2,-voxelSize/2,-voxelSize/2);
			currentSelectBox.position = worldPos;
		}
		//if choosing structre
		else if(designType == 9){
			Vector3 pos = ps + returns[2];
			startSelectPick = pos;
			Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(selectedChunk, pos);
			// Structures are centred on X and Z, so only Y gets the half-voxel drop.
			worldPos += new Vector3(0,-voxelSize/2,0);
			currentSelectBox.position = worldPos;
			currentSelectBox.GetComponent<BuildStructure>().SetStartPositions(selectedChunk, pos);
		} 
	
	}
	
	public void CancelDesigning(bool fullCancel){
		//reset all booleans
		if(fullCancel){
			// A full cancel leaves design mode and hides all designations. A partial cancel
			// keeps the design panel and drops the current box and its designing.
			selecting = false;
			designing = false;
			startSelecting = false;
			
			if(currentSelectBox != null){
				Destroy(currentSelectBox.gameObject);
			}
		
			designMgrObj.GetComponent<DesignManager>().HideDesignations();
			GUIMgrObj.GetComponent<GUIManager>().designSelection = null;
			
		} else {
			selecting = false;
			designing = false;
			startSelecting = false;
				
			if(currentSelectBox != null){
				Destroy(currentSelectBox.gameObject);
			}
			currentSelectBox = null;
			GUIMgrObj.GetComponent<GUIManager>().designSelection = null;
		}
	}
	
	//called on right click or left click selected
	//new type in here, add the chunk and selecting logic to the designation after it's been created in design mgr
	public void SelectDesignArea(int type){
		
		// Structure placement (type 9) does not drag an area. The second click either commits the
		// structure if canBuild is set, or goes back to following the cursor.
		if(type == 9) {
			if(currentSelectBox.GetComponent<BuildStructure>().canBuild){
				currentSelectBox.GetComponent<BuildStructure>().choosing = false;
				// The build structure is locked in place before it is registered. The index that
				// CraftingManager returns is stored on it as arrayPos.
				currentSelectBox.GetComponent<BuildStructure>().AddBlocks(-97);
				currentSelectBox.GetComponent<BuildStructure>().arrayPos = craftMgrObj.GetComponent<CraftingManager>().AddStructure(currentSelectBox);
				selecting = false;
				designing = false;
				currentSelectBox = null;
				Input.ResetInputAxes();
			} else {
				selecting = false;
				Input.ResetInputAxes();
			}
			// ResetInputAxes clears this frame's button state so the same click is not read again
			// by Update's selection code.
			return;
		}
		
		
		//translate the raycast to chunk data
		Vector3[] returns;
		RaycastHit hit;
		if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			if(hit.transform.tag == "PickPlane"){
				//if the camera is in the same z height as the mouse position on a far side of the cube, we have to move the pick vector backwards
				Vector3 forward = hit.point - Camera.transform.position;
				forward = forward.normalized;
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(hit.point, forward, true);
				
			} else {
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
			}
		} else {
			returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
		}
		if(returns == null){
			return;
		}
		
		Vector3 pickedChunk = returns[0];
		Vector3 pickedPos = returns[1];
		
		
		
		
		bool sameChunk;
		if(pickedChunk == selectedChunk){
			sameChunk = true;
		} else {
			sameChunk = false;
		}
		int newXSize;
		int newZSize;
		if(sameChunk){
			
			newXSize = (int)(pickedPos.x - startSelectPick.x);
			newZSize = (int)(pickedPos.z - startSelectPick.z);
			
		} else {
			
			int chunkDifferenceX = (int)(selectedChunk.x - pickedChunk.x);
			int chunkDifferenceZ = (int)(selectedChunk.z - pickedChunk.z);
			
			// Across chunks, the size is measured from the start cell through whole chunks to the
			// picked cell. Example: chunkSizeX 16, start x 14, picked x 2 one chunk east, giving
			// 16*1 - 14 + 2 = 4.
			newXSize = (int)((chunkSizeX * -chunkDifferenceX) - startSelectPick.x + pickedPos.x);
			newZSize = (int)((chunkSizeZ * -chunkDifferenceZ) - startSelectPick.z + pickedPos.z);
		}
		
		// These steps make the size count cells inclusively, signed by direction. A drag from x 3
		// to x 5 gives a raw 2, which becomes 3 cells; from 5 to 3 gives -2, which becomes -3.
		if(newXSize > 0) {
			newXSize++;
		}
		if(newXSize < 0) {
			newXSize--;
		}
		if(newZSize > 0) {
			newZSize++;
		}
		if(newZSize < 0) {
			newZSize--;
		}
		// A raw difference of zero gives 0, so it becomes a single cell. A -1 here can only come
		// from a raw 0 (a raw -1 is already -2), so it is also treated as one cell.
		if(newXSize == 0 || newXSize == -1) {
			newXSize = 1;
		}
		if(newZSize == 0 || newZSize == -1) {
			newZSize = 1;
		}
		
		// The area is clamped to 50 cells each way on X and Z, so a long drag never grows past a
		// 50x50 footprint.
		if(newXSize > 50) {
			newXSize = 50;
		}
		if(newZSize > 50) {
			newZSize = 50;
		}
		if(newXSize < -50) {
			newXSize = -50;
		}
		if(newZSize < -50) {
			newZSize = -50;
		}
		
		//set the position and scale of the current select box
		Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(selectedChunk, startSelectPick);
		
		// When the size is negative the box grows toward negative axes from the start cell, so its
		// anchor moves to the far voxel edge. The negative localScale then extends it back across
		// the start cell.
		if(newXSize < 0){
			currentSelectBox.position = new Vector3(worldPos.x + voxelSize/2, currentSelectBox.position.y, currentSelectBox.position.z);
		} else {
			currentSelectBox.position = new Vector3(worldPos.x - voxelSize/2, currentSelectBox.position.y, currentSelectBox.position.z);
		}
		if(newZSize < 0){
			currentSelectBox.position = new Vector3(currentSelectBox.position.x, currentSelectBox.position.y, worldPos.z + voxelSize/2);
		} else {
			currentSelectBox.position = new Vector3(currentSelectBox.position.x, currentSelectBox.position.y, worldPos.z - voxelSize/2);
		}

		// X and Z scale are the signed cell counts, so the box mirrors when dragged backwards. Y
		// keeps the height set with the arrow keys.
		currentSelectBox.localScale = new Vector3(newXSize, currentSelectBox.localScale.y, newZSize);
		
		//cancel selecting if turning off designation mode
		if(Input.GetMouseButtonUp(1) && !mouseInGUI && !cameraRotate && selecting){
			CancelDesigning(false);
			StartDesigning();
			Input.ResetInputAxes();
			return;
		}
		
		//change the height of he selected area by keys if mining or building
		if(type == 1){
			designMgrObj.GetComponent<DesignManager>().SelectingBuildArea(currentSelectBox.localScale, selectedChunk + Vector3.up, startSelectPick + Vector3.down, currentSelectBox);
		
			if(Input.GetKeyDown(KeyCode.UpArrow)){
				currentSelectBox.localScale += new Vector3(0,1,0);
			}
			if(Input.GetKeyDown(KeyCode.DownArrow)){
				if (currentSelectBox.localScale.y > 1) {
					currentSelectBox.localScale += new Vector3(0,-1,0);
				}
			}
		} else if(type == 5){
			designMgrObj.GetComponent<DesignManager>().SelectingChopArea(currentSelectBox.localScale, selectedChunk + Vector3.up, startSelectPick + Vector3.down, currentSelectBox);
		
			if(Input.GetKeyDown(KeyCode.UpArrow)){
				currentSelectBox.localScale += new Vector3(0,1,0);
			}
			if(Input.GetKeyDown(KeyCode.DownArrow)){
				if (currentSelectBox.localScale.y > 1) {
					currentSelectBox.localScale += new Vector3(0,-1,0);
				}
			}
		}
		
		//mine designation
		if(type == 2){
			designMgrObj.GetComponent<DesignManager>().SelectingMineArea(currentSelectBox.localScale, selectedChunk + Vector3.up, startSelectPick + Vector3.down, currentSelectBox);
			
			if(Input.GetKeyDown(KeyCode.UpArrow)){
				currentSelectBox.localScale += new Vector3(0,1,0);
			}
			if(Input.GetKeyDown(KeyCode.DownArrow)){
				if (currentSelectBox.localScale.y > 1) {
					currentSelectBox.localScale += new Vector3(0,-1,0);
				}
			}
		}
		
		
		//confirm area on left click, with construction type defined
		if(Input.GetMouseButtonDown(0) && !mouseInGUI){
			if(type == 1 || type == 2 || type == 5){
				// A start cell above the top layer of its chunk is moved to layer 0 of the chunk
				// above before the area is closed. The build and chop picks add the face offset,
				// which can push y one past the top.
				if(startSelectPick.y > worldMgrObj.GetComponent<WorldManager>().chunkSizeY - 1){
					selectedChunk.y += 1;
					startSelectPick.y = 0;
				}
			}
			
			
			if(type == 1){
				designMgrObj.GetComponent<DesignManager>().CloseBuildSelection(selectedChunk, startSelectPick, buildTile, currentSelectBox);
			}else if(type == 2){
				designMgrObj.GetComponent<DesignManager>().CloseMineSelection(selectedChunk, startSelectPick, currentSelectBox);
			}else if(type == 5){
				designMgrObj.GetComponent<DesignManager>().CloseChopSelection(selectedChunk, startSelectPick, currentSelectBox);
			}else {
				int newX;
				int newZ;
				Vector3 newChunk;
				//the area is to the right, select as many chunks as needed
				if(newXSize > 0){
					//go through the xs
					for(int x = (int)startSelectPick.x; x < (int)(startSelectPick.x + newXSize);x++){
						
						//going up the Z, select the chunk on the right
						if(newZSize > 0){
							Debug.Log("northeast");
							for(int z = (int)startSelectPick.z; z < (int)(startSelectPick.z + newZSize);z++){
								//set the chunk to the correct chunk id
								//set the position in the new chunk
								//make sure the new chunk is in the correct range
								//go up the x
								if(x >= chunkSizeX){
									newX = x - chunkSizeX;
									newChunk = new Vector3(selectedChunk.x + 1, selectedChunk.y, selectedChunk.z);
								} else {
									newX = x;
									newChunk = selectedChunk;
								}
								
								//go up in the z, so north from old chunk moves to another chunk if Z falls outside the chunk
								if(z >= chunkSizeZ){
									//went into new chunk on the z
									newZ = z - chunkSizeZ;
									newChunk.z += 1;
								} else {
									newZ = z;
								}
								currentSelectBox.GetComponent<Designation>().AddBlock(newChunk, new Vector3(newX, startSelectPick.y, newZ), type);
							}
						//going down the z, so add the right chunk
						} else {
							// For a backwards Z size the range runs from start + size + 1 up to
							// start inclusive. Example: start z 4, size -3 gives z 2, 3 and 4.
							for(int z = (int)(startSelectPick.z + newZSize + 1); z < (int)(startSelectPick.z + 1); z++){
								//set the chunk to the correct chunk id
								//set the position in the new chunk
								//make sure the new chunk is in the correct range
								//go up the x
								if(x >= chunkSizeX){
									newX = x - chunkSizeX;
									newChunk = new Vector3(selectedChunk.x + 1, selectedChunk.y, selectedChunk.z);
								} else {
									newX = x;
									newChunk = selectedChunk;
								}
								
								//go donw in the z, so south from old chunk moves to another chunk if Z falls outside the chunk
								if(z < 0){
									//went into new chunk on the z
									newZ = chunkSizeZ + z;
									newChunk.z -= 1;
								} else {
									newZ = z;
								}
								currentSelectBox.GetComponent<Designation>().AddBlock(newChunk, new Vector3(newX, startSelectPick.y, newZ), type);
							}
						}
						
					}
				//the area is to the left
				} else {
					//going through the xs
					for(int x = (int)(startSelectPick.x + newXSize + 1); x < (int)startSelectPick.x + 1; x++){
						
						//going up the Z, select the chunk on the right
						if(newZSize > 0){
							for(int z = (int)startSelectPick.z; z < (int)(startSelectPick.z + newZSize);z++){
								//set the chunk to the correct chunk id
								//set the position in the new chunk
								//make sure the new chunk is in the correct range
								//go up the x
								if(x < 0){
									//went into new chunk on the x
									newX = chunkSizeX + x;
									newChunk = new Vector3(selectedChunk.x - 1, selectedChunk.y, selectedChunk.z);
								} else {
									newX = x;
									newChunk = selectedChunk;
								}
								
								//up chunk in the z
								if(z >= chunkSizeZ){
									//went into new chunk on the z
									newZ = z - chunkSizeZ;
									newChunk.z += 1;
								} else {
									newZ = z;
								}
								currentSelectBox.GetComponent<Designation>().AddBlock(newChunk, new Vector3(newX, startSelectPick.y, newZ), type);
							}
						//going down the z, so add the right chunk
						} else {
							for(int z = (int)(startSelectPick.z + newZSize + 1); z < (int)startSelectPick.z + 1; z++){
								//set the chunk to the correct chunk id
								//set the position in the new chunk
								//make sure the new chunk is in the correct range
								//go up the x
								if(x < 0){
									//went into new chunk on the x
									newX = chunkSizeX + x;
									newChunk = new Vector3(selectedChunk.x - 1, selectedChunk.y, selectedChunk.z);
								} else {
									newX = x;
									newChunk = selectedChunk;
								}
								
								//go down chunk
								if(z < 0){
									//went into new chunk on the z
									newZ = chunkSizeZ + z;
									newChunk.z -= 1;
								} else {
									newZ = z;
								}
								currentSelectBox.GetComponent<Designation>().AddBlock(newChunk, new Vector3(newX, startSelectPick.y, newZ), type);
							}
						}
					}
				}
			}
			//set the currently build type on the designation
			if(designType == 1){
				currentSelectBox.GetComponent<Designation>().tile = buildTile;
			} else if(designType == 3){
				currentSelectBox.GetComponent<Designation>().crop = cropType;
			}
		
			//add the designation to the designation manager
			designMgrObj.GetComponent<DesignManager>().AddDesignation(currentSelectBox, type);
			
			selecting = false;
			currentSelectBox = null;
			
			GUIMgrObj.GetComponent<GUIManager>().designSelection = null;
			Input.ResetInputAxes();
			StartDesigning();
					
		}
	}
	
	//move the controllable player around the world and rotate camera around
	//with scrollwheel zoom in 
	
	//smoothly move towards new point
	
	//rotate with right mouse button
	public void MovePlayer(){
		
		//for the game speed
		float curTime = Time.realtimeSinceStartup;
        // realtimeSinceStartup is used so camera movement does not depend on Time.timeScale, the
        // game speed.
        float deltaTime = curTime - _timeAtLastFrame;
        _timeAtLastFrame = curTime;
		
		float mPosX = Input.mousePosition.x;
		float mPosY = Input.mousePosition.y;
		
		
		
		Vector3 move = Vector3.zero;
		Vector3 zMove = Vector3.zero;
		
		//catch weird deltatime changes, moving when initially loaded in
		if (deltaTime < .5f) {
			//move the camera around
			//using middle mouse and translaitng up and down and left and right
			if (Input.GetMouseButton(2)) { 
				move += transform.right * (Input.GetAxis("Mouse X") * 5f * optionsMgrObj.GetComponent<options>().scrollSpeed);
				move += transform.forward * (Input.GetAxis("Mouse Y") * 5f * optionsMgrObj.GetComponent<options>().scrollSpeed);
	            
				//keep mouse position
				Screen.lockCursor = true;
			}
			
			//using the screen edges
			//left
			if(mPosX < scrollArea || optionsMgrObj.GetComponent<options>().GetCameraLeftKey()){
				move += transform.right * -optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			//right
			if(mPosX >= Screen.width - scrollArea || optionsMgrObj.GetComponent<options>().GetCameraRightKey()){
				move += transform.right * optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			//down/back/south
			if(mPosY < scrollArea || optionsMgrObj.GetComponent<options>().GetCameraBackwardKey()){
				move += transform.forward * -optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			//up/forward/north
			if(mPosY >= Screen.height - scrollArea || optionsMgrObj.GetComponent<options>().GetCameraForwardKey()){
				move += transform.forward * optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			
			//faster if click shift
			if(Input.GetKey(KeyCode.LeftShift)){
				move *= 4;
			}
			
			//using scrollwheel
			if((Input.GetAxis("Mouse ScrollWheel") < 0 && Camera.localPosition.y < 70f && !Input.GetKey(KeyCode.LeftAlt) && !mouseInGUI) || optionsMgrObj.GetComponent<options>().GetCameraZoomOutKey()){
	            // Zoom moves the child camera along its own forward axis. It is limited by local
	            // height: zoom out stops at 70 and zoom in at -3.
	            zMove = Vector3.forward * -optionsMgrObj.GetComponent<options>().zoomSpeed * deltaTime;
	            
	        }
	        if((Input.GetAxis("Mouse ScrollWheel") > 0 && Camera.localPosition.y > -3f && !Input.GetKey(KeyCode.LeftAlt) && !mouseInGUI) || optionsMgrObj.GetComponent<options>().GetCameraZoomInKey()){
	            zMove = Vector3.forward * optionsMgrObj.GetComponent<options>().zoomSpeed * deltaTime;
	            
	        }
		}
		
		//move the camera into the position then zoom in
		Camera.transform.Translate(zMove);
		// SmoothDamp eases newPosition toward the target over about 0.35 s using real time, not
		// game time.
		newPosition = Vector3.SmoothDamp(newPosition, transform.position + move, ref posVelocity, .35f, Mathf.Infinity, deltaTime);
		
		float rotationSpeed = 0f;
		//rotating correctly with no camerarotate left over
		//rotate with right mouse button
		//other things eat up right clicks if clicked, like deleting or displaying thighs
		if(Input.GetMouseButtonUp(1)){ 
			rightClickCounter = 0;
			// Ending a rotate resets input so the release is not also taken as a right click
			// elsewhere this frame.
			if(cameraRotate){
				Input.ResetInputAxes();
				cameraRotate = false;
			}
		}
		if(Input.GetMouseButton(1)){ 
			// A right button held for more than 0.25 s becomes a camera rotate. Shorter presses
			// stay clicks for selection and design.
			rightClickCounter += 1 * deltaTime;
			if(rightClickCounter > 0.25f){
				cameraRotate = true;
				Screen.lockCursor = true;
				rotationSpeed = optionsMgrObj.GetComponent<options>().rotateSpeed * Input.GetAxis("Mouse X");
			}
			
		}
		
		if(optionsMgrObj.GetComponent<options>().GetCameraRotateLeftKey()){
			rotationSpeed = optionsMgrObj.GetComponent<options>().rotateSpeed;
		}
		if(optionsMgrObj.GetComponent<options>().GetCameraRotateRightKey()){
			rotationSpeed = -optionsMgrObj.GetComponent<options>().rotateSpeed;
		}
		
		//unlock the cursor
		if(Screen.lockCursor && !Input.GetMouseButton(1) && !Input.GetMouseButton(2)){
			Screen.lockCursor = false;
		}
		
		//if the game has focus, move the camera normally
		//still rotating when it doesn't
		if(gameHasFocus){
			transform.position = newPosition;
			
		}
		//rotate			
		transform.Rotate(0, rotationSpeed , 0);
		
		//if the transform goes over the map, edge then set it to the world edge
		if(transform.position.x < -worldEdge){
			transform.position = new Vector3(-worldEdge, transform.position.y, transform.position.z);
			newPosition = new Vector3(-worldEdge, newPosition.y, newPosition.z);
		} else if(transform.position.x > worldEdge){
			transform.position = new Vector3(worldEdge, transform.position.y, transform.position.z);
			newPosition = new Vector3(worldEdge, newPosition.y, newPosition.z);
		}
		if(transform.position.z < -worldEdge){
			transform.position = new Vector3(transform.position.x, transform.position.y, -worldEdge);
			newPosition = new Vector3(newPosition.x, newPosition.y, -worldEdge);
		} else if(transform.position.z > worldEdge){
			transform.position = new Vector3(transform.position.x, transform.position.y, worldEdge);
			newPosition = new Vector3(newPosition.x, newPosition.y, worldEdge);
		}
	}

	
	public void Target(Transform firingUnit){
		unit = firingUnit;
		targetting = true;
		// The target marker reuses currentSelectBox, so it shares that field with design mode.
		currentSelectBox = Instantiate(targetBox, new Vector3(0, -4, 0), Quaternion.identity) as Transform;
	}
	
	public void FindTarget(){
		RaycastHit hit;
		Vector3[] returns;
		if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			if(hit.transform.tag == "PickPlane"){
				//if the camera is in the same z height as the mouse position on a far side of the cube, we have to move the pick vector backwards
				Vector3 forward = hit.point - Camera.transform.position;
				forward = forward.normalized;
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(hit.point, forward, true);
				
			} else {
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
			}
		} else {
			returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
		}
		if(returns == null){
			return;
		}
		selectedChunk = returns[0];
		Vector3 ps = new Vector3(returns[1].x, returns[1].y, returns[1].z);
		
		Vector3 pos = ps + returns[2];
		startSelectPick = pos;
		Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(selectedChunk, pos);
		worldPos += new Vector3(-voxelSize/2,-voxelSize/2,-voxelSize/2);
		currentSelectBox.position = worldPos;
		
		// Either mouse button ends targeting and destroys the marker. A right button that is part
		// of a camera rotate does not.
		if(Input.GetMouseButtonDown(1) && !cameraRotate){
			targetting = false;
			Destroy(currentSelectBox.gameObject);
		}
		if(Input.GetMouseButtonDown(0)){
			targetting = false;
			Destroy(currentSelectBox.gameObject);
		}
	}
	
	
	
	//приготвляет возвращает мировую позицию на основе мышиной позиции
	public Vector3 WorldPositionAtMouse(){
		RaycastHit hit;
		Vector3[] returns;
		if (Physics.Raycast(Camera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			if(hit.transform.tag == "PickPlane"){
				//if the camera is in the same z height as the mouse position on a far side of the cube, we have to move the pick vector backwards
				Vector3 forward = hit.point - Camera.transform.position;
				forward = forward.normalized;
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(hit.point, forward, true);
				
			} else {
				returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
			}
		} else {
			returns = chunkMgrObj.GetComponent<ChunkManager>().Pick(Camera.transform.position, Camera.camera.ScreenPointToRay(Input.mousePosition).direction, true);
		}
		
		// The face offset is not added here, so this returns the position of the hit voxel itself.
		return chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(returns[0], returns[1]);
	}
}
