/*
 * Generates a random 256 by 256 world map from layered coherent noise, turns it into a block mesh,
 * and drives the map camera and block picking over it. Start must run first because it allocates
 * the textures. CreateWorldMap then paints colour, height, tree, river, coast, mineral and animal
 * textures and calls CreateMapMesh. CreateMapMesh reads those textures back into the 256 by 32 by
 * 256 mapArray and builds 25 chunk meshes through the shared vertex, triangle and UV buffers. Each
 * frame while the map is shown, Update calls MapControls, which moves the camera in 2D or 3D mode
 * and, when startLoc is set, calls StartLocation and PickSelect to ray-march into mapArray.
 */
using UnityEngine;
using System.Collections.Generic;

public class mapManager : MonoBehaviour {
	/// <summary>
	/// Rebuilt on every pass of the seed loop in CreateWorldMap, so after it returns these hold the
	/// generators of the accepted world.
	/// </summary>
	public CoherentNoise.Generator noiseGenerator;
	public CoherentNoise.Generator treeGenerator;
	public CoherentNoise.Generator riverGenerator;
	public CoherentNoise.Generator coastal;

	public CoherentNoise.Generator mineralTinNoise;
	public CoherentNoise.Generator mineralCoalNoise;
	public CoherentNoise.Generator mineralCopperNoise;
	public CoherentNoise.Generator mineralIronNoise;

	public CoherentNoise.Generator animalChickenNoise;
	public CoherentNoise.Generator animalBoarNoise;
	public CoherentNoise.Generator animalSheepNoise;

	/// <summary>
	/// texture holds one colour per map cell, and texture2 is its 1024 by 1024 upscale assigned to
	/// colorMaterial.
	/// </summary>
	public Texture2D texture;
	public Texture2D texture2;
	public Texture2D treeTex;
	public Texture2D riverTex;
	public Texture2D coastalTex;

	public Material colorMaterial;

	public bool showMap;

	public float continentFrequency;
	public float continentPersistence;

	public int seed;

	public float mountainFrequency;
	public float mountainPersistence;
	public float mountainOffset;
	public float mountainGain;

	/// <summary>
	/// terrainColors is read at row 15 for bare land and row 11 for tree cover, with the column
	/// picked from the cell height. The red channel of terrainHeightmap is the cell height that
	/// CreateMapMesh turns into solid layers.
	/// </summary>
	public Texture2D terrainColors;
	public Texture2D terrainHeightmap;

	/// <summary>
	/// CreateMapMesh writes one chunk into each of the first 25 entries, so each entry needs a
	/// MeshFilter and a renderer.
	/// </summary>
	public Transform[] mapMesh;
	
	/// <summary>
	/// Indexed [x, layer, z], with 32 vertical layers per map column. Filled by CreateMapMesh and
	/// read by the picking code.
	/// </summary>
	public MapData[,,] mapArray;
	/// <summary>
	/// Scratch buffers filled by the Create*Face methods and UVMapFace, and emptied after each
	/// chunk mesh is built. The four UVs that UVMapFace adds per face line up with the four
	/// vertices each face method adds.
	/// </summary>
	public List<Vector3> newVertices;
	public List<int> newTriangles;
	public List<Vector2> newUVs;

	public Transform mapCamera;

	public Transform sun;
	public Transform optionsMgrObj;
	public Transform worldMgr;

	/// <summary>
	/// Real-time stamp of the previous MapControls call, used to work out dt even when game time is
	/// scaled or paused.
	/// </summary>
	public float _timeAtLastFrame= 0.0f;
	
	/// <summary>
	/// Seconds the right mouse button has been held. Rotation only starts once it passes 0.25.
	/// </summary>
	public float rightClickCounter = 0;
	public bool cameraRotate;
	
	/// <summary>
	/// Velocity state that Vector3.SmoothDamp carries between frames.
	/// </summary>
	public Vector3 posVelocity= Vector3.zero;
	/// <summary>
	/// Smoothed camera position that SmoothDamp moves toward the target. It must be reset together
	/// with transform.position, or the next frame drags the camera back.
	/// </summary>
	public Vector3 newPosition;
	
	public Transform selector;
	
	/// <summary>
	/// Set by ShowMap when it is called with starting true. While it is set, MapControls runs the
	/// start-location picker every frame.
	/// </summary>
	public bool startLoc = false;
	public bool fullMap= false;
	public bool map3D = false;

	public bool controlMap;

	/// <summary>
	/// Reshapes the river ridge noise before cells are compared with the river threshold.
	/// </summary>
	public AnimationCurve riverCurve;

	public Texture2D mineralMap_copper;
	public Texture2D mineralMap_tin;
	public Texture2D mineralMap_iron;
	public Texture2D mineralMap_coal;
	
	public Texture2D animalMap_boar;
	public Texture2D animalMap_chicken;
	public Texture2D animalMap_sheep;

	//Creates the mesh and texture used in the world map
	void Start () {
		// Every data texture is 256 by 256, so one texel matches one map column in mapArray.
		texture = new Texture2D(256, 256);
		treeTex= new Texture2D(256, 256);
		riverTex= new Texture2D(256, 256);
		coastalTex= new Texture2D(256, 256);
		texture2 = new Texture2D(1024, 1024);

		mineralMap_copper= new Texture2D(256, 256);
		mineralMap_tin= new Texture2D(256, 256);
		mineralMap_iron= new Texture2D(256, 256);
		mineralMap_coal= new Texture2D(256, 256);

		animalMap_boar= new Texture2D(256, 256);
		animalMap_chicken= new Texture2D(256, 256);
		animalMap_sheep= new Texture2D(256, 256);
		
		// Point filtering keeps each cell a hard-edged square of colour instead of blending it
		// into its neighbours.
		texture.filterMode = FilterMode.Point;
		texture2.filterMode = FilterMode.Point;
		
		terrainHeightmap = new Texture2D(256, 256);
		terrainHeightmap.filterMode = FilterMode.Point;
		
		rightClickCounter = 0;
		map3D= false;
		
		// Starting the smoothed target at the current position stops the first SmoothDamp step
		// from pulling the camera elsewhere.
		newPosition= transform.position;
		controlMap= true;
	}
	
	//Controls the map
	void Update () {
		// Camera input only runs while the map is visible and controlMap allows it.
		if (showMap) {
			if (controlMap)
				MapControls();
		}
	}
	
	public void OnGUI() {
		if (showMap) {
		}
	}

	//Creates the world noise maps
	//Calls CreateMapMesh()
	public void CreateWorldMap() {
		// A fresh array is allocated on each call, so a regenerated world drops all previous
		// MapData.
		mapArray = new MapData[256, 32, 256];
		CoherentNoise.Generator continentNoise= null;
		CoherentNoise.Generator coastExtractNoise= null;
		CoherentNoise.Generator coastExtractNoise2= null;
		
		float check = 0;
		// Rerolls the whole generator set until enough random central samples land on land. Each
		// of the five samples below adds 0.2, so at least four hits (0.8) are needed to pass 0.75,
		// while three hits give only 0.6.
		while (check < 0.75f) {
			check = 0;
			// Random.Range with ints excludes its maximum, so the seed is a product of 50..249 and
			// 99..698.
			seed= Random.Range(50, 250)*Random.Range(99, 699);
			continentNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed);
			(continentNoise as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= continentFrequency;
			(continentNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= continentPersistence;
			
			// The three Binarize layers cut continentNoise at thresholds 0.5, 0.4 and 0.2. The
			// loop below reads the 0.4 layer as land, the 0.2 layer as shallow water and the 0.5
			// layer as coast.
			coastal = new CoherentNoise.Generation.Modification.Binarize(continentNoise, 0.5f);
			
			coastExtractNoise= new CoherentNoise.Generation.Modification.Binarize (continentNoise, 0.4f);
			coastExtractNoise2= new CoherentNoise.Generation.Modification.Binarize (continentNoise, 0.2f);

			((treeGenerator= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699))) as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.03f;
			(treeGenerator as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.055f;

			// Adds 0.1 to the tree noise, which lifts more cells above the trees > 0 test used
			// when painting.
			treeGenerator= CoherentNoise.NoiseEx.ScaleShift(treeGenerator, 1f, 0.1f);
			
			((riverGenerator= new CoherentNoise.Generation.Fractal.RidgeNoise(seed/2))as CoherentNoise.Generation.Fractal.RidgeNoise).Frequency= 0.01f;
			(riverGenerator as CoherentNoise.Generation.Fractal.RidgeNoise).Exponent= 2f;
			(riverGenerator as CoherentNoise.Generation.Fractal.RidgeNoise).Offset= 0.5f;
			(riverGenerator as CoherentNoise.Generation.Fractal.RidgeNoise).Gain= 1;
			// The river value is compared against 0.065 when painting and against 0.02 when
			// building mapArray, so the curve shape decides how wide rivers come out.
			riverGenerator= CoherentNoise.NoiseEx.Curve(riverGenerator, riverCurve);

			((mineralCopperNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.015f;
			(mineralCopperNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(mineralCopperNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			// ScaleShift(v, 0.5, 0.5) gives v*0.5+0.5, which maps a -1..1 value to 0..1 so it fits
			// a grayscale texel. The other mineral and animal layers use the same mapping.
			mineralCopperNoise= CoherentNoise.NoiseEx.ScaleShift(mineralCopperNoise, .5f, 0.5f);

			((mineralIronNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.015f;
			(mineralIronNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(mineralIronNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			mineralIronNoise= CoherentNoise.NoiseEx.ScaleShift(mineralIronNoise, .5f, 0.5f);

			((mineralCoalNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.015f;
			(mineralCoalNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(mineralCoalNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			mineralCoalNoise= CoherentNoise.NoiseEx.ScaleShift(mineralCoalNoise, .5f, 0.5f);

			((mineralTinNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.015f;
			(mineralTinNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(mineralTinNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			mineralTinNoise= CoherentNoise.NoiseEx.ScaleShift(mineralTinNoise, .5f, 0.5f);

			((animalSheepNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.01f;
			(animalSheepNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(animalSheepNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			animalSheepNoise= CoherentNoise.NoiseEx.ScaleShift(animalSheepNoise, .5f, 0.5f);

			((animalChickenNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.01f;
			(animalChickenNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(animalChickenNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			animalChickenNoise= CoherentNoise.NoiseEx.ScaleShift(animalChickenNoise, .5f, 0.5f);

			((animalBoarNoise= new CoherentNoise.Generation.Fractal.PinkNoise(seed*Random.Range(99, 699)))
			 as CoherentNoise.Generation.Fractal.PinkNoise).Frequency= 0.01f;
			(animalBoarNoise as CoherentNoise.Generation.Fractal.PinkNoise).OctaveCount= 12;
			(animalBoarNoise as CoherentNoise.Generation.Fractal.PinkNoise).Persistence= 0.53f;
			animalBoarNoise= CoherentNoise.NoiseEx.ScaleShift(animalBoarNoise, .5f, 0.5f);

			// Samples fall between 51.2 and 204.8, the central 20% to 80% of the 256-cell map, so
			// the check favours land near the middle of the map.
			if (coastExtractNoise.GetValue(Random.Range(51.2f, 204.8f),Random.Range(51.2f, 204.8f),0)>0.5f)
				check+=0.2f;
			if (coastExtractNoise.GetValue(Random.Range(51.2f, 204.8f),Random.Range(51.2f, 204.8f),0)>0.5f)
				check+=0.2f;
			if (coastExtractNoise.GetValue(Random.Range(51.2f, 204.8f),Random.Range(51.2f, 204.8f),0)>0.5f)
				check+=0.2f;
			if (coastExtractNoise.GetValue(Random.Range(51.2f, 204.8f),Random.Range(51.2f, 204.8f),0)>0.5f)
				check+=0.2f;
			if (coastExtractNoise.GetValue(Random.Range(51.2f, 204.8f),Random.Range(51.2f, 204.8f),0)>0.5f)
				check+=0.2f;
			Debug.Log(check);
			
		}
		// Mountains get a new seed of their own, picked after the continent seed has been
		// accepted.
		seed= Random.Range(50, 250)*Random.Range(99, 699);

		
		CoherentNoise.Generator mountainNoise= new CoherentNoise.Generation.Fractal.RidgeNoise(seed) as CoherentNoise.Generation.Fractal.RidgeNoise;
		(mountainNoise as CoherentNoise.Generation.Fractal.RidgeNoise).Frequency= mountainFrequency;
		(mountainNoise as CoherentNoise.Generation.Fractal.RidgeNoise).Exponent= mountainPersistence;
		(mountainNoise as CoherentNoise.Generation.Fractal.RidgeNoise).Offset= mountainOffset;
		(mountainNoise as CoherentNoise.Generation.Fractal.RidgeNoise).Gain=  mountainGain;
		
		CoherentNoise.Generator mountainMask= mountainNoise;
		// mountainMask is a gain-adjusted copy of the mountain ridge noise. Its value multiplies
		// the continent value to give land height.
		mountainMask= CoherentNoise.NoiseEx.Gain (mountainMask, -0.3f);
		
		for (int x = 0; x < texture.width; x++) {
			for (int y = 0; y < texture.height; y++) {
				float a= x;
				float b= y;
				// Every generator is sampled at integer cell coordinates, so feature size comes
				// only from the generators' frequencies.
				float noise= coastExtractNoise.GetValue(a,b,0);
				float oceanNoise= coastExtractNoise2.GetValue(a,b,0);
				float mountains= mountainMask.GetValue(a,b,0);
				float terrain= continentNoise.GetValue(a,b,0);
				float trees= treeGenerator.GetValue(a,b,0);
				float coast= coastal.GetValue(a,b,0);
				float river= riverGenerator.GetValue(a,b,0);

				float mineralCopper= mineralCopperNoise.GetValue(a,b,0);
				float mineralIron= mineralIronNoise.GetValue(a,b,0);
				float mineralTin= mineralTinNoise.GetValue(a,b,0);
				float mineralCoal= mineralCoalNoise.GetValue(a,b,0);

				float animalSheep= animalSheepNoise.GetValue(a,b,0);
				float animalChicken= animalChickenNoise.GetValue(a,b,0);
				float animalBoar= animalBoarNoise.GetValue(a,b,0);

				// Each cell starts as deep ocean and later checks overwrite it, so a check further
				// down always takes priority over the ones above it.
				texture.SetPixel(x, y, new Color(0.317f, 0.5294f, 0.898f, 1f));//ocean color
				terrainHeightmap.SetPixel(x, y, new Color(0.15f, 0.15f, 0.15f, 1f));
				if (oceanNoise> 0.5f) {//underOcean
					texture.SetPixel(x, y, new Color(0.5686f, 0.8313f, 0.98034f, 1f));//shallow water color
					terrainHeightmap.SetPixel(x, y, new Color(0.15f, 0.15f, 0.15f, 1f));
				}
				// On land, a river cell replaces terrain colour and height with water. The terrain
				// and tree colouring is only reached when there is no river.
				if (noise> 0.5) {//land
					if (river >= 0.065f) {
						texture.SetPixel(x, y, new Color(0.5686f, 0.8313f, 0.98034f, 1f));//river color just temp
						terrainHeightmap.SetPixel(x, y, new Color(0.15f, 0.15f, 0.15f, 1f));
					} else {
						// Example: mountains 0.5 and terrain 0.6 give 0.5, so the colour comes
						// from column 32 of terrainColors and the heightmap stores grey 0.5.
						float heightMod= mountains*terrain+0.2f;
						texture.SetPixel(x, y, terrainColors.GetPixel((int)(64*heightMod), 15));//terrain level of land
						terrainHeightmap.SetPixel(x, y, new Color(heightMod, heightMod, heightMod, 1f));// terrain level of land
						
						if (trees> 0) {//add trees
							// Rounds tree density up to an even tenth. For example 0.35 floors to
							// 3, 3%2 adds 1 to give 4, and the blend weight is 0.4 of the tree
							// colour against the current pixel.
							float rounder= Mathf.Floor(trees*10);
							rounder+= rounder%2;
							rounder/=10f;
							Color treeCol= terrainColors.GetPixel((int)(64*heightMod), 11)*rounder+texture.GetPixel(x, y)*(1-rounder);
							texture.SetPixel(x, y, treeCol);
						}
					}
				}
				
				//all textures to pixel for when their mesh is created
				mineralMap_copper.SetPixel(x, y, new Color(mineralCopper, mineralCopper, mineralCopper, 1f));
				mineralMap_tin.SetPixel(x, y, new Color(mineralTin, mineralTin, mineralTin, 1f));
				mineralMap_coal.SetPixel(x, y, new Color(mineralCoal, mineralCoal, mineralCoal, 1f));
				mineralMap_iron.SetPixel(x, y, new Color(mineralIron, mineralIron, mineralIron, 1f));

				animalMap_boar.SetPixel(x, y, new Color(animalBoar, animalBoar, animalBoar, 1f));
				animalMap_sheep.SetPixel(x, y, new Color(animalSheep, animalSheep, animalSheep, 1f));
				animalMap_chicken.SetPixel(x, y, new Color(animalChicken, animalChicken, animalChicken, 1f));
				
				treeTex.SetPixel(x, y, new Color(trees, trees, trees, 1f));
				riverTex.SetPixel(x, y, new Color(river, river, river, 1f));
				coastalTex.SetPixel(x, y, new Color(coast, coast, coast, 1f));
			}
		}
		
		// Apply uploads the SetPixel edits so the textures render with the painted values.
		texture.Apply();
		treeTex.Apply();
		riverTex.Apply();
		coastalTex.Apply();

		mineralMap_copper.Apply();
		mineralMap_coal.Apply();
		mineralMap_tin.Apply();
		mineralMap_iron.Apply();

		animalMap_boar.Apply();
		animalMap_chicken.Apply();
		animalMap_sheep.Apply();
		
		// The material shows the 1024 upscale rather than the 256 source.
		texture2= ScaleTexture(texture, 1024, 1024);
		texture2.filterMode= FilterMode.Point;
		
		terrainHeightmap.Apply();
		colorMaterial.mainTexture = texture2;
		
		// Must run after the textures are painted, because CreateMapMesh reads every one of them
		// back.
		CreateMapMesh();
	}

	//Creates the mesh in 25 game objects using the texture2d from CreateWorldMap()
	public void CreateMapMesh() {
		for (int x = 0; x < 256; x++) {
			for (int z = 0; z < 256; z++) {
				for (int y = 0; y < 32; y++) {
					mapArray[x, y, z]= new MapData();
					mapArray[x, y, z].position= new Vector3(x, y, z);
					
					// Mineral and animal values come from the column's texel, so every layer of a
					// column gets the same values.
					mapArray[x, y, z].mine_coal= mineralMap_coal.GetPixel(x, z).r;
					mapArray[x, y, z].mine_copper= mineralMap_copper.GetPixel(x, z).r;
					mapArray[x, y, z].mine_iron= mineralMap_iron.GetPixel(x, z).r;
					mapArray[x, y, z].mine_tin= mineralMap_tin.GetPixel(x, z).r;

					mapArray[x, y, z].animals_boar= animalMap_boar.GetPixel(x, z).r;
					mapArray[x, y, z].animals_chicken= animalMap_chicken.GetPixel(x, z).r;
					mapArray[x, y, z].animals_sheep= animalMap_sheep.GetPixel(x, z).r;

					float pixelHeight= terrainHeightmap.GetPixel(x, z).r;
					// Example: a height of 0.5 makes layers 0 to 16 land, since 16/32 = 0.5 still
					// passes the >= test.
					if (pixelHeight >= y*0.03125f) {	//0.03125f = 1/32, it allows us to make the y chunks for an actual 3d world
						mapArray[x, y, z].land= true;
						
						// Maps the tree texel to the range 0.3..1, so every land block has at
						// least 0.3.
						mapArray[x, y, z].trees= treeTex.GetPixel(x, z).r*0.7f+0.3f;

						mapArray[x, y, z].coast= coastalTex.GetPixel (x, z).r < 0.5f;//<0.5f does not apply coast
						
						// With the mapping above, Forest needs a tree texel above about 0.714.
						if (mapArray[x, y, z].trees > 0.8) {
							mapArray[x, y, z].biome= "Forest";
						} else {
							mapArray[x, y, z].biome= "Grassland";
						}
						
						// Bands by layer: above 20 gives 2, 13..20 gives 1, and 12 or below gives
						// 0.
						if (y > 20) {
							mapArray[x, y, z].typography= 2;
						} else if (y > 12) {
							mapArray[x, y, z].typography= 1;
						} else {
							mapArray[x, y, z].typography= 0;
						}
						if (riverTex.GetPixel (x, z).grayscale > 0.02f) {
							mapArray[x, y, z].river= true;
						}

					}
					// Runs for layers 0..5 whether or not the block is land, so it overrides the
					// biome, typography and trees set above. It does not clear land or river.
					if (y <= 5) {	//ocean has to be set manually
						mapArray[x, y, z].biome= "Marine";
						mapArray[x, y, z].typography= 3;
						mapArray[x, y, z].trees= 0;
					}
				}
			}
		}
		
		// Chunk i covers a 51 by 51 column block: i%5 picks the x band and i/5 picks the z band,
		// so i = 7 covers x 102..152 and z 51..101.
		for (int i = 0; i <25; i++) {//Creates 25 meshes for one massive one
			// The old mesh is cleared and replaced with a new one, so regenerating the world never
			// appends to the previous geometry.
			mapMesh[i].GetComponent<MeshFilter>().mesh.Clear();
			Mesh mesh = new Mesh();
			mapMesh[i].GetComponent<MeshFilter>().mesh = mesh;
			Vector3 pos= mapMesh[i].transform.position;
			mapMesh[i].renderer.material= colorMaterial;
			
			for (int x = 0+(i%5)*51; x < 51+(i%5)*51; x++) {
				for (int z = 0+(int)(i/5)*51; z < 51+(int)(i/5)*51; z++) {
					for (int y = 0; y < 32; y++) {
						if (mapArray[x, y, z].land) {

							// A top face is only built when the block above is air or the block is
							// in the highest layer, which hides faces buried between solid blocks.
							if (y != 31 && mapArray[x, y+1, z].land == false || y==31) {//culling system, if there is else, dont draw the face			
								CreateTopFace(new Vector3(0f, 0f, 0f), x, y, z);
								UVMapFace(x, z);
							}
							
							if (x != 0+(i%5)*64 && mapArray[x-1, y, z].land == false
							    || x ==0+(i%5)*64) {
								CreateLeftFace(new Vector3(0f, 0f, 0f), x, y, z);
								UVMapFace (x, z);
							}
							
							if (x != 63+(i%5)*64 && mapArray[x+1, y, z].land == false
							    || x ==63+(i%5)*64) {
								CreateRightFace(new Vector3(0f, 0f, 0f), x, y, z);
								UVMapFace (x, z);
							}
							
							if (z != 0+(int)(i/5)*64 && mapArray[x, y, z-1].land == false
							    || z==0+(int)(i/5)*64) {
								CreateFrontFace(new Vector3(0f, 0f, 0f), x, y, z);
								UVMapFace (x, z);
							}
							
							if (z != 63+(int)(i/5)*64 && mapArray[x, y, z+1].land == false
							    || z==63+(int)(i/5)*64) {
								CreateBackFace(new Vector3(0f, 0f, 0f), x, y, z);
								UVMapFace (x, z);
							}
						}
					}
				}
			}
			
			// The shared buffers now hold exactly this chunk's faces. Each face added four
			// vertices, six indices and four UVs, so the three arrays stay consistent.
			mesh.vertices = newVertices.ToArray();
			mesh.triangles = newTriangles.ToArray();
			mesh.uv= newUVs.ToArray();
			mesh.RecalculateNormals();
			mesh.RecalculateBounds();
			// Clearing is required because the face methods compute indices from the current
			// buffer count, and the next chunk's indices must start at zero.
			newVertices.Clear();
			newTriangles.Clear();
			newUVs.Clear();
		}
	}

	//Sets what camera the game is using
	public void View3D() {
		// Sets newPosition alongside transform.position so MapControls' SmoothDamp keeps the
		// camera at the new view.
		map3D= true;

		transform.position= new Vector3(1000f, 0f, -1.7f);
		newPosition= new Vector3(1000f, 0f, -1.7f);
		transform.eulerAngles= new Vector3(0, 0, 0);
		mapCamera.transform.localPosition= new Vector3(0, 6.9f, -7.63f);
		mapCamera.transform.eulerAngles= new Vector3(42f, 0f, 0f);
		mapCamera.camera.isOrthoGraphic= false;
	}
	public void View2D() {
		map3D= false;
		// The 2D view places an orthographic camera high above the map looking straight down, with
		// the zoom set to the tightest size MapControls allows.
		transform.position= new Vector3(1000f, 0f, 0f);
		newPosition= new Vector3(1000f, 0f, 0f);
		transform.eulerAngles= new Vector3(0, 0, 0);
		mapCamera.transform.localPosition= new Vector3(0f, 950f, 0);
		mapCamera.transform.eulerAngles= new Vector3(90, 0f, 0);
		mapCamera.camera.isOrthoGraphic= true;
		mapCamera.camera.orthographicSize= 2f;
	}

	//always .05f 
	public void CreateTopFace(Vector3 pos, int x, int y, int z) {
		// Blocks are 0.05 units per side and cell (x, y, z) has its corner at (x, y, z)*0.05 plus
		// pos. Every face method adds four corners and two triangles built from them.
		Vector3 v1 = new Vector3(0, 0.05f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v2 = new Vector3(0, 0.05f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v3 = new Vector3(0.05f, 0.05f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v4 = new Vector3(0.05f, 0.05f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);

		newVertices.Add(v1);
		newVertices.Add(v2);
		newVertices.Add(v3);
		newVertices.Add(v4);

		// The last four vertices form triangles (0,1,2) and (2,3,0), in the order they were added.
		int count = newVertices.Count;
		newTriangles.Add(count - 4); //1
		newTriangles.Add(count - 3); //2
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 1); //4
		newTriangles.Add(count - 4); //1
	}
	
	public void CreateLeftFace(Vector3 pos, int x, int y, int z) {
		Vector3 v1 = new Vector3(0, 0.05f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v2 = new Vector3(0, 0.05f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);		
		Vector3 v3 = Vector3.zero + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v4 = new Vector3(0, 0f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		
		// The side faces add their corners in different orders, and the order sets the triangle
		// winding that decides which way each face points.
		newVertices.Add(v4);
		newVertices.Add(v2);
		newVertices.Add(v1);
		newVertices.Add(v3);

		int count = newVertices.Count;
		newTriangles.Add(count - 4); //1
		newTriangles.Add(count - 3); //2
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 1); //4
		newTriangles.Add(count - 4); //1
	}
	public void CreateRightFace(Vector3 pos, int x, int y, int z) {
		Vector3 v1 = new Vector3(0.05f, 0.05f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v2 = new Vector3(0.05f, 0.05f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);		
		Vector3 v3 = new Vector3(0.05f, 0, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v4 = new Vector3(0.05f, 0, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);

		newVertices.Add(v4);
		newVertices.Add(v2);
		newVertices.Add(v1);
		newVertices.Add(v3);
		
		int count = newVertices.Count;
		newTriangles.Add(count - 4); //1
		newTriangles.Add(count - 3); //2
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 1); //4
		newTriangles.Add(count - 4); //1
	}
	public void CreateFrontFace(Vector3 pos, int x, int y, int z) {
		Vector3 v1 = new Vector3(0, 0.05f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v2 = new Vector3(0.05f, 0.05f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);	
		Vector3 v3 = new Vector3(0f, 0f, 0f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v4 = new Vector3(0.05f, 0f, 0) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);

		newVertices.Add(v3);
		newVertices.Add(v1);
		newVertices.Add(v2);
		newVertices.Add(v4);
		
		int count = newVertices.Count;
		newTriangles.Add(count - 4); //1
		newTriangles.Add(count - 3); //2
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 1); //4
		newTriangles.Add(count - 4); //1
	}
	public void CreateBackFace(Vector3 pos, int x, int y, int z) {
		Vector3 v1 = new Vector3(0, 0.05f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v2 = new Vector3(0.05f, 0.05f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);	
		Vector3 v3 = new Vector3(0, 0f, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		Vector3 v4 = new Vector3(0.05f, 0, 0.05f) + pos+new Vector3 (x*0.05f, y*0.05f, z*0.05f);
		
		newVertices.Add(v4);
		newVertices.Add(v2);
		newVertices.Add(v1);
		newVertices.Add(v3);
		
		int count = newVertices.Count;
		newTriangles.Add(count - 4); //1
		newTriangles.Add(count - 3); //2
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 2); //3
		newTriangles.Add(count - 1); //4
		newTriangles.Add(count - 4); //1
	}
	
	public void UVMapFace(float x, float y) {
		// 0.00390625 is 1/256, so column x maps to u = x/256. The extra 0.001 places the sample
		// just inside that cell's texels, and all four vertices share the UV, so each face shows
		// one flat colour.
		Vector2 uv = new Vector2(x*0.00390625f+0.001f, y*0.00390625f+0.001f);
		newUVs.Add(uv);
		newUVs.Add(uv);
		newUVs.Add(uv);
		newUVs.Add(uv);
	}
	
	private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight) {
		Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, true);
	    Color[] rpixels = result.GetPixels(0);
	    for(int i = 0; i < rpixels.Length; i++)
	        rpixels[i] = source.GetPixel(i/4, i/4096);
	    result.SetPixels(rpixels,0);
	    result.Apply();
	    return result;
	}

	//Starts all the camera systems up
	public void ShowMap(float xStart, float yStart, float width, float height, bool starting) {
		// Turning the sun light off while the map shows keeps it off until HideMap turns it back
		// on.
		showMap= true;
		sun.light.enabled= false;
		mapCamera.camera.enabled= true;
		mapCamera.camera.rect= new Rect(xStart, yStart, width, height);
		// Opening without the starting flag turns on fullMap and turns off start-location picking.
		if (starting) {
			startLoc= true;
		} else {
			startLoc= false;
			fullMap= true;
		}
	}

	//Shuts all camera systems down
	public void HideMap() {
		// Reverses what ShowMap switched, but leaves startLoc and fullMap as they are.
		showMap= false;
		sun.light.enabled= true;
		mapCamera.camera.enabled= false;
	}
	public void MapControls() {
		// Using real time keeps camera motion working when Time.timeScale is zero.
		float timeAtCurrentFrame= Time.realtimeSinceStartup;
		float dt= timeAtCurrentFrame- _timeAtLastFrame;
		_timeAtLastFrame= timeAtCurrentFrame;
		
		//forward/backward/left/right movement
		Vector3 moveDir= Vector3.zero;
		float up= 0f;
		float right= 0f;
		if (map3D) {
			// Releasing the right button resets the hold timer. If a rotation was in progress,
			// ResetInputAxes clears leftover mouse motion.
			if (Input.GetMouseButtonUp(1)) {
				rightClickCounter= 0;
				if (cameraRotate) {
					Input.ResetInputAxes();
					cameraRotate = false;
				}
			}
			if (Input.GetMouseButton(1)) {
				rightClickCounter += dt * 1;
				// A short right click does not rotate, because rotation needs the button held for
				// more than 0.25 seconds.
				if (rightClickCounter > 0.25f) {
					cameraRotate = true;
					Screen.lockCursor = true;
					right = optionsMgrObj.GetComponent<options>().rotateSpeed * Input.GetAxis("Mouse X");
					up = optionsMgrObj.GetComponent<options>().rotateSpeed * Input.GetAxis("Mouse Y");
				}
			}
			// Unlocks the cursor once neither the right nor the middle button is held.
			if (Screen.lockCursor && !Input.GetMouseButton(1) && !Input.GetMouseButton(2)) {
				Screen.lockCursor = false;
			}
			//move around mouse keys 2
			if (Input.GetMouseButton(2)) {
				// Dragging with the middle button pans along the camera's own right and forward
				// axes, at five times the key scroll speed.
				moveDir += transform.right * (Input.GetAxis("Mouse X") * 5 * optionsMgrObj.GetComponent<options>().scrollSpeed);
				moveDir += transform.forward * (Input.GetAxis("Mouse Y") * 5 * optionsMgrObj.GetComponent<options>().scrollSpeed);
				Screen.lockCursor = true;
			}
			//Camera Controller
			if (optionsMgrObj.GetComponent<options>().GetCameraLeftKey()) {
				moveDir += transform.right * -optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			if (optionsMgrObj.GetComponent<options>().GetCameraRightKey()) {
				moveDir += transform.right * optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			if (optionsMgrObj.GetComponent<options>().GetCameraBackwardKey()) {
				moveDir += transform.forward * -optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			if (optionsMgrObj.GetComponent<options>().GetCameraForwardKey()) {
				moveDir += transform.forward * optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			
			// Eases toward the current position plus this frame's movement, with a 0.35 second
			// smoothing time and no speed cap.
			newPosition= Vector3.SmoothDamp(newPosition, transform.position + moveDir, ref posVelocity, 0.35f, float.PositiveInfinity, dt);
			transform.Rotate(up, right, 0f);
			// Roll is forced to zero after each rotation, so mouse pitch and yaw never tilt the
			// horizon.
			transform.eulerAngles= new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
			transform.position= newPosition;
			
			//restrict player to a certain angle of vision
			if (transform.eulerAngles.x > 40f  && transform.eulerAngles.x < 90) {
				transform.eulerAngles= new Vector3(40f, transform.eulerAngles.y, 0);
			}
			if (transform.eulerAngles.x < 345f  && transform.eulerAngles.x > 90) {
				transform.eulerAngles= new Vector3(345f, transform.eulerAngles.y, 0);
			}
			//these two limit the horizontal movements on the map camera
			if (transform.position.x < 1000+((256/2)-128)*5*0.05f-6.4f) {
				transform.position= new Vector3(1000+((256/2)-128)*5*0.05f-6.4f, transform.position.y, transform.position.z);
				newPosition= new Vector3(1000+((256/2)-128)*5*0.05f-6.4f, newPosition.y, newPosition.z);
			} else if (transform.position.x > 1000+((256/2)-128)*5*0.05f+6.4f) {
				transform.position= new Vector3(1000+((256/2)-128)*5*0.05f+6.4f, transform.position.y, transform.position.z);
				newPosition= new Vector3(1000+((256/2)-128)*5*0.05f+6.4f, newPosition.y, newPosition.z);
			}
			//limit up and down movements
			if (transform.position.z < -((256/2)-128)*5*0.05f-6.4f) {
				transform.position= new Vector3(transform.position.x, transform.position.y, -((256/2)-128)*5*0.05f-6.4f);
				newPosition= new Vector3(newPosition.x, newPosition.y, -((256/2)-128)*5*0.05f-6.4f);
			} else if (transform.position.z > -((256/2)-128)*5*0.05f+6.4f) {
				transform.position= new Vector3(transform.position.x, transform.position.y, -((256/2)-128)*5*0.05f+6.4f);
				newPosition= new Vector3(newPosition.x, newPosition.y, -((256/2)-128)*5*0.05f+6.4f);	
			}
			
			//Camera zoom on map
			Vector3 dirZoom= Vector3.zero;
			// In 3D, zoom moves the camera along its local forward axis. Zooming out stops once
			// its local height reaches 12 and zooming in stops at 3.
			if (Input.GetAxis("Mouse ScrollWheel") < 0) {
				if (mapCamera.localPosition.y < 12) {
					dirZoom = Vector3.forward * -optionsMgrObj.GetComponent<options>().zoomSpeed;
				}
			}
			if (Input.GetAxis("Mouse ScrollWheel") > 0) {
				if (mapCamera.localPosition.y > 3) {
					dirZoom = Vector3.forward * optionsMgrObj.GetComponent<options>().zoomSpeed;
				}
			}
			mapCamera.transform.Translate(dirZoom*dt);
		} else {
			//if on the 2d camera
			//controls zoom
			if (Input.GetAxis("Mouse ScrollWheel") < 0) {
				// In 2D, zoom changes the orthographic size, scaled by 0.7 and by dt.
				mapCamera.camera.orthographicSize+= optionsMgrObj.GetComponent<options>().zoomSpeed*0.7f*dt;
			}
			if (Input.GetAxis("Mouse ScrollWheel") > 0) {
				mapCamera.camera.orthographicSize-= optionsMgrObj.GetComponent<options>().zoomSpeed*0.7f*dt;
			}
			
			//hard locks camera zoom
			if (mapCamera.camera.orthographicSize > 10f) {
				mapCamera.camera.orthographicSize= 10f;
			}
			if (mapCamera.camera.orthographicSize < 2f) {
				mapCamera.camera.orthographicSize= 2f;
			}
			
			//move around mouse keys 2
			if (Input.GetMouseButton(2)) {
				moveDir += Vector3.right * (Input.GetAxis("Mouse X") * 5 * optionsMgrObj.GetComponent<options>().scrollSpeed);
				moveDir += Vector3.forward * (Input.GetAxis("Mouse Y") * 5 * optionsMgrObj.GetComponent<options>().scrollSpeed);
				Screen.lockCursor = true;
			}
			//Camera Controller
			if (optionsMgrObj.GetComponent<options>().GetCameraLeftKey()) {
				moveDir += Vector3.right * -optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			if (optionsMgrObj.GetComponent<options>().GetCameraRightKey()) {
				moveDir += Vector3.right * optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			if (optionsMgrObj.GetComponent<options>().GetCameraBackwardKey()) {
				moveDir += Vector3.forward * -optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			if (optionsMgrObj.GetComponent<options>().GetCameraForwardKey()) {
				moveDir += Vector3.forward * optionsMgrObj.GetComponent<options>().scrollSpeed;
			}
			
			//releases the cursor once no mouse camera button is held
			if (Screen.lockCursor && !Input.GetMouseButton(1) && !Input.GetMouseButton(2)) {
				Screen.lockCursor = false;
			}
			
			//timeless speed camera and locks coordinates to allowed areas
			newPosition= Vector3.SmoothDamp(newPosition, transform.position + moveDir, ref posVelocity, 0.35f, float.PositiveInfinity, dt);
			transform.position= newPosition;
			if (transform.position.x < 1000+((256/2)-128)*5*0.05f-6.4f) {
				transform.position= new Vector3(1000+((256/2)-128)*5*0.05f-6.4f, transform.position.y, transform.position.z);
				newPosition= new Vector3(1000+((256/2)-128)*5*0.05f-6.4f, newPosition.y, newPosition.z);
			} else if (transform.position.x > 1000+((256/2)-128)*5*0.05f+6.4f) {
				transform.position= new Vector3(1000+((256/2)-128)*5*0.05f+6.4f, transform.position.y, transform.position.z);
				newPosition= new Vector3(1000+((256/2)-128)*5*0.05f+6.4f, newPosition.y, newPosition.z);
			}
			//limit up and down movements
			if (transform.position.z < -((256/2)-128)*5*0.05f-6.4f) {
				transform.position= new Vector3(transform.position.x, transform.position.y, -((256/2)-128)*5*0.05f-6.4f);
				newPosition= new Vector3(newPosition.x, newPosition.y, -((256/2)-128)*5*0.05f-6.4f);
			} else if (transform.position.z > -((256/2)-128)*5*0.05f+6.4f) {
				transform.position= new Vector3(transform.position.x, transform.position.y, -((256/2)-128)*5*0.05f+6.4f);
				newPosition= new Vector3(newPosition.x, newPosition.y, -((256/2)-128)*5*0.05f+6.4f);	
			}
		}
		
		// Picking runs after movement, so it uses this frame's camera position.
		if (startLoc) {
			StartLocation();
		}
	}
	public void StartLocation() {
		// A left click sends the picked block, or null, to the GUIManager reached through
		// worldMgr.
		if (Input.GetMouseButtonDown(0)) {
			worldMgr.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().selectedBlock= PickSelect();	//picks the block that was selected and sends it to GUIManager for displaying data
		}
		RaycastHit hit;
		// Only hits on an object tagged PickPlane start the march into mapArray.
		if (Physics.Raycast(mapCamera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			if (hit.transform.tag == "PickPlane") {
				Vector3 dir= hit.point-mapCamera.transform.position;
				dir= dir.normalized;
				Vector3 tempPos= hit.point;
				// Starts 0.001 below the hit point so the first sample lies inside the cells under
				// the plane.
				tempPos.y-= 0.001f;
				int x= 0;
				int y= 0;
				int z= 0;
				// Steps along the view ray by 0.005, a tenth of a block, turning each sample into
				// cell indices until it reaches a land cell.
				while (true) {
					// Example: world x 1000 gives (1000 - 1000 + 6.4)/0.05 = 128, the middle
					// column.
					x= (int)Mathf.Floor((tempPos.x-1000-((256/2)-128)*5*0.05f+6.4f)/0.05f);
					y= (int)Mathf.Floor((tempPos.y)/0.05f);
					z= (int)Mathf.Floor((tempPos.z+6.4f+((256/2)-128)*5*0.05f)/0.05f);
					// Here x and z are clamped to 0..255, so the selector stays on the map edge,
					// while PickSelect returns null instead.
					if (x<=0){
						x=0;
					}
					if (x>=256) {
						x=255;
					}
					if (z<=0) {
						z=0;
					}
					if (z>=256) {
						z=255;
					}
					// After reaching land, climbs the column to the first empty layer above, so y
					// ends one above the highest solid block.
					if (mapArray[x, y, z].land) {
						for (; y < 31; y++) {
							if(!mapArray[x, y+1, z].land){
								y++;
								break;
							}
						}
						break;
					}
					tempPos+=dir*0.005f;
				}
				
				
				// Centres the selector on the block: the 0.025 offsets are half a block, and
				// -0.025 on y moves from the empty layer down to the middle of the top solid
				// block.
				selector.transform.position= new Vector3(1000+((256/2)-128)*5*0.05f-6.4f+0.025f+x*0.05f, -0.025f+y*0.05f, -((256/2)-128)*5*0.05f-6.4f+z*0.05f+0.025f);
			}
		}
	}
	public MapData PickSelect() {
		RaycastHit hit;
		if (Physics.Raycast(mapCamera.camera.ScreenPointToRay(Input.mousePosition), out hit)) {
			if (hit.transform.tag == "PickPlane") {
				Vector3 dir= hit.point-mapCamera.transform.position;
				dir= dir.normalized;
				Vector3 tempPos= hit.point;
				tempPos.y-= 0.001f;
				int x= 0;
				int y= 0;
				int z= 0;
				while (true) {
					x= (int)Mathf.Floor((tempPos.x-1000-((256/2)-128)*5*0.05f+6.4f)/0.05f);
					y= (int)Mathf.Floor((tempPos.y)/0.05f);
					z= (int)Mathf.Floor((tempPos.z+6.4f+((256/2)-128)*5*0.05f)/0.05f);
					// Unlike StartLocation, reaching index 0 or 256 on x or z ends the pick with
					// null.
					if (x<=0){
						return null;
					}
					if (x>=256) {
						return null;
					}
					if (z<=0) {
						return null;
					}
					if (z>=256) {
						return null;
					}
					if (mapArray[x, y, z].land) {
						for (; y < 31; y++) {
							if(!mapArray[x, y+1, z].land){
								y++;
								break;
							}
						}
						break;
					}
					tempPos+=dir*0.005f;
				}
				Debug.Log(x+"   "+y+"   "+z);
				Debug.Log(mapArray[x, y-1, z].trees);
				// y is one above the solid top, so y-1 returns the highest land block in the
				// picked column.
				return(mapArray[x, y-1, z]);
			}
		}
		return null;
	}
}
