/*
 * Plain holder for one chunk's per-block arrays, whole-chunk stone/air flags and its scene
 * transforms.
 */
using UnityEngine;
using System.Collections.Generic;
using CoherentNoise.Generation.Fractal;
using CoherentNoise;

public class ChunkData {

	public int[,,] blockType;
	public float[,,] blockHP;
	public bool[,,] beingWorked; // being prepared
	public bool[,,] isRoad;
	public bool[,,] isHall;
	public bool[,,] isFarm;
	public bool[,,] closedNode; // for A*

	public bool fullStone;
	public bool fullAir;

	public Transform chunkObj;
	public List<Transform> childObjects;


	/// <summary>
	/// Allocates nothing, so every array and the child list stay null until assigned.
	/// </summary>
	public ChunkData() {
	}
}
