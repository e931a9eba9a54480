/*
 * Runs the in-game clock: each frame while the start menu is closed it advances time, tints sun,
 * ambient light and fog from rows of a lookup texture, and calls OnTheHour once time passes the
 * next whole hour. OnTheHour rolls the day over at 24, names the two-hour period, feeds units,
 * refreshes the GUI and recalculates food at quarter-day marks with an autosave. It also rolls
 * merchants, animal spawns, night raids and daytime migrants. Scheduled attacks and migrations are
 * day/hour pairs: they are pushed forward when reached and pulled earlier by colony size and food
 * production. Day, time and both schedules go to one slash-separated save line.
 */
using UnityEngine;
using System.IO;

public class TimeManager : MonoBehaviour {
	
	public int day;
	public float time;
	public int hour;
	
	public string timeOfDay;
	
	public float timeScale;
	
	public float startTime;
	
	public Transform sun;

	
	public int nextAttackDay;
	public int nextAttackHour;
	public int nextMigrantDay;
	public int nextMigrantHour;
	
	// refs
	public Transform unitMgrObj;
	public Transform GUIMgrObj;
	public Transform resourceMgrObj;
	public Transform worldMgrObj;
	
	public Texture2D lightTexture;
	public Transform sunLight;
	
	// Use this for initialization
	void Start () {
		
		day = 1;
		
		timeOfDay = "Morning";
		
		// At 0.0064 game hours per second, one hour lasts about 156 real seconds and a full day
		// about 62.5 minutes.
		timeScale = 0.0064f; // game hours per second
		
		startTime = 10f;
		
		time = startTime;
			
		hour = (int)startTime;
		
		
		// randomize invasion timer!
		nextAttackDay = day;
		// The integer Random.Range excludes its upper bound, so this is 6 to 47 hours ahead. For
		// example, 10 + 40 = 50 becomes hour 26, then hour 2 of day 3 after the loop.
		nextAttackHour = hour + Random.Range(6,48); // wait a min to start
		
		while (nextAttackHour >= 24) // account for new day
		{
			nextAttackHour -= 24;
			nextAttackDay++;
		}
		
		// same with migrant
		nextMigrantDay = day;
		nextMigrantHour = hour + Random.Range(10,48);
		
		while (nextMigrantHour >= 24)
		{
			nextMigrantHour -= 24;
			nextMigrantDay++;
		}
		// update gui
		GUIMgrObj.GetComponent<GUIManager>().UpdateTime(day, timeOfDay);
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// pause while in start menu
		if (!GUIMgrObj.GetComponent<GUIManager>().inStartMenu) 
			time += timeScale * Time.deltaTime; // scale by time scale, by dt
		
		// OnTheHour sets hour to floor(time), so this fires once per whole hour crossed, not once
		// per frame.
		if (time > hour + 1)
			OnTheHour();
		
		// Maps time 0..24 onto pixel columns 0..256, e.g. time 12 reads column 128. Rows 2, 1 and
		// 0 feed the sun, ambient and fog colours.
		sunLight.GetComponent<Light>().color = lightTexture.GetPixel((int)((time / 24)*256),2);
		RenderSettings.ambientLight = lightTexture.GetPixel((int)((time / 24)*256), 1);
		RenderSettings.fogColor = lightTexture.GetPixel((int)((time / 24)*256), 0);
	}
	
	// happens only on hour
	public void OnTheHour()
	{
		hour = Mathf.FloorToInt(time); // contains current hour
		
		// The fractional part is dropped at rollover, and the new day restarts exactly at 0.
		if (hour >= 24)
		{
			time = 0;
			hour = 0;
			day++;
		}
		
		if (hour == 0 || hour == 1)
			timeOfDay = "Midnight";
		else if (hour == 2 || hour == 3)
			timeOfDay = "Late Night";
		else if (hour == 4 || hour == 5)
			timeOfDay = "Dawn";
		else if (hour == 6 || hour == 7)
			timeOfDay = "Early Morning";
		else if (hour == 8 || hour == 9)
			timeOfDay = "Morning";
		else if (hour == 10 || hour == 11)
			timeOfDay = "Late Morning";
		else if (hour == 12 || hour == 13)
			timeOfDay = "Midday";
		else if (hour == 14 || hour == 15)
			timeOfDay = "Afternoon";
		else if (hour == 16 || hour == 17)
			timeOfDay = "Late Afternoon";
		else if (hour == 18 || hour == 19)
			timeOfDay = "Dusk";
		else if (hour == 20 || hour == 21)
			timeOfDay = "Evening";
		else if (hour == 22 || hour == 23)
			timeOfDay = "Night";
		
		// A schedule whose day has already passed is moved to tomorrow so its hour can still
		// match.
		if (nextAttackDay < day)
		{
			nextAttackDay = day + 1;
		}
		if (nextMigrantDay < day)
		{
			nextMigrantDay = day + 1;
		}
		
		// feed units
		unitMgrObj.GetComponent<UnitManager>().FeedUnits(hour);
		GUIMgrObj.GetComponent<GUIManager>().UpdateTime(day, timeOfDay);
		
		if (hour == 11) // chance of a merchant
		{
			if(Random.Range(0,2)==1)
				unitMgrObj.GetComponent<UnitManager>().SpawnMerchant();
		}
		
		// update resource table
		if (hour == 0 || hour == 6 || hour == 12 || hour == 18)
		{
			resourceMgrObj.GetComponent<ResourceManager>().CalculateFoodProduction();
			
			// autosave every 6 hours
			// wait 3 minutes though
			if (Time.timeSinceLevelLoad > 180)
			{
				worldMgrObj.GetComponent<WorldManager>().SaveGame();
			}
		}
		
		
		// night/y invasion check
		if (hour < 3 || hour > 21)
		{
			if (Random.Range(0,10) == 1) // 10%. ea hr
			{
				unitMgrObj.GetComponent<UnitManager>().Invade(true);
			}
			
		}
		// This covers hours 6 to 18, at 1 in 16 per hour, and only migrates when no enemies are
		// present.
		if (hour < 19 && hour > 5)
		{
			if (Random.Range(0,16) == 1) // 6%. ea hr
			{
				if(!unitMgrObj.GetComponent<UnitManager>().CheckForEnemies())
					unitMgrObj.GetComponent<UnitManager>().Migrate();
			}
		}
		
		// resources check
		
		if (Random.Range(0,2) == 1)
		{
			// Needs both coin flips, so with more than 12 live units there is a 1 in 4 chance per
			// hour of pulling the attack one hour earlier. Going below hour 0 wraps to 23 of the
			// previous day.
			if (unitMgrObj.GetComponent<UnitManager>().LiveUnitCount() > 12)
			{
				if (Random.Range(0,2) == 1)
				{
					nextAttackHour--;
					
					if (nextAttackHour == -1) // if 0, set to 23 since this means next is 1, which means 23
					{
						nextAttackHour = 23;
						nextAttackDay--;
					}
					
					if (hour == nextAttackHour && day == nextAttackDay)
					{
						PrepareInvasion();
					}
				}
			}
			
			// Production above 16 also passes this test, so it pulls migration two hours earlier
			// per successful roll, while above 8 it pulls one.
			if (resourceMgrObj.GetComponent<ResourceManager>().foodProduction > 8f)
			{
				nextMigrantHour--;
				
				if (nextMigrantHour == -1) 
				{
					nextMigrantHour = 23;
					nextMigrantDay--;
				}
				
				if (hour == nextMigrantHour && day == nextMigrantDay)
				{
					PrepareMigration();
				}
			}
			
			if (resourceMgrObj.GetComponent<ResourceManager>().foodProduction > 16f)
			{
				nextMigrantHour--;
				
				if (nextMigrantHour == -1) 
				{
					nextMigrantHour = 23;
					nextMigrantDay--;
				}
				
				if (hour == nextMigrantHour && day == nextMigrantDay)
				{
					PrepareMigration();
				}
			}
		}
		
		// roll for animals, 16% chance, max 20 animals total
		if (Random.Range(0,6) == 1 && unitMgrObj.GetComponent<UnitManager>().wildFaunaUnits.Count < 20)
		{
			// Each animal setting is compared against 0..99, so it acts as a 0..1 probability,
			// e.g. 0.3 gives 30%.
			if (Random.Range(0,100) < worldMgrObj.GetComponent<WorldManager>().animalBoar * 100) // boars
			{
				unitMgrObj.GetComponent<UnitManager>().AddAnimal("boar", Vector3.zero);
			}
			if (Random.Range(0,100) < worldMgrObj.GetComponent<WorldManager>().animalChicken * 100) // chickens
			{
				unitMgrObj.GetComponent<UnitManager>().AddAnimal("chicken", Vector3.zero);
			}
			if (Random.Range(0,100) < worldMgrObj.GetComponent<WorldManager>().animalSheep * 100) // sheep
			{
				unitMgrObj.GetComponent<UnitManager>().AddAnimal("sheep", Vector3.zero);
			}
		}
		
		// end of invasion stuffs
		
		if (hour == nextAttackHour && day == nextAttackDay)
		{
			PrepareInvasion();
		}
		
		// end of migrant stuffs
		
		if (hour == nextMigrantHour && day == nextMigrantDay)
		{
			PrepareMigration();
		}
		
	}
	
	public void PrepareInvasion()
	{
		// actually raid
		unitMgrObj.GetComponent<UnitManager>().Invade(false);
		
		// get next invasion time
		nextAttackHour = hour + Random.Range(1, 48);
		
		// The next raid comes 1 to 47 hours after the current hour and is normalized into day and
		// hour like the start schedule.
		while (nextAttackHour >= 24) // account for new day
		{
			nextAttackHour -= 24;
			nextAttackDay++;
		}
	}
	
	/// <summary>
	/// While enemies are present, migration is retried every hour until none remain.
	/// </summary>
	public void PrepareMigration()
	{
		// this goes for both!
		if (unitMgrObj.GetComponent<UnitManager>().CheckForEnemies())
		{
			// reschedule migration attempt
			nextMigrantHour = hour + 1;
			while (nextMigrantHour >= 24)
			{
				nextMigrantHour -= 24;
				nextMigrantDay++;
			}
			return;
		}
		// actually migrate
		
		unitMgrObj.GetComponent<UnitManager>().Migrate();
		
		nextMigrantHour = hour + Random.Range(6, 30); // randomize time next immigrant arrives
		while (nextMigrantHour >= 24) // account for new day
		{
			nextMigrantHour -= 24;
			nextMigrantDay++;
		}
	}
	
	// get a string version of todays date [monthName] [day] [time in am/pm]
	public string GetRealtimeDate ()
	{
		return System.DateTime.Now.ToString("MMMM dd h:mm tt");
	}
	
	// saving tools
	public string SaveGame(string gameFolder)
	{
		StreamWriter writeme = new StreamWriter("saves/"+gameFolder+"/ti.sav"); // create path
		
		try
		{
			string line = string.Empty;
			// Order must match LoadGame's indexes. The trailing slash leaves an empty last field,
			// and hour and timeOfDay are not stored.
			line += day + "/";
			line += time + "/";
			line += nextAttackDay + "/";
			line += nextAttackHour + "/";
			line += nextMigrantDay + "/";
			line += nextMigrantHour + "/";
			
			writeme.WriteLine(line);
			
			writeme.Flush();
			writeme.Close();
			
			return string.Empty;
		}
		catch(System.Exception e)
		{
			// An empty return means success; otherwise the caller gets the exception text.
			writeme.Close();
			Debug.Log(e);
			return e.ToString();
		}
	}
	
	public void LoadGame(string gameFolder)
	{
		StreamReader readme = File.OpenText("saves/"+gameFolder+"/ti.sav");
		
		string line = readme.ReadLine();
		
		// Only day, time and the schedules are restored; hour and timeOfDay keep their values
		// until OnTheHour recomputes them.
		string[] data = line.Split("/"[0]);
		
		day = int.Parse(data[0]);
		time = float.Parse(data[1]);
		nextAttackDay = int.Parse(data[2]);
		nextAttackHour = int.Parse(data[3]);
		nextMigrantDay = int.Parse(data[4]);
		nextMigrantHour = int.Parse(data[5]);
		
		GUIMgrObj.GetComponent<GUIManager>().UpdateTime(day, timeOfDay);
		
		readme.Close();
	}
}
