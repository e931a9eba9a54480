/*
 * Drives a hostile voxel-world creature as a state machine keyed by the string in action. Each
 * frame Update counts down any wait or sleep and then calls the behaviour routine chosen by the
 * object's tag. That routine either continues the current action (walking, attacking, smashing,
 * digging and so on) or scans for prey and picks a new one. FindPath plans movement as a list of
 * one-voxel step offsets, which Walk consumes from the end, while GetPosition and
 * CheckNextBlockInPath keep this unit's cell written into the ChunkManager grid. Hits arrive
 * through GetAttacked and OnTriggerEnter, and Die, Forage and RemoveCorpse end the unit's life
 * cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy: MonoBehaviour
{
	/// <summary>
	/// Current state name. Update and the per-tag behaviour methods compare it against exact
	/// strings such as "idle", "walking", "waiting", "sleeping", "attacking" and "dead", so adding
	/// a state means adding matching checks in those methods.
	/// </summary>
	public string action;
	/// <summary>
	/// Hit points. GetAttacked and OnTriggerEnter subtract from it and call Die at or below 0; Init
	/// also calls Die when a loaded unit arrives with no health left.
	/// </summary>
	public float health;
	/// <summary>
	/// Text describing the wound level, rewritten after each hit; the melee and arrow paths use
	/// different thresholds and wording.
	/// </summary>
	public string healthString;
	public string unitName;
	public float attackDamage;
	public float attackRange;
	/// <summary>
	/// Radius of the OverlapSphere scan in CheckForEnemyInRange; wolves also use multiples of it as
	/// the range for rallying and seeking allies.
	/// </summary>
	public float vision;
	public float sneakiness;
	public float walkSpeed;
	public AudioClip[] attackSFX;
	public AudioClip[] walkingSFX;
	public AudioClip[] spotSFX;
	public bool roaming;
	public bool enemyInRange;
	public bool allyInRange;
	public bool fleeing;
	/// <summary>
	/// Current focus of the unit. Depending on the action it may be a player unit, an animal, a
	/// tree or a door structure.
	/// </summary>
	public Transform target;
	/// <summary>
	/// Chunk and block of the target, copied in PathToTarget from whichever component
	/// (UnitController or WildFauna) the target carries.
	/// </summary>
	public Vector3 enemyChunk;
	public Vector3 enemyBlock;
	public Transform worldMgrObj;
	public Transform chunkMgrObj;
	public Transform unitMgrObj;
	public Transform GUIMgrObj;
	public Transform optionsMgrObj;
	public Transform bloodParticles;
	public Transform bloodExplosion;
	/// <summary>
	/// World length of one voxel, copied from ChunkManager in Init; path offsets are multiplied by
	/// it to get walkToPosition.
	/// </summary>
	public float voxelSize;
	public float AIStep;
	/// <summary>
	/// Chunk coordinates and block within that chunk, refreshed by GetPosition. FindPath and
	/// OldFindPath express every node as an offset from this cell.
	/// </summary>
	public Vector3 currentChunk;
	public Vector3 currentPosition;
	public Vector3 nextChunk;
	public Vector3 nextPosition;
	public float fatigue;
	public float topHeight;
	/// <summary>
	/// Seconds left in the "waiting" or "sleeping" state; Update decrements it and returns the unit
	/// to "idle" once it falls below zero.
	/// </summary>
	public float waiting;
	/// <summary>
	/// Step offsets in voxels, stored in reverse order. The last element is the next step, and Walk
	/// removes it once that step is reached. The list comes out reversed because the pathfinders
	/// append steps while walking back from the goal to the start.
	/// </summary>
	public List<Vector3> path;
	public string attackAnim;
	/// <summary>
	/// Set by FindPath when it is called while a path is still being walked: it cuts path down to
	/// the step in progress, stores the new goal in nextPath and flags newPath.
	/// </summary>
	public bool newPath;
	/// <summary>
	/// Stops the hit at 60% of the attack clip from landing twice; Attack clears it whenever the
	/// clip is already past 20% on entry.
	/// </summary>
	public bool attackHit;
	public Vector3[] nextPath;
	/// <summary>
	/// World point where the current step ends: the position when the step began plus voxelSize
	/// times the step offset. Walk compares the transform against it to decide when a step is done.
	/// </summary>
	public Vector3 walkToPosition;
	public Transform mainBone;
	public Transform weaponBoneR;
	public Transform weaponR;
	public Transform weaponBoneL;
	public Transform weaponL;
	public Transform armorHelm;
	public Transform armorChest;
	public Transform armorBoots;
	/// <summary>
	/// True once the skeleton for the current summoning cycle has been spawned; it is reset when
	/// the necro clip reaches 95%.
	/// </summary>
	public bool summoned;
	public Vector3 summonChunk;
	public Vector3 summonBlock;
	/// <summary>
	/// Number of skeletons this necromancer has raised; each one makes a further summon less
	/// likely.
	/// </summary>
	public int minionCount;
	public Transform raiseDeadParticles;
	/// <summary>
	/// Arrow prefab. When it is set, Attack shoots instead of striking, goblins stop treating
	/// animals as prey and skip the tree and fire chores, and Forage yields arrows.
	/// </summary>
	public Transform arrowObj;
	/// <summary>
	/// Limits each shoot clip cycle to one arrow; Shoot clears it when the clip reaches 95%.
	/// </summary>
	public bool shotFired;
	public bool beingGathered;
	public bool spotted;
	public float deathCounter;
	/// <summary>
	/// When true, Smash wears down the target's BuildStructure (a door) instead of voxels, and Die
	/// clears the door's cells.
	/// </summary>
	public bool smashDoor;
	/// <summary>
	/// Edge limit from WorldManager. FindPath rejects goals whose |x| or |z| exceeds it, and
	/// PathToRandomLocation mirrors offsets that would cross it.
	/// </summary>
	public float worldEdge;
	public int randomWanderCount;
	/// <summary>
	/// Progress timer shared by Gather, CreateGoblinFire, GoblinChop and Dig. Each resets it on
	/// completion, so switching between these jobs carries leftover progress over unless the caller
	/// resets it first, as SpiderBehavior does before digging.
	/// </summary>
	public float workingPace;
	/// <summary>
	/// Number of dig cycles the spider plans in this burrowing session, and the number already
	/// done; Walk compares the two to decide whether to dig again or go to sleep.
	/// </summary>
	public int digTotal;
	public int digCounter;
	/// <summary>
	/// Other Enemy units this one can rally or seek out. AlliesFollowMe and PathToClosestAlly read
	/// their Enemy component, and RemoveAlly drops entries.
	/// </summary>
	public List<Transform> allies;
	/// <summary>
	/// World position of the most recent FindPath goal; followers read it in FollowUnit to choose
	/// where to go.
	/// </summary>
	public Vector3 destination;
	public Transform goblinFireObj;

	private void Start ()
	{
	}

	/// <summary>
	/// Must run after the manager references are assigned, because it reads voxelSize, the world
	/// edge and topHeight through them. A fresh spawn (load false) casts downward from topHeight at
	/// its own x,z and sits half a voxel above the block that is hit; a loaded unit keeps its saved
	/// position. GetPosition and SquareUp then claim the cell and snap onto it, clip speeds are
	/// tuned per tag, and a loaded unit with no health left goes straight to Die.
	/// </summary>
	public void Init (bool load)
	{
		nextPath = new Vector3[2];
		voxelSize = chunkMgrObj.GetComponent<ChunkManager>().voxelSize;
		worldEdge = worldMgrObj.GetComponent<WorldManager>().GetEdgePosition();
		topHeight = worldMgrObj.GetComponent<WorldManager>().topHeight;
		if (!load) {
			Vector3[] newPosition = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, topHeight, transform.position.z), Vector3.down, false);
			transform.position = 
				new Vector3(transform.position.x, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(newPosition[0], newPosition[1]).y + voxelSize / 2, transform.position.z);
		}
		GetPosition();
		SquareUp(true);
		if (transform.tag == "Spider") {
			float scaleFloat = Random.Range(0.7f, 0.9f);
			transform.localScale = new Vector3(scaleFloat, scaleFloat, scaleFloat);
			animation["walk"].speed = 1.25f;
			animation["die"].speed = 1.2f;
		}
		if (transform.tag == "Skeleton") {
			animation["walk"].speed = 0.8f;
			animation["raisedead"].speed = 0.8f;
			animation["idle"].speed = 0.15f;
		}
		if (transform.tag == "Goblin") {
			animation["smash"].speed = 1.15f;
		}
		if (transform.tag == "Wolf") {
			animation["walk"].speed = 1.15f;
			animation["attack"].speed = 0.9f;
			animation["idle"].speed = 0.8f;
			animation["sleep"].speed = 0.85f;
		}
		if (health <= 0) {
			Die();
		}
	}

	public void RightClick ()
	{
		// Marks this unit as the GUI's selected enemy; no other state changes.
		GUIMgrObj.GetComponent<GUIManager>().enemyUnit = transform;
	}

	//AI Loop
	private void Update ()
	{
		// Dead units do nothing further; the die clip started in Die plays on by itself.
		if (action == "dead") {
			return;
		}
		// A pinned unit (a goblin stuck to a ballista bolt) only loops the pin clip and skips all
		// behaviour.
		if (action == "pinned") {
			Pinned();
			return;
		}
		// The wait counts real seconds. When it drops below zero the unit goes back to idle, and
		// the tag behaviour below still runs in the same frame, so a unit whose wait has just
		// expired can act at once.
		if (action == "waiting") {
			animation.CrossFade("idle", 0.1f);
			waiting -= 1f * Time.deltaTime;
			if (waiting < 0f) {
				waiting = 0f;
				action = "idle";
			}
		}
		// Sleeping uses the same countdown but forces no clip, because Sleep has already chosen
		// one.
		if (action == "sleeping") {
			waiting -= 1f * Time.deltaTime;
			if (waiting < 0f) {
				waiting = 0f;
				action = "idle";
			}
		}
		// Dispatch by tag. Tags not listed here get no behaviour from Update.
		if (transform.tag == "Goblin") {
			GoblinBehavior();
		}
		else if (transform.tag == "Wolf") {
			WolfBehavior();
		}
		else if (transform.tag == "Skeleton") {
			SkeletonBehavior();
		}
		else if (transform.tag == "Spider") {
			SpiderBehavior();
		}
	}

	public void Pinned ()
	{
		// Only loops the pin clip; the unit stays parented to the bolt set up in OnTriggerEnter.
		animation.CrossFade("pin", 0.1f);
	}

	public void RiseUndead ()
	{
		// Plays the rise clip, and once it is 95% done hands over to a 0.1 s wait, which Update
		// then turns into idle.
		animation.CrossFade("raisedead");
		if (animation["raisedead"].normalizedTime > 0.95f) {
			Wait(0.1f);
		}
	}

	public void RemoveCorpse ()
	{
		// Unregisters the unit and writes 0 into its last recorded cell, undoing the -99 that
		// GetPosition placed there.
		unitMgrObj.GetComponent<UnitManager>().RemoveEnemy(transform);
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
	}

	/// <summary>
	/// State machine for a necromancer: it finds the nearest player unit, sometimes pauses,
	/// sometimes starts a summoning that raises a skeleton on a nearby block, and otherwise closes
	/// distance in partial hops. An early return while waiting or walking keeps it from re-deciding
	/// mid-action.
	/// </summary>
	public void NecromancerBehavior ()
	{
		//Figure out where we are
		if (action == "waiting") {
			animation.CrossFade("idle", 0.3f);
			waiting -= 1f * Time.deltaTime;
			if (waiting < 0f) {
				waiting = 0f;
				action = "idle";
			}
			return;
		}
		else if (action == "walking") {
			Walk();
			return;
		}
		else if (action == "summoning") {
			// The skeleton appears at 75% of the necro clip, guarded by summoned so it spawns only
			// once; at 95% the flag resets and the necromancer waits 1.5–2.5 s.
			animation.CrossFade("necro");
			if (animation["necro"].normalizedTime > 0.95) {
				summoned = false;
				Wait(Random.Range(1.5f, 2.5f));
				return;
			}
			else if (animation["necro"].normalizedTime > 0.75 && !summoned) {
				Transform spawned = unitMgrObj.GetComponent<UnitManager>().AddEnemy("skeleton", 
					chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(summonChunk, summonBlock), false);
				spawned.GetComponent<Enemy>().action = "undead";
				summoned = true;
				minionCount++;
			}
		}
		else if (action == "idle") {
			FindEnemy();
			if (target != null) {
				// One in three idle frames with a target becomes a 1–2 s pause, which spaces out
				// the decisions.
				if (Random.Range(0, 3) == 1) {
					Wait(Random.Range(1f, 2f));
					return;
				}
				// The odds fall as minions accumulate: Random.Range(0, 3) gives 1 in 3 with no
				// minions, while two minions make it Random.Range(0, 9), or 1 in 9.
				if (Random.Range(0, 3 + (minionCount * 3)) == 1) {
					action = "summoning";
					// The integer Random.Range(-2, 2) yields offsets of -2 to 1 world units on
					// each axis. The cast runs down from topHeight to find the ground block.
					Vector3[] newSummonBlock = chunkMgrObj.GetComponent<ChunkManager>().
						Pick(new Vector3(transform.position.x + Random.Range(-2, 2), topHeight, transform.position.z + Random.Range(-2, 2)), Vector3.down, false);
					// If the chosen block is the necromancer's own cell, the summon is cancelled
					// by switching to a short wait before any effect is spawned.
					if (newSummonBlock[1] == currentPosition) {
						Wait(0.1f);
						return;
					}
					summonChunk = newSummonBlock[0];
					summonBlock = newSummonBlock[1];
					Transform raiseDeadFX = Instantiate(raiseDeadParticles, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(summonChunk, summonBlock), Quaternion.identity) as Transform;
					raiseDeadFX.Rotate(new Vector3(270f, 0f, 0f));
					weaponR.transform.particleSystem.Play();
					LookAtIgnoreHeight(raiseDeadFX.position);
					return;
				}
				// It only advances while more than 8 units away; a false result, including
				// PathTowardTarget's own random pause, ends in a one-second wait.
				if (Vector3.Distance(transform.position, target.position) > 8 && !PathTowardTarget()) {
					Wait(1f);
				}
			}
		}
	}

	/// <summary>
	/// Ranged state machine. In idle it finds the nearest player unit, approaches in partial hops
	/// while farther than 3 units or out of line of sight, and switches to shooting otherwise. The
	/// breaking check has no return, so smashing continues alongside the rest of the chain.
	/// </summary>
	public void ArcherBehavior ()
	{
		if (action == "breaking") {
			Smash();
		}
		if (action == "waiting") {
			animation.CrossFade("idle", 0.3f);
			waiting -= 1f * Time.deltaTime;
			if (waiting < 0f) {
				waiting = 0f;
				action = "idle";
			}
			return;
		}
		else if (action == "walking") {
			Walk();
			return;
		}
		else if (action == "idle") {
			FindEnemy();
			if (target != null) {
				if (Vector3.Distance(transform.position, target.position) > 3f) {
					PathTowardTarget();
				}
				else {
					if (chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, target.GetComponent<UnitController>().currentChunk, 
						target.GetComponent<UnitController>().currentPosition, false, Vector3.zero)) {
						action = "shooting";
						shotFired = false;
					}
					else {
						PathTowardTarget();
					}
				}
			}
		}
		// Outside the if/else chain, so a switch to shooting made above fires in the same frame.
		if (action == "shooting") {
			Shoot();
		}
	}

	public void SkeletonBehavior ()
	{
		// Until the rise clip has finished, an idle skeleton keeps showing it; after that it
		// blends into idle.
		if (action == "idle" && animation["raisedead"].normalizedTime > 0.99f) {
			animation.CrossFade("idle", 0.1f);
		}
		if (action == "walking") {
			Walk();
			return;
		}
		if (action == "attacking") {
			Attack();
			return;
		}
		if (action == "breaking") {
			Smash();
			return;
		}
		// Waiting skeletons ignore enemies. In every other remaining state, sleeping included, the
		// skeleton rescans each frame, without needing line of sight and ignoring animals.
		if (action != "waiting") {
			if (CheckForEnemyInRange(false, false)) {
				if (Vector3.Distance(target.position, transform.position) <= attackRange) {
					Attack();
				}
				else {
					PathToTarget();
				}
				roaming = false;
				return;
			}
		}
		if (action == "idle") {
			// Idle skeletons roam a short distance with a 1 in 12 chance; otherwise they wait 1–3
			// s.
			if (Random.Range(0, 12) == 1) {
				PathToRandomLocation(0.5f, 1.5f);
				return;
			}
			Wait(Random.Range(1f, 3f));
		}
	}

	/// <summary>
	/// Goblin state machine. Movement, melee, shooting and smashing return early. Gathering, fire
	/// building and chopping continue without returning, so the enemy scan below still runs in the
	/// same frame and can interrupt them. In idle the goblin picks among chores by successive
	/// random rolls.
	/// </summary>
	public void GoblinBehavior ()
	{
		if (action == "walking") {
			Walk();
			return;
		}
		if (action == "attacking") {
			Attack();
			return;
		}
		if (action == "shooting") {
			Shoot();
			return;
		}
		if (action == "breaking") {
			Smash();
			return;
		}
		if (action == "gathering") {
			Gather();
		}
		if (action == "creatingfire") {
			CreateGoblinFire();
		}
		if (action == "chopping") {
			GoblinChop();
		}
		if (action != "waiting") {
			// Needs line of sight. Only goblins without arrowObj also count boars and chickens as
			// prey.
			if (CheckForEnemyInRange(true, arrowObj == null)) {
				// While gathering, a sighted animal does not interrupt the gathering; only a
				// player unit does.
				if (action == "gathering") {
					if (target.tag == "Chicken" || target.tag == "Boar") {
						return;
					}
				}
				if (Vector3.Distance(target.position, transform.position) <= attackRange) {
					Attack();
				}
				else {
					PathToTarget();
				}
				roaming = false;
				return;
			}
		}
		if (action == "idle") {
			// A goblin idling beside its tree resumes chopping. CheckTree clears target when no
			// tree block is next to it.
			if (target != null && target.tag == "Tree") {
				if (CheckTree()) {
					GoblinChop();
					return;
				}
			}
			// The rolls are sequential, so each later chore applies only when the earlier rolls
			// miss. For example, the trip to a tree happens with chance 2/3 × 1/12.
			if (Random.Range(0, 3) == 1) {
				PathToRandomLocation(2f, 5.5f);
				return;
			}
			if (Random.Range(0, 12) == 1 && arrowObj == null) {
				PathToClosestTree();
				return;
			}
			if (Random.Range(0, 8) == 1 && arrowObj == null) {
				// One shared fire is stored on WorldManager. The first goblin whose roll succeeds
				// builds it, and later ones walk to it.
				if (worldMgrObj.GetComponent<WorldManager>().goblinFireObj == null) {
					CreateGoblinFire();
				}
				else {
					PathToGoblinFire();
				}
				return;
			}
			// Within 1.5 units of the fire, the goblin sleeps 20–59 s with a 1 in 3 chance and
			// otherwise waits 2–7 s, facing the fire either way.
			if (worldMgrObj.GetComponent<WorldManager>().goblinFireObj != null && Vector3.Distance(worldMgrObj.GetComponent<WorldManager>().goblinFireObj.position, transform.position) < 1.5) {
				if (Random.Range(0, 3) == 1) {
					Sleep(Random.Range(20, 60));
				}
				else {
					Wait(Random.Range(2f, 7f));
				}
				LookAtIgnoreHeight(worldMgrObj.GetComponent<WorldManager>().goblinFireObj.position);
				return;
			}
			Wait(Random.Range(2f, 7f));
		}
	}

	/// <summary>
	/// Wolf state machine: it hunts player units and animals that are in line of sight, rallies
	/// pack members when it starts a path, and otherwise roams, seeks allies or takes long sleeps.
	/// </summary>
	public void WolfBehavior ()
	{
		if (action == "walking") {
			Walk();
			return;
		}
		if (action == "attacking") {
			Attack();
			return;
		}
		if (action == "feasting") {
			Feast();
			return;
		}
		if (action == "breaking") {
			Smash();
			return;
		}
		if (action != "waiting") {
			if (CheckForEnemyInRange(true, true)) {
				// A sleeping wolf that spots prey first drops into a short wait instead of
				// reacting in the same frame.
				if (action == "sleeping") {
					Wait(Random.Range(0.5f, 1.5f));
					return;
				}
				if (Vector3.Distance(target.position, transform.position) <= attackRange) {
					Attack();
				}
				else if (PathToTarget()) {
					AlliesFollowMe(vision * 2);
				}
				roaming = false;
				return;
			}
		}
		if (action == "idle") {
			if (Random.Range(0, 12) == 1) {
				if (PathToRandomLocation(1f, 5f)) {
					AlliesFollowMe(vision * 2);
				}
				return;
			}
			if (Random.Range(0, 12) == 1) {
				// Seeks the nearest live ally within three times vision, and falls back to a
				// random roam when there is none.
				if (!PathToClosestAlly(vision * 3)) {
					PathToRandomLocation(1f, 4f);
				}
				else {
					Debug.Log(transform + " pathing to ally.");
				}
				return;
			}
			if (Random.Range(0, 12) == 1) {
				// Sleep duration is 60 to 600 seconds.
				Sleep(Random.Range(60f, 600f));
				return;
			}
			Wait(Random.Range(1f, 2f));
		}
	}

	/// <summary>
	/// Spider state machine. It attacks player units without needing line of sight, roams, or
	/// starts a burrowing session of one to five dig cycles that Walk and Dig alternate between.
	/// Digging continues without returning, so the enemy scan can interrupt it.
	/// </summary>
	public void SpiderBehavior ()
	{
		if (action == "walking") {
			Walk();
			return;
		}
		if (action == "attacking") {
			Attack();
			return;
		}
		if (action == "breaking") {
			Smash();
			return;
		}
		if (action == "digging") {
			Dig();
		}
		if (action != "waiting") {
			if (CheckForEnemyInRange(false, false)) {
				if (Vector3.Distance(target.position, transform.position) <= attackRange) {
					Attack();
				}
				else if (!PathToTarget()) {
					PathToRandomLocation(3f, 6f);
					target = null;
				}
				roaming = false;
				return;
			}
		}
		if (action == "idle") {
			if (Random.Range(0, 3) == 1) {
				PathToRandomLocation(2f, 5.5f);
				return;
			}
			// Starting a session: the counters are reset, Dig switches the action to "digging",
			// and only then is digTotal drawn from 1–5 (integer Random.Range(1, 6)).
			if (Random.Range(0, 5) == 1) {
				digCounter = 0;
				workingPace = 0f;
				Dig();
				digTotal = Random.Range(1, 6);
				return;
			}
			Wait(Random.Range(2f, 7f));
		}
	}

	public void Dig ()
	{
		// Refreshes the cell first, because the block checks and the damage below are relative to
		// it.
		GetPosition();
		// Aborts into a 3 s wait when the block id reported one chunk down and ahead exceeds 8, or
		// when the spider is in a chunk with y below 2.
		if (chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk+Vector3.down, currentPosition, transform.forward, false) > 8
			|| currentChunk.y < 2f) {
			Wait(3f);
			return;
		}
		animation.CrossFade("smash", 0.1f);
		action = "digging";
		// The pace rises 0.1 per second. It reaches 1 after about 10 s, when the block ahead takes
		// 50 damage and the pace jumps to 2.5; about 5 s later it passes 3, when the block one
		// chunk lower takes 50 and the pace resets.
		workingPace += 0.1f*Time.deltaTime;
		if (workingPace > 1f && workingPace < 2f) {
			chunkMgrObj.GetComponent<ChunkManager>().DamageBlock(currentChunk, currentPosition, 
				new Vector3(Mathf.Round(transform.forward.x), 0f, Mathf.Round(transform.forward.z)), 50f);
			workingPace = 2.5f;
		}
		if (workingPace > 3f && workingPace < 4f) {
			chunkMgrObj.GetComponent<ChunkManager>().DamageBlock(currentChunk+Vector3.down, currentPosition, 
				new Vector3(Mathf.Round(transform.forward.x), 0f, Mathf.Round(transform.forward.z)), 50f);
			workingPace = 0f;
			// After the lower block is damaged, the spider tries to path into the hole one step
			// ahead and one chunk down, then walks. The cycle is counted even if planning fails.
			if (!FindPath(currentChunk+Vector3.down, currentPosition + new Vector3(Mathf.Round(transform.forward.x), 0f, Mathf.Round(transform.forward.z)), false, true)) {
				Debug.Log("Can't path into hole. Current Position ->"+currentChunk+" "+currentPosition+", "+new Vector3(Mathf.Round(transform.forward.x), 0f, Mathf.Round(transform.forward.z)));
			}
			action = "walking";
			CheckNextBlockInPath();
			digCounter++;
		}
	}

	public void CreateGoblinFire ()
	{
		action = "creatingfire";
		animation.CrossFade("gather", 0.1f);
		// Ten seconds of the gather clip build the fire.
		workingPace += 1f*Time.deltaTime;
		if (workingPace > 10f) {
			// The fire goes on the ground block found by casting down at a point 0.2 units ahead,
			// and is raised 0.1 above it. Registering it on WorldManager makes it the shared fire
			// that other goblins walk to.
			Vector3[] targetBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, topHeight, transform.position.z)+(transform.forward*0.2f), Vector3.down, false);
			Transform goblinFire = Instantiate(goblinFireObj, chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(targetBlock[0], targetBlock[1])
				+new Vector3(0f, 0.1f, 0f), Quaternion.identity) as Transform;
			workingPace = 0f;
			goblinFire.GetComponent<BuildStructure>().optionsMgrObj = optionsMgrObj;
			worldMgrObj.GetComponent<WorldManager>().goblinFireObj = goblinFire;
			Wait(0.5f);
		}
	}

	public void PathToClosestTree ()
	{
		// TerrainObjectManager picks the tree. Nothing happens when none is returned.
		Transform nextTree = worldMgrObj.GetComponent<WorldManager>().terrainObjMgr.GetComponent<TerrainObjectManager>().FindClosestTree2(transform);
		if (nextTree == null) {
			return;
		}
		// Samples just below the tree's origin to find the block it stands on, then paths to the
		// side of that block that faces the goblin, allowing a partial path.
		Vector3[] treeBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(nextTree.position + new Vector3(0f, -0.1f, 0f));
		if (PathToClosestNeighbor(treeBlock[0], treeBlock[1], true)) {
			Debug.Log("walking to tree");
			target = nextTree;
			action = "walking";
			CheckNextBlockInPath();
			return;
		}
	}

	public void GoblinChop ()
	{
		// Eighteen seconds of chopping call TreeFlora.Chop with this goblin, then it forgets the
		// tree and idles.
		LookAtIgnoreHeight(target.position);
		action = "chopping";
		animation.CrossFade("gobchop", 0.1f);
		workingPace += 1f*Time.deltaTime;
		if (workingPace > 18f) {
			target.GetComponent<TreeFlora>().Chop(transform);
			workingPace = 0f;
			Wait(0.1f);
			target = null;
		}
	}

	public bool CheckTree () 
	{
		// Looks at the four blocks one level down and one step to each side; ids 62 and 64 count
		// as tree blocks here. A miss clears target.
		int block = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentPosition, Vector3.down + Vector3.left, false);
		if (block == 62 || block == 64) {
			return true;
		}
		block = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentPosition, Vector3.down + Vector3.right, false);
		if (block == 62 || block == 64) {
			return true;
		}
		block = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentPosition, Vector3.down + Vector3.back, false);
		if (block == 62 || block == 64) {
			return true;
		}
		block = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(currentChunk, currentPosition, Vector3.down + Vector3.forward, false);
		if (block == 62 || block == 64) {
			return true;
		}
		target = null;
		return false;
	}

	public void PathToGoblinFire ()
	{
		Debug.Log("pathing to goblin fire");
		// Jitters the goal by -0.6 to 0.8 on x and z, then pushes each coordinate 0.4 farther from
		// the world origin. For example, a fire at x 5.0 with a jitter of -0.2 gives 4.8, then
		// 5.2.
		Vector3 firePos = worldMgrObj.GetComponent<WorldManager>().goblinFireObj.position;
		firePos += new Vector3(Random.Range(-0.6f, 0.8f), 0f, Random.Range(-0.6f, 0.8f));
		if (firePos.x < 0f) {
			firePos.x -= 0.4f;
		}
		else {
			firePos.x += 0.4f;
		}
		if (firePos.z < 0f) {
			firePos.z -= 0.4f;
		}
		else {
			firePos.z += 0.4f;
		}
		Vector3[] newBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(firePos.x, topHeight, firePos.z), Vector3.down, false);
		if (PathToClosestNeighbor(newBlock[0], newBlock[1], true)) {
			action = "walking";
			CheckNextBlockInPath();
			return;
		}
	}

	public void Smash ()
	{
		// Two modes. Against a door (smashDoor) the door's health drains at attackDamage × 0.1 per
		// second, so 20 damage takes 2 per second. Otherwise the three stacked blocks ahead take
		// fractional damage each frame.
		attackAnim = "smash";
		animation.CrossFade(attackAnim, 0.1f);
		if (smashDoor) {
			float wallDamage = attackDamage*0.1f*Time.deltaTime;
			target.GetComponent<BuildStructure>().health -= wallDamage;
			// Both door cells are rewritten to -98 every frame while smashing, and reset to 0 once
			// the door's health is gone.
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(target.GetComponent<BuildStructure>().startingChunk, 
				target.GetComponent<BuildStructure>().startingBlock+Vector3.up, -98, false);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(target.GetComponent<BuildStructure>().startingChunk, 
				target.GetComponent<BuildStructure>().startingBlock, -98, false);
			if (target.GetComponent<BuildStructure>().health <= 0f) {
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(target.GetComponent<BuildStructure>().startingChunk, 
					target.GetComponent<BuildStructure>().startingBlock+Vector3.up, 0, false);
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(target.GetComponent<BuildStructure>().startingChunk, 
					target.GetComponent<BuildStructure>().startingBlock, 0, false);
				// When the door breaks, it is kicked open, the target and the flag are cleared,
				// and the unit pauses for a second.
				target.GetComponent<BuildStructure>().KickDoorOpen();
				target = null;
				smashDoor = false;
				Wait(1f);
			}
		}
		else {
			// The middle block takes the full 0.125–0.25 per second, the lower block 70–90% of
			// that and the top block 40–70%.
			float damageModifier = Random.Range(0.125f, 0.25f);
			chunkMgrObj.GetComponent<ChunkManager>().DamageBlock(currentChunk, currentPosition, transform.forward, 
				damageModifier*Time.deltaTime*Random.Range(0.7f, 0.9f));
			chunkMgrObj.GetComponent<ChunkManager>().DamageBlock(currentChunk + Vector3.up, currentPosition, transform.forward, 
				damageModifier*Time.deltaTime);
			chunkMgrObj.GetComponent<ChunkManager>().DamageBlock(currentChunk + Vector3.up + Vector3.up, currentPosition, transform.forward, 
				damageModifier*Time.deltaTime*Random.Range(0.4f, 0.7f));
			// Smashing stops once WalkableBlock reports 0 for the cell ahead.
			if (chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentPosition, transform.forward, false, true, false) == 0) {
				Wait(0.5f);
			}
		}
	}

	public void Gather ()
	{
		action = "gathering";
		animation.CrossFade("gather", 0.1f);
		workingPace += 1f*Time.deltaTime;
		// After 8 seconds the animal is removed through UnitManager and the unit waits 0.5–3 s.
		if (workingPace > 8) {
			unitMgrObj.GetComponent<UnitManager>().RemoveAnimal(target);
			target = null;
			workingPace = 0f;
			Wait(Random.Range(0.5f, 3f));
		}
	}

	public void Attack ()
	{
		// Units with an arrow prefab always shoot instead of striking.
		if (arrowObj != null) {
			Shoot();
			return;
		}
		if (Vector3.Distance(transform.position, target.position) <= attackRange) {
			attackAnim = "attack";
			if (animation[attackAnim].normalizedTime > 0.2f) {
				attackHit = false;
			}
			action = "attacking";
			LookAtIgnoreHeight(target.position);
			if (target.tag == "ControllableUnit") {
				// If the target is a player unit already attacking this enemy, this one backs off
				// for 1.5 s instead of striking.
				if (target.GetComponent<UnitController>().action == "attacking" && target.GetComponent<UnitController>().target == transform) {
					Wait(1.5f);
					return;
				}
			}
			animation.CrossFade(attackAnim, 0.1f);
			// The swing sound plays in the 12–17% window of each clip loop, only when nothing else
			// is playing and the game is not paused.
			if (animation[attackAnim].normalizedTime % 1f > 0.12 && animation[attackAnim].normalizedTime % 1f < 0.17 && !audio.isPlaying
				&& Time.timeScale != 0f) {
				audio.clip = attackSFX[Random.Range(0, attackSFX.Length)];
				audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
				audio.Play();
			}
			// The hit lands at 60% of the clip and immediately starts a 1 s wait. The damage is
			// the floor of a roll between 0.8 and 1.2 times attackDamage; for example,
			// attackDamage 10 gives 8 to 12.
			if (animation[attackAnim].normalizedTime > 0.6 && !attackHit) {
				Wait(1f);
				attackHit = true;
				int hitModifier = (int)Mathf.Floor(Random.Range(attackDamage*0.8f, attackDamage*1.2f));
				if (target.tag == "ControllableUnit") {
					// A true return from the player unit's GetAttacked sends wolves into feasting
					// with a batch of delayed blood bursts, and makes other units drop the target.
					if (target.GetComponent<UnitController>().GetAttacked(transform, hitModifier)) {
						if (transform.tag == "Wolf") {
							Feast();
							for (int i = 0; i <= Random.Range(10, 20); i++) {
								StartCoroutine(FeastBlood(Random.Range(0.5f, 12f)));
							}
						}
						else {
							target = null;
						}
					}
				}
				else {
					// Animals are killed outright: WildFauna is marked dead, the kill is logged,
					// and wolves feast while other units gather the carcass.
					target.GetComponent<WildFauna>().action = "dead";
					GUIMgrObj.GetComponent<GUIManager>().AddTextLine(tag+" has killed a "+target.tag+".", transform, false);
					Instantiate(bloodParticles, target.position + new Vector3(0f, 0.1f, 0f), target.rotation);
					if (transform.tag == "Wolf") {
						Feast();
						for (int i = 0; i <= Random.Range(10, 20); i++) {
							StartCoroutine(FeastBlood(Random.Range(0.5f, 12f)));
						}
					}
					else {
						Gather();
					}
				}
			}
		}
		else if (animation[attackAnim].normalizedTime > 0.6f) {
			action = "idle";
			animation.CrossFade("idle", 0.1f);
			path.Clear();
			SquareUp(true);
		}
		else {
			Wait(2f);
		}
	}

	private IEnumerator FeastBlood (float delay)
	{
		// Each call spawns one blood burst after its own delay, so several calls spread the bursts
		// over time.
		yield return new WaitForSeconds(delay);
		Instantiate(bloodParticles, transform.position + new Vector3(0f, 0.05f, 0f) + transform.forward*0.1f, transform.rotation);
	}

	//Position Functions
	public void GetPosition ()
	{
		// The order matters: the previously recorded cell is cleared to 0 before the new cell is
		// picked 0.1 above the feet and marked -99, so the marked cell follows the unit.
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
		Vector3[] newPosition = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z));
		currentChunk = newPosition[0];
		currentPosition = newPosition[1];
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, -99, false);
	}

	public void Shoot ()
	{
		action = "shooting";
		// Faces the target and plays the shoot clip; one arrow is released at 50% of it.
		LookAtIgnoreHeight(target.position);
		animation.CrossFade("shoot", 0.1f);
		if (animation["shoot"].normalizedTime > 0.5f && !shotFired) {
			// The arrow starts 0.27 up and 0.15 forward, aims 0.15 above the target's origin, and
			// carries this unit as shooter so kills can be credited.
			Transform bullet = Instantiate(arrowObj, transform.position + new Vector3(0f, 0.27f, 0f) + 0.15f * transform.forward, Quaternion.identity) as Transform;
			bullet.transform.LookAt(target.transform.position + new Vector3(0f, 0.15f, 0f));
			bullet.GetComponent<Arrow>().chunkMgrObj = chunkMgrObj;
			bullet.GetComponent<Arrow>().shooter = transform;
			bullet.GetComponent<Arrow>().shot = true;
			shotFired = true;
		}
		if (target != null) {
			// A dead player target is dropped with a 1.5 s wait.
			if (target.GetComponent<UnitController>().action == "dead") {
				target = null;
				Wait(1.5f);
			}
		}
		// At 95% the cycle ends with a 0.5 s wait and shotFired is reset for the next shot.
		if (animation["shoot"].normalizedTime >= 0.95f) {
			Wait(0.5f);
			shotFired = false;
		}
	}

	public bool PathTowardTarget ()
	{
		// One call in five pauses for 0.4–2 s instead of moving, and returns false.
		if (Random.Range(0, 5) == 1) {
			Wait(Random.Range(0.4f, 2f));
			return false;
		}
		// Aims at a point 40–90% of the way to the target on x and z, cast down from topHeight.
		// For example, a target 10 units east gives a goal 4 to 9 units east.
		Vector3[] pathBlock = chunkMgrObj.GetComponent<ChunkManager>().
			Pick(new Vector3(transform.position.x + (target.position.x-transform.position.x)*Random.Range(0.4f, 0.9f), worldMgrObj.GetComponent<WorldManager>().topHeight, 
			transform.position.z + (target.position.z-transform.position.z)*Random.Range(0.4f, 0.9f)), Vector3.down, false);
		if (PathToClosestNeighbor(pathBlock[0], pathBlock[1], true)) {
			action = "walking";
			return true;
		}
		return false;
	}

	public void AlliesFollowMe (float range)
	{
		// Each ally closer than range gets a follow order after a 2–4 s delay, so the pack trails
		// the leader instead of moving in step.
		Debug.Log(destination);
		if (allies.Count == 0) {
			return;
		}
		foreach (Transform ally in allies) {
			float dist = Vector3.Distance(ally.transform.position, transform.position);
			if (dist < range) {
				StartCoroutine(FollowMe(ally, Random.Range(2f, 4f)));
			}
		}
	}

	private IEnumerator FollowMe (Transform unit, float delay)
	{
		yield return new WaitForSeconds(delay);
		// Assumes the ally still carries an Enemy component when the delay ends.
		unit.GetComponent<Enemy>().FollowUnit(transform);
	}

	public void FollowUnit (Transform unit)
	{
		// Only waiting, sleeping or walking units with no target respond. They head to the
		// leader's destination jittered by -0.6 to 0.8 on x and z.
		if (action == "waiting" || action == "sleeping" || action == "walking") {
			if (target == null) {
				Vector3 followPos = new Vector3(unit.GetComponent<Enemy>().destination.x + Random.Range(-0.6f, 0.8f), topHeight, 
					unit.GetComponent<Enemy>().destination.z + Random.Range(-0.6f, 0.8f));
				Vector3[] nblock = chunkMgrObj.GetComponent<ChunkManager>().Pick(followPos, Vector3.down, false);
				if (PathToClosestNeighbor(nblock[0], nblock[1], true)) {
					Debug.Log(unit.GetComponent<Enemy>().destination);
					Debug.Log(followPos);
					Debug.Log(transform+" following "+unit);
					Debug.Log(destination);
					action = "walking";
				}
			}
		}
	}

	public void RemoveAlly (Transform ally)
	{
		allies.Remove(ally);
	}

	public bool PathToClosestAlly (float range)
	{
		if (allies.Count == 0) {
			return false;
		}
		// Picks the closest ally that is not dead and is within range; 1000 is the starting
		// distance to beat.
		float tempDist = 1000f;
		Transform closestAlly = null;
		foreach (Transform ally in allies) {
			float dist = Vector3.Distance(ally.transform.position, transform.position);
			if (dist < tempDist && ally.GetComponent<Enemy>().action != "dead" && dist < range) {
				closestAlly = ally.transform;
				tempDist = dist;
			}
		}
		if (closestAlly == null) {
			return false;
		}
		// Walks to 70–90% of the way to that ally, so it stops short of the ally's cell.
		Vector3[] pathBlock = chunkMgrObj.GetComponent<ChunkManager>().
			Pick(new Vector3(transform.position.x + (closestAlly.position.x-transform.position.x)*Random.Range(0.7f, 0.9f), topHeight, 
			transform.position.z + (closestAlly.position.z-transform.position.z)*Random.Range(0.7f, 0.9f)), Vector3.down, false);
		if (PathToClosestNeighbor(pathBlock[0], pathBlock[1], true)) {
			action = "walking";
			return true;
		}
		return false;
	}

	public bool CheckForEnemyInRange (bool checkLoS, bool animal)
	{
		Transform lastTarget = target;
		// Candidates are player units, plus boars and chickens when animal is true. For a walking
		// player unit, line of sight is tested with its rounded facing as the last move.
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, vision);
		float closestTarget = 1000f;
		for (int i = 0; i < hitColliders.Length; i++) {
			if (hitColliders[i].transform.tag == "ControllableUnit" || (animal && ( hitColliders[i].transform.tag == "Boar" || hitColliders[i].transform.tag == "Chicken") )) {
				bool validTarget = false;
				Vector3 tempAction = Vector3.zero;
				Vector3[] tempChunk = chunkMgrObj.GetComponent<ChunkManager>().Pick(hitColliders[i].transform.position);
				if (hitColliders[i].transform.tag == "ControllableUnit") {
					if (hitColliders[i].GetComponent<UnitController>().action == "walking") {
						tempAction = new Vector3(Mathf.Round(hitColliders[i].transform.forward.x), hitColliders[i].transform.forward.y, Mathf.Round(hitColliders[i].transform.forward.z));
					}
					if (chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, hitColliders[i].GetComponent<UnitController>().currentChunk, 
						hitColliders[i].GetComponent<UnitController>().currentPosition, false, tempAction)) {
						validTarget = true;
					}
				}
				else if (chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, tempChunk[0], tempChunk[1], false, tempAction)) {
					validTarget = true;
				}
				// enemyInRange turns true for any candidate, even one that fails line of sight.
				enemyInRange = true;
				if (Vector3.Distance(hitColliders[i].transform.position, transform.position) < closestTarget) {
					// The closest candidate wins if it passes line of sight or if checkLoS is
					// false. When nothing is chosen, target keeps its previous value.
					if (validTarget || !checkLoS) {
						target = hitColliders[i].transform;
						closestTarget = Vector3.Distance(hitColliders[i].transform.position, transform.position);
					}
				}
			}
		}
		// closestTarget stays 1000 when no candidate was chosen. A change of target plays a random
		// spot sound.
		if (closestTarget != 1000) {
			if (lastTarget != target) {
				audio.clip = spotSFX[Random.Range(0, spotSFX.Length)];
				audio.volume = optionsMgrObj.GetComponent<options>().soundfxVolume;
				audio.Play();
			}
			return true;
		}
		enemyInRange = false;
		return false;
	}

	public void FindEnemy ()
	{
		// UnitManager supplies the nearest player unit; wolves switch to an animal when one is
		// nearer.
		target = unitMgrObj.GetComponent<UnitManager>().FindPlayerUnit(transform.position);
		if (transform.tag == "Wolf") {
			Transform closestAnimal = unitMgrObj.GetComponent<UnitManager>().FindAnyAnimal(transform.position);
			if (closestAnimal != null) {
				if (Vector3.Distance(closestAnimal.position, transform.position) < Vector3.Distance(target.position, transform.position)) {
					target = closestAnimal;
				}
			}
		}
	}

	public bool PathToTarget ()
	{
		// Within 0.3 units the unit attacks, releases the cell reserved for its next step and
		// refreshes its own cell, returning false.
		if (Vector3.Distance(transform.position, target.position) < 0.3) {
			Attack();
			if (path.Count != 0) {
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock
					(currentChunk, currentPosition + path[path.Count-1], 0, false);
				path.Clear();
			}
			GetPosition();
			return false;
		}
		// A dead player target is abandoned: the reserved cell is released and the unit waits
		// 0.5–1.25 s.
		if (target.tag == "ControllableUnit" && target.GetComponent<UnitController>().action == "dead") {
			GetPosition();
			if (path.Count != 0) {
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock
					(currentChunk, currentPosition + path[path.Count-1], 0, false);
				path.Clear();
			}
			target = null;
			Wait(Random.Range(0.5f, 1.25f));
			return false;
		}
		if (target.tag == "ControllableUnit") {
			enemyChunk = target.GetComponent<UnitController>().currentChunk;
			enemyBlock = target.GetComponent<UnitController>().currentPosition;
		}
		else {
			enemyChunk = target.GetComponent<WildFauna>().currentChunk;
			enemyBlock = target.GetComponent<WildFauna>().currentBlock;
		}
		Vector3 lastAction;
		// For a player unit, the step it is about to take is added to its cell, so the chase aims
		// at where it will be rather than where it was.
		if (target.tag == "ControllableUnit") {
			if (target.GetComponent<UnitController>().path.Count > 0) {
				lastAction = target.GetComponent<UnitController>().path[target.GetComponent<UnitController>().path.Count-1];
			}
			else {
				lastAction = Vector3.zero;
			}
		}
		else {
			lastAction = Vector3.zero;
		}
		// While a path is in progress, the reserved next cell is released and no new plan is made;
		// only a unit with an empty path replans.
		if (path.Count != 0) {
			GetPosition();
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock
				(currentChunk, currentPosition + path[path.Count-1], 0, false);
		}
		if (path.Count == 0) {
			if (PathToClosestNeighbor(enemyChunk, enemyBlock + lastAction, false)) {
				CheckNextBlockInPath();
				action = "walking";
				return true;
			}
			return false;
		}
		return false;
	}

	public void PathToWall ()
	{
		Vector3 movement;
		// Picks the cardinal direction along the axis with the larger gap to the target. For
		// example, a gap of 3 on x and 1 on z gives a step along x.
		if (Mathf.Abs(transform.position.x-target.position.x) > Mathf.Abs(transform.position.z-target.position.z)) {
			if (transform.position.x > target.position.x) {
				movement = new Vector3(-1f, 0f, 0f);
			}
			else {
				movement = new Vector3(1f, 0f, 0f);
			}
		}
		else {
			if (transform.position.z > target.position.z) {
				movement = new Vector3(0f, 0f, -1f);
			}
			else {
				movement = new Vector3(0f, 0f, 1f);
			}
		}
		//Check next block
		int checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentPosition, movement, false, true, false);
		// If that cell can be entered (1 means one up, 2 one down), the unit paths one step there;
		// otherwise it faces the blocked cell and switches to breaking.
		if (checkBlock != -1) {
			if (checkBlock == 2) {
				movement.y -= 1;
			}
			else if (checkBlock == 1) {
				movement.y += 1;
			}
			if (!FindPath(currentChunk + new Vector3(0f, movement.y, 0f), currentPosition + new Vector3(movement.x, 0f, movement.z), false, (transform.tag == "Spider"))) {
				Wait(1f);
				return;
			}
			CheckNextBlockInPath();
			action = "walking";
			return;
		}
		LookAtIgnoreHeight(transform.position + movement);
		action = "breaking";
	}

	public bool PathToClosestNeighbor (Vector3 chunk, Vector3 block, bool usePartial) 
	{
		Vector3 closestNeighbor;
		Vector3 newBlockPosition = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block);
		// Prefers the side of the goal block that faces this unit, along the axis with the larger
		// gap. A unit far to the west of the block, for example, targets the block's west
		// neighbour (-1 on x).
		if (Mathf.Abs(transform.position.x-newBlockPosition.x) > Mathf.Abs(transform.position.z-newBlockPosition.z)) {
			if (transform.position.x < newBlockPosition.x) {
				closestNeighbor = new Vector3(-1f, 0f, 0f);
			}
			else {
				closestNeighbor = new Vector3(1f, 0f, 0f);
			}
		}
		else {
			if (transform.position.z < newBlockPosition.z) {
				closestNeighbor = new Vector3(0f, 0f, -1f);
			}
			else {
				closestNeighbor = new Vector3(0f, 0f, 1f);
			}
		}
		
		//Check next block
		int checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, 
			closestNeighbor, false, true, false);
		// If the preferred side is walkable, the FindPath result is returned directly; a failed
		// search there does not try the other sides.
		if (checkBlock != -1) {
			if (checkBlock == 1) {
				closestNeighbor.y += 1;
			}
			else if (checkBlock == 2) {
				closestNeighbor.y -= 1;
			}
			if (!FindPath(chunk + new Vector3(0f, closestNeighbor.y, 0f), block + new Vector3(closestNeighbor.x, 0f, closestNeighbor.z), 
				usePartial, transform.tag == "Spider")) {
				return false;
			}
			return true;
		}
		// Fallbacks in the order forward, right, left, back. A side is skipped when it equals
		// closestNeighbor, and the height correction is added to closestNeighbor before the chosen
		// side is used.
		Vector3 firstChoice = Vector3.forward;
		checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, 
			firstChoice, false, true, false);
		if (checkBlock != -1 && closestNeighbor != firstChoice) {
			if (checkBlock == 1) {
				closestNeighbor.y += 1;
			}
			else if (checkBlock == 2) {
				closestNeighbor.y -= 1;
			}
			if (!FindPath(chunk + new Vector3(0f, closestNeighbor.y, 0f), block + new Vector3(firstChoice.x, 0f, firstChoice.z), 
				usePartial, transform.tag == "Spider")) {
				return false;
			}
			return true;
		}
		firstChoice = Vector3.right;
		checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, 
			firstChoice, false, true, false);
		if (checkBlock != -1 && closestNeighbor != firstChoice) {
			if (checkBlock == 1) {
				closestNeighbor.y += 1;
			}
			else if (checkBlock == 2) {
				closestNeighbor.y -= 1;
			}
			if (!FindPath(chunk + new Vector3(0f, closestNeighbor.y, 0f), block + new Vector3(firstChoice.x, 0f, firstChoice.z), 
				usePartial, transform.tag == "Spider")) {
				return false;
			}
			return true;
		}
		firstChoice = Vector3.left;
		checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, 
			firstChoice, false, true, false);
		if (checkBlock != -1 && closestNeighbor != firstChoice) {
			if (checkBlock == 1) {
				closestNeighbor.y += 1;
			}
			else if (checkBlock == 2) {
				closestNeighbor.y -= 1;
			}
			if (!FindPath(chunk + new Vector3(0f, closestNeighbor.y, 0f), block + new Vector3(firstChoice.x, 0f, firstChoice.z), 
				usePartial, transform.tag == "Spider")) {
				return false;
			}
			return true;
		}
		firstChoice = Vector3.back;
		checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(chunk, block, 
			firstChoice, false, true, false);
		if (checkBlock != -1 && closestNeighbor != firstChoice) {
			if (checkBlock == 1) {
				closestNeighbor.y += 1;
			}
			else if (checkBlock == 2) {
				closestNeighbor.y -= 1;
			}
			if (!FindPath(chunk + new Vector3(0f, closestNeighbor.y, 0f), block + new Vector3(firstChoice.x, 0f, firstChoice.z), 
				usePartial, transform.tag == "Spider")) {
				return false;
			}
			return true;
		}
		return false;
	}

	public bool PathToRandomLocation (float minimumDist, float maximumDist)
	{
		float xDist, zDist;
		// One axis is forced to at least minimumDist while the other ranges from 0 to maximumDist,
		// each with a random sign. For example, (1, 4) might give x -2.7 and z 0.5.
		if (Random.Range(0, 2) == 1) {
			xDist = Random.Range(minimumDist, maximumDist);
			if (Random.Range(0, 2) == 1) {
				xDist = -xDist;
			}
			zDist = Random.Range(0f, maximumDist);
			if (Random.Range(0, 2) == 1) {
				zDist = -zDist;
			}
		}
		else {
			xDist = Random.Range(0f, maximumDist);
			if (Random.Range(0, 2) == 1) {
				xDist = -xDist;
			}
			zDist = Random.Range(minimumDist, maximumDist);
			if (Random.Range(0, 2) == 1) {
				zDist = -zDist;
			}
		}
		// An offset that would cross worldEdge is mirrored rather than clamped.
		if (Mathf.Abs(transform.position.x+xDist) > worldEdge) {
			xDist = -xDist;
		}
		if (Mathf.Abs(transform.position.z+zDist) > worldEdge) {
			zDist = -zDist;
		}
		Vector3 pathPosition = transform.position + new Vector3(xDist, 0f, zDist);
		Vector3[] targetBlock = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(pathPosition.x, topHeight, pathPosition.z), Vector3.down, false);
		if (PathToClosestNeighbor(targetBlock[0], targetBlock[1], true)) {
			action = "walking";
			return true;
		}
		return false;
	}

	public bool OldFindPath (Vector3 targetChunk, Vector3 targetBlock, bool usePartial)
	{
		// Parallel lists form the search tree: node_positions and node_parents hold every created
		// node, and the open_ lists, hValue and fValue describe the nodes still open.
		List<int> node_parents = new List<int>();
		List<Vector3> node_positions = new List<Vector3>();
		List<Vector3> open_positions = new List<Vector3>();
		List<Vector3> closed_positions = new List<Vector3>();
		List<int> open_indexes = new List<int>();
		List<int> open_parents = new List<int>();
		List<int> hValue = new List<int>();
		List<float> fValue = new List<float>();
		// A call made mid-walk only stores the new goal and keeps the step in progress; the same
		// rule is used in FindPath.
		if (path.Count > 0) {
			nextPath[0] = targetChunk;
			nextPath[1] = targetBlock;
			Vector3 lastMove = path[path.Count-1];
			newPath = true;
			path.Clear();
			path.Add(lastMove);
			return true;
		}
		newPath = false;
		if (targetChunk == currentChunk && targetBlock == currentPosition) {
			return true;
		}
		// Rebases the goal into offsets from the current cell. For example, with chunkSizeX 32 the
		// goal block x 1 in the next chunk becomes 33.
		Vector3 checkTargetBlock = targetBlock;
		checkTargetBlock.x += (targetChunk.x - currentChunk.x) * worldMgrObj.GetComponent<WorldManager>().chunkSizeX;
		checkTargetBlock.y += (targetChunk.y - currentChunk.y) * worldMgrObj.GetComponent<WorldManager>().chunkSizeY;
		checkTargetBlock.z += (targetChunk.z - currentChunk.z) * worldMgrObj.GetComponent<WorldManager>().chunkSizeZ;
		//Store initial node in Open
		Vector3 position = new Vector3(0f, 0f, 0f);
		int hCost = 0;
		float fcost = Vector3.Distance(checkTargetBlock, Vector3.zero);
		open_positions.Add(position);
		open_indexes.Add(0);
		open_parents.Add(0);
		hValue.Add(hCost);
		fValue.Add(fcost);
		node_positions.Add(position);
		node_parents.Add(0);
		int loopBreaker = 0;
		while (true) {
			int lowestF = 0;
			for (int i = 0; i < open_positions.Count; i++) { //Find lowest remaining F cost in open list
				// hValue holds the step cost so far (diagonals add 2) and fValue the distance
				// estimate; the open node with the lowest sum is expanded.
				if (fValue[i]+hValue[i] < fValue[lowestF]+hValue[lowestF]) {
					lowestF = i;
				}
			}
			//Get Lowest F Value and set as current node.  Move node from Open to Closed list
			position = open_positions[lowestF];
			int current = open_indexes[lowestF];
			hCost = hValue[lowestF];
			open_positions.RemoveAt(lowestF);
			open_indexes.RemoveAt(lowestF);
			open_parents.RemoveAt(lowestF);
			hValue.RemoveAt(lowestF);
			fValue.RemoveAt(lowestF);
			closed_positions.Add(position);
			//Examine all 8 tiles around currently examined tile.
			for (int i = 0; i < 8; i++) {
				//Make sure neighbor isn't in Closed
				bool inClosed = false;
				Vector3 neighbor = Vector3.zero;
				//North  //South  //West  //East  //Northeast //Southeast  //Northwest  //Southwest
				if (i == 0) {
					neighbor = position + Vector3.forward;
				}
				else if (i == 1) {
					neighbor = position + Vector3.back;
				}
				else if (i == 2) {
					neighbor = position + Vector3.left;
				}
				else if (i == 3) {
					neighbor = position + Vector3.right;
				}
				else if (i == 4) {
					neighbor = position + Vector3.right + Vector3.forward;
				}
				else if (i == 5) {
					neighbor = position + Vector3.right + Vector3.back;
				}
				else if (i == 6) {
					neighbor = position + Vector3.left + Vector3.forward;
				}
				else if (i == 7) {
					neighbor = position + Vector3.left + Vector3.back;
				}
				//Check if we can move onto neighbor node
				int moveIsValid = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentPosition + position, 
					neighbor-position, false, true, false);
				if (moveIsValid == -1) {
					inClosed = true;
				}
				else if (moveIsValid == 1) {
					neighbor += Vector3.up;
				}
				else if (moveIsValid == 2) {
					neighbor += Vector3.down;
				}
				//Check if neighbor node is already in Closed list
				for (int j = 0; j < closed_positions.Count; j++) {
					if (closed_positions[j] == neighbor) {
						inClosed = true;
					}
				}
				//Check if neighbor node is in Open list
				for (int j = 0; j < open_positions.Count; j++) {
					if (open_positions[j] == neighbor) {
						inClosed = true;
					}
				}
				//If it's not in Closed and walkable, add it to the Open list for examination
				if (!inClosed) {
					int gCost = hCost + 1;
					if (i > 3) {
						gCost += 1; //Extra cost for moving diagonal
					}
					// The estimate is the horizontal distance plus three times the height
					// difference; the search ends when it reaches 0.
					fcost = Vector3.Distance(new Vector3(checkTargetBlock.x, 0f, checkTargetBlock.z), 
						new Vector3(currentPosition.x + neighbor.x, 0f, currentPosition.z + neighbor.z));
					fcost += Mathf.Abs(checkTargetBlock.y - (currentPosition.y + neighbor.y)) * 3f;
					node_positions.Add(neighbor);
					node_parents.Add(current);
					int nodeIndex = node_positions.Count-1;
					if (fcost == 0f) {//If it's the destination search for path is done.
						//Add path to final destination....
						Vector3 movement;
						Vector3 current_pos = neighbor;
						int index = current;
						while (true) {
							movement = current_pos;
							current_pos = node_positions[index];
							index = node_parents[index];
							path.Add(movement-current_pos);
							if (current_pos == Vector3.zero) {
								break;
							}
						}
						if (path.Count > 0) {
							walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
						}
						return true;
					}
					open_positions.Add(neighbor);
					open_indexes.Add(nodeIndex);
					open_parents.Add(current);
					hValue.Add(gCost);
					fValue.Add(fcost);
				}
			}
			loopBreaker++;
			// Stops after 350 expansions or when nothing is left open. With usePartial it walks
			// back from the open node with the lowest estimate and returns true anyway.
			if (open_positions.Count == 0 || loopBreaker > 350) {
				if (!usePartial) {
					return false;
				}
				lowestF = 0;
				for (int i = 0; i < open_positions.Count; i++) { //Find lowest remaining F cost in open list
					if (fValue[i] < fValue[lowestF]) {
						lowestF = i;
					}
				}
				position = open_positions[lowestF];
				int history = open_parents[lowestF];
				Vector3 current_pos = position;
				int index = history;
				while (true) {
					Vector3 movement = current_pos;
					current_pos = node_positions[index];
					index = node_parents[index];
					path.Add(movement-current_pos);
					if (current_pos == Vector3.zero) {
						break;
					}
				}
				if (path.Count > 0) {
					walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				}
				return true;
			}
		}
	}

	public bool FindPath (Vector3 targetChunk, Vector3 targetBlock, bool usePartial, bool spider)
	{
		// Goals beyond worldEdge fail at once. destination is recorded before the chunk wrap.
		Vector3 checkPosition = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(targetChunk, targetBlock);
		if (Mathf.Abs(checkPosition.x) > worldEdge || Mathf.Abs(checkPosition.z) > worldEdge) {
			return false;
		}
		destination = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(targetChunk, targetBlock);
		// Wraps block coordinates that fall outside the chunk on x and z. For example, block x 33
		// becomes x 1 in the chunk at x+1, and block x -1 becomes x 31 in the chunk at x-1.
		if (targetBlock.x > 32) {
			targetBlock.x -= 32;
			targetChunk.x += 1;
		}
		if (targetBlock.x < 0) {
			targetBlock.x += 32;
			targetChunk.x -= 1;
		}
		if (targetBlock.z > 32) {
			targetBlock.z -= 32;
			targetChunk.z += 1;
		}
		if (targetBlock.z < 0) {
			targetBlock.z += 32;
			targetChunk.z -= 1;
		}
		// An unwalkable goal cell fails before any search.
		if (chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(targetChunk, targetBlock, Vector3.zero, false, true, false) == -1) {
			return false;
		}
		List<Node> open = new List<Node>();
		List<Node> closed = new List<Node>();
		if (path.Count > 0) {
			nextPath[0] = targetChunk;
			nextPath[1] = targetBlock;
			Vector3 lastMove = path[path.Count-1];
			newPath = true;
			path.Clear();
			path.Add(lastMove);
			return true;
		}
		newPath = false;
		// Reaching the goal cell needs no steps: the result is true with path left empty.
		if (targetChunk == currentChunk && targetBlock == currentPosition) {
			return true;
		}
		//Check target block (for things like walking on flat ground into a neighboring chunk)
		Vector3 checkTargetBlock = targetBlock;
		checkTargetBlock.x += (targetChunk.x - currentChunk.x) * worldMgrObj.GetComponent<WorldManager>().chunkSizeX;
		checkTargetBlock.y += (targetChunk.y - currentChunk.y) * worldMgrObj.GetComponent<WorldManager>().chunkSizeY;
		checkTargetBlock.z += (targetChunk.z - currentChunk.z) * worldMgrObj.GetComponent<WorldManager>().chunkSizeZ;
		//Create Root Node (unit position)
		Node node = new Node();
		node.parent = null;
		open.Add(node);
		int loopBreaker = 0;
		while (open.Count > 0) {
			// The open list is re-sorted on each expansion, and the lowest fValue is expanded.
			// closed is used only for NodeList bookkeeping and debug drawing; neighbours are not
			// compared against it.
			open.Sort(delegate(Node a, Node b) {
				return a.fValue.CompareTo(b.fValue);
			});
			node = open[0];
			open.RemoveAt(0);
			closed.Add(node);
			// NodeList marks each cell the search touches, and every exit below unmarks all open
			// and closed nodes again.
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + node.position, true);
			for (int i = 0; i < 8; i++) {
				Node tempNode = new Node();
				//N  //S  //W  //E //NE //SE  //NW //SW
				if (i == 0) {
					tempNode.position = node.position + Vector3.forward;
				}
				else if (i == 1) {
					tempNode.position = node.position + Vector3.back;
				}
				else if (i == 2) {
					tempNode.position = node.position + Vector3.left;
				}
				else if (i == 3) {
					tempNode.position = node.position + Vector3.right;
				}
				else if (i == 4) {
					tempNode.position = node.position + Vector3.right + Vector3.forward;
				}
				else if (i == 5) {
					tempNode.position = node.position + Vector3.right + Vector3.back;
				}
				else if (i == 6) {
					tempNode.position = node.position + Vector3.left + Vector3.forward;
				}
				else if (i == 7) {
					tempNode.position = node.position + Vector3.left + Vector3.back;
				}
				//Check if we can move onto tempNode node
				int nextMove = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentPosition + node.position, 
					tempNode.position - node.position, spider, true, false);
				// WalkableBlock codes: -1 blocked, 1 one up, 2 one down, and values beyond ±100
				// for multi-block moves. For example, -103 drops 2 blocks and 103 climbs 3. The
				// spider flag is passed through.
				if (nextMove == -1) { //Can't pass into dense voxel
					continue;
				}
				else if (nextMove == 1) { //Need to move up a block
					tempNode.position += Vector3.up;
				}
				else if (nextMove == 2) { //Need to move down a block
					tempNode.position += Vector3.down;
				}
				else if (nextMove < -100) {
					tempNode.position += Vector3.down * (-(nextMove + 101));
				}
				else if (nextMove > 100) {
					tempNode.position += Vector3.up * (nextMove - 100);
				}
				// Every step costs 1, diagonals included. h is the distance plus 1.5 times the
				// height difference, and f weights h four times as heavily as g (0.5g + 2h).
				tempNode.gValue = node.gValue + 1;
				tempNode.parent = node;
				//Calculate H Value
				Vector3 comparePosition = currentPosition + tempNode.position;
				tempNode.hValue += Vector3.Distance(checkTargetBlock, comparePosition);
				tempNode.hValue += Mathf.Abs(checkTargetBlock.y - (currentPosition+tempNode.position).y) * 1.5f;
				tempNode.fValue = (tempNode.gValue * 0.5f) + (tempNode.hValue * 2f);
				if (comparePosition == checkTargetBlock) { //If it's the destination search for path is done.
					// Holding F5 when a path is found logs the node counts and draws open nodes in
					// blue and closed nodes in red for 15 s.
					if (Input.GetKey(KeyCode.F5)) {
						Debug.Log("Path Found!  "+open.Count+" Open Nodes.  "+closed.Count+" Closed Nodes.");
						for (int j = 0; j < open.Count; j++) {
							Debug.DrawLine(transform.position+(open[j].position*0.2f)+new Vector3(-0.09f, 
								Random.Range(0f, 0.051f), -0.09f), 
								transform.position+(open[j].position*0.2f)+new Vector3(0.09f, 0f, 0.09f), Color.blue, 15f);
							Debug.DrawLine(transform.position+(open[j].position*0.2f)+new Vector3(-0.09f, 
								Random.Range(0f, 0.051f), 0.09f), 
								transform.position+(open[j].position*0.2f)+new Vector3(0.09f, 0f, -0.09f), Color.blue, 15f);
						}
						for (int j = 0; j < closed.Count; j++) {
							Debug.DrawLine(transform.position+(closed[j].position*0.2f)+new Vector3(-0.09f, 
								Random.Range(0f, 0.051f), -0.09f), 
								transform.position+(closed[j].position*0.2f)+new Vector3(0.09f, 0f, 0.09f), Color.red, 15f);
							Debug.DrawLine(transform.position+(closed[j].position*0.2f)+new Vector3(-0.09f, 
								Random.Range(0f, 0.051f), 0.09f), 
								transform.position+(closed[j].position*0.2f)+new Vector3(0.09f,0f,-0.09f), Color.red, 15f);
						}
					}
					//Add path to final destination....
					Node current = tempNode;
					// Walks back through the parent links, appending each step offset. This leaves
					// the first step at the end of path, which is where Walk reads it.
					while (current.parent != null) {
						Node focused = current;
						current = focused.parent;
						path.Add(focused.position - current.position);
					}
					if (path.Count > 0) {
						walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
					}
					for (int j = 0; j < open.Count; j++) {
						chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + open[j].position, false);
					}
					for (int j = 0; j < closed.Count; j++) {
						chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + closed[j].position, false);
					}
					return true;
				}
				open.Add(tempNode);
				chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + tempNode.position, true);
				chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + node.position, true);
			}
			loopBreaker++;
			// After 1000 expansions the search gives up. With usePartial it walks toward the open
			// node that ends up first after the fValue sort.
			if (loopBreaker > 1000) { //Give up after 1000 checks
				for (int j = 0; j < open.Count; j++) {
					chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + open[j].position, false);
				}
				for (int j = 0; j < closed.Count; j++) {
					chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + closed[j].position, false);
				}
				if (Input.GetKey(KeyCode.F5)) {
					Debug.Log(open.Count+" Open Nodes.  "+closed.Count+" Closed Nodes.");
					for (int j = 0; j < open.Count; j++) {
						Debug.DrawLine(transform.position+(open[j].position*0.2f)+new Vector3(-0.09f, 
							Random.Range(0f, 0.051f), -0.09f), 
							transform.position+(open[j].position*0.2f)+new Vector3(0.09f, 0f, 0.09f), Color.blue, 15f);
						Debug.DrawLine(transform.position+(open[j].position*0.2f)+new Vector3(-0.09f, 
							Random.Range(0f, 0.051f), 0.09f), 
							transform.position+(open[j].position*0.2f)+new Vector3(0.09f, 0f, -0.09f), Color.blue, 15f);
					}
					for (int j = 0; j < closed.Count; j++) {
						Debug.DrawLine(transform.position+(closed[j].position*0.2f)+new Vector3(-0.09f, 
							Random.Range(0f, 0.051f), -0.09f), 
							transform.position+(closed[j].position*0.2f)+new Vector3(0.09f, 0f, 0.09f), Color.red, 15f);
						Debug.DrawLine(transform.position+(closed[j].position*0.2f)+new Vector3(-0.09f, 
							Random.Range(0f, 0.051f), 0.09f), 
							transform.position+(closed[j].position*0.2f)+new Vector3(0.09f,0f,-0.09f), Color.red, 15f);
					}
				}
				if (!usePartial) {
					return false;
				}
				open.Sort(delegate(Node a, Node b) { //Sort open nodes by F value
					return a.fValue.CompareTo(b.fValue);
				});
				Node current = open[0];
				while (current.parent != null) { //Move back through previous nodes creating the path
					Node focused = current;
					current = focused.parent;
					path.Add(focused.position - current.position);
				}
				if (path.Count > 0) {
					walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				}
				return true;
			}
		}
		for (int j = 0; j < open.Count; j++) {
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + open[j].position, false);
		}
		for (int j = 0; j < closed.Count; j++) {
			chunkMgrObj.GetComponent<ChunkManager>().NodeList(currentChunk, currentPosition + closed[j].position, false);
		}
		// An exhausted open list means no route: the nodes are unmarked and the result is false.
		return false;
	}

	//Combat functions
	public bool GetAttacked (Transform unit, int damage)
	{
		// An attacker becomes the target only when the unit has none.
		if (target == null) {
			target = unit;
		}
		Instantiate(bloodParticles, transform.position + new Vector3(0f, 0.15f, 0f), transform.rotation);
		// The integer roll gives 0–10: 1 kills outright (1 in 11), 2–3 head, 4–5 body, 6–7 legs,
		// 8–9 arms, and 0 or 10 cause no damage. Armour in a slot halves the damage range.
		int hit = Random.Range(0, 11);
		if (hit == 1) {
			//Heart shot - Instant Death
			health = 0;
			GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "heart", true, unit);
		}
		else if (hit == 2 || hit == 3)  {
			//Head shot
			if (armorHelm != null) {
				int finalDamage = Random.Range(0, 8);
				health -= Random.Range(damage, damage*2);
			}
			else {
				health = 0;
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", true, unit);
			}
		}
		else if (hit == 4 || hit == 5) {
			//Body shot
			if (armorChest != null) {
				int finalDamage = Random.Range(0, 8);
				health -= Random.Range(damage*0.5f, damage*1.5f);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, unit);
			}
			else {
				health -= Random.Range(damage*1.5f, damage*3);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, unit);
			}
		}
		else if (hit == 6 || hit == 7) {
			//Leg shot
			if (armorBoots != null) {
				int finalDamage = Random.Range(0, 8);
				health -= Random.Range(damage*0.5f, damage*1.5f);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "legs", false, unit);
			}
			else {
				health -= Random.Range(damage*1.5f, damage*3);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "legs", false, unit);
			}
		}
		else if (hit == 8 || hit == 9) {
			//Arm shot
			if (weaponL != null) {
				int finalDamage = Random.Range(0, 8);
				health -= Random.Range(damage*0.5f, damage*1.5f);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "arms", false, unit);
			}
			else if (weaponR == null) {
				health -= Random.Range(damage*1.5f, damage*3);
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "arms", false, unit);
			}
		}
		// After damage, health of 0 or less calls Die. Otherwise the wound text is chosen from
		// bands at 30 and 70.
		if (health <= 0) {
			Die();
		}
		else if (health > 0 && health <= 30) {
			healthString = "severly wounded";
		}
		else if (health > 31 && health <= 70) {
			healthString = "wounded";
		}
		else if (health > 70) {
			healthString = "in good health";
		}
		// Returns true only when this hit killed the unit.
		if (action == "dead") {
			return true;
		}
		return false;
	}

	public void CheckNextBlockInPath ()
	{
		// With no steps left, the unit just snaps onto its cell.
		if (path.Count == 0) {
			SquareUp(true);
			return;
		}
		int checkBlock = chunkMgrObj.GetComponent<ChunkManager>().WalkableBlock(currentChunk, currentPosition, 
			path[path.Count-1], false, true, false);
		// A step that has become blocked clears the whole path, snaps the unit onto its cell and
		// waits 0.5–1.5 s.
		if (checkBlock == -1) {
			Debug.Log(unitName+" path blocked.");
			path.Clear();
			SquareUp(true);
			Wait(Random.Range(0.5f, 1.5f));
			return;
		}
		// Moves the -99 mark from the current cell to the cell of the next step, so that cell
		// counts as taken before the unit arrives.
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(
			currentChunk, currentPosition, 0, false);
		chunkMgrObj.GetComponent<ChunkManager>().AddBlock(
			currentChunk, currentPosition + path[path.Count-1], -99, false);
	}

	public void Walk ()
	{
		animation.CrossFade("walk", 0.1f);
		bool checkMove = false;
		// An empty path means the unit has arrived. A spider mid-session goes back to digging,
		// sleeps 120–720 s after its last cycle, and otherwise the unit turns idle.
		if (path.Count == 0) {
			SquareUp(true);
			if (transform.tag == "Spider") {
				if (digCounter < digTotal) {
					action = "digging";
					workingPace = 0f;
					return;
				}
				if (digCounter > 0 && digCounter == digTotal) {
					digCounter = 0;
					Sleep(Random.Range(120f, 720f));
					return;
				}
			}
			action = "idle";
			animation.CrossFade("idle", 0.1f);
			return;
		}
		LookAtIgnoreHeight(transform.position + path[path.Count-1]);
		//Need to move up to a new position
		if (path[path.Count-1].y > 0f) {
			if (path[path.Count-1].y > 1f) {
				if (path[path.Count-1].x != 0f || path[path.Count-1].z != 0f) {
					Vector3 firstMove = path[path.Count-1];
					path.Insert(path.Count-1, new Vector3(firstMove.x, 0f, firstMove.z));
					firstMove = new Vector3(0f, path[path.Count-1].y, 0f);
					path[path.Count-1] = firstMove;
					walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
					transform.Translate(Vector3.forward*0.1f);
				}
				transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed * 0.6f);
				transform.eulerAngles = new Vector3(-90f, transform.eulerAngles.y, transform.eulerAngles.z);
				if (transform.position.y > walkToPosition.y) {
					transform.Translate(Vector3.up * 0.1f);
					transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
					path.RemoveAt(path.Count-1);
					GetPosition();
					walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				}
			}
			else {
				transform.Translate(Vector3.up * Time.deltaTime * walkSpeed);
				if (transform.position.y > walkToPosition.y) {
					transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
				}
			}
		}
		else if (path[path.Count-1].y < 0) {
			// A drop of more than one block is split the other way: the horizontal part is added
			// at the end, so it is walked first, and the fall follows with the model pitched to
			// 90.
			if (path[path.Count-1].y < -1f) {
				if (path[path.Count-1].x != 0f || path[path.Count-1].z != 0f) {
					Vector3 firstMove = path[path.Count-1];
					Vector3 lastMove = new Vector3(0f, path[path.Count-1].y, 0f);
					path[path.Count-1] = lastMove;
					path.Add(new Vector3(firstMove.x, 0f, firstMove.z));
					walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				}
				transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed * 0.6f);
				transform.eulerAngles = new Vector3(90f, transform.eulerAngles.y, transform.eulerAngles.z);
				if (transform.position.y < walkToPosition.y) {
					transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
					path.RemoveAt(path.Count-1);
					GetPosition();
					walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				}
			}
			else {
				transform.Translate(Vector3.down * Time.deltaTime * walkSpeed);
				if (transform.position.y < walkToPosition.y) {
					transform.position = new Vector3(transform.position.x, walkToPosition.y, transform.position.z);
				}
			}
		}
		// Diagonal steps move at 90% of walkSpeed and straight steps at full speed; pure vertical
		// steps add no forward motion.
		if (path[path.Count-1].x != 0 && path[path.Count-1].z != 0) {
			transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed*0.9f);
		} 
		else {
			if (path[path.Count-1].x != 0 || path[path.Count-1].z != 0) {
				transform.Translate(Vector3.forward * Time.deltaTime * walkSpeed);
			}
		}
		// A step ends when the transform passes walkToPosition on the step's leading axis. The
		// position is snapped to that coordinate, the next walkToPosition is computed, and
		// checkMove triggers the checks below.
		if (path[path.Count-1].x > 0) {
			if (transform.position.x > walkToPosition.x) {
				path.RemoveAt(path.Count-1);
				if (path.Count == 0) {
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					GetPosition();
					return;
				}
				GetPosition();
				transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
				walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				checkMove = true;
			}
		}
		else if (path[path.Count-1].x < 0) {
			if (transform.position.x < walkToPosition.x) {
				path.RemoveAt(path.Count-1);
				if (path.Count == 0) {
					transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
					GetPosition();
					return;
				}
				GetPosition();
				transform.position = new Vector3(walkToPosition.x, transform.position.y, transform.position.z);
				walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				checkMove = true;
			}
		}
		else if (path[path.Count-1].z > 0) {
			if (transform.position.z > walkToPosition.z) {
				path.RemoveAt(path.Count-1);
				if (path.Count == 0) {
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					GetPosition();
					return;
				}
				GetPosition();
				transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
				walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				checkMove = true;
			}
		}
		else if (path[path.Count-1].z < 0) {
			if (transform.position.z < walkToPosition.z) {
				path.RemoveAt(path.Count-1);
				if (path.Count == 0) {
					transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
					GetPosition();
					return;
				}
				GetPosition();
				transform.position = new Vector3(transform.position.x, transform.position.y, walkToPosition.z);
				walkToPosition = transform.position + (voxelSize * path[path.Count-1]);
				checkMove = true;
			}
		}
		//If we did finish walking, do a quick scan for enemies
		if (checkMove) {
			// If the next step is a pure drop of more than one block, the unit nudges back 0.1 and
			// skips the checks.
			if (path[path.Count-1].y < -1) {
				if (path[path.Count-1].x == 0) {
					if (path[path.Count-1].z == 0) {
						transform.Translate(Vector3.back*0.1f);
						return;
					}
				}
			}
			//Check for next walkable block
			CheckNextBlockInPath();
			//Check if we spotted anything
			CheckForEnemyInRange(true, (tag == "Wolf" || tag == "Goblin"));
			if (target != null) {
				Vector3 lastAction;
				if (target.tag == "ControllableUnit") {
					if (target.GetComponent<UnitController>().path.Count > 0) {
						lastAction = target.GetComponent<UnitController>().path[target.GetComponent<UnitController>().path.Count-1];
					}
					else {
						lastAction = Vector3.zero;
					}
				}
				else {
					lastAction = Vector3.zero;
				}
				// A player target within 4 units and in line of sight, allowing for its next move,
				// makes the unit replan straight toward it.
				if (target.tag == "ControllableUnit" && Vector3.Distance(transform.position, target.position) <= 4 &&  chunkMgrObj.GetComponent<ChunkManager>().CheckLOS(currentChunk, currentPosition, target.GetComponent<UnitController>().currentChunk, 
					target.GetComponent<UnitController>().currentPosition, true, lastAction)) {
					PathToTarget();
				}
			}
		}
	}

	public void Feast ()
	{
		action = "feasting";
		if (target == null) {
			Wait(Random.Range(0.2f, 1f));
			return;
		}
		animation.CrossFade("feast", 0.1f);
		//Feasting isn't an instant kill
		if (animation["feast"].normalizedTime > 5) {
			if (target.tag == "ControllableUnit") {
				unitMgrObj.GetComponent<UnitManager>().RemovePlayerUnit(target.transform);
			}
			else {
				unitMgrObj.GetComponent<UnitManager>().RemoveAnimal(target);
			}
			target = null;
			Wait(Random.Range(1f, 5f));
		}
	}

	public void Forage (Transform unit)
	{
		// Each kind rolls its own yield from integer ranges (exclusive upper bound), adds it under
		// the id passed to AddResource and logs it with the gathering unit's name; zero rolls add
		// nothing. The corpse is removed in every case.
		if (transform.tag == "Wolf") {
			int animalHairGained = Random.Range(0, 4);
			int animalFatGained = Random.Range(0, 3);
			int animalHideGained = Random.Range(0, 2);
			if (animalHairGained > 0) {
				worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().AddResource(8, animalHairGained);
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+
				" gathers "+animalHairGained+" Animal Hair.", transform, false);
			}
			if (animalFatGained > 0) {
				worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().AddResource(28, animalFatGained);
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+
				" gathers "+animalFatGained+" Animal Fat.", transform, false);
			}
			if (animalHideGained > 0) {
				worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().AddResource(31, animalHideGained);
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+
				" gathers "+animalHideGained+" Animal Hide.", transform, false);
			}
		}
		else if (transform.tag == "Spider") {
			int spiderSilkGained = Random.Range(0, 4);
			if (spiderSilkGained > 0) {
				worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().AddResource(43, spiderSilkGained);
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+
				" gathers "+spiderSilkGained+" Spider Silk.", transform, false);
			}
		}
		else if (transform.tag == "Goblin") {
			if (arrowObj != null) {
				int arrowCount = Random.Range(2, 9);
				worldMgrObj.GetComponent<WorldManager>().resourceMgrObj.GetComponent<ResourceManager>().AddResource(87, arrowCount);
				GUIMgrObj.GetComponent<GUIManager>().AddTextLine(unit.GetComponent<UnitController>().unitName+
				" gathers "+arrowCount+" Stone Tipped Arrows.", transform, false);
			}
		}
		RemoveCorpse();
	}

	public void LookAtIgnoreHeight (Vector3 lookAtPos)
	{
		// Flattens the look point to this unit's height so only the yaw changes.
		lookAtPos.y = transform.position.y;
		transform.LookAt(lookAtPos);
	}

	public void SquareUp (bool getNewPosition)
	{
		if (getNewPosition) {
			GetPosition();
		}
		// Snaps to the cell's world position, 0.1 lower; passing false keeps the recorded cell as
		// it is.
		transform.position = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(currentChunk, currentPosition) + new Vector3(0f, -0.1f, 0f);
	}

	public void OnTriggerEnter (Collider collider)
	{
		if (collider.tag != "Arrow") {
			//Unit was hit by something other than an arrow
			return;
		}
		// A ballista bolt removes non-goblins with a blood explosion. A goblin is instead pinned:
		// it is turned 180°, moved to 0.15 below the bolt and parented to it.
		if (collider.transform.GetComponent<Arrow>().type == "ballistabolt") {
			//Ballista bolt hit
			if (transform.tag != "Goblin") {
				Instantiate(bloodExplosion, transform.position + new Vector3(0f, 0.1f, 0f), transform.rotation);
				unitMgrObj.GetComponent<UnitManager>().RemoveEnemy(transform);
			}
			else {
				Instantiate(bloodParticles, transform.position + new Vector3(0f, 0.1f, 0f), transform.rotation);
				action = "pinned";
				Vector3 currentRotation = transform.eulerAngles;
				currentRotation.y += 180f;
				transform.eulerAngles = currentRotation;
				transform.position = collider.transform.position;
				transform.position = new Vector3(transform.position.x, transform.position.y - 0.15f, transform.position.z);
				transform.parent = collider.transform;
			}
			return;
		}
		//Arrow hit
		float damageModifier = 1f;
		if (collider.transform.tag == "Arrow") { //Shot with arrow!
			if (action == "dead") {
				return;
			}
			// Skeletons take 60% damage, and one arrow in three passes through harmlessly.
			if (transform.tag == "Skeleton") {
				damageModifier = 0.6f;
				if (Random.Range(0, 3) == 1) {
					return; //Bypassed with a bones hit
				}
			}
			collider.transform.parent = mainBone.transform; //Attaches shot arrow to unit model
			collider.transform.GetComponent<Arrow>().Stick();
			Instantiate(bloodParticles, transform.position + new Vector3(0f, 0.15f, 0f), transform.rotation);
			// The roll gives 0–7: 1 kills outright, 2–3 hit the head (fatal without a helm), and
			// everything else counts as a body hit. For example, a skeleton with a helm hit by an
			// arrow with damageModifier 1 loses 18 to 29.4.
			int hit = Random.Range(0, 8);
			if (hit == 1) {
				//Heart shot - Instant Death
				health = 0;
				GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "heart", false, collider.transform.GetComponent<Arrow>().shooter);
			}
			else if (hit == 2 || hit == 3)  {
				//Head shot check for armor
				if (armorHelm != null) {
					health -= Random.Range(30, 50) * collider.transform.GetComponent<Arrow>().damageModifier * damageModifier;
					GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", false, collider.transform.GetComponent<Arrow>().shooter);
				}
				else {
					health = 0;
					GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "head", true, collider.transform.GetComponent<Arrow>().shooter);
				}
			}
			else {
				//Any other body shot check for protective body armor
				if (armorChest != null) {
					health -= Random.Range(30, 50) * collider.transform.GetComponent<Arrow>().damageModifier * damageModifier;
					GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, collider.transform.GetComponent<Arrow>().shooter);
				}
				else {
					health -= Random.Range(50, 70) * collider.transform.GetComponent<Arrow>().damageModifier * damageModifier;
					GUIMgrObj.GetComponent<GUIManager>().AttackFlavorText(transform, "chest", false, collider.transform.GetComponent<Arrow>().shooter);
				}
			}
			if (health <= 0) {
				Die();
				// A kill made by a player unit's arrow grants that unit 100 experience.
				if (collider.transform.GetComponent<Arrow>().shooter.tag == "ControllableUnit") {
					collider.transform.GetComponent<Arrow>().shooter.GetComponent<UnitController>().GainEXP(100);
				}
			}
			else if (health > 0 && health <= 20) {
				healthString = "is near death";
			}
			else if (health > 20 && health <= 50) {
				healthString = "is severely wounded";
			}
			else if (health > 50 && health <= 80) {
				healthString = "has minor wounds";
			}
			else if (health > 80) {
				healthString = "is in good health";
			}
		}
	}

	public void Die ()
	{
		// A unit killed mid-smash resets both door cells to 0.
		if (smashDoor) {
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(target.GetComponent<BuildStructure>().startingChunk, 
				target.GetComponent<BuildStructure>().startingBlock+Vector3.up, 0, false);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(target.GetComponent<BuildStructure>().startingChunk, 
				target.GetComponent<BuildStructure>().startingBlock, 0, false);
			deathCounter = 150;
		}
		// Clears the unit's own cell, plus the cell ahead when it dies while walking, so that no
		// reservation is left behind.
		if (GetComponent<BoxCollider>()) {
			SquareUp(true);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
			if (action == "walking") {
				chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition+transform.forward, 0, false);
			}
		}
		if (transform.tag == "Necromancer") {
			Transform deathFX = Instantiate(raiseDeadParticles, transform.position, Quaternion.identity) as Transform;
			deathFX.Rotate(new Vector3(270, 0f, 0f));
			SquareUp(true);
			chunkMgrObj.GetComponent<ChunkManager>().AddBlock(currentChunk, currentPosition, 0, false);
		}
		smashDoor = false;
		action = "dead";
		healthString = "is Dead";
		animation.CrossFade("die", 0.1f);
	}

	public void Wait (float timeInSeconds)
	{
		// For skeletons whose idle clip has not started, idle begins at the walk clip's current
		// time.
		if (transform.tag == "Skeleton") {
			if (animation["idle"].normalizedTime == 0) {
				animation["idle"].normalizedTime = animation["walk"].normalizedTime;
			}
		}
		action = "waiting";
		waiting = timeInSeconds;
	}

	public void Sleep (float timeInSeconds)
	{
		action = "sleeping";
		// Only wolves and goblins have a sleep clip; other units idle while asleep.
		if (transform.tag == "Wolf" || transform.tag == "Goblin") {
			animation.CrossFade("sleep", 0.1f);
		}
		else {
			animation.CrossFade("idle", 0.1f);
		}
		waiting = timeInSeconds;
	}

	public string GetSaveData ()
	{
		// Negative health is clamped to 0 before saving.
		if (health < 0) {
			health = 0;
		}
		string save = string.Empty;
		// Slash-separated record: tag, x, y, z, yaw, health, with a trailing slash. For example,
		// "Wolf/1.5/2/3/90/40/".
		save = save + tag + "/"; //unitType...
		save = save + transform.position.x+"/"+transform.position.y+"/"+transform.position.z; //position...
		save = save + "/"+transform.localRotation.eulerAngles.y+"/"; //rotation...
		save = save + health + "/"; //health...
		return save;
	}

	public bool CheckStandingOnNeighbor (Vector3 checkChunk, Vector3 checkBlock)
	{
		// Refreshes the cell first, then rejects any cell more than one chunk apart vertically.
		int chunkSize = worldMgrObj.GetComponent<WorldManager>().chunkSizeX;
		GetPosition();
		if (Mathf.Abs(currentChunk.y - checkChunk.y) > 1) {
			return false;
		}
		// Across a chunk boundary, the cells count as neighbours when they sit at opposite edges
		// with the other coordinate matching. For example, with chunkSize 32, block x 0 next to
		// the current x 31.
		if (checkChunk.x != currentChunk.x || currentChunk.z != checkChunk.z) {
			if (checkBlock.x == 0 && currentPosition.x == chunkSize-1 && currentPosition.z == checkBlock.z) {
				return true;
			}
			if (checkBlock.z == 0 && currentPosition.z == chunkSize-1 && currentPosition.x == checkBlock.x) {
				return true;
			}
			if (checkBlock.x == chunkSize-1 && currentPosition.x == 0 && currentPosition.z == checkBlock.z) {
				return true;
			}
			if (checkBlock.z == chunkSize-1 && currentPosition.z == 0 && currentPosition.x == checkBlock.x) {
				return true;
			}
			return false;
		}
		// Within the same chunk, only the four cardinal neighbours count as adjacent; diagonals do
		// not.
		Vector3 checkDistance = new Vector3(checkBlock.x, 0f, checkBlock.z) - new Vector3(currentPosition.x, 0f, currentPosition.z);
		if (checkDistance == Vector3.left) {
			return true;
		}
		if (checkDistance == Vector3.right) {
			return true;
		}
		if (checkDistance == Vector3.forward) {
			return true;
		}
		if (checkDistance == Vector3.back) {
			return true;
		}
		return false;
	}
}
