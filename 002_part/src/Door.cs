/*
 * Plays a structure's open and shut animation depending on whether a unit, or an animal led by
 * one, stands in its trigger. It also turns walking enemies next to the built structure into door
 * breakers and turns unled animals back.
 */
using UnityEngine;

public class Door : MonoBehaviour {

	public bool occupied;
	public bool isBuilt;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Cross-fades on the parent every frame, so the parent needs open and shut clips.
		if(isBuilt==true){
			if(occupied==true){
				transform.parent.animation.CrossFade("open",0.1f);
			}
			else{
				transform.parent.animation.CrossFade("shut",0.1f);
			}
		}
	}
	
	public void OnTriggerStay(Collider other){
		if(other.transform.tag=="ControllableUnit"){
			occupied=true;
		}
		if(other.transform.tag=="Chicken" || other.transform.tag=="Boar" || other.transform.tag=="Sheep"){
			if(other.GetComponent<WildFauna>().unitToFollow!=null){
				occupied=true;
			}
		}
		if(isBuilt==true){
			// Any enemy's stay call clears occupied, even with a unit inside, until that unit's
			// next stay call sets it again.
			if(other.transform.tag=="Skeleton" || other.transform.tag=="Spider" || other.transform.tag=="Goblin" || other.transform.tag=="Wolf"){
				// The enemy's path is dropped and it faces the parent and targets it.
				if(other.GetComponent<Enemy>().CheckStandingOnNeighbor(transform.parent.GetComponent<BuildStructure>().startingChunk,transform.parent.GetComponent<BuildStructure>().startingBlock)==true
					&& other.GetComponent<Enemy>().action=="walking"){
					other.GetComponent<Enemy>().path.Clear();
					other.GetComponent<Enemy>().SquareUp(true);
					other.GetComponent<Enemy>().LookAtIgnoreHeight(transform.parent.position);
					other.GetComponent<Enemy>().action="breaking";
					other.GetComponent<Enemy>().smashDoor=true;
					other.GetComponent<Enemy>().target=transform.parent;
				}
				occupied=false;
			}
		}
	}
	
	public void OnTriggerExit(Collider other){
		if(other.transform.tag=="ControllableUnit"){
			occupied=false;
		}
		if(other.transform.tag=="Chicken" || other.transform.tag=="Boar" || other.transform.tag=="Sheep"){
			if(other.GetComponent<WildFauna>().unitToFollow!=null){
				occupied=false;
			}
		}
	}
	
	public void OnTriggerEnter(Collider other){
		if(other.transform.tag=="Chicken" || other.transform.tag=="Boar" || other.transform.tag=="Sheep"){
			// An unled animal is sent back the way it came, toward a point 0.1 units behind it.
			if(other.GetComponent<WildFauna>().unitToFollow==null){
				other.GetComponent<WildFauna>().walkingDirection=-other.transform.forward;
				other.GetComponent<WildFauna>().action="walking";
				other.GetComponent<WildFauna>().walkToPosition=other.transform.position+0.1f*other.GetComponent<WildFauna>().walkingDirection;
			}
		}
	}
}
