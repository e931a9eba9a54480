/*
 * Controls one berry shrub whose visible model is one of three child renderers: shrub1 for a
 * picked bush, and shrub2 or shrub3 for one with berries. Init gives it a random turn and size and
 * picks the starting model. Gather strips it, and Update counts time while it is empty, refilling
 * it to 8 berries after 7200 seconds and swapping the model through HideShrub then ShowShrub.
 * DeBush removes it and asks the chopper's ChunkManager to add block id 4 at its chunk and block
 * position. GetSaveData writes those positions and its state as slash-separated text.
 */
using UnityEngine;

public class Shrub : MonoBehaviour {
	
	public Vector3 chunkPos;
	public Vector3 blockPos;
	
	public float health;
	
	public int berryCount;
	
	public float growCount;
	
	public Transform GUIMgrObj;
	
	public int shrubIndex;
	
	public bool beingDeBushed;
	
	public bool beingGathered;
	
	public bool inChopQue;
	public Transform chopper;
	
	public Transform shrubParticles;
	
	public float berryCounter;


	// Use this for initialization
	void Start () {
		
		health = 100;
	}
	
	// Update is called once per frame
	void Update () {
	
		if(berryCount == 0)
		{
			// The counter is reset when the bush refills, so every regrowth after a pick takes
			// the full time.
			berryCounter += 1*Time.deltaTime;
			
			if(berryCounter > 7200)
			{
				berryCount = 8;
				berryCounter = 0;
				HideShrub();
				ShowShrub();
			}
		}
	
	}
	
	public void Init(bool loadGame)
	{
		Vector3 rot = transform.eulerAngles;
		
		rot.y = UnityEngine.Random.Range(0,360);
		
		transform.eulerAngles = rot;
		
		float scale = UnityEngine.Random.Range(0.95f,1.3f);
		
		transform.localScale = new Vector3(scale, scale, scale);
		
		if(loadGame)
		{
			// The load path relies on berryCount having been restored before Init is called.
			if(berryCount <= 0)
			{
				(transform.Find("shrub1") as Transform).renderer.enabled = true;
				(transform.Find("shrub2") as Transform).renderer.enabled = false;
				(transform.Find("shrub3") as Transform).renderer.enabled = false;
				
				// A reloaded bare shrub starts partway through its wait, 0 to 6999 seconds in, so
				// shrubs loaded together do not all refill at once.
				berryCounter = UnityEngine.Random.Range(0,7000);
			}
			else
			{
				int r = UnityEngine.Random.Range(0,2);
				
				if(r == 1)
				{
					(transform.Find("shrub2") as Transform).renderer.enabled = true;
				}
				else
				{
					(transform.Find("shrub3") as Transform).renderer.enabled = true;
				}
				(transform.Find("shrub1") as Transform).renderer.enabled = false;
			}
		}
		
		else
		{
			// Yields 0, 1 or 2: 1 gives a bare shrub, while 2 gives the shrub2 model and 0 the
			// shrub3 model, both with 8 berries.
			int r = UnityEngine.Random.Range(0,3);
			
			if(r == 1)
			{
				berryCount = 0;
				(transform.Find("shrub1") as Transform).renderer.enabled = true;
				(transform.Find("shrub2") as Transform).renderer.enabled = false;
				(transform.Find("shrub3") as Transform).renderer.enabled = false;
			}
			else
			{
				berryCount = 8;
				
				if(r == 2)
				{
					(transform.Find("shrub2") as Transform).renderer.enabled = true;
				}
				else
				{
					(transform.Find("shrub3") as Transform).renderer.enabled = true;
				}
				(transform.Find("shrub1") as Transform).renderer.enabled = false;
			}
		}
	}
	
	public void RightClick()
	{
		(GUIMgrObj as Transform).GetComponent<GUIManager>().TreeMenu(transform, (int)Input.mousePosition.x, (int)Input.mousePosition.y);
			
	}
	
	public bool Gather(Transform gatherer)
	{
		(transform.Find("shrub1") as Transform).renderer.enabled = true;
		(transform.Find("shrub2") as Transform).renderer.enabled = false;
		(transform.Find("shrub3") as Transform).renderer.enabled = false;
		
		berryCount = 0;
		
		return true;
	}
	
	public void HideShrub()
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in renderers) 
		{
        	r.enabled = false;
     	}
	}
	
	public void ShowShrub()
	{
		
		if(berryCount > 0)
		{
			int r = UnityEngine.Random.Range(0,2);
			
			if(r == 1)
			{
				(transform.Find("shrub2") as Transform).renderer.enabled = true;
			}
			else
			{
				(transform.Find("shrub3") as Transform).renderer.enabled = true;
			}
		}
		else
		{
			(transform.Find("shrub1") as Transform).renderer.enabled = true;
		}
	}
	
	public void DeBush(Transform chopper)
	{
		
		Instantiate(shrubParticles, transform.position + new Vector3(0,0.15f,0), Quaternion.identity);
		
		(chopper as Transform).GetComponent<UnitController>().action = "idle";
		
		// Destroy takes effect at the end of the frame, so the next line can still read this
		// shrub's positions.
		Destroy(gameObject);
		
		((chopper as Transform).GetComponent<UnitController>().chunkMgrObj as Transform).GetComponent<ChunkManager>().AddBlock(chunkPos, blockPos, 4, true);
	}
	
	public string GetSaveData()
	{
		string thingToSave = string.Empty;
		
		thingToSave += chunkPos.x;
		
		thingToSave += "/" + chunkPos.y;
		thingToSave += "/" + chunkPos.z;
		
		thingToSave += "/" + blockPos.x;
		thingToSave += "/" + blockPos.y;
		thingToSave += "/" + blockPos.z;
		
		thingToSave += "/" + berryCount;
		
		thingToSave += "/" + inChopQue;
		
		// The result looks like 1/0/2/3/5/7/8/False/, with a trailing slash.
		thingToSave += "/";
		
		return thingToSave;
		}
	
}
