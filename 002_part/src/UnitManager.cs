using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

//This class handles all the player units on screen
public class UnitManager : MonoBehaviour {
	//Reference objects for building player units
	public Transform woodcutter;
	public Transform miner;
	public Transform builder;
	public Transform farmer;
	public Transform fisherman;
	public Transform forager;
	public Transform blacksmith;
	public Transform stonemason;
	public Transform craftsman;
	public Transform carpenter;
	public Transform infantry;
	public Transform archer;
	public Transform engineer;
	public Transform tailor;
	public Transform rancher;
	public Transform trader;
	//Non-player units
	public Transform merchant;
	public Transform merchantMule;
	public Transform chicken;
	public Transform chicken2;
	public Transform cow;
	public Transform[] boar;
	public Transform[] sheep;
	public Transform wolf;
	public Transform[] goblinEnemies;
	public Transform[] skeletonEnemies;
	public Transform necromancer;
	public Transform[] spiderEnemies;
	
	//External managers
	public Transform GUIMgrObj;
	public Transform worldMgrObj;
	public Transform chunkMgrObj;
	public Transform terrainObjMgr;
	public Transform designMgrObj;
	public Transform resourceMgrObj;
	public Transform craftingMgrObj;
	public Transform optionsMgrObj;
	public Transform timeMgrObj;
	
	public Transform controllerObj; //Game controller object
	public Transform destination; //Destination game object
	
	//List for holding player units
	public List<Transform> playerUnits = new List<Transform>();
	//List for holding wild units and player domesticated units
	public List<Transform> wildFaunaUnits = new List<Transform>();
	//List for holding enemy units
	public List<Transform> enemyUnits = new List<Transform>();
	//List for holding objects withink the world that can be destroyed like the A.I Player units (used for tracking the units)
	public List<Transform> gatherableEnemies = new List<Transform>(); //Legacy name
	//List for holding domesticated and semi-domesticated animals
	public List<Transform> domesticatedFauna = new List<Transform>();
	
	//Random First Names
	public string[] randomNames = {"Roderick", "Jeff", "Anderson", "Archibald", 
		"Darryl", "Donald", "George", "Hank", 
		"Isaac", "Jarvis", "James", "Jeffry", "John", 
		"Keith", "Lewis", "Leroy", "Mike", "Norman", 
		"Oswald", "Oscar", "Patrick", "Phil", "Robert",
		"Rupert", "Samuel", "Tobias", "Tod", "Vincent",
		"Wilbur", "Warner", "Westley", "William", "Zachary",
		"Dave", "Dough", "Oliver", "Rocky", 
		"Alberta", "Amelia", "Cassandra", "Chloe", "Cynthia", 
		"Esmeralda", "Faith", "Frieda", "Fiona",
		"Gloria", "Hannah", "Helen", "Ida", "Jacqueline", 
		"Kelly", "Ketty", "Katrina", "Lara", "Leia", 
		"Luna", "Minerva", "Naomi", "Olivia", "Pearl",
		"Poppy", "Quinn", "Ruby", "Rochelle", "Sapphire", 
		"Saphira", "Tabatha", "Ursula", "Unity", "Veronica",
		"Ventura", "Wendy", "Wanda", "Winona", "Xena", 
		"Xiu", "Yelnats", "Zoe", "Zelda", "Renae", 
		"Rikki", "Bratt", "Brooklyn", "Brooke", "Brendal",
		"Breanna", "Brody", "Brennan", "Britney", "Brittaney",
		"Brenna", "Blaise", "Blake", "Brad", "Brain", 
		"Addie", "Alyssa", "Brittany", "Brianna"};
	//Random Surnames
	public string[] randomSurNames = {"Sanderson", "Masters", "Jomams", "Tongs", 
		"Velma", "Packer", "Michaels", "Street", "Guniva", 
		"Road", "Tung", "Kamika", "Mackley", "Townsman", 
		"Davis", "Clark", "Mason", "Jackson", "Adams", 
		"Nelson", "Morgan", "Hamilton", "Jackson", "Silver",
		"Gold", "johnson", "Blair", "Sample", "Brook", "Stream",
		"McGruder", "Ambrose", "Faulkner", "Dekker", "Macleod",
		"Collins", "Clifford", "MacMillan", "Sung", "Leipzig", 
		"Marbury", "Heatmeister", "Baldwin", "Woodstock",
		"Alexander", "Lumberjill", "Garrison", "Hanks", 
		"Chittenden", "Ashenmaker", "Jorgenson", "Tanaka",
		"Mellencamp", "Devine", "McIntyre", "Bloomfield",
		"Sitingbill", "Truman", "Walker", "Backman", "Damon", 
		"Murphy", "Adams", "Wilson", "Garfield", 
		"Jefferson", "Lancaster", "Wilkes", "Bus",
		"Summers", "Winters", "Royalty", "Drakeman", 
		"Nilsson", "McArthur", "Churchill", "Chamberlain", 
		"Hemmingway", "Jameson", "Hastings", "Montgomery", 
		"O'Brien", "McGregor", "Archer", "Jordan", "Harper", 
		"Erikson", "Norman", "Hawthorne", "Pryor"};
	//Random Pledge Names
	public string[] randomPledgeNames = {"Raven", "White Plume", "Blue Sky", "Horse Rider", "Far Sight", 
		"Strong Arm", "Loud Drum", "Mighty Bear", "Little Deer", 
		"Waterfall", "Iron Lance", "Soaring Falcon", "Ancient Dragon", 
		"Cradling Wolf", "Stampeding Buffalo", "Mountain Ox", "Cold Mist", 
		"Silver Arrow", "Tall Pine", "Clear Sky", "Storm Cloud", "Sea Gull",
		"Woven Thread", "Swift Deer", "Sharp Eyes", "Valued One", 
		"Pale Moon", "Quick Wind", "Scarred Hide", "Piercing Lance", 
		"Crossed Swords", "Falling Star", "Laughing Gull", "Strong Tower",
		"Crying Sentry", "Thundering Wave", "Sweeping River", "Whooping Crane", 
		"Prairie Bison", "Quick Badger", "Charging Bull", "Thundering Horse",
		"Thirsty Grass", "Sweet Wind", "Soaring Eagle", "Golden Eagle", 
		"Great Fish", "White Falcon", "Sitting Fox", "Crazy Raven", 
		"Swift Otter", "Grazing Lamb", "Mystic Unicorn", "Brave Winter",
		"Ancient Tree", "Shadow Rider", "Flying Shadow", "Frozen Spear", 
		"Snow Hawk", "Prairie Moon", "Hungry Wolf", "Silent Snow", "Gentle Mist", 
		"Charging Wolf", "Long Lance", "Bear Claw", "Blue Feather",
		"Red Tail Hawk", "Bright Shadow", "Midnight Moon", "Watching Raven",
		"Shining Star", "Rising Moon", "Arrow Feather", "Bear Chaser",
		"Grey Heron", "Rock Cliff", "Snow Lion", "Jaguar Deer", "Quick Wind",
		"Flying Winds", "Grey Eagle", "White Fox", "No Name", "Iron Hide",
		"High Heavens", "Burning Sun", "Angry Fox", "Dancing Fox", "Rising Fox",
		"Charging Ram", "Falling Water","Hidden Tree", "Bold Pine", "Firm Oak",
		"River Water", "Lucky Moon", "Fallen Star", "Snake Bit",
		"Burning Coal", "Bright Sky", "Stolen Horse", "Running Grass", 
		"Riding Horse", "Angry Raven", "Black Thunder", "White Thunder",
		"Big Rock", "Big Fish", "Big Tooth", "Big Tail", "Big Bull", "Big Eye",
		"The Twins", "Little Hoof", "Half Moon", "Full Moon",
		"Sapling Tree", "Falling Leaf", "Dry Grass", "Old Rock", 
		"Ancient Stones", "Old Mountain", "Sea Horse", "Tame Buffalo",
		"Tame Wolf", "Strong Wolf", "Strong Bear", "White Wolf", "Black Wolf",
		"Horse Feather", "Horse Tail", "Horse Mane", "Wild Horse", "Wild Ox",
		"Many Horses", "Many Feathers", "One Feather", 
		"Two Feathers", "Fallen Sky", "Two Arrows", "Bear Arrow", "White Arrow",
		"Snow Plume", "Black Plume", "White Ox", "Grey Elk", "Running Elk",
		"Wild Cat", "Mad Cat", "Three Legs", "Black Deer", "Strong Deer",
		"Shape Shifter", "Crow Eye", "Crow Lance", "Crow Claw",
		"Jumping Deer", "Angry Bear", "Yellow Eagle", "Strong Hawk",
		"Fear Tiger", "No Bear", "Sitting Cow", "Standing Cow", "Angry Cow",
		"Eagle Bone", "Eagle Feather", "Dead Eagle", "Burning Tail",
		"Weak Knee", "Tortoise Shell", "Baby Buffalo", "Smoking Bat",
		"Smoking Pipe", "Dead Horse", "Crazy Horse", "Dead Elk"
	};
	
	public int lastKeyedIndex = 0; //Reference int to help keep track of the currently selected unit with the unit selector keys
	
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {
		if(optionsMgrObj.GetComponent<options>().GetTabBackwardKey()){
			UnitTab(true); //Tab unit selection backward when tab forward is pressed
		}
		if(optionsMgrObj.GetComponent<options>().GetTabForwardKey()){
			UnitTab(false); //tab through unit selection forward when tab forward is pressed
		}
	}
	
	public bool CheckProfession(string profession){
		//Go through each player unit and check their profession
		for(int i = 0; i < playerUnits.Count; i++){
			if(playerUnits[i].GetComponent<UnitController>().profession == profession && 
				playerUnits[i].GetComponent<UnitController>().action != "dead"){
				//If unit is alive has the specified profession, return true
				return true;
			}
		}
		//All the units are either dead or don't have the specified profession
		return false;
	}
	public void AddGatherableEnemy(Transform unit){
		//If the unit is not already in our gatherableEnemies list, add it
		if(!(gatherableEnemies.Contains(unit))){ 
			gatherableEnemies.Add(unit);
		}
	}
	public int FindGatherableEnemy(Transform unit){
		if(gatherableEnemies.Count == 0){
			//If there are no gatherable enemies in the list, return a -1 index
			return -1;
		}
		int index = -1;
		// The 1000 start value caps every nearest-unit search, so anything 1000 or more away is
		// never picked.
		float distance = 1000f;
		for(int i = 0; i < gatherableEnemies.Count; i++){
			//Go through each gatherable enemy and find the nearest one.
			float dist = Vector3.Distance(unit.position, gatherableEnemies[i].position);
			// unpathableIndexes holds positions in gatherableEnemies, so a removal that shifts the
			// list also shifts which entries they refer to. Only targets within 20 units that
			// nobody is already gathering qualify.
			if(dist < distance && !(unit.GetComponent<UnitController>().unpathableIndexes.Contains(i)) && 
				dist < 20f && !(gatherableEnemies[i].GetComponent<Enemy>().beingGathered)){ //We don't want the gathering units to be going on some wild goose chase
				index = i;
				distance = dist;
			}
		}
		//Return the index
		return index;
	}
	public void UnitTab(bool back){
		Transform currentUnit; //The current unit to be deselected
		currentUnit = controllerObj.GetComponent<ControlPlayer>().selectedObject; //Get the currently selected unit
		if(currentUnit != null){
			if(currentUnit.gameObject.tag == "ControllableUnit"){
				currentUnit.GetComponent<UnitController>().Deselect(); //Deselect the old unit
			}
		}
		//Adjust the currently selected index to the next valid unit
		if(!(GUIMgrObj.GetComponent<GUIManager>().gameOver)){
			if(back){
				// back=true moves the index up. Past the end it wraps to 0, and dead units are
				// skipped.
				lastKeyedIndex++;
				if(lastKeyedIndex >= playerUnits.Count){
					lastKeyedIndex = 0;
				}
				while(playerUnits[lastKeyedIndex].GetComponent<UnitController>().action == "dead"){
					//Skip dead units
					lastKeyedIndex++;
					if(lastKeyedIndex >= playerUnits.Count){
						lastKeyedIndex = 0;
					}
				}
			}
			else{
				lastKeyedIndex--;
				if(lastKeyedIndex < 0){
					lastKeyedIndex = playerUnits.Count - 1;
				}
				while(playerUnits[lastKeyedIndex].GetComponent<UnitController>().action == "dead"){
					//Skip dead units
					lastKeyedIndex--;
					if(lastKeyedIndex < 0){
						lastKeyedIndex = playerUnits.Count - 1;
					}
				}
			}
		}
		// After game over the index does not move, and the unit at lastKeyedIndex is selected
		// again.
		playerUnits[lastKeyedIndex].GetComponent<UnitController>().Select(); //Select the unit at the calculated index
		
		controllerObj.GetComponent<ControlPlayer>().selectedObject = playerUnits[lastKeyedIndex];
		worldMgrObj.GetComponent<WorldManager>().controllerObj.GetComponent<ControlPlayer>().MoveToPosition(playerUnits[lastKeyedIndex].position);
	}
	
	public void SpawnMerchant(){
		//Send a merchant to the edge of the road network and travel back home
		
		if(designMgrObj.GetComponent<DesignManager>().edgeRoads.Count == 0){
			return; //Merchants can't spawn without edge road tiles
		}
		
		// Random.Range with int arguments excludes the upper bound.
		Vector3 location = designMgrObj.GetComponent<DesignManager>().edgeRoads[Random.Range(0,designMgrObj.GetComponent<DesignManager>().edgeRoads.Count - 1)].position; 
		
		Transform unit;
		unit = (Transform)Instantiate(merchant, location, Quaternion.identity);
		unit.GetComponent<UnitController>().worldMgrObj = worldMgrObj;
		unit.GetComponent<UnitController>().designMgrObj = designMgrObj;
		unit.GetComponent<UnitController>().chunkMgrObj = chunkMgrObj;
		unit.GetComponent<UnitController>().resourceMgrObj = resourceMgrObj;
		unit.GetComponent<UnitController>().terrainMgrObj = terrainObjMgr;
		unit.GetComponent<UnitController>().optionsMgrObj = optionsMgrObj;
		unit.GetComponent<UnitController>().GUIMgrObj = GUIMgrObj;
		unit.GetComponent<UnitController>().craftMgrObj = craftingMgrObj;
		unit.GetComponent<UnitController>().unitMgrObj = this.transform;
		
		unit.GetComponent<UnitController>().SquareUp(true);
		unit.GetComponent<UnitController>().Init(true);
		//Send a mule out with the merchant
		StartCoroutine(Mule(unit, 1.5f, location));
	}
	/// <summary>
	/// The merchant can be destroyed during the delay. The Unity null check then skips the mule
	/// rather than making it follow nothing.
	/// </summary>
	private IEnumerator Mule(Transform unit, float delay, Vector3 pos){
		yield return new WaitForSeconds(delay);
		if(unit != null){
			Transform newMule;
			newMule = (Transform)Instantiate(merchantMule, pos, Quaternion.identity);
			newMule.GetComponent<WildFauna>().chunkMgrObj = chunkMgrObj;
			newMule.GetComponent<WildFauna>().unitToFollow = unit;
		}
		else{
			Debug.Log("Mule not ok");
		}
	}
	
	public string RandomName(){
		//Give the unit a name from our ungodly long list of random player names
		if(Random.Range(0,8) == 1){
			return randomPledgeNames[Random.Range(0,randomPledgeNames.Length)];
		}
		string returnString = randomNames[Random.Range(0,randomNames.Length)]; 
		if(Random.Range(0,3) == 1){
			returnString += " " + randomSurNames[Random.Range(0,randomSurNames.Length)];
		}
		return returnString;
	}
	public void FeedUnits(int time){
		//Reduce the food supply by unitCount^2 * 0.025
		resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(3,(int)Mathf.Round(LiveUnitCount() * LiveUnitCount() * 0.025f),true);
		//Make every player unit consume food
		for(int i = 0; i < playerUnits.Count; i++){
			if(playerUnits[i].GetComponent<UnitController>().action != "dead"){
				playerUnits[i].GetComponent<UnitController>().CheckHunger(time);
			}
		}
		//Make every wild fauna pathable and walking unit consume a small amount of food
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			if(wildFaunaUnits[i].GetComponent<WildFauna>().action != "dead"){
				wildFaunaUnits[i].GetComponent<WildFauna>().CheckHunger();
			}
		}
	}
	public Transform FindPlayerUnit(Vector3 pos){
		//Find the nearest player unit, ignore the dead ones
		if(playerUnits.Count == 0){
			return null;
		}
		Transform returnUnit;
		int index = -1;
		float distance = 1000f;
		for(int i = 0; i < playerUnits.Count; i++){
			float dist = Vector3.Distance(pos, playerUnits[i].position);
			if(dist < distance && playerUnits[i].GetComponent<UnitController>().action != "dead"){
				index = i;
				distance = dist;
			}
		}
		if(index > -1){
			returnUnit = playerUnits[index];
		}
		else{ //Nothing valid was found
			returnUnit = null;
		}
		
		return returnUnit;
	}
	public Transform FindEnemyUnit(Vector3 pos){
		//Find the nearest enemy unit
		if(enemyUnits.Count == 0){
			return null;
		}
		Transform returnUnit;
		int index = -1;
		float distance = 1000f;
		for(int i = 0; i < enemyUnits.Count; i++){
			float dist = Vector3.Distance(pos, enemyUnits[i].position);
			if(dist < distance && enemyUnits[i].GetComponent<Enemy>().action != "dead"){
				index = i;
				distance = dist;
			}
		}
		if(index > -1){
			returnUnit = enemyUnits[index];
		}
		else{ //Nothing valid was found
			returnUnit = null;
		}
		
		return returnUnit;
	}
	public int FindAnimal(string type, Transform unitForager){
		//Find the nearest wild animal with the given tag that can be hunted
		if(wildFaunaUnits.Count == 0){
			return -1;
		}
		int index = -1;
		float distance = 1000f;
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			float dist = Vector3.Distance(unitForager.position, wildFaunaUnits[i].position);
			// Hunting targets must be alive and carry the requested tag. They must also be
			// reachable, not domesticated, not tagged for taming and not following anyone.
			if(dist < distance && wildFaunaUnits[i].GetComponent<WildFauna>().action != "dead" && 
				wildFaunaUnits[i].tag == type && !(unitForager.GetComponent<UnitController>().unpathableIndexes.Contains(i)) && 
				!(wildFaunaUnits[i].GetComponent<WildFauna>().domesticated) && wildFaunaUnits[i].GetComponent<WildFauna>().unitToFollow == null && 
				!(wildFaunaUnits[i].GetComponent<WildFauna>().taggedDomesticated)){
				index = i;
				distance = dist;
			}
		}
		return index;
	}
	public Transform GetClosestSiegeOperator(Vector3 pos){
		//Finds the closest infantry with the skill to operate siege weapons 
		Transform returnUnit = null;
		float distance = 1000f;
		for(int i = 0; i < playerUnits.Count; i++){
			float dist = Vector3.Distance(pos, playerUnits[i].position);
			// preferences[42] marks infantry able to run siege weapons. Sleeping and dead soldiers
			// are passed over.
			if(playerUnits[i].GetComponent<UnitController>().profession == "Infantry" && playerUnits[i].GetComponent<UnitController>().preferences[42] && dist < distance &&
				playerUnits[i].GetComponent<UnitController>().action != "dead" && playerUnits[i].GetComponent<UnitController>().action != "sleeping"){
				returnUnit = playerUnits[i];
				distance = dist;
			}
		}
		return returnUnit;
	}
	public Transform FindAnyAnimal(Vector3 pos){
		//Finds the closes animal to the position passed to the function
		Transform returnUnit = null;
		float distance = 1000f;
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			float dist = Vector3.Distance(pos, wildFaunaUnits[i].position);
			if(dist < distance && wildFaunaUnits[i].GetComponent<WildFauna>().action != "dead"){
				returnUnit = wildFaunaUnits[i];
				distance = dist;
			}
		}
		return returnUnit;
	}
	public Transform FindAnimalToDomesticate(Vector3 pos){
		//Finds the closest animal that is tagged to be domesticated (Breeder)
		Transform returnUnit = null;
		float distance = 1000f;
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			float dist = Vector3.Distance(pos, wildFaunaUnits[i].position);
			if(dist < distance && wildFaunaUnits[i].GetComponent<WildFauna>().action != "dead" && wildFaunaUnits[i].GetComponent<WildFauna>().taggedDomesticated){
				returnUnit = wildFaunaUnits[i];
				distance = dist;
			}
		}
		return returnUnit;
	}
	public Transform FindAnimalToSlaughter(Vector3 pos){
		//Finds the closest animal that is tagged to slaughter
		Transform returnUnit = null;
		float distance = 1000f;
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			float dist = Vector3.Distance(pos, wildFaunaUnits[i].position);
			if(dist < distance && wildFaunaUnits[i].GetComponent<WildFauna>().action != "dead" && wildFaunaUnits[i].GetComponent<WildFauna>().slaughter){
				returnUnit = wildFaunaUnits[i];
				distance = dist;
			}
		}
		return returnUnit;
	}
	public int GetAnimalIndex(Transform animal){
		//Find the index of an animal
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			if(wildFaunaUnits[i] == animal){
				return i;
			}
		}
		return -1;
	}
	public void RemoveAnimal(Transform unit){
		//Destroy the specified animal unit
		for(int i = 0; i < wildFaunaUnits.Count; i++){
			if(wildFaunaUnits[i] == unit){
				wildFaunaUnits.RemoveAt(i);
				break;
			}
		}
		Destroy(unit.gameObject);
	}
	public void RemovePlayerUnit(Transform unit){
		//Destroy the specified player unit
		for(int i = 0; i < playerUnits.Count; i++){
			if(playerUnits[i] == unit){
				playerUnits.RemoveAt(i);
				break;
			}
		}
		Destroy(unit.gameObject);
	}
	public void RemoveEnemy(Transform unit){
		//Destroy the specified enemy unit
		if(gatherableEnemies.Contains(unit)){
			gatherableEnemies.Remove(unit);
		}
		// The dead unit is taken out of each ally's list before it is destroyed, so allies drop
		// their reference to it.
		if(unit.GetComponent<Enemy>().allies.Count > 0){
			foreach(Transform ally in unit.GetComponent<Enemy>().allies){
				ally.GetComponent<Enemy>().RemoveAlly(unit);
			}
		}
		
		for(int i = 0; i < enemyUnits.Count; i++){
			if(enemyUnits[i] == unit){
				enemyUnits.RemoveAt(i);
				break;
			}
		}
		
		Destroy(unit.gameObject);
	}
	public Transform AddUnit(string unitType, Vector3 pos, bool brandNew, bool migrant){
		//Add a player unit - Brandnew is for when the player has just started a game
		Transform newUnit = null;
		if(unitType == "builder"){
			newUnit = Instantiate(builder, pos, Quaternion.identity) as Transform;
			// Random.Range(1,3) returns 1 or 2, so a new unit starts one or two levels up in its
			// own trade.
			newUnit.GetComponent<UnitController>().levelBuilder += Random.Range(1,3);
		}
		else if(unitType == "miner"){
			newUnit = Instantiate(miner, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelMiner += Random.Range(1,3);
		}
		else if(unitType == "farmer"){
			newUnit = Instantiate(farmer, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelFarmer += Random.Range(1,3);
		}
		else if(unitType == "wood chopper"){
			newUnit = Instantiate(woodcutter, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelWoodChopper += Random.Range(1,3);
		}
		else if(unitType == "forager"){
			newUnit = Instantiate(forager, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelForager += Random.Range(1,3);
		}
		else if(unitType == "infantry"){
			newUnit = Instantiate(infantry, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelInfantry += Random.Range(1,3);
		}
		else if(unitType == "blacksmith"){
			newUnit = Instantiate(blacksmith, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelBlacksmith += Random.Range(1,3);
		}
		else if(unitType == "carpenter"){
			newUnit = Instantiate(carpenter, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelCarpenter += Random.Range(1,3);
		}
		else if(unitType == "stone mason"){
			newUnit = Instantiate(stonemason, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelStoneMason += Random.Range(1,3);
		}
		else if(unitType == "archer"){
			newUnit = Instantiate(archer, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelArcher += Random.Range(1,3);
		}
		else if(unitType == "engineer"){
			newUnit = Instantiate(engineer, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelEngineer += Random.Range(1,3);
		}
		else if(unitType == "fisherman"){
			newUnit = Instantiate(fisherman, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelFisherman += Random.Range(1,3);
		}
		else if(unitType == "tailor"){
			newUnit = Instantiate(tailor, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelTailor += Random.Range(1,3);
		}
		else if(unitType == "trader"){
			newUnit = Instantiate(trader, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelTrader += Random.Range(1,3);
		}
		else if(unitType == "herder"){
			newUnit = Instantiate(rancher, pos, Quaternion.identity) as Transform;
			newUnit.GetComponent<UnitController>().levelHerder += Random.Range(1,3);
		}
		
		if(brandNew){
			//Randomly increase levels to give your brand new settlers some diversity - Making them more randomly unique
			newUnit.GetComponent<UnitController>().levelMiner += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelBuilder += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelWoodChopper += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelFarmer += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelForager += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelCarpenter += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelBlacksmith += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelStoneMason += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelArcher += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelInfantry += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelEngineer += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelFisherman += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelTailor += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelHerder += (Random.Range(0,3) * Random.Range(0,2));
			newUnit.GetComponent<UnitController>().levelTrader += (Random.Range(0,3) * Random.Range(0,2));
			
			//Give the unit it's nice random player name
			newUnit.GetComponent<UnitController>().unitName = RandomName();
		}
		
		newUnit.GetComponent<UnitController>().worldMgrObj = worldMgrObj;
		newUnit.GetComponent<UnitController>().designMgrObj = designMgrObj;
		newUnit.GetComponent<UnitController>().chunkMgrObj = chunkMgrObj;
		newUnit.GetComponent<UnitController>().resourceMgrObj = resourceMgrObj;
		newUnit.GetComponent<UnitController>().terrainMgrObj = terrainObjMgr;
		newUnit.GetComponent<UnitController>().optionsMgrObj = optionsMgrObj;
		newUnit.GetComponent<UnitController>().GUIMgrObj = GUIMgrObj;
		newUnit.GetComponent<UnitController>().craftMgrObj = craftingMgrObj;
		newUnit.GetComponent<UnitController>().unitMgrObj = this.transform;
		newUnit.GetComponent<UnitController>().destination = destination;
		newUnit.GetComponent<UnitController>().Deselect();
		
		// The meal time is 1 to 4 hours after the current hour.
		newUnit.GetComponent<UnitController>().timeToEat = timeMgrObj.GetComponent<TimeManager>().hour + Random.Range(1, 5); //Give the unit a time to eat
		// Migrants are not put in playerUnits here, so they are left out of LiveUnitCount, tabbing
		// and saving until something adds them.
		if(!(migrant)){ //migrants must opt to stay
			playerUnits.Add(newUnit);
		}
		
		return newUnit;
	}
	public void ChangeProfession(Transform unit, string newProfession){
		//Changes the profession of the specified unit to newProfession
		if(unit.GetComponent<UnitController>().profession.ToLower() == newProfession){
			//The profession was already the same, don't do anything.
			return;
		}
		if(unit.GetComponent<UnitController>().myLadder != null){ 
			//Don't do anything the unit is climbing up/down a ladder - Partly because it's buggy.
			return;
		}
		
		//Store the previous units status 
		string name = unit.GetComponent<UnitController>().unitName;
		// Everything the new unit inherits is read here, before StopAllWork, Equip and Destroy
		// touch the old unit.
		Vector3 loc = unit.transform.position;
		Quaternion rot = unit.transform.rotation;
		float hp = unit.GetComponent<UnitController>().health;
		float fp = unit.GetComponent<UnitController>().fatigueLevel;
		float hg = unit.GetComponent<UnitController>().hungerLevel;
		float mp = unit.GetComponent<UnitController>().moralLevel;
		int te = unit.GetComponent<UnitController>().timeToEat;
		
		//Create the new unit
		Transform newUnit = AddUnit(newProfession, loc, false, false);
		//Store the pref objects
		bool[] prefCopy = unit.GetComponent<UnitController>().preferences;
		
		//Store skill levels
		int lm = unit.GetComponent<UnitController>().levelMiner;
		int lbu = unit.GetComponent<UnitController>().levelBuilder;
		int lw = unit.GetComponent<UnitController>().levelWoodChopper;
		int lf = unit.GetComponent<UnitController>().levelFarmer;
		int lfo = unit.GetComponent<UnitController>().levelForager;
		int lc = unit.GetComponent<UnitController>().levelCarpenter;
		int lb = unit.GetComponent<UnitController>().levelBlacksmith;
		int ls = unit.GetComponent<UnitController>().levelStoneMason;
		int la = unit.GetComponent<UnitController>().levelArcher;
		int li = unit.GetComponent<UnitController>().levelInfantry;
		int le = unit.GetComponent<UnitController>().levelEngineer;
		int lfi = unit.GetComponent<UnitController>().levelFisherman;
		int lt = unit.GetComponent<UnitController>().levelTrader;
		int lta = unit.GetComponent<UnitController>().levelTailor;
		int lh = unit.GetComponent<UnitController>().levelHerder;
		
		//Transfer data of old unit to the new one
		newUnit.rotation = rot;
		unit.GetComponent<UnitController>().Deselect();
		unit.GetComponent<UnitController>().StopAllWork();
		newUnit.GetComponent<UnitController>().unitName = name;
		newUnit.GetComponent<UnitController>().health = hp;
		newUnit.GetComponent<UnitController>().Select();
		
		//Replace targeting for the HUD
		GUIMgrObj.GetComponent<GUIManager>().unit = newUnit;
		//Remove any current equipment from the old unit
		unit.GetComponent<UnitController>().Equip("unequip all");
		//Remove the old unit from the playerUnits list
		for(int i = 0; i < playerUnits.Count; i++){
			if(playerUnits[i] == unit){
				playerUnits.RemoveAt(i); //No longer want you
				break;
			}
		}
		//Make any enemies target the new unit
		for(int i = 0; i < enemyUnits.Count; i++){
			if(enemyUnits[i].GetComponent<Enemy>().target == unit){
				enemyUnits[i].GetComponent<Enemy>().target = newUnit;
				break;
			}
		}
		//Replace any references the GUIManager has to the old unit
		for(int i = 0; i < GUIMgrObj.GetComponent<GUIManager>().textLinkObjects.Count; i++){
			if(GUIMgrObj.GetComponent<GUIManager>().textLinkObjects[i] == unit){
				GUIMgrObj.GetComponent<GUIManager>().textLinkObjects[i] = newUnit;
				break;
			}
		}
		for(int i = 0; i < GUIMgrObj.GetComponent<GUIManager>().notificationObjects.Count; i++){
			if(GUIMgrObj.GetComponent<GUIManager>().notificationObjects[i] == unit){
				GUIMgrObj.GetComponent<GUIManager>().notificationObjects[i] = newUnit;
				break;
			}
		}
		Destroy(unit.gameObject);
		//Replace the controller selection
		worldMgrObj.GetComponent<WorldManager>().controllerObj.GetComponent<ControlPlayer>().selectedObject = newUnit;
		
		//Transfer skill levels
		newUnit.GetComponent<UnitController>().levelMiner = lm;
		newUnit.GetComponent<UnitController>().levelBuilder = lbu;
		newUnit.GetComponent<UnitController>().levelWoodChopper = lw;
		newUnit.GetComponent<UnitController>().levelFarmer = lf;
		newUnit.GetComponent<UnitController>().levelForager = lfo;
		newUnit.GetComponent<UnitController>().levelCarpenter = lc;
		newUnit.GetComponent<UnitController>().levelBlacksmith = lb;
		newUnit.GetComponent<UnitController>().levelStoneMason = ls;
		newUnit.GetComponent<UnitController>().levelArcher = la;
		newUnit.GetComponent<UnitController>().levelInfantry = li;
		newUnit.GetComponent<UnitController>().levelEngineer = le;
		newUnit.GetComponent<UnitController>().levelFisherman = lfi;
		newUnit.GetComponent<UnitController>().levelTailor = lta;
		newUnit.GetComponent<UnitController>().levelTrader = lt;
		newUnit.GetComponent<UnitController>().levelHerder = lh;
		
		//Initiate the new unit
		newUnit.GetComponent<UnitController>().Init(true);
		
		//Transfer the preferences
		newUnit.GetComponent<UnitController>().preferences = prefCopy;
		
		//Transfer the previous units needs
		newUnit.GetComponent<UnitController>().timeToEat = te;
		newUnit.GetComponent<UnitController>().fatigueLevel = fp;
		newUnit.GetComponent<UnitController>().hungerLevel = hg;
		//Reduce moral level slightly - The unit will feel bad that it just got changed
		newUnit.GetComponent<UnitController>().moralLevel = mp;
		// The old morale is copied first and only then reduced, so a profession change always
		// costs between 0.025 and 0.15 morale.
		newUnit.GetComponent<UnitController>().ReduceMoral(Random.Range(0.025f, 0.15f));
		
		newUnit.GetComponent<UnitController>().SquareUp(true);
		GUIMgrObj.GetComponent<GUIManager>().showEquipment = false;
	}
	public Transform AddAnimal(string unitType, Vector3 pos){
		//Adda an animal unit
		if(pos == Vector3.zero){
			//No position was specified so attempt to find a valid animal spawn position
			float gameBorder = worldMgrObj.GetComponent<WorldManager>().GetEdgePosition(); 
			int fails = 0;
			while(true){
				// The candidate lies anywhere inside the square ±gameBorder. The downward pick
				// from topHeight finds the surface block there.
				pos = new Vector3(Random.Range(-gameBorder,gameBorder),0,Random.Range(-gameBorder,gameBorder));
				Vector3[] hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(pos.x, worldMgrObj.GetComponent<WorldManager>().topHeight, pos.z), Vector3.down, false);
				int blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				//Don't allow the animals to spawn on grass (Other than plain grass)
				if(blockType < 9){ //9 is grass so lower IDs are fine
					break;
				}
				else{
					fails++;
					if(fails > 10){
						return null; //After 10 failed attempts give up and return null (This is rare)
					}
				}
			}
		}
		Transform animal = null;
		if(unitType == "chicken"){
			//Spawn a chicken
			int variant = Random.Range(0,2);
			if(variant == 1){ //there are two chicken variants
				animal = Instantiate(chicken, pos, Quaternion.identity) as Transform;
			}
			else{
				animal = Instantiate(chicken2, pos, Quaternion.identity) as Transform;
			}
		}
		else if(unitType == "boar"){
			//Spawn one of the boar variants
			animal = Instantiate(boar[Random.Range(0,boar.Length)], pos, Quaternion.identity) as Transform;
		}
		else if(unitType == "sheep"){
			//Sheep can be domesticated so they are still quite important
			animal = Instantiate(sheep[Random.Range(0,sheep.Length)], pos, Quaternion.identity) as Transform;
		}
		else if(unitType == "random"){
			//Spawn a random type of animal, sometimes none at all
			int animalType = Random.Range(0,5);
			if(animalType == 1){
				animal = Instantiate(chicken, pos, Quaternion.identity) as Transform;
			}
			else if(animalType == 2){
				animal = Instantiate(chicken2, pos, Quaternion.identity) as Transform;
			}
			else if(animalType == 3){
				animal = Instantiate(boar[Random.Range(0,boar.Length)], pos, Quaternion.identity) as Transform;
			}
			else if(animalType == 4){
				animal = Instantiate(sheep[Random.Range(0,sheep.Length)], pos, Quaternion.identity) as Transform;
			}
		}
		// Only spawned animals are registered. Callers must handle null from a failed spot search
		// or an unknown type.
		if(animal != null){
			animal.GetComponent<WildFauna>().chunkMgrObj = chunkMgrObj;
			wildFaunaUnits.Add(animal);
		}
		return animal;
	}
	public Transform AddEnemy(string unitType, Vector3 pos, bool load){
		//Adds an enemy unit
		Transform enemy = null;
		if(unitType == "goblin"){
			//Spawn a goblin - Goblins are weak early-game enemies
			enemy = Instantiate(goblinEnemies[Random.Range(0,goblinEnemies.Length)], pos, Quaternion.identity) as Transform;
			enemy.GetComponent<Enemy>().chunkMgrObj = chunkMgrObj;
			enemy.GetComponent<Enemy>().worldMgrObj = worldMgrObj;
			enemy.GetComponent<Enemy>().optionsMgrObj = optionsMgrObj;
			enemy.GetComponent<Enemy>().unitMgrObj = this.transform;
			enemy.GetComponent<Enemy>().GUIMgrObj = GUIMgrObj;
		}
		else if(unitType == "skeleton"){
			//Spawn a skeleton - Skeletons are similar to goblins but more resilient
			enemy = Instantiate(skeletonEnemies[Random.Range(0,skeletonEnemies.Length)], pos, Quaternion.identity) as Transform;
			enemy.GetComponent<Enemy>().chunkMgrObj = chunkMgrObj;
			enemy.GetComponent<Enemy>().worldMgrObj = worldMgrObj;
			enemy.GetComponent<Enemy>().optionsMgrObj = optionsMgrObj;
			enemy.GetComponent<Enemy>().unitMgrObj = this.transform;
			enemy.GetComponent<Enemy>().GUIMgrObj = GUIMgrObj;
		}
		else if(unitType == "necromancer"){
			//Spawn a necromancer
			enemy = Instantiate(necromancer, pos, Quaternion.identity) as Transform;
			enemy.GetComponent<Enemy>().chunkMgrObj = chunkMgrObj;
			enemy.GetComponent<Enemy>().worldMgrObj = worldMgrObj;
			enemy.GetComponent<Enemy>().optionsMgrObj = optionsMgrObj;
			enemy.GetComponent<Enemy>().unitMgrObj = this.transform;
			enemy.GetComponent<Enemy>().GUIMgrObj = GUIMgrObj;
		}
		else if(unitType == "wolf"){
			//Spawn a wolf - wolves pack together to demolish your settlements
			enemy = Instantiate(wolf, pos, Quaternion.identity) as Transform;
			enemy.GetComponent<Enemy>().chunkMgrObj = chunkMgrObj;
			enemy.GetComponent<Enemy>().worldMgrObj = worldMgrObj;
			enemy.GetComponent<Enemy>().optionsMgrObj = optionsMgrObj;
			enemy.GetComponent<Enemy>().unitMgrObj = this.transform;
			enemy.GetComponent<Enemy>().GUIMgrObj = GUIMgrObj;
			//Find existing wolves and make the new wolf their ally so they can hunt together
			for(int i = 0; i < enemyUnits.Count; i++){
				if(enemyUnits[i].tag == "Wolf"){
					enemy.GetComponent<Enemy>().allies.Add(enemyUnits[i].transform);
					enemyUnits[i].GetComponent<Enemy>().allies.Add(enemy.transform);
				}
			}
		}
		else if(unitType == "spider"){
			//Spawn a spider, these spawn in large numbers
			enemy = Instantiate(spiderEnemies[Random.Range(0,spiderEnemies.Length)], pos, Quaternion.identity) as Transform;
			enemy.GetComponent<Enemy>().chunkMgrObj = chunkMgrObj;
			enemy.GetComponent<Enemy>().worldMgrObj = worldMgrObj;
			enemy.GetComponent<Enemy>().optionsMgrObj = optionsMgrObj;
			enemy.GetComponent<Enemy>().unitMgrObj = this.transform;
			enemy.GetComponent<Enemy>().GUIMgrObj = GUIMgrObj;
		}
		//Add the enemy to the list
		enemyUnits.Add(enemy);
		//Initiate the enemy
		enemy.GetComponent<Enemy>().Init(load);
		
		return enemy;
	}
	public string SaveGame(string gameFolder){
		//Saves units
		StreamWriter writer = new StreamWriter("saves/" + gameFolder + "/un.sav");
		try{
			string data = string.Empty;
			writer.WriteLine(playerUnits.Count);
			for(int i = 0; i < playerUnits.Count; i++){
				data = playerUnits[i].GetComponent<UnitController>().GetSaveData();
				writer.WriteLine(data);
				data = string.Empty;
			}
			data = string.Empty;
			writer.WriteLine(wildFaunaUnits.Count);
			for(int i = 0; i < wildFaunaUnits.Count; i++){
				data = wildFaunaUnits[i].GetComponent<WildFauna>().GetSaveData();
				writer.WriteLine(data);
				data = string.Empty;
			}
			writer.WriteLine(enemyUnits.Count);
			for(int i = 0; i < enemyUnits.Count; i++){
				data = enemyUnits[i].GetComponent<Enemy>().GetSaveData();
				writer.WriteLine(data);
				data = string.Empty;
			}
			writer.Flush();
			writer.Close();
			// An empty string means success. On failure the exception text is returned and the
			// file is still closed.
			return string.Empty;
		}
		catch(System.Exception e){
			//Failed to save
			writer.Close(); //Close the SteamWriter to free up the file
			return e.ToString();
		}
	}
	public void LoadGame(string gameFolder){
		//Loads player units, animals and enemies
		StreamReader reader = File.OpenText("saves/" + gameFolder + "/un.sav");
		// The file is read in the same order SaveGame writes it: the player count and records,
		// then animals, then enemies. Each section starts with its own count line.
		int count = int.Parse(reader.ReadLine());
		Transform unit = null;
		for(int i = 0; i < count; i++){
			string line = reader.ReadLine();
			// Records use '/' as the field separator. Fields 0 to 3 are type and position. For
			// animals, 4 is yaw, 5 to 8 are hunger and the three resource counters, and 9 and 10
			// are the domesticated and slaughter flags. For enemies, 4 is yaw and 5 is health. The
			// layout must match what each GetSaveData writes.
			string[] parts = line.Split("/"[0]);
			unit = AddUnit(parts[0].ToLower(), new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3])), false, false);
			// Init runs before ParseSaveData so the saved values are applied on top of a fully
			// initialised unit.
			unit.GetComponent<UnitController>().Init(true);
			unit.GetComponent<UnitController>().ParseSaveData(line);
			// Units saved as dead are recreated and then killed, so they keep their place in
			// playerUnits.
			if(unit.GetComponent<UnitController>().health <= 0){
					unit.GetComponent<UnitController>().Die(true);
			}
		}
		count = int.Parse(reader.ReadLine());
		for(int i = 0; i < count; i++){
			string line = reader.ReadLine();
			string[] parts = line.Split("/"[0]);
			// AddAnimal treats Vector3.zero as a request for a random spot, so an animal saved
			// exactly at the origin is reloaded somewhere random.
			unit = AddAnimal(parts[0].ToLower(), new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3])));
			Vector3 angles = unit.eulerAngles;
			angles.y = float.Parse(parts[4]);
			unit.GetComponent<WildFauna>().hunger = float.Parse(parts[5]);
			unit.GetComponent<WildFauna>().resourceCounter = float.Parse(parts[6]);
			unit.GetComponent<WildFauna>().resourceCounter2 = float.Parse(parts[7]);
			unit.GetComponent<WildFauna>().resourceCounter3 = float.Parse(parts[8]);
			unit.GetComponent<WildFauna>().domesticated = bool.Parse(parts[9]);
			unit.GetComponent<WildFauna>().slaughter = bool.Parse(parts[10]);
			unit.eulerAngles = angles;
		}
		count = int.Parse(reader.ReadLine());
		for(int i = 0; i < count; i++){
			string line = reader.ReadLine();
			string[] parts = line.Split("/"[0]);
			unit = AddEnemy(parts[0].ToLower(), new Vector3(float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3])), true);
			unit.GetComponent<Enemy>().health = float.Parse(parts[5]);
			Vector3 angles = unit.eulerAngles;
			angles.y = float.Parse(parts[4]);
			unit.eulerAngles = angles;
			if(unit.GetComponent<Enemy>().health <= 0){
				unit.GetComponent<Enemy>().Die();
			}
		}
		// The tab starts from a random index. UnitTab(false) then steps back one and skips dead
		// units.
		if(LiveUnitCount() > 0){
			lastKeyedIndex = Random.Range(0,playerUnits.Count);
			UnitTab(false);
		}
		reader.Close();
		
		// This runs after all units are loaded, so a save whose settlers are all dead goes
		// straight to game over.
		CheckForGameOver();
		
	}
	public void killAllEnemies(){
		//Kills off all enemies
		for(int i = 0; i < enemyUnits.Count; i++){
			// Health is set to 0 before Die so each enemy ends up in the same state as a normal
			// kill.
			enemyUnits[i].GetComponent<Enemy>().health = 0;
			enemyUnits[i].GetComponent<Enemy>().Die();
		}
	}
	public int Invade(bool night){
		//Spawn a group of enemies at one edge of the map
		float gameBorder = worldMgrObj.GetComponent<WorldManager>().GetEdgePosition();
		// Each direction pairs an edge with a facing: 1 gives +z facing 180, 2 gives -z facing 0,
		// 3 gives -x facing 90, and 4 gives +x facing 270.
		int direction = Random.Range(1,5); //1-4
		float spotX = 0;
		float spotZ = 0;
		int xDir = 0; //For facing the same direction as the spawn point
		if(direction == 1){
			spotZ = 1;
			spotX = 0;
			xDir = 180;
		}
		else if(direction == 2){
			spotZ = -1;
			spotX = 0;
			xDir = 0;
		}
		else if(direction == 3){
			spotZ = 0;
			spotX = -1;
			xDir = 90;
		}
		else if(direction == 4){
			spotZ = 0;
			spotX = 1;
			xDir = 270;
		}
		int type;
		if(!(night)){ //At night there are only skeleton and spider raids, everything else is random
			// Daytime gives types 1 to 4, and night gives only 2 (skeletons) or 3 (spiders).
			type = Random.Range(1,5);
		}
		else{
			type = Random.Range(2,4); //2-3
		}
		int number = 0;
		//The following conditional code is a very poorly constructed class progression system
		int resourceSupply = resourceMgrObj.GetComponent<ResourceManager>().wealth;
		// Raid size follows wealth: below 3000 it is 1 to 2, below 5000 it is 3 to 5, and above
		// 5000 it is 5 to 8 attackers.
		if(resourceSupply < 3000){
			number = Random.Range(1,3);
			if(type == 5){ //If the labeled great undead threat is selected
				type = Random.Range(1,6);
			}
			//Low player prestige
		}
		else if(resourceSupply < 5000){
			number = Random.Range(3,6);
			//Medium player prestige
		}
		else if(resourceSupply > 5000){
			number = Random.Range(5,9);
			//High player prestige
		}
		
		Transform enemy;
		//Type represents the ID of the enemy that is going to spawn
		if(type == 1){
			//Spawn goblins
			for(int i = 0; i < number; i++){
				//Pick a random point along the chosen edge
				Vector3 spotPoint = new Vector3(gameBorder*spotX + spotZ*(0.1f + Random.Range(-256,257)*0.1f), 0, gameBorder*spotZ + spotX*(0.1f + Random.Range(-256,257)*0.1f));
				Vector3[] hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
				int blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				// Negating x and z moves a water spot to the mirrored point on the opposite edge.
				// xDir is not changed, so units there still face the original heading. If that
				// spot is water too, this member of the raid is skipped.
				if(blockType == 80){ //Water, don't allow spawning - goblins can't swim
					spotPoint = new Vector3(-spotPoint.x,spotPoint.y,-spotPoint.z);
					hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
					blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				}
				if(blockType != 80){ //Not water - Goblins can spawn :D
					enemy = AddEnemy("goblin", spotPoint, false);
					Vector3 angles = enemy.eulerAngles;
					angles.y = xDir;
					enemy.eulerAngles = angles;
				}
			}
		}
		else if(type == 2){
			//Spawn skeletons
			for(int i = 0; i < number; i++){
				//Pick a random point along the chosen edge
				Vector3 spotPoint = new Vector3(gameBorder*spotX + spotZ*(0.1f + Random.Range(-256,257)*0.1f), 0, gameBorder*spotZ + spotX*(0.1f + Random.Range(-256,257)*0.1f));
				Vector3[] hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
				int blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				if(blockType == 80){ //Water, don't allow spawning - skeletons are given the same treatment as goblins
					spotPoint = new Vector3(-spotPoint.x,spotPoint.y,-spotPoint.z);
					hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
					blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				}
				if(blockType != 80){ //Not water - Skeletons can spawn :D
					enemy = AddEnemy("skeleton", spotPoint, false);
					Vector3 angles = enemy.eulerAngles;
					angles.y = xDir;
					enemy.eulerAngles = angles;
				}
			}
		}
		else if(type == 3){
			//Spawn spiders
			for(int i = 0; i < number; i++){
				//Pick a random point along the chosen edge
				Vector3 spotPoint = new Vector3(gameBorder*spotX + spotZ*(0.1f + Random.Range(-256,257)*0.1f), 0, gameBorder*spotZ + spotX*(0.1f + Random.Range(-256,257)*0.1f));
				Vector3[] hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
				int blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				if(blockType == 80){ //Water
					spotPoint = new Vector3(-spotPoint.x,spotPoint.y,-spotPoint.z);
					hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
					blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				}
				if(blockType != 80){
					enemy = AddEnemy("spider", spotPoint, false);
					Vector3 angles = enemy.eulerAngles;
					angles.y = xDir;
					enemy.eulerAngles = angles;
				}
			}
		}
		else if(type == 4){
			//Spawn wolves
			for(int i = 0; i < number; i++){
				//Pick a random point along the chosen edge
				Vector3 spotPoint = new Vector3(gameBorder*spotX + spotZ*(0.1f + Random.Range(-256,257)*0.1f), 0, gameBorder*spotZ + spotX*(0.1f + Random.Range(-256,257)*0.1f));
				Vector3[] hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
				int blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				if(blockType == 80){ //Water, don't allow spawning
					spotPoint = new Vector3(-spotPoint.x,spotPoint.y,-spotPoint.z);
					hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
					blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				}
				if(blockType != 80){ //Not water - Wolves can spawn
					enemy = AddEnemy("wolf", spotPoint, false);
					Vector3 angles = enemy.eulerAngles;
					angles.y = xDir;
					enemy.eulerAngles = angles;
				}
			}
		}
		else if(type == 5){
			//Spawn a necromancer
			Vector3 spotPoint = new Vector3(gameBorder*spotX + spotZ*(0.1f + Random.Range(-256,257)*0.1f), 0, gameBorder*spotZ + spotX*(0.1f + Random.Range(-256,257)*0.1f));
				Vector3[] hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
				int blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				if(blockType == 80){ //Water, don't allow spawning
					spotPoint = new Vector3(-spotPoint.x,spotPoint.y,-spotPoint.z);
					hit = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(spotPoint.x, worldMgrObj.GetComponent<WorldManager>().topHeight, spotPoint.z), Vector3.down, false);
					blockType = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(hit[0], hit[1]);
				}
				if(blockType != 80){ //Not water - the necromancer can spawn
					enemy = AddEnemy("necromancer", spotPoint, false);
					Vector3 angles = enemy.eulerAngles;
					angles.y = xDir;
					enemy.eulerAngles = angles;
				}
		}
		// The caller always receives 1, whether or not any enemy was placed.
		return 1;
	}
	public void CheckForGameOver(){
		//Check for a gameover scenario
		GUIMgrObj.GetComponent<GUIManager>().gameOver = false;
		// An empty playerUnits list also counts as game over. The flag is cleared first so that a
		// living unit leaves it false.
		for(int i = 0; i < playerUnits.Count; i++){
			if(playerUnits[i].GetComponent<UnitController>().action != "dead"){ //Players still have a life - Game continues
				return;
			}
		}
		GUIMgrObj.GetComponent<GUIManager>().gameOver = true; //Gameover scenario, save the game and send the user to the gameover screen
		// The game is saved at the moment of game over.
		worldMgrObj.GetComponent<WorldManager>().SaveGame();
	}
	public void Migrate(){
		//Make a new migrant appear at one of the edge road tiles
		//The migrant brings some random resources matching their profession to the camp
		if(resourceMgrObj.GetComponent<ResourceManager>().materials[3] < (LiveUnitCount() + 1) * 8.4){
			//If the food supply is too low, don't allow migrants
			return;
		}
		if(designMgrObj.GetComponent<DesignManager>().edgeRoads.Count == 0){
			return; //If you don't have edge road tiles they can't spawn, just ignore the function call
		}
		Vector3 location = designMgrObj.GetComponent<DesignManager>().edgeRoads[Random.Range(0,designMgrObj.GetComponent<DesignManager>().edgeRoads.Count - 1)].position;
		
		// Types 1 to 11 map one to one onto the eleven branches below. Trader, fisherman, tailor
		// and herder never arrive this way.
		int type = Random.Range(1,12); //Profession/type ID
		Transform unit = null;
		if(type == 1){
			//Spawns an archer
			unit = AddUnit("archer", location, true, true);
			//Give the unit some random resources
			if(Random.Range(0,4) != 0){
				// Each entry is (resource ID, amount). Random.Range(0,4) != 0 gives a three in
				// four chance of each gift.
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5))); //Add food
			}
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(65,68),1)); //Add oil or acid
			}
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(75,79),1)); //Add a sword or axe
			}
			if(Random.Range(0,3) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(87,90),Random.Range(3,8))); //Add an arrow variant
			}
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(90,92),Random.Range(1,5))); //Add a bow variant
			}
		}
		else if(type == 2){
			//Spawns a blacksmith
			unit = AddUnit("blacksmith", location, true, true);
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5))); //Add food
			}
			if(Random.Range(0,4) != 0){ //Add a hammer
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(93,97),1));
			}
			if(Random.Range(0,4) != 0){ //Add a flagon
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(9,Random.Range(1,4)));
			}
			if(Random.Range(0,5) != 0){
				// IDs 68 to 85 are drawn, and a draw of 79 is replaced by 87.
				int u = Random.Range(68,86); //Add a metal variant material (scarce)
				if(u == 79){
					u = 87; //Add arrows
				}
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(u,1));
			}
			if(Random.Range(0,5) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(61,65),1)); // Add Iron ore
			}
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(16,20),Random.Range(1,3))); // Add a building material
			}
		}
		else if(type == 3){
			//Spawns a builder
			unit = AddUnit("builder", location, true, true);
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5))); //food
			}
			if(Random.Range(0,4) != 0){ //Hammer
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(93,97),1));
			}
			if(Random.Range(0,4) != 0){ //Stone
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(1,Random.Range(2,5)));
			}
			if(Random.Range(0,4) != 0){ //Wood
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(2,Random.Range(2,5)));
			}
			if(Random.Range(0,5) != 0){ //Tools
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(112,1));
			}
			if(Random.Range(0,4) != 0){ //Chest
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(0,Random.Range(2,5)));
			}
		}
		else if(type == 4){
			//Spawns a carpenter
			unit = AddUnit("carpenter", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(2,7)));
			}
			if(Random.Range(0,4) != 0){ //Hammer
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(93,97),1));
			}
			if(Random.Range(0,3) != 0){ //Wood
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(2,Random.Range(1,6)));
			}
		}
		else if(type == 5){
			//Spawns a farmer
			unit = AddUnit("farmer", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(2,8)));
			}
			if(Random.Range(0,4) != 0){ //Water
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(107,112),1));
			}
			if(Random.Range(0,3) != 0){ //Carrot
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(39,Random.Range(1,4)));
			}
			if(Random.Range(0,3) != 0){ //Wheat
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(32,Random.Range(1,4)));
			}
			if(Random.Range(0,3) != 0){ //All seeds
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(33,39),Random.Range(1,4)));
			}
		}
		else if(type == 6){
			//Spawns an engineer
			unit = AddUnit("engineer", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5)));
			}
			if(Random.Range(0,4) != 0){ //Hammer
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(93,97),1));
			}
			if(Random.Range(0,3) != 0){ //Wood
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(2,Random.Range(1,4)));
			}
			if(Random.Range(0,4) != 0){ //Belt
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(6,1));
			}
			if(Random.Range(0,3) != 0){ //Planks
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(16,20),Random.Range(1,3)));
			}
		}
		else if(type == 7){ //Spawn a forager 
			unit = AddUnit("forager", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5)));
			}
			if(Random.Range(0,4) != 0){ //Harvesting Knife
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(8,Random.Range(1,5)));
			}
			if(Random.Range(0,4) != 0){ //Meat Knife
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(7,Random.Range(1,5)));
			}
			if(Random.Range(0,3) != 0){ //Arrow variant
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(87,90),Random.Range(3,8)));
			}
			if(Random.Range(0,5) != 0){ //Antibodies
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(60,1));
			}
			if(Random.Range(0,4) != 0){ //Meat
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(31,Random.Range(1,3)));
			}
		}
		else if(type == 8){ //Spawn an infantry
			unit = AddUnit("infantry", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(2,8)));
			}
			// No item has index 79; a draw of 79 becomes 87, as for the blacksmith above.
			if(Random.Range(0,4) != 0){ //All weapon variants
				int u = Random.Range(68,87);
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(u == 79 ? 87 : u,1));
			}
			if(Random.Range(0,4) != 0){
				int u = Random.Range(68,87);
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(u == 79 ? 87 : u,1));
			}
			if(Random.Range(0,4) != 0){
				int u = Random.Range(68,87);
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(u == 79 ? 87 : u,1));
			}
			if(Random.Range(0,3) != 0){ //Iron ore
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(61,65),1));
			}
		}
		else if(type == 9){ //Spawn a miner
			unit = AddUnit("miner", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5)));
			}
			if(Random.Range(0,4) != 0){ //A mining variant
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(102,107),1));
			}
			if(Random.Range(0,4) != 0){
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(9,Random.Range(2,5)));
			}
			if(Random.Range(0,5) != 0){ //Tools
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(112,1));
			}
			if(Random.Range(0,3) != 0){ //Oil
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(10,13),Random.Range(1,4)));
			}
		}
		else if(type == 10){ //Spawn a stonemason
			unit = AddUnit("stone mason", location, true, true);
			if(Random.Range(0,4) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5)));
			}
			if(Random.Range(0,4) != 0){ //A hammer
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(93,97),1));
			}
			if(Random.Range(0,3) != 0){ //Stone
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(1,Random.Range(2,6)));
			}
		}
		else if(type == 11){ //Spawn a wood chopper
			unit = AddUnit("wood chopper", location, true, true);
			if(Random.Range(0,3) != 0){ //Food
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(3,Random.Range(1,5)));
			}
			if(Random.Range(0,3) != 0){ //Axes
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(Random.Range(97,102),1));
			}
			if(Random.Range(0,3) != 0){ //Wood
				unit.GetComponent<UnitController>().migrantResources.Add(new Vector2(2,Random.Range(2,6)));
			}
		}
		
		// The migrant flag is set before Init(false) so Init sees the unit as a migrant.
		unit.GetComponent<UnitController>().migrant = true;
		unit.GetComponent<UnitController>().Init(false);
		//Give the unit some traits
		RandomUnitTraits(unit);
	}
	public void RandomUnitTraits(Transform unit){
		//Traits affect the morale of a unit, they can also be gained and lost over the players playthrough
		if(Random.Range(0,5) == 1){
			if(Random.Range(0,2) == 1){
				unit.GetComponent<UnitController>().preferences[50] = true;
			}
			else{
				unit.GetComponent<UnitController>().preferences[51] = true;
			}
		}
		if(Random.Range(0,5) == 1){
			if(Random.Range(0,2) == 1){
				unit.GetComponent<UnitController>().preferences[52] = true;
			}
			else{
				unit.GetComponent<UnitController>().preferences[53] = true;
			}
		}
		if(Random.Range(0,5) == 1){
			if(Random.Range(0,2) == 1){
				unit.GetComponent<UnitController>().preferences[55] = true;
			}
			else{
				unit.GetComponent<UnitController>().preferences[60] = true;
			}
		}
		if(Random.Range(0,5) == 1){
			unit.GetComponent<UnitController>().preferences[54] = true;
		}
		if(Random.Range(0,5) == 1){
			unit.GetComponent<UnitController>().preferences[56] = true;
		}
		if(Random.Range(0,5) == 1){
			unit.GetComponent<UnitController>().preferences[57] = true;
		}
		if(Random.Range(0,5) == 1){
			unit.GetComponent<UnitController>().preferences[58] = true;
		}
		if(Random.Range(0,5) == 1){
			unit.GetComponent<UnitController>().preferences[59] = true;
		}
	}
	public Transform FindUnitAt(Vector3 cPos, Vector3 bPos, Vector3 check){
		//Find the unit that is at a certain position - Very useful for collisions and stuff where the unit doesn't want to get squished
		Vector3 chunkPos = cPos;
		Vector3 blockPos = bPos + check;
		//the next 6 conditional loops just adjust the block/chunk position if the block position is outside the chunk (less than 0 or greater than 31)
		while(blockPos.x < 0){
			chunkPos.x--;
			blockPos.x = 32 + blockPos.x;
		}
		while(blockPos.x > 31){
			chunkPos.x++;
			blockPos.x = blockPos.x - 32;
		}
		// On y the whole offset is moved into chunkPos.y and blockPos.y is left at 0, so vertical
		// lookups compare against block y = 0.
		while(blockPos.y < 0){
			chunkPos.y += blockPos.y;
			blockPos.y = 0;
		}
		while(blockPos.y > 0){
			chunkPos.y += blockPos.y;
			blockPos.y = 0;
		}
		while(blockPos.z < 0){
			chunkPos.z--;
			blockPos.z = 32 + blockPos.z;
		}
		while(blockPos.z > 31){
			chunkPos.z++;
			blockPos.z = blockPos.z - 32;
		}
		for(int i = 0; i < playerUnits.Count; i++){ //Loop through all the units
			//Make sure the block position and chunk position are the same
			if(playerUnits[i].GetComponent<UnitController>().currentPosition == blockPos &&
				playerUnits[i].GetComponent<UnitController>().currentChunk == chunkPos){
				return playerUnits[i]; //A match was found return the unit transform
			}
		}
		return null; //There was no match - So we are returning a null object.
	}
	public int LiveUnitCount(){
		//Count the live player units
		int count = 0;
		for(int i = 0; i < playerUnits.Count; i++){
			// Dead units stay in playerUnits, so the list size is not the headcount.
			if(playerUnits[i].GetComponent<UnitController>().action != "dead"){
				count++;
			}
		}
		return count;
	}
	public void EnemySpotted(Transform enemy){
		//Announce an enemy being spotted - Sound effects and music management
		enemy.GetComponent<Enemy>().spotted = true;
		// Pausing sets Time.timeScale to 0, so WaitForSeconds coroutines such as Mule and
		// ReturnToCamp stop until the game resumes.
		if(optionsMgrObj.GetComponent<options>().toggleOptions[0]){ //Pause the game when an enemy is spotted
			GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Game paused.");
			Time.timeScale = 0;
		}
		//Randomly play the music
		if(Random.Range(0,8) == 1){
			worldMgrObj.GetComponent<MusicManager>().PlayAttackTrack();
		}
	}
	private IEnumerator ReturnToCamp(float delay, Transform unit){
		//After a few seconds return to camp
		yield return new WaitForSeconds(delay);
		// Work is stopped before returningToCamp is set, so the return flag is not cleared by
		// StopAllWork.
		unit.GetComponent<UnitController>().StopAllWork();
		unit.GetComponent<UnitController>().returningToCamp = true;
	}
	public bool CheckForEnemies(){
		//Check whether any enemy is still alive
		if(enemyUnits.Count == 0){
			return false;
		}
		for(int i = 0; i < enemyUnits.Count; i++){
			if(enemyUnits[i].GetComponent<Enemy>().action != "dead"){
				return true;
			}
		}
		return false;
	}
}
