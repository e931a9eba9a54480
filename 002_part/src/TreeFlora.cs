/*
 * Grows a tree on a block from stump through sapling to full tree as its health rises, showing one
 * child renderer per stage. Init needs health and type set first, since it picks the shown model
 * and stage from them. Update then raises health and calls SproutSapling and GrowFull at the
 * thresholds. Chop turns the tree back into a stump, DeStump removes it and hands a block back to
 * the chopper's chunk manager, and GetSaveData serialises position, health and queue flag.
 */
using UnityEngine;

public class TreeFlora : MonoBehaviour {

	public Vector3 chunkPos;
	public Vector3 blockPos;
	public float health;
	public int type; //1 for round trees, 2 for pine trees
	public string stage;
	public bool beingChopped;
	public bool inChopQue;
	public Transform GUIMgrObj;
	public int treeIndex;
	public Transform chopper;
	public int randColor;
	public Material textures;
	public Material queTextures;


	void Start() {
	
	}
	
	void Update () {
	
		if (health < 100) {
			// Health rises 0.01 per second, so a chopped tree at 0 needs 6000 s to sprout and 9000
			// s to grow full; stage changes only happen in a tick where health has not passed 100.
			health += 0.01f * Time.deltaTime;
			if (health > 100) {
				health = 100;
			} else if (stage == "seed" && health > 60) {
				SproutSapling();
			} else if (stage == "sapling" && health > 90) {
				GrowFull();
			}
		} else {
			health = 100;
		}
		
	
	}
	
	public void RightClick() {
		GUIMgrObj.GetComponent<GUIManager>().TreeMenu(transform,(int)(Input.mousePosition.x),(int)(Input.mousePosition.y));
	}
	
	public void Init() {
		transform.rotation = new Quaternion(transform.rotation.x,Random.Range(0,360),transform.rotation.z,transform.rotation.w);
		Vector3 fix = transform.eulerAngles;
		fix.y = Random.Range(0,360);
		transform.eulerAngles = fix;
		float tScale = Random.Range(1.1f,1.8f);
		transform.localScale = new Vector3(tScale,tScale,tScale);
		// Random.Range with ints excludes the upper bound, so randColor is 1 to 6, choosing one of
		// six full-tree children.
		randColor = Random.Range(1,7);
		// ShowTree only enables a renderer, so every child is hidden first; randColor must already
		// be set because ShowTree uses it.
		HideTree();
		ShowTree();
		if (health >= 60) {
			stage = "sapling";
		}
		if (health >= 90) {
			stage ="full";
		}
		if (health < 60) {
			stage = "seed";
		}
	}
		
	/// <summary>
	/// Resets to a health-0 stump with normal materials and no queue state; the chopper parameter,
	/// not the field of the same name, is the unit sent back to idle.
	/// </summary>
	public void Chop(Transform chopper) {
		RenderTextured();
		health = 0;
		inChopQue = false;
		stage = "seed";
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends) {
			rend.enabled = false;
		}
		beingChopped = false;
		transform.Find("treestump").renderer.enabled = true;
		if (chopper.tag == "ControllableUnit") {
			chopper.GetComponent<UnitController>().action = "idle";
		}
	}

	public void SproutSapling() {
		stage = "sapling";
		transform.Find("treestump").renderer.enabled = false;
		if (type == 1) {
			transform.Find("sapling1").renderer.enabled = true;
		} else if (type == 2) {
			transform.Find("sapling2").renderer.enabled = true;
		}
	}

	public void GrowFull() {
		stage = "full";
		randColor = Random.Range(1,7);
		if (type == 1) {
			transform.Find("sapling1").renderer.enabled = false;
			transform.Find("treeround" + randColor).renderer.enabled = true;
		} else if (type == 2) {
			transform.Find("sapling2").renderer.enabled = false;
			transform.Find("treepine" + randColor).renderer.enabled = true;
		}

	}
	
	/// <summary>
	/// Destroy takes effect at the end of the frame, so the chunk manager call after it still runs.
	/// </summary>
	public void DeStump(Transform chopper) {
		chopper.GetComponent<UnitController>().action = "idle";
		Destroy (gameObject);
		chopper.GetComponent<UnitController>().chunkMgrObj.GetComponent<ChunkManager>().AddBlock(chunkPos,blockPos,4,true);
	}
	
	/// <summary>
	/// Arrows hitting the tree become its children so they stay with it.
	/// </summary>
	public void OnTriggerEnter(Collider collider) {
		if (collider.transform.tag == "Arrow") {
			collider.transform.parent = transform;
			collider.transform.GetComponent<Arrow>().Stick();
		}
	}
	
	public void OnTriggerExit(Collider collider) {
		
	}
	
	public void HideTree() {
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends) {
			rend.enabled = false;
		}
	}
	
	public void RenderQueued() {
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends) {
			rend.material = queTextures;
		}
	}
	
	public void RenderTextured() {
		Renderer[] rends = gameObject.GetComponentsInChildren<Renderer>();
		foreach (Renderer rend in rends) {
			rend.material = textures;
		}
	}
	
	/// <summary>
	/// Picks the model from health alone: below 60 the stump, below 90 the sapling for the type,
	/// otherwise the full tree numbered randColor.
	/// </summary>
	public void ShowTree() {
		if (health < 60) {
			transform.Find("treestump").renderer.enabled = true;
		} else if (health < 90) {
			if (type == 1) {
				transform.Find("sapling1").renderer.enabled = true;
			} else if (type == 2) {
				transform.Find("sapling2").renderer.enabled = true;
			}
		} else {
			if (type == 1) {
				transform.Find("treeround" + randColor).renderer.enabled = true;
			} else if (type == 2) {
				transform.Find("treepine" + randColor).renderer.enabled = true;
			}
		}
	}
	

	/// <summary>
	/// Eight slash-separated fields plus a trailing slash, e.g. chunk (0,0,1), block (3,0,5),
	/// health 72.5, not queued gives 0/0/1/3/0/5/72.5/False/.
	/// </summary>
	public string GetSaveData() {
		string baseString = string.Empty;
		baseString += chunkPos.x;
		baseString += "/" + chunkPos.y;
		baseString += "/" + chunkPos.z;
		baseString += "/" + blockPos.x;
		baseString += "/" + blockPos.y;
		baseString += "/" + blockPos.z;
		baseString += "/" + health;
		baseString += "/" + inChopQue;
		baseString += "/";
		return baseString;
	}

}
