/*
 * Lets a unit step aside to a free neighboring spot and re-gear itself from the shared stock held
 * by the ResourceManager on resourceMgrObj. Nudge asks PathToClosestNeighbor for a route from the
 * unit's current chunk and position, and starts walking only if a route is found. EquipOptimal
 * first empties the helm, chest and boots slots. Then, by exact profession string, it walks fixed
 * index ranges of the manager's materials counts from the highest index down. In each range it
 * equips the first item whose count is above zero and takes one of it from stock. Each slot is
 * settled on its own, so some slots can end up filled while others stay empty.
 */
using UnityEngine;


public partial class UnitController : MonoBehaviour {

	/// <summary>
	/// Returns true only when a route was found and walking was started. On false, StartWalking is
	/// never called and a message goes to the Unity console.
	/// </summary>
	public bool Nudge() {
		// The route lookup must come first, so StartWalking runs only once a route exists. Both
		// boolean flags are passed as false; what they change is decided inside
		// PathToClosestNeighbor.
		if ( PathToClosestNeighbor( currentChunk, currentPosition, false, false ) ) { 
			StartWalking();
			return true;
		}

		// Reached when no neighboring spot could be routed to; the unit is not told to walk.
		Debug.Log( "can't nudge" );
		return false;
	}

	// equips optimal armor
	public void EquipOptimal() {
		// All three armor slots are cleared with null before any stock is checked. A profession
		// matching neither branch below therefore ends with helm, chest and boots empty. What
		// happens to the removed items is up to Equip.
		Equip( "helm", null );		
		Equip( "chest", null );	
		Equip( "boots", null );

		// The profession test is exact, case-sensitive string equality, so any other spelling or
		// casing takes neither branch. Only the Infantry branch touches the left-hand weapon slot;
		// an Archer's weaponL is left as it was.
		if ( profession == "Archer" ) {
	
			// equip best helm
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[71] > 0 ) {
				// Pattern used for every slot: a positive count in materials[i] lets the object in
				// resourceObjects[i] be equipped. The else-if chain tries indices in descending
				// order, here 71, 70, 69, 68, and stops at the first hit, so at most one helm is
				// taken. Example: counts 0 at 71 and 2 at 70 equip resourceObjects[70]. That
				// item's count then drops from 2 to 1. If all four counts are zero, the helm slot
				// stays empty from the clear above.
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[71] );
				// The amount removed is 1. The stock is keyed by the equipped object's own
				// Resource.resourceIndex, not by i. So the count checked and the count reduced are
				// the same entry only while that resourceIndex equals i.
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[71].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[70] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[70] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[70].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[69] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[69] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[69].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[68] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[68] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[68].GetComponent<Resource>().resourceIndex, 1, false ); 
			}

			// equip best chest
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[78] > 0 ) {
				// Archer chest candidates run from 78 down to 75, tried with the same
				// first-positive-count rule; an empty range leaves the chest bare.
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[78] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[78].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[77] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[77] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[77].GetComponent<Resource>().resourceIndex, 1, false ); 

			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[76] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[76] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[76].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[75] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[75] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[75].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
	
			// equip best boots
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[86] > 0 ) {
				// Boots use 86 down to 83, the same list the Infantry branch uses. Every call to
				// this method takes a fresh item from stock for each slot it fills.
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[86] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[86].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[85] > 0 ) {
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[85] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[85].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[84] > 0 ) {
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[84] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[84].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[83] > 0 ) {
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[83] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[83].GetComponent<Resource>().resourceIndex, 1, false ); 
			}

		}	
		else if ( profession == "Infantry" ) {
			
			// equip best left-hand weapon
			Equip( "weaponL", null );
			// Only indices 114 and 113 are candidates for the left hand. If neither has stock, the
			// slot stays empty from the null Equip just above.
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[114] > 0 ) {
				// As with the armor, the equipped object is passed in before its stock is reduced
				// by one.
				Equip( "weaponL", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[114] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[114].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[113] > 0 ) {
				Equip( "weaponL", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[113] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[113].GetComponent<Resource>().resourceIndex, 1, false ); 
			}

			// equip best helm
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[74] > 0 ) {
				// The Infantry helm range runs 74 down to 68, which contains the Archer range 71
				// to 68. An Infantry unit only draws on 71 to 68 when 74, 73 and 72 are all at
				// zero. Example: counts 0, 0, 0 at 74 to 72 and 1 at 71 equip resourceObjects[71]
				// and leave its count at 0.
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[74] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[74].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[73] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[73] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[73].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[72] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[72] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[72].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[71] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[71] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[71].GetComponent<Resource>().resourceIndex, 1, false ); 
			} 
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[70] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[70] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[70].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[69] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[69] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[69].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[68] > 0 ) {
				Equip( "helm", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[68] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[68].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			
			// equip best chest
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[82] > 0 ) {
				// The Infantry chest chain checks 82, 81 and 80, then 78 down to 75; index 79 is
				// not among the indices tested here.
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[82] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[82].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[81] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[81] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[81].GetComponent<Resource>().resourceIndex, 1, false ); 

			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[80] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[80] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[80].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[78] > 0 ) {
				// From here on the candidates match the Archer chest list, so both professions
				// draw on the same stock for 78 to 75.
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[78] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[78].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[77] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[77] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[77].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[76] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[76] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[76].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[75] > 0 ) {
				Equip( "chest", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[75] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[75].GetComponent<Resource>().resourceIndex, 1, false ); 
			}

			// equip best boots
			if ( resourceMgrObj.GetComponent<ResourceManager>().materials[86] > 0 ) {
				// Boots follow the same 86-to-83 order as the Archer branch. Two units sharing one
				// manager therefore compete for the same counts; whichever unit runs EquipOptimal
				// first takes the higher index.
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[86] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[86].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[85] > 0 ) {
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[85] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[85].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[84] > 0 ) {
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[84] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[84].GetComponent<Resource>().resourceIndex, 1, false ); 
			}
			else if ( resourceMgrObj.GetComponent<ResourceManager>().materials[83] > 0 ) {
				Equip( "boots", resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[83] );
				resourceMgrObj.GetComponent<ResourceManager>().ReduceResource( resourceMgrObj.GetComponent<ResourceManager>().resourceObjects[83].GetComponent<Resource>().resourceIndex, 1, false ); 
			}

		}	
	}
}
