/*
 * Generates a 512 by 512 terrain heightmap and feature masks from CoherentNoise generators. Start
 * allocates the textures. NewMap then builds fresh generators with CreateNoise, and
 * CreateNoiseMaps samples them once per pixel. It combines mountains, rivers and an optional
 * coastal shape into the height texture, and thresholds other noise into stone and dirt masks.
 * mountainAdj steers both mountain height and how much ground becomes stone.
 */
using UnityEngine;
using CoherentNoise.Generation.Fractal;
using CoherentNoise;

public class Noise : MonoBehaviour {
	
	public Texture2D[] coastal;
	
	public int randCoast = 0;
	
	public Generator noiseGenerator;
	public Generator riverNoise;
	public Generator riverNoise2;
	public Generator treeNoise;
	public Generator dirtNoise;
	public Generator stoneNoise;
	public Generator mountains;
	
	public Texture2D texture;
	public Texture2D rivers;
	public Texture2D riverSand;
	public Texture2D treeMap;
	public Texture2D dirtMap;
	public Texture2D stoneMap;
	public Texture2D mountainMap;
	
	public AnimationCurve riverCurve;
	public AnimationCurve riverSandCurve;

	// Use this for initialization
	void Start () {
		texture = new Texture2D(512, 512);
		rivers = new Texture2D(512, 512);
		riverSand = new Texture2D(512, 512);
		treeMap = new Texture2D(512, 512);
		dirtMap = new Texture2D(512, 512);
		stoneMap = new Texture2D(512, 512);
		mountainMap = new Texture2D(512, 512);
		
		int seed = Random.Range(0, 1000);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void NewMap (float mountainAdj, float treeAdj, bool river, bool coast) {
		CreateNoise(mountainAdj);
		CreateNoiseMaps(mountainAdj, river, coast);
		randCoast = Random.Range(0, coastal.Length);
	}
	
	
	public void CreateNoise (float mountainAdj) {
		// The seed is the product of two random ranges, for example 100 * 200 = 20000. The other
		// generators use it multiplied or divided, so each layer differs.
		int seed = Random.Range(50, 250)*Random.Range(99, 699);
		Generator simplex_noise = new PinkNoise(seed){Frequency = 0.002f, OctaveCount = 12, Persistence = 0.53f};
		
		mountains = new RidgeNoise(seed*Random.Range(99, 699)){Frequency = 0.0025f, Exponent = 1, Offset = 0.8f, Gain = 3.0f};
		
		// ScaleShift(a, b) maps a value v to v*a + b, so ScaleShift(0.5, 0.2) halves the base
		// height and lifts it by 0.2.
		noiseGenerator = simplex_noise.ScaleShift(0.5f, 0.2f);
		mountains = mountains.Bias(-0.8f).ScaleShift(0.8f, 0.5f);
		noiseGenerator = noiseGenerator.Gain(-0.7f).ScaleShift(0.5f, 0.5f);
		noiseGenerator = noiseGenerator.Bias(-0.9f).ScaleShift(0.5f, 0.4f);
		
		Generator ridge_noise = new RidgeNoise(seed/2){Frequency = 0.001f, Exponent = 2, Offset = 0.5f, Gain = 1.0f};
		riverNoise = ridge_noise.ScaleShift(0.5f, 0.5f);
		riverNoise = ridge_noise.Curve(riverCurve);
		riverNoise2 = ridge_noise.Curve(riverSandCurve);
		
		treeNoise = new PinkNoise(seed/4){Frequency = 0.01f, OctaveCount = 7, Persistence = 0.53f};
		treeNoise.Bias(-0.7f).ScaleShift(0.5f, 0.5f);
		treeNoise = treeNoise.ScaleShift(0.5f, 0.5f);
		
		dirtNoise = new PinkNoise(seed/8){Frequency = 0.02f, OctaveCount = 4, Persistence = 0.5f};
		
		// A higher mountainAdj lowers the stone frequency, which gives larger stone patches:
		// mountainAdj 0 gives 0.05 and 1 gives 0.02.
		stoneNoise = new PinkNoise(seed){Frequency = 0.05f-(mountainAdj*0.03f), OctaveCount = 10, Persistence = 0.5f};
	}
	
	public void CreateNoiseMaps (float mountainAdj, bool river, bool coast) {
		Debug.Log(mountainAdj);
		for (int x = 0; x < texture.width; x++) {
			for (int y = 0; y < texture.height; y++) {
				float x1 = x;
				float y1 = y;
				
				float n = noiseGenerator.GetValue(x1, y1, 0);
				float r = riverNoise.GetValue(x1, y1, 0);
				float rsand = riverNoise2.GetValue(x1, y1, 0);
				float tree = treeNoise.GetValue(x1, y1, 0);
				float dirt = dirtNoise.GetValue(x1, y1, 0);
				float stone = stoneNoise.GetValue(x1, y1, 0);
				float mountain = mountains.GetValue(x1, y1, 0);
				float coastalShape = coastal[randCoast].GetPixel(x, y).grayscale;
				
				// Mountains add 0.8 times their value scaled by mountainAdj. Rivers then carve out
				// twice their value, and the coast its grayscale.
				n += mountain*0.8f*mountainAdj;
				
				if (river) {
					n -= r*2;
				}
				if (coast) {
					n -= coastalShape;
				}
				
				
				//Add stone to high points.
				float stoneLevel = 0.4f+(1.0f-mountainAdj)*0.5f;
				// With mountainAdj 0.5 the thresholds are 0.65 and 0.45. Stone above the first
				// also raises the height: stone 0.75 adds 0.015*(0.1*10) = 0.015. The second
				// threshold marks stone without raising height, and only when mountainAdj exceeds
				// 0.6.
				float stoneLevel2 = 0.2f+(1.0f-mountainAdj)*0.5f;
				
				if (stone > stoneLevel) {
					n += 0.015f*((stone-stoneLevel)*10);
					stoneMap.SetPixel(x, y, Color.white);
				} else if (mountainAdj > 0.6 && stone > stoneLevel2) {
					stoneMap.SetPixel(x, y, Color.white);
				} else {
					stoneMap.SetPixel(x, y, Color.black);
				}
				
				
				if (dirt > 0.89f) {
					dirtMap.SetPixel(x, y, Color.white);
				} else {
					dirtMap.SetPixel(x, y, Color.black);
				}
				
				
				texture.SetPixel(x, y, new Color(n, n, n, 1.0f));
				mountainMap.SetPixel(x, y, new Color(mountain, mountain, mountain, 1.0f));
				rivers.SetPixel(x, y, new Color(r, r, r, 1.0f));
				if (river) riverSand.SetPixel(x, y, new Color(rsand, rsand, rsand, 1.0f));
				// The coastal value is added on top of the pixel already in riverSand, which with
				// river on is the river sand just written.
				if (coast) riverSand.SetPixel(x, y, riverSand.GetPixel(x, y)+new Color(coastalShape, coastalShape, coastalShape, 1.0f));
				treeMap.SetPixel(x, y, new Color(tree, tree, tree, 1.0f));
			}
		}
		// SetPixel only changes the CPU copy, so each texture is uploaded with Apply once after
		// the loop.
		texture.Apply();
		mountainMap.Apply();
		rivers.Apply();
		riverSand.Apply();
		treeMap.Apply();
		dirtMap.Apply();
		stoneMap.Apply();
	}
}
