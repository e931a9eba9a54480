/*
 * Drives one colony unit from frame to frame, with the `action` string acting as the state that
 * every branch reads and changes. `Init` must run after the manager references are set, because it
 * reads the world and chunk managers to snap the unit to the ground and register its cell. Each
 * frame, `Update` refreshes health text and enemy spotting, then handles the death timer or the
 * pinned, flung and falling states. Otherwise it calls `PerformTasks`. That method sends merchants
 * and migrants to their own idle, walking and waiting loops. For every other unit it applies
 * health and fatigue changes, then dispatches on profession to the walking, searching and working
 * helpers.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class UnitController : MonoBehaviour 
{

	public Transform target;

	public Texture2D frameImage;
	public string unitName;
	public string profession;
	public string action;
	
	public AudioClip[] workSFX;
	public AudioClip[] attackSFX;

	/// <summary>
	/// Chunk coordinates as returned by `Pick`. Whenever this is used to index `chunkArray`, its y
	/// is reduced by one first.
	/// </summary>
	public Vector3 currentChunk;
	/// <summary>
	/// Block coordinates inside `currentChunk`. `GetPosition` keeps this cell marked as occupied.
	/// </summary>
	public Vector3 currentPosition;
	public Vector3 workingChunk;
	public Vector3 workingBlock;
	public Vector3 destinationChunk;
	public Vector3 destinationBlock;
	public int currentLevel;
	public int EXP;

	public Transform worldMgrObj;
	public Transform chunkMgrObj;
	public Transform designMgrObj;
	public Transform terrainMgrObj;
	public Transform resourceMgrObj;
	public Transform unitMgrObj;
	public Transform craftMgrObj;
	public Transform optionsMgrObj;
	public Transform GUIMgrObj;
	public Transform bloodParticles;
	public Transform bowRangeObj;
	
	public List<Vector3> path;

	public bool selected;
	public Transform highlight;
	public Transform destination;

	public Vector3 walkToPosition;
	/// <summary>
	/// Seconds left in the current waiting or sleeping state. It is counted down by delta time, and
	/// when it drops below zero the state ends.
	/// </summary>
	public float waiting;
	public Transform workingDesignation;
	public int designationBlock;
	public int craftType;
	public float workingPace;
	public float workPercent;
	public bool craftNeedsHammer;
	public bool stockPiling;
	public bool forceWalk;
	/// <summary>
	/// Recovers 0.0125 per second below 100. A sleeping unit gets both increments in
	/// `PerformTasks`, so it recovers 0.025 per second.
	/// </summary>
	public float health;
	/// <summary>
	/// New units start between 0.86 and 1.4, set in `Init` only when not loading.
	/// </summary>
	public float fatigueLevel;
	public float moralLevel;
	public float hungerLevel;

	public string healthString;
	public bool migrant;

	/// <summary>
	/// When this is set and `path` is empty, `PerformTasks` paths to `nextPath[0]` (chunk) and
	/// `nextPath[1]` (block) and starts walking.
	/// </summary>
	public bool newPath;
	public float voxelSize;

	public bool stump;
	public bool bush;
	public int numSwings;
	public int totalSwings;

	public Vector3[] workArray;
	public int unitIndex;

	public Vector3[] nextPath;

	public bool stopped;
	public bool huntInRange;
	public bool enemyInRange;

	public Vector3 forwardVector;

	public float yVelocity;
	public float xVelocity;
	public float xRotation;
	public float mineTextCounter;

	public int dirtCounter;
	public int stoneCounter;

	public float craftingTime;
	public int craftingStage;
	public int totalCraftStages;

	public bool alreadyMet;

	public int levelMiner;
	public int levelBuilder;
	public int levelWoodChopper;
	public int levelFarmer;
	public int levelForager;
	public int levelCarpenter;
	public int levelBlacksmith;
	public int levelStoneMason;
	public int levelArcher;
	public int levelInfantry;
	public int levelEngineer;
	public int levelFisherman;
	public int levelTrader;
	public int levelTailor;
	public int levelHerder;
	public bool returningToCamp;
	public Vector3 destinationPos;

	public Transform mainBone;
	public Transform weaponBoneR;
	public GameObject weaponR;
	public Transform weaponBoneL;
	public GameObject weaponL;
	public GameObject armorHelm;
	public GameObject armorChest;
	public GameObject armorBoots;

	public Transform arrowObj;
	public bool shotFired;
	public bool attackHit;
	public float bowRange;

	public int hunger;
	public int timeToEat;

	public Transform miningParticles;
	public Transform ladderObj;
	public Transform knifeObj;

	public Transform ladderEquip;
	public Transform myLadder;
	public float ladderCounter;
	public bool ladderDown;

	/// <summary>
	/// Seconds spent in the "dead" action. Past 180 the unit is handed to
	/// `UnitManager.RemovePlayerUnit`.
	/// </summary>
	public float deathCounter;

	/// <summary>
	/// Counted up once per merchant visit to the hall. It is compared against `totalTrades`, which
	/// `Init` rolls for merchants.
	/// </summary>
	public int timesTraded;
	public int totalTrades;

	/// <summary>
	/// Seventy flags allocated in `Init`. In this code, index 1 gates the bow-range display, 19
	/// gates fishing, 40 gates the trader's trip to the hall, and 42 gates the infantry
	/// siege-weapon search.
	/// </summary>
	public bool[] preferences;

	public Transform gizmo;

	/// <summary>
	/// Cell occupied before the last `GetPosition` call. It is cleared back to 0 on the next call.
	/// </summary>
	public Vector3 lastChunk;
	public Vector3 lastBlock;

	public List<int> unpathableIndexes = new List<int>();

	public string bubbleText;
	/// <summary>
	/// Seconds the speech bubble stays visible. The C key on a selected unit sets it to 5.
	/// </summary>
	public float bubbleCounter;

	public string startDate;

	public string whatImDoing;

	public List<Vector2> migrantResources;

	void Start () 
	{
		// Every unit begins idle, so the first `PerformTasks` pass goes straight to looking for
		// work.
		action = "idle";
	}

	public void Init( bool load )
	{
		// A fresh array is allocated on every call, so when `load` is true all flags start false
		// at this point.
		preferences = new bool[70];
		
		// Only brand-new units get the default enabled flags and a random starting fatigue.
		if( !load )
		{
			preferences[ 10 ] = true;
			preferences[ 11 ] = true;
			preferences[ 12 ] = true;
			preferences[ 13 ] = true;
			preferences[ 14 ] = true;
			preferences[ 15 ] = true;
			preferences[ 16 ] = true;
			preferences[ 17 ] = true;
			preferences[ 18 ] = true;
			preferences[ 19 ] = true;
			preferences[ 20 ] = true;
			preferences[ 23 ] = true;
			preferences[ 26 ] = true;

			fatigueLevel = Random.Range( 0.86f, 1.4f );
		}

		if( profession == "Merchant" )
		{
			// Integer `Random.Range` excludes its upper bound, so a merchant rolls 3 to 7 trade
			// visits.
			totalTrades = Random.Range( 3, 8 );
		}

		if( profession != "Merchant" )
		{
			// Negative speed makes the wake clips play backwards for every unit except merchants.
			animation[ "wake" ].speed = -1.0f;
			animation[ "wake2" ].speed = -1.0f;
		}

		if( profession == "Herder" )
		{
			animation[ "tame" ].speed = 0.6f;
		}

		// Slot 0 holds the queued chunk and slot 1 the queued block, read by the `newPath` check
		// in `PerformTasks`.
		nextPath = new Vector3[2];
		
		voxelSize = worldMgrObj.GetComponent< WorldManager >().voxelSize;

		// A new unit is snapped onto the surface: a downward pick from the world's top height at
		// its x and z finds the block below it. The unit is then placed half a voxel above that
		// block's world position.
		if( !load )
		{
			Vector3[] tempArray = chunkMgrObj.GetComponent< ChunkManager >().Pick( new Vector3( transform.position.x, worldMgrObj.GetComponent< WorldManager >().topHeight, transform.position.z ), Vector3.down, false );
		
			transform.position = new Vector3( transform.position.x, ( chunkMgrObj.GetComponent< ChunkManager >().GetWorldPosition( tempArray[ 0 ], tempArray[ 1 ] ).y + ( voxelSize / 2.0f ) ), transform.position.z );
		}

		// Registers the unit's starting cell in the chunk data, so `Init` must run before anything
		// reads `currentChunk` or `currentPosition`.
		GetPosition();

		// `currentLevel` is copied from the per-profession level that matches. A Merchant has no
		// match and keeps whatever value it had.
		if( profession == "Miner" )
		{
			currentLevel = levelMiner;
		}
		
		if( profession == "Wood Chopper" )
		{
			currentLevel = levelWoodChopper;
		}
		
		if( profession == "Builder" )
		{
			currentLevel = levelBuilder;
		}
		
		if( profession == "Archer" )
		{
			currentLevel = levelArcher;
		}
		
		if( profession == "Blacksmith" )
		{
			currentLevel = levelBlacksmith;
		}
		
		if( profession == "Carpenter" )
		{
			currentLevel = levelCarpenter;
		}
		
		if( profession == "Farmer" )
		{
			currentLevel = levelFarmer;
		}
		
		if( profession == "Forager" )
		{
			currentLevel = levelForager;
		}
		
		if( profession == "Infantry" )
		{
			currentLevel = levelInfantry;
		}
		
		if( profession == "Stone Mason" )
		{
			currentLevel = levelStoneMason;
		}
		
		if( profession == "Engineer" )
		{
			currentLevel = levelEngineer;
		}
		
		if( profession == "Fisherman" )
		{
			currentLevel = levelFisherman;
		}

		if( profession == "Trader" )
		{
			currentLevel = levelTrader;
		}

		if( profession == "Tailor" )
		{
			currentLevel = levelTailor;
		}

		if( profession == "Herder" )
		{
			currentLevel = levelHerder;
		}

		if( profession == "Forager" || profession == "Archer" )
		{
			// Slows the shoot clip for the two bow-using professions.
			animation[ "shoot" ].speed = 0.8f;	
		}
	}

	void Update () 
	{
		// Both calls run every frame, even for dead or halted units, before any state handling.
		ParseHealth();

		SpotEnemies();
		
		// Unit audio is cut whenever the game is paused by a zero time scale.
		if( Time.timeScale == 0.0f )
		{
			audio.Stop();
		}

		if( bubbleCounter > 0.0f )
		{
			bubbleCounter -= 1.0f * Time.deltaTime;
		}

		// A dead unit only advances its removal timer. The early return also skips the selection
		// hotkeys below.
		if( action == "dead" )
		{
			deathCounter += 1.0f * Time.deltaTime;

			if( deathCounter > 180.0f )
			{
				unitMgrObj.GetComponent< UnitManager >().RemovePlayerUnit( transform );
			}
			
			return;
		}

		// A halted unit skips `PerformTasks`, but the pinned, flung and falling branches still run
		// for it, since each is tested on its own.
		if( action != "dead" && action != "pinned" && action != "flung" && action != "falling" && !stopped )
		{
			PerformTasks();
		}
		else if( action == "pinned" )
		{
			Pinned();
		}
		else if( action == "flung" )
		{
			Fly();
		}
		else if( action == "falling" )
		{
			Fall();
		}
		
		if( Input.GetKeyDown( KeyCode.C ) && selected )
		{
			bubbleCounter = 5f;
		}

		// The four menu keys set the same GUI unit with tabs 0 to 3, and only when this unit is
		// selected.
		if( optionsMgrObj.GetComponent< options >().GetUnitInfoKey() && selected )
		{
			GUIMgrObj.GetComponent< GUIManager >().unit = transform;
			GUIMgrObj.GetComponent< GUIManager >().unitMenu = 0;
		}

		if( optionsMgrObj.GetComponent< options >().GetUnitProfessionKey() && selected )
		{
			GUIMgrObj.GetComponent< GUIManager >().unit = transform;
			GUIMgrObj.GetComponent< GUIManager >().unitMenu = 1;
		}

		if( optionsMgrObj.GetComponent< options >().GetUnitEquipmentKey() && selected )
		{
			GUIMgrObj.GetComponent< GUIManager >().unit = transform;
			GUIMgrObj.GetComponent< GUIManager >().unitMenu = 2;
		}

		if( optionsMgrObj.GetComponent< options >().GetUnitPreferencesKey() && selected )
		{
			GUIMgrObj.GetComponent< GUIManager >().unit = transform;
			GUIMgrObj.GetComponent< GUIManager >().unitMenu = 3;
		}

		// The halt key toggles the unit. Resuming clears `stopped` and calls `Wait(0.5f)`; halting
		// calls `Stop()`.
		if( optionsMgrObj.GetComponent< options >().GetUnitHaltKey() && selected )
		{
			if( stopped )
			{
				stopped = false;
				Wait( 0.5f );
			}
			else
			{
				Stop();
			}
		}
	}
	
	/// <summary>
	/// Returns false without moving when the unit already stands on a hall block or no hall zone
	/// exists.
	/// </summary>
	public bool PathToHall()
	{
		if( chunkMgrObj.GetComponent< ChunkManager >().chunkArray[ ( int )currentChunk.x, ( int )currentChunk.y - 1, ( int )currentChunk.z ].isHall[ ( int )currentPosition.x, ( int )currentPosition.y, ( int )currentPosition.z ] )
		{
			return false;
		}
		
		if( designMgrObj.GetComponent< DesignManager >().hallZone == null )
		{
			return false;
		}
		
		// Picks a random cell of the hall designation. That designation's chunk gets +1 on y, the
		// inverse of the y - 1 used when indexing `chunkArray` with unit coordinates.
		int index = Random.Range( 0, designMgrObj.GetComponent< DesignManager >().hallZone.GetComponent< Designation >().chunks.Count );
		
		if( FindPath( designMgrObj.GetComponent< DesignManager >().hallZone.GetComponent< Designation >().chunks[ index ] + Vector3.up, designMgrObj.GetComponent< DesignManager >().hallZone.GetComponent< Designation >().blocks[ index ], false, false, false ) )
		{
			StartWalking();
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Scans `playerUnits` in order and returns the first Trader that is neither dead nor sleeping
	/// and stands on a hall block. Returns null if there is none.
	/// </summary>
	public Transform MerchantTraderCheck()
	{
		for( int i = 0; i < unitMgrObj.GetComponent< UnitManager >().playerUnits.Count; i++ )
		{
			if( unitMgrObj.GetComponent< UnitManager >().playerUnits[ i ].GetComponent< UnitController >().profession == "Trader" && unitMgrObj.GetComponent< UnitManager >().playerUnits[ i ].GetComponent< UnitController >().action != "dead" && unitMgrObj.GetComponent< UnitManager >().playerUnits[ i ].GetComponent< UnitController >().action != "sleeping" )
			{
				Vector3 chunkCoords = unitMgrObj.GetComponent< UnitManager >().playerUnits[ i ].GetComponent< UnitController >().currentChunk;
				Vector3 blockCoords = unitMgrObj.GetComponent< UnitManager >().playerUnits[ i ].GetComponent< UnitController >().currentPosition;

				if( chunkMgrObj.GetComponent< ChunkManager >().chunkArray[ ( int )chunkCoords.x, ( int )chunkCoords.y - 1, ( int )chunkCoords.z ].isHall[ ( int )blockCoords.x, ( int )blockCoords.y, ( int )blockCoords.z ] )
				{
					return unitMgrObj.GetComponent< UnitManager >().playerUnits[ i ];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Merchant state machine. When idle it goes to the hall, trades on repeated visits, then walks
	/// to a random edge road and removes itself at the map edge. The walking and waiting states are
	/// handled after the idle step in the same frame.
	/// </summary>
	public void MerchantBehavior()
	{
		if( action == "idle" )
		{
			Vector3[] tempArray = null;
			
			// Not yet in the hall and not yet done trading: choose a hall road to walk to.
			if( !chunkMgrObj.GetComponent< ChunkManager >().chunkArray[ ( int )currentChunk.x, ( int )currentChunk.y - 1, ( int )currentChunk.z ].isHall[ ( int )currentPosition.x, ( int )currentPosition.y, ( int )currentPosition.z ] && !alreadyMet )
			{
				// With no hall roads, the merchant frees its occupied cell and despawns at once.
				if( designMgrObj.GetComponent< DesignManager >().hallRoads.Count == 0 )
				{
					chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
					
					Destroy( gameObject );
					
					return;
				}
				
				// Up to 8 random hall roads are tried until one is walkable, meaning
				// `WalkableBlock` did not return -1. If all 8 fail, `tempArray` keeps the last one
				// tried.
				for( int i = 0; i < 8; i++ )
				{
					tempArray = chunkMgrObj.GetComponent< ChunkManager >().Pick( designMgrObj.GetComponent< DesignManager >().hallRoads[ Random.Range( 0, designMgrObj.GetComponent< DesignManager >().hallRoads.Count ) ].position );
					
					if( chunkMgrObj.GetComponent< ChunkManager >().WalkableBlock( tempArray[ 0 ], tempArray[ 1 ], Vector3.zero, false, false, false ) != -1 )
					{
						break;
					}
				}
			}
			else
			{
				if( !alreadyMet )
				{
					// The limit is checked before the increment. For example, with `totalTrades`
					// 3, visits at `timesTraded` 0, 1, 2 and 3 all attempt a trade, and
					// `alreadyMet` becomes true on the fourth.
					if( timesTraded >= totalTrades )
					{
						alreadyMet = true;
					}

					Transform traderUnit = MerchantTraderCheck();

					if( traderUnit != null )
					{
						GUIMgrObj.GetComponent< GUIManager >().MerchantTrade( transform, traderUnit );
					}
					
					timesTraded++;

					// Each visit ends with a 15-second wait before the next idle step.
					Wait( 15.0f );

					return;
				}

				SquareUp( true );

				// Edge test at one-decimal precision: absolute x or z times 10 is truncated to int
				// and compared with the edge times 10. For example, an edge of 12.0 gives 120, and
				// x = -12.04 also gives 120, so the merchant despawns.
				int activeEdge = ( int )( worldMgrObj.GetComponent< WorldManager >().GetEdgePosition() * 10 );

				if( ( int )( Mathf.Abs( transform.position.x ) * 10 ) == activeEdge || ( int )( Mathf.Abs( transform.position.z ) * 10 ) == activeEdge )
				{
					chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
					
					Destroy( gameObject );
					
					return;
				}

				float edgePosition = worldMgrObj.GetComponent< WorldManager >().GetEdgePosition();

				if( Mathf.Abs( transform.position.x ) == edgePosition || Mathf.Abs( transform.position.z ) == edgePosition )
				{
					chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
					
					Destroy( gameObject );

					GUIMgrObj.GetComponent< GUIManager >().tradeAmountsGiven.Clear();

					GUIMgrObj.GetComponent< GUIManager >().tradeAmountsTaken.Clear();

					GUIMgrObj.GetComponent< GUIManager >().tradeTypesGiven.Clear();
					
					GUIMgrObj.GetComponent< GUIManager >().tradeTypesTaken.Clear();
					
					return;
				}

				// Once done trading, the merchant targets a random edge road as its exit.
				tempArray = chunkMgrObj.GetComponent< ChunkManager >().Pick( designMgrObj.GetComponent< DesignManager >().edgeRoads[ Random.Range( 0, designMgrObj.GetComponent< DesignManager >().edgeRoads.Count ) ].position );
			}
			
			// The last `FindPath` flag is true for both merchant and migrant trips. On success the
			// chosen target is recorded as the destination.
			if( FindPath( tempArray[ 0 ], tempArray[ 1 ], false, false, true ) )
			{
				action = "walking";
				
				StartWalking();

				Debug.Log( "Found path" );

				destinationChunk = tempArray[ 0 ];
				destinationBlock = tempArray[ 1 ];
			}
			else
			{
				// When no path is found, the merchant despawns only if it is within 0.3 units of
				// some edge road. Otherwise it logs once per edge road checked and tries again on
				// the next idle frame.
				SquareUp( true );

				for( int i = 0; i < designMgrObj.GetComponent< DesignManager >().edgeRoads.Count; i++ )
				{
					if( Vector3.Distance( designMgrObj.GetComponent< DesignManager >().edgeRoads[ i ].position, transform.position ) < 0.3f )
					{
						chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
						
						Destroy( gameObject );
						
						return;
					}
					
					Debug.Log( "Can't find path" + currentChunk + currentPosition + tempArray[ 0 ] + tempArray[ 1 ] ); 
				}
			}
		}
		
		if( action == "walking" )
		{
			Walk();
		}
		
		if( action == "waiting" )
		{
			// The block below reading 80 selects the wateridle clip instead of idle.
			if( chunkMgrObj.GetComponent< ChunkManager >().GetBlockAtPosition( currentChunk, currentPosition, Vector3.down, false ) == 80 )
			{
				animation.CrossFade( "wateridle", 0.1f );
			}
			else
			{
				animation.CrossFade( "idle", 0.3f );
			}
			
			waiting -= 1.0f * Time.deltaTime;
			
			if( waiting < 0.0f )
			{
				waiting = 0.0f;
				
				action = "idle";
			}
		}
	}

	/// <summary>
	/// Follows the same hall-then-edge route as the merchant. On first reaching the hall, though,
	/// it hands itself to the GUI as the pending migrant and marks itself met, with no trade count.
	/// </summary>
	public void MigrantBehavior()
	{
		if( action == "idle" )
		{
			Vector3[] tempArray = null;
			
			if( !chunkMgrObj.GetComponent< ChunkManager >().chunkArray[ ( int )currentChunk.x, ( int )currentChunk.y - 1, ( int )currentChunk.z ].isHall[ ( int )currentPosition.x, ( int )currentPosition.y, ( int )currentPosition.z ] && !alreadyMet )
			{
				if( designMgrObj.GetComponent< DesignManager >().hallRoads.Count == 0 )
				{
					chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
					
					Destroy( gameObject );
					
					return;
				}
				
				for( int i = 0; i < 8; i++ )
				{
					tempArray = chunkMgrObj.GetComponent< ChunkManager >().Pick( designMgrObj.GetComponent< DesignManager >().hallRoads[ Random.Range( 0, designMgrObj.GetComponent< DesignManager >().hallRoads.Count ) ].position );
					
					if( chunkMgrObj.GetComponent< ChunkManager >().WalkableBlock( tempArray[ 0 ], tempArray[ 1 ], Vector3.zero, false, false, false ) != -1 )
					{
						break;
					}
				}
			}
			else if( !alreadyMet )
			{
				// Hides the rename option while the migrant prompt is pending.
				GUIMgrObj.GetComponent< GUIManager >().migrant = transform;
				GUIMgrObj.GetComponent< GUIManager >().showUnitRename = false;

				alreadyMet = true;

				return;
			}
			else 
			{
				tempArray = chunkMgrObj.GetComponent< ChunkManager >().Pick( designMgrObj.GetComponent< DesignManager >().edgeRoads[ Random.Range( 0, designMgrObj.GetComponent< DesignManager >().edgeRoads.Count ) ].position );
			}
			
			if( FindPath( tempArray[ 0 ], tempArray[ 1 ], false, false, true ) )
			{
				action = "walking";
				
				StartWalking();

				destinationChunk = tempArray[ 0 ];
				destinationBlock = tempArray[ 1 ];
			}
			else
			{
				SquareUp( true );

				for( int i = 0; i < designMgrObj.GetComponent< DesignManager >().edgeRoads.Count; i++ )
				{
					if( Vector3.Distance( designMgrObj.GetComponent< DesignManager >().edgeRoads[ i ].position, transform.position ) < 0.3f )
					{
						chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
						
						Destroy( gameObject );
						
						return;
					}

					Debug.Log( "Can't find path" + currentChunk + currentPosition + tempArray[ 0 ] + tempArray[ 1 ] ); 
				}
			}
		}
		
		if( action == "walking" )
		{
			Walk();
		}
		
		if( action == "waiting" )
		{
			if( chunkMgrObj.GetComponent< ChunkManager >().GetBlockAtPosition( currentChunk, currentPosition, Vector3.down, false ) == 80 )
			{
				animation.CrossFade( "wateridle", 0.1f );
			}
			else
			{
				animation.CrossFade( "idle", 0.3f );
			}
			
			waiting -= 1.0f * Time.deltaTime;
			
			if( waiting < 0.0f )
			{
				waiting = 0.0f;
				
				action = "idle";
			}
		}
	}

	public void PerformTasks()
	{
		// Merchants and migrants return here, so they skip health recovery, fatigue and all
		// profession work.
		if( profession == "Merchant" )
		{
			MerchantBehavior();
			return;
		}

		if( migrant )
		{
			MigrantBehavior();
			return;
		}

		if( health < 100.0f )
		{
			health += Time.deltaTime * 0.0125f;
		}

		if( action != "sleeping" )
		{
			// Awake units tire at 0.0002 per second, and working adds another 0.0001, for a total
			// of 0.0003. Sleep removes 0.0009 per second times the bed quality. Bed quality is 1
			// on the ground or on a non-bed designation.
			IncreaseFatigue( 0.0002f * Time.deltaTime );

			if( action == "working" )
			{
				IncreaseFatigue( 0.0001f * Time.deltaTime );
			}
		}
		else
		{
			if( health < 100.0f )
			{
				health += Time.deltaTime * 0.0125f;
			}

			float bedQuality = 1.0f;

			if( workingDesignation != null && workingDesignation.tag == "Bed" )
			{
				bedQuality = workingDesignation.GetComponent< BuildStructure >().bedQuality;
			}
			
			ReduceFatigue( 0.0009f * Time.deltaTime * bedQuality );
		}
		
		if( newPath && path.Count == 0 )
		{
			FindPath( nextPath[ 0 ], nextPath[ 1 ], false, true, false );
			StartWalking();
		}
		
		if( action == "waiting" )
		{
			if( chunkMgrObj.GetComponent< ChunkManager >().GetBlockAtPosition( currentChunk, currentPosition, Vector3.down, false ) == 80)
			{
				animation.CrossFade( "wateridle", 0.1f );
			}
			else
			{
				animation.CrossFade( "idle", 0.3f );
			}
			
			waiting -= 1.0f * Time.deltaTime;
			
			if( waiting < 0.0f )
			{
				waiting = 0.0f;
				
				action = "idle";
			}
		}
		
		// In a bed, the unit's side of the bed chooses between two sleep clips. The highlight is
		// hidden and the collider center is moved the same way for both.
		if( action == "sleeping" )
		{
			if( workingDesignation != null && workingDesignation.tag == "Bed" )
			{
				highlight.renderer.enabled = false;

				if( workingDesignation.transform.InverseTransformPoint( transform.position ).z > 0.0f )
				{
					animation.CrossFade( "sleepbed2" );

					GetComponent< BoxCollider >().center = new Vector3( 0.0f, 0.2f, 0.3f );
				}
				else
				{
					animation.CrossFade( "sleepbed" );
					
					GetComponent< BoxCollider >().center = new Vector3( 0.0f, 0.2f, 0.3f );
				}
			}
			else if( workingDesignation == null )
			{
				animation.CrossFade( "sleepground" );
			}
			else
			{
				animation.CrossFade( "sleep2" );
			}
			
			waiting -= 1.0f * Time.deltaTime;
			
			if( waiting < 0.0f )
			{
				waiting = 0.0f;

				// Once time is up, a unit in a bed waits 0.5 s if `WakeFromBed` succeeds. If it
				// fails, the unit sleeps one more second and retries.
				if( workingDesignation != null && workingDesignation.tag == "Bed" )
				{
					if( WakeFromBed() )
					{
						Wait( 0.5f );
					}
					else
					{
						waiting = 1.0f;
					}
				}
				else
				{
					Wait( 0.5f );
				}
			}
		}
		
		// An idle or working unit may switch to attacking. When `WorkerAttack` returns true, the
		// profession dispatch is skipped for this frame.
		if( action == "idle" || action == "working" )
		{
			if( WorkerAttack() )
			{
				return;
			}
		}
		
		if( action == "attacking" )
		{
			Attack();
		}

		if( profession == "Builder" )
		{
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				// `FindWork` takes 1 here, 3 for farmers and 2 for miners. When it returns false,
				// the unit waits 3 seconds before trying again.
				if( !FindWork( 1 ) )
				{
					Wait( 3.0f );
				}
			}
			else if( action == "working" )
			{
				Build();
			}
			else if( action == "placingLadder" )
			{
				PlaceLadder();
			}
			else if( action == "removingLadder" )
			{
				RemoveLadder();
			}
		}
		else if( profession == "Herder" )
		{
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				// Herder priority is slaughter, then domestication, then other livestock work,
				// then a 2.5-second wait.
				if( FindSlaughter() )
				{
					return;
				}

				if( FindDomesticate() )
				{
					return;
				}

				if( FindLiveStockWork() )
				{
					return;
				}

				Wait( 2.5f );
			}
			else if( action == "working" )
			{
				LiveStockWork();
			}
		}
		else if( profession == "Farmer" )
		{
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				if( !FindWork( 3 ) )
				{
					Wait( 3.0f );
				}
			}
			else if( action == "working" )
			{
				Farm();
			}
		}
		else if( profession == "Trader" )
		{
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				// A trader stays put, rechecking every 1.5 s, unless preference 40 is set or a
				// hall path is found.
				if( !preferences[ 40 ] )
				{
					Wait( 1.5f );

					return;
				}

				if( !PathToHall() )
				{
					Wait( 1.5f );
				}
			}
		}
		else if( profession == "Fisherman" )
		{
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				// With preference 19 off, an idle fisherman does nothing and stays idle.
				if( preferences[ 19 ] )
				{
					FindFish();
				}
			}
			else if( action == "working" )
			{
				Fish();
			}
		}
		else if( profession == "Wood Chopper" )
		{
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				FindTrees();
			}
			else if( action == "working" )
			{
				// The `stump` and `bush` flags choose which clearing routine a working chopper
				// runs in place of chopping.
				if( stump )
				{
					DeStump();
				}
				else if( bush )
				{
					DeBush();
				}
				else
				{
					Chop();
				}
			}
		}
		else if( profession == "Forager" )
		{
			// The range sphere is scaled to a diameter of twice `bowRange` only while selected,
			// with preference 1 on and a left weapon whose name contains "bow". Otherwise it is
			// scaled to zero.
			if( selected && preferences[ 1 ] && weaponL != null && weaponL.GetComponent< Equipment >().equipmentName.Contains( "bow" ) )
			{
				bowRangeObj.localScale = new Vector3( bowRange * 2.0f, bowRange * 2.0f, bowRange * 2.0f );
			}
			else
			{
				bowRangeObj.localScale = Vector3.zero;
			}

			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "shooting" )
			{
				Shoot();
			}
			else if( action == "idle" )
			{
				CheckForEnemies();

				if( huntInRange || enemyInRange )
				{
					Hunt();
				}

				// Gathering is tried only if `Hunt` left the forager idle.
				if( action == "idle" )
				{
					FindGatherables();
				}
			}
			else if( action == "working" )
			{
				Forage();
			}
		}
		else if( profession == "Archer" )
		{
			// Unlike the forager, an archer shows its range with any left-hand weapon equipped.
			if( selected && preferences[ 1 ] && weaponL != null )
			{
				bowRangeObj.localScale = new Vector3( bowRange * 2.0f, bowRange * 2.0f, bowRange * 2.0f );
			}
			else
			{
				bowRangeObj.localScale = Vector3.zero;
			}

			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "shooting" )
			{
				Shoot();
			}
			else if( action == "idle" )
			{
				CheckForEnemies();

				if( huntInRange || enemyInRange )
				{
					Hunt();
				}
			}
		}
		else if( profession == "Infantry" )
		{
			if( action == "walking" )
			{
				Walk();
				return;
			}
			else if( action == "idle" )
			{
				// With preference 42 on, a successful siege-weapon search takes priority over
				// looking for enemies.
				if( preferences[ 42 ] )
				{
					if( FindSiegeWeapons() )
					{
						return;
					}
				}

				CheckForEnemies();

				if( target != null )
				{
					PathToTarget();
				}
			}
		}
		else if( profession == "Miner" )
		{
			// Mining text is processed every frame, whatever the miner's action.
			ProcessMiningText();
		
			if( action == "walking" )
			{
				Walk();
			}
			else if( action == "idle" )
			{
				if( !FindWork( 2 ) )
				{
					Wait( 3.0f );
				}
			}
			else if( action == "working" )
			{
				Mine();
			}
			else if( action == "placingLadder" )
			{
				PlaceLadder();
			}
			else if( action == "removingLadder" )
			{
				RemoveLadder();
			}
		}
		else if( profession != "Fisherman" )
		{
			// Five crafting professions share one loop: walk, find crafting work when idle, craft
			// when working.
			if( profession == "Stone Mason" || profession == "Carpenter" || profession == "Blacksmith" || profession == "Engineer" || profession == "Tailor" )
			{
				if( action == "walking" )
				{
					Walk();
				}
				else if( action == "idle" )
				{
					FindCraftingWork();
				}
				else if( action == "working" )
				{
					Craft();
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the unit's occupancy mark. It clears the current and previous cells to 0, picks the
	/// cell just above the transform's y, shifts current into last, and writes -99 into the new
	/// cell.
	/// </summary>
	public void GetPosition()
	{
		chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, 0, false );
		
		chunkMgrObj.GetComponent< ChunkManager >().AddBlock( lastChunk, lastBlock, 0, false );
		
		Vector3[] tempArray = chunkMgrObj.GetComponent< ChunkManager >().Pick( new Vector3( transform.position.x, ( transform.position.y + 0.1f ), transform.position.z ) );

		lastChunk = currentChunk;

		lastBlock = currentPosition;

		currentChunk = tempArray[ 0 ];
		currentPosition = tempArray[ 1 ];
		
		chunkMgrObj.GetComponent< ChunkManager >().AddBlock( currentChunk, currentPosition, -99, false );
	}
	
	/// <summary>
	/// Rotates only around the vertical axis, because the look target is placed at the unit's own
	/// height.
	/// </summary>
	public void FaceMyWork()
	{
		Vector3 workablePosition = chunkMgrObj.GetComponent< ChunkManager >().GetWorldPosition( workingChunk, workingBlock );
		
		transform.LookAt( new Vector3( workablePosition.x, transform.position.y, workablePosition.z ) );
	}
}
