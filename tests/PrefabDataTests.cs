// start/prefabs.txt, read through the scene builder, fills every slot the code reads.
using System;
using System.IO;
using System.Linq;
using Xunit;
using UnityEngine;

public class PrefabDataTests
{
	// The resourceObjects / materials indices the code names as literals in 001_part and 002_part:
	// `resourceObjects[N]`, `materials[N]`, `AddResource(N, ...)`, `ReduceResource(N, ...)`,
	// `resourceIndex == N` (the Random.Range draws 61-64 and 68-86 fall inside; 79 is drawn but never read).
	const string Used = "0-3 5-13 15 17-18 20 24-28 30-41 43-52 59-78 80-111 113-114 116 120 124-125";
	// Of those, the items units equip: GUIManager.Equipment.cs's equipment lists, UnitController.NudgeAndEquipOptimal/.ReEquipAndFindPath's tools.
	const string Equipped = "59-78 80-111 113-114 125";
	// Block codes in the world and its saves (ChunkManager.cs:440-540, 2687-2716).
	const string Blocks = "0-56 62-64";

	static int[] Indices(string ranges) => ranges.Split(' ').SelectMany(r =>
	{
		int[] ends = r.Split('-').Select(int.Parse).ToArray();
		return Enumerable.Range(ends[0], ends[ends.Length - 1] - ends[0] + 1);
	}).ToArray();

	[Fact]
	public void EveryIndexTheCodeUsesIsFilled()
	{
		SceneBuilder s = SceneBuilder.Build(Path.Combine(AppContext.BaseDirectory, "prefabs.txt"));
		ResourceManager rm = s.resourceMgr.Get<ResourceManager>();
		GUIManager gui = s.guiMgr.Get<GUIManager>();
		Resource Res(int i) => i < rm.resourceObjects.Length && rm.resourceObjects[i] != null ? rm.resourceObjects[i].GetComponent<Resource>() : null;

		foreach (int i in Indices(Used).Concat(gui.rawMatsSortType).Concat(gui.buildMatsSortType).Concat(gui.craftSortType)
			.Concat(gui.toolsSortType).Concat(gui.weaponsSortType).Concat(gui.armorSortType))
		{
			Assert.True(Res(i) != null && Res(i).resourceName != "", "resourceObjects[" + i + "]");
			Assert.Equal((i, i), (Res(i).resourceIndex, Res(i).objIndex));
		}
		foreach (int i in Indices(Equipped))
			Assert.True(rm.resourceObjects[i].GetComponent<Equipment>() != null, "Equipment on " + i);

		// Recipes: paired, of items that exist, made at a workshop (workshopTags[0] is read).
		foreach (Resource r in rm.resourceObjects.Where(t => t != null).Select(t => t.GetComponent<Resource>()))
		{
			Assert.Equal(r.resourceTypes.Length, r.resourceAmounts.Length);
			Assert.All(r.resourceTypes, t => Assert.NotNull(Res(t)));
			Assert.True(r.resourceTypes.Length == 0 || r.workshopTags.Length > 0, r.resourceName);
		}

		Assert.Equal(20, rm.buildObjects.Length);
		for (int i = 0; i < 20; i++)
		{
			BuildStructure b = rm.buildObjects[i].GetComponent<BuildStructure>();
			Assert.True(b.structureName != "" && b.resourceObjIndex == i, "buildObjects[" + i + "]");
			Assert.Equal(b.resourceTypes.Length, b.resourceAmounts.Length);
			Assert.All(b.resourceTypes, t => Assert.NotNull(Res(t)));
		}

		// Every block code has a Resource; a block built from an item gives that item back when dug.
		var blocks = s.chunkMgr.Get<ChunkManager>().blockObjects;
		foreach (int code in Indices(Blocks))
			Assert.NotNull(blocks[code].GetComponent<Resource>());
		foreach (Resource r in rm.resourceObjects.Where(t => t != null).Select(t => t.GetComponent<Resource>()).Where(r => r.block != 0))
			Assert.Equal(r.resourceIndex, blocks[Math.Abs(r.block)].GetComponent<Resource>().resourceIndex);
	}
}
