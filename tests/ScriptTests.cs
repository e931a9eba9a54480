// The 001_part scripts Unity attached in the scene and prefabs, in the scene the
// start program builds (FPS, lightflicker, particleDestroy; TerrainGen3 in its own scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;
using Object = UnityEngine.Object;

public class ScriptTests
{
	static Transform Clone(Transform prefab) => (Transform)Object.Instantiate(prefab, Vector3.zero, Quaternion.identity);

	[Fact]
	public void FpsWritesTheAverageRateEachIntervalAndNeedsAGUIText()
	{
		SceneBuilder s = Play.Scene();
		GUIText text = s.fps.Get<GUIText>();
		Play.Do("seconds 0.5");
		Assert.Equal("50.00", text.text);
		Host.Step = 0.04f;
		Play.Do("frames 1");
		Assert.Equal("50.00", text.text); // written only when the interval ends
		Play.Do("seconds 1.2");
		Assert.Equal("25.00", text.text);

		Host.Step = 0.02f;
		s = SceneBuilder.Build(Path.Combine(AppContext.BaseDirectory, "prefabs.txt"));
		Object.DestroyImmediate(s.fps.Get<GUIText>());
		Play.Do("frames 2");
		Assert.False(s.fps.Get<FPS>().enabled);
	}

	[Fact]
	public void StructureLightsFlickerBetweenTheirBoundsOutOfStep()
	{
		SceneBuilder s = Play.Scene();
		Transform[] builds = s.resourceMgr.Get<ResourceManager>().buildObjects;
		// The start campfire, a lamp post, a campfire and a second lamp post, cloned as the game places them.
		Light[] lights = new[] { 7, 9, 12, 9 }.Select(i => Clone(builds[i]).Find("Point light").light).ToArray();
		var seen = lights.Select(l => new List<float>()).ToArray();
		for (int f = 0; f < 100; f++)
		{
			Play.Do("frames 1");
			for (int i = 0; i < lights.Length; i++)
			{
				lightflicker flicker = lights[i].GetComponent<lightflicker>();
				Assert.InRange(lights[i].intensity, flicker.minIntensity, flicker.maxIntensity);
				seen[i].Add(lights[i].intensity);
			}
			Assert.Equal(lights.Length, lights.Select(l => l.intensity).Distinct().Count());
		}
		Assert.All(seen, values => Assert.True(values.Max() - values.Min() > 0.01f));
	}

	[Fact]
	public void ParticlesAreGoneTheirDelayAfterTheyAppear()
	{
		SceneBuilder s = Play.Scene();
		UnitManager units = s.unitMgr.Get<UnitManager>();
		UnitController miner = units.miner.GetComponent<UnitController>();
		Enemy wolf = units.wolf.GetComponent<Enemy>();
		Transform shrub = s.terrainMgr.Get<TerrainObjectManager>().shrubObject;
		Transform[] clones = new[] { miner.miningParticles, miner.bloodParticles, wolf.bloodParticles, wolf.bloodExplosion,
			wolf.raiseDeadParticles, shrub.GetComponent<Shrub>().shrubParticles }.Select(Clone).ToArray();
		float delay = clones[0].GetComponent<particleDestroy>().delay;
		Assert.All(clones, c => Assert.Equal(delay, c.GetComponent<particleDestroy>().delay));
		Play.Do(FormattableString.Invariant($"seconds {delay - 0.1f}"));
		Assert.All(clones, c => Assert.True(c != null));
		Play.Do("seconds 0.2");
		Assert.All(clones, c => Assert.True(c == null));
	}

	[Fact]
	public void TerrainGen3PrintsItsTimeAndPlacesCubesOnItsDensitySurface()
	{
		Host.Step = 0.02f; // as a scene from Play starts; a test before may have left another
		SceneBuilder s = SceneBuilder.BuildTerrainGen3();
		TerrainGen3 gen = s.terrainGen.Get<TerrainGen3>();
		gen.terrainBlocks = 2; // 2 x 2 of the scene's 4 x 4 blocks, quicker; block (1, 1) has both offsets
		TextWriter console = Console.Out;
		var printed = new StringWriter();
		Console.SetOut(printed);
		try { Play.Do("frames 2"); }
		finally { Console.SetOut(console); }
		// Each block's coroutine yields once and prints the seconds since Start.
		Assert.Equal(gen.terrainBlocks * gen.terrainBlocks, printed.ToString().Split('\n').Count(l => l.Trim() == 0.04f.ToString()));

		// Block (1, 1): a cube at each solid cell (density > 0) on its edge or beside an empty one;
		// density = 1 - 2 height / terrainHeight + Perlin, the cube's y the height.
		int size = gen.terrainSize, height = gen.terrainHeight;
		float d = gen.detailSize;
		var density = new float[size, height, size];
		for (int x = 0; x < size; x++)
			for (int y = 0; y < height; y++)
				for (int z = 0; z < size; z++)
					density[x, y, z] = 1 - 2 * ((float)y / height) + gen.Perlin((x + size) / d, y / d, (z + size) / d);
		bool Solid(int x, int y, int z) => density[x, y, z] > 0;
		var expected = new List<Vector3>();
		for (int x = 0; x < size; x++)
			for (int y = 0; y < height; y++)
				for (int z = 0; z < size; z++)
					if (Solid(x, y, z) && (x == 0 || y == 0 || z == 0 || x == size - 1 || y == height - 1 || z == size - 1
						|| !Solid(x - 1, y, z) || !Solid(x + 1, y, z) || !Solid(x, y - 1, z) || !Solid(x, y + 1, z) || !Solid(x, y, z - 1) || !Solid(x, y, z + 1)))
						expected.Add(new Vector3(x + size, y, z + size));
		var cubes = Host.SceneObjects.Where(g => g.name == "cube(Clone)").Select(g => g.transform.position).ToList();
		Assert.Equal(expected, cubes.Where(p => p.x >= size && p.z >= size).OrderBy(p => p.x).ThenBy(p => p.y).ThenBy(p => p.z));
		// A terrain, not a slab: its surface height varies.
		Assert.True(expected.GroupBy(p => (p.x, p.z)).Select(column => column.Max(p => p.y)).Distinct().Count() > 3);
	}
}
