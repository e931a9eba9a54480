using UnityEngine;

public class Ballista : MonoBehaviour {
	
	public Transform ammoObj;											//Holds the loaded ammo for the ballista
	
	public bool loaded;													//Is the ballista loaded?
	public bool loading;												//Is the ballista being loaded?
	public bool firing;													//Is the ballista being fired?
	public bool autoReload;												//Does the ballista reload automatically?
	public bool autoFire;												//Does the ballista fire automatically (when there are enemies)?
	public bool showTargetZone;											//Shows the targeting range
	public bool hasOperator;											//Is there an operator manning the weapon
	public bool selected;												//Is the siege selected by the player?

	public AudioClip loadSFX;											//Loading audio clip
	public AudioClip fireSFX;											//Firing audio clip
	
	public Transform barrel;											//Holds the barrel portion of the ballista
	public Transform newBolt;											//Holds the bolt to be fired
	public Transform trigger;											//Holds the trigger of the ballista
	public Transform highlight;											//Holds a child object that houses the selection highlighting
	public Transform GUIMgrObj;											//Holds the GUI object for my to grab a hold of the GUIManager script
	
	public Material targetMaterial;										//Holds a red transparent material to show player which area the ballista will be targeting
	public Material highlightMaterial;									//Holds a highlight material to show player that the structure is select and can build things from the player
	
	public Transform closestOperator;									//Holds a build operator working on this structure
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		// Load is called each frame while loading, since it waits for the animation to progress.
		if(loading)
		{
			Load();
		}
		
		if(loaded && autoFire)
		{
			CheckForEnemies();
		}
		
		CheckOperator();
		
		if(selected && showTargetZone)
		{
			trigger.renderer.enabled = true;
		}
		
		else
		{
			trigger.renderer.enabled = false;
		}
	}
	
/// <summary>
/// Checks the operator.
/// </summary>
	
	public void CheckOperator()
	{
		// This runs every frame, so an operator walking away clears hasOperator and halts both
		// loading and firing.
		closestOperator = GUIMgrObj.GetComponent<GUIManager>().unitMgrObj.GetComponent<UnitManager>().GetClosestSiegeOperator(transform.position);
		
		if(closestOperator != null)
		{
			// The operator must stand within 0.8 units to count as manning the weapon.
			if(Vector3.Distance(closestOperator.position, transform.position) < 0.8f)
			{
				hasOperator = true;
			}
		
			else
			{
				hasOperator = false;
			}
		}
		
		else
		{
			hasOperator = false;
		}
	}
	
/// <summary>
/// Creates an already loaded ammo object.
/// </summary>
	
	public void LoadLoaded()
	{
		animation.CrossFade("loading", 0.01f);
		// Spawns a bolt at the same offset and rotation as Load, but skips the animation wait and
		// ammunition cost.
		newBolt = (Transform)Instantiate(ammoObj, transform.position+new Vector3(0.0f, 0.32f, 0.0f)+0.066f*-barrel.transform.right, Quaternion.identity);
		newBolt.parent = barrel.transform;
		newBolt.transform.eulerAngles = barrel.transform.eulerAngles;
		newBolt.Rotate(0, -90, 0);
	}
	
/// <summary>
/// Loads the ballista with an ammo, uses resources from resource structures to load.
/// </summary>

	public void Load()
	{
		if(hasOperator)
		{
			if(!audio.isPlaying)
			{
				audio.clip = loadSFX;
				audio.Play();
			}
			
			animation.CrossFade("loading", 0.01f);
			animation["loading"].speed = 0.5f;
			
			// Loading completes once the clip reaches 95% of its length, so the flags flip before
			// the clip ends or loops; at half speed that takes almost twice the clip's length.
			if(animation["loading"].normalizedTime >= 0.95)
			{
				loaded = true;
				loading = false;
				
				// The bolt is only spawned if stock remains, so with an empty store the ballista
				// still counts as loaded but has no bolt, and Fire then just clears loaded.
				if(GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[120] > 0)
				{
					GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().ReduceResource(120, 1, true);
					
					// The bolt spawns 0.32 units above the pivot and 0.066 units along the
					// barrel's negative right axis, then is parented to the barrel so it follows
					// any aiming.
					newBolt = (Transform)Instantiate(ammoObj, transform.position+new Vector3(0.0f, 0.32f, 0.0f)+0.066f*-barrel.transform.right, Quaternion.identity);
					newBolt.parent = barrel.transform;
					newBolt.transform.eulerAngles = barrel.transform.eulerAngles;
					// The -90 yaw turns the bolt model to line up with the barrel's axis.
					newBolt.Rotate(0, -90, 0);
				}
			}
		}
	}
	
/// <summary>
/// Fires the loaded ammo.
/// </summary>

	public void Fire()
	{
		if(hasOperator)
		{
			if(!audio.isPlaying)
			{
				audio.clip = fireSFX;
				audio.Play();
			}
			
			animation.CrossFade("fire", 0.01f);
			
			if(newBolt != null)
			{
				// Unparenting lets the bolt fly free of the barrel before it is marked as shot.
				newBolt.parent = null;
				newBolt.GetComponent<Arrow>().shot = true;
				newBolt.GetComponent<Arrow>().chunkMgrObj = GetComponent<BuildStructure>().chunkMgrObj;
			}
			
			loaded = false;
			
			// Reloading only restarts when ammunition is in stock; otherwise the ballista stays
			// unloaded until loading is set again.
			if(autoReload)
			{
				if(GUIMgrObj.GetComponent<GUIManager>().resourceMgrObj.GetComponent<ResourceManager>().materials[120] > 0)
				{
					loading = true;
				}
			}
		}
	}
	
/// <summary>
/// Checks for nearby enemies
/// </summary>

	public void CheckForEnemies()
	{
		if(trigger.GetComponent<TriggerZone>().triggered)
		{
			Fire();
		}
	}
	
/// <summary>
/// Selects the ballista
/// </summary>
	
	public void Select()
	{
		GUIMgrObj.GetComponent<GUIManager>().hSliderValue = barrel.localEulerAngles.x;
		// The slider reads the barrel's local z angle less 270, so a z of 270 degrees shows as
		// zero.
		GUIMgrObj.GetComponent<GUIManager>().vSliderValue = barrel.localEulerAngles.z-270;
		GUIMgrObj.GetComponent<GUIManager>().SiegeMenu(transform, (int)Input.mousePosition.x, (int)Input.mousePosition.y);
		highlight.renderer.enabled = true;
		highlight.renderer.material = highlightMaterial;
		trigger.renderer.material = targetMaterial;
		selected = true;
	}
	
/// <summary>
/// Deselects the ballista
/// </summary>
	
	public void Deselect()
	{
		GUIMgrObj.GetComponent<GUIManager>().siegeObj = null;
		highlight.renderer.enabled = false;
		selected = false;
	}
}
