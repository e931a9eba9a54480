/*
 * Keeps the player's work orders for a block world and hands them out to workers. Build and mine
 * orders are parallel lists of chunk and block coordinates. Farm, stockpile, road and hall orders
 * are separate zone objects that each carry a Designation component. A selection pass turns a
 * dragged box size into offsets in selectedBlocks, and a close pass turns those offsets into chunk
 * and block pairs, filters them against the world's block codes and redraws a voxel outline mesh.
 * Workers call FindDesignation to get a target and an index into these lists, and BuildBlock or
 * MineBlock then removes that entry and shifts every other worker's stored index. Zones also set
 * road, hall and farm flags in the ChunkManager's chunk array, and SaveGame and LoadGame write and
 * read all of this in one fixed order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using CoherentNoise;
using CoherentNoise.Generation;

/// <summary>
/// Scene component that owns every designation list. Other components reach it through its
/// Transform, which is also the value that workers store as workingDesignation when they work on
/// build or mine orders.
/// </summary>
public class DesignManager : MonoBehaviour {
    /// <summary>
    /// Farm zones in registration order. Each zone's Designation.designerIndex must equal its
    /// position here, and RemoveDesignation renumbers the indices to keep that true.
    /// </summary>
    public List<Transform> farmZones;
    public List<Transform> stockPileZones;
    public List<Transform> roadZones;
    public Transform hallZone;
    /// <summary>
    /// buildChunks, buildBlocks and buildTiles are parallel lists: entry i of each describes the
    /// same pending block. Every add and remove touches all three together so that they keep the
    /// same length and order.
    /// </summary>
    public List<Vector3> buildChunks;
    /// <summary>
    /// Block coordinates within their chunk. x is kept in 0..chunkSizeX-1 and z in 0..chunkSizeZ-1,
    /// and any positive y is folded into the chunk's y when the entry is added.
    /// </summary>
    public List<Vector3> buildBlocks;
    /// <summary>
    /// Tile code to place at the matching build entry. BuildBlock reads it to pick which material
    /// slot to spend, and CheckBuildResources reads it to test stock.
    /// </summary>
    public List<int> buildTiles;
    public List<Transform> builders;
    /// <summary>
    /// mineChunks and mineBlocks are parallel lists like the build lists, but with no tile list.
    /// </summary>
    public List<Vector3> mineChunks;
    public List<Vector3> mineBlocks;
    public List<Transform> miners;
    /// <summary>
    /// Entry 0 holds the world position of the selection's start cell. Every later entry is an
    /// integer offset from that start cell, so consumers loop from index 1.
    /// </summary>
    public List<Vector3> selectedBlocks;
    /// <summary>
    /// Trees picked by the current chop box. The list is read after
    /// TerrainObjectManager.CheckChopDesignation runs and is cleared when the box closes.
    /// </summary>
    public List<Transform> selectedTrees;
    /// <summary>
    /// Road gizmo lists. RemoveDesignation takes a road zone's edge and meet gizmos back out of
    /// these lists, and ParseHall registers one gizmo per hall block in hallRoads.
    /// </summary>
    public List<Transform> edgeRoads;
    public List<Transform> hallRoads;
    public Transform buildObject;
    public Transform buildSelector;
    public Transform mineObject;
    public Transform mineSelector;
    public Transform chunkMgrObj;
    public Transform resourceMgrObj;
    public Transform worldMgrObj;
    public Transform terrainMgrObj;
    /// <summary>
    /// Box size seen by the last selection pass. A new size triggers a rebuild of selectedBlocks,
    /// and setting x to -1000 forces the next pass to rebuild even if the size is unchanged.
    /// </summary>
    public Vector3 lastSize;
    /// <summary>
    /// Blocks per chunk along x and z. They are used to wrap block offsets into neighbouring chunks
    /// and to place outline cubes, so they must match the ChunkManager's chunks.
    /// </summary>
    public int chunkSizeX;
    public int chunkSizeZ;
    /// <summary>
    /// World size in chunks, copied from ChunkManager by Init and used to centre the outline meshes
    /// on the world origin.
    /// </summary>
    public int worldSizeX;
    public int worldSizeY;
    public int worldSizeZ;
    /// <summary>
    /// True while Left Alt and Left Shift are both held during a selection. It then makes the close
    /// pass delete matching orders instead of adding new ones.
    /// </summary>
    public bool buildRemove;
    public Material buildTexture;
    public Material mineTexture;
    public Material chopTexture;
    public Material removeTexture;
    public Transform farmDesignation;
    public Transform roadDesignation;
    public Transform hallDesignation;
    /// <summary>
    /// Scratch vertex and index buffers that CreateVoxelMesh appends to. Each mesh rebuild clears
    /// them first and copies them into its mesh afterwards.
    /// </summary>
    public List<Vector3> newVertices;
    public List<int> newTriangles;
    public Transform debugGizmo;

    void Start () {

    }

    void Update () {

    }

    /// <summary>
    /// Must run before any designation mesh is rebuilt, because the cube positions are centred
    /// using worldSizeX/Y/Z.
    /// </summary>
    public void Init() {
        worldSizeX = (int)chunkMgrObj.GetComponent<ChunkManager>().worldSize.x;
        worldSizeY = (int)chunkMgrObj.GetComponent<ChunkManager>().worldSize.y;
        worldSizeZ = (int)chunkMgrObj.GetComponent<ChunkManager>().worldSize.z;
    }

    /// <summary>
    /// Chop selection only chooses the mode and the box material here. The trees themselves are
    /// gathered when CloseChopSelection reads the box bounds.
    /// </summary>
    public void SelectingChopArea(Vector3 size, Vector3 startChunk, Vector3 startBlock, Transform boxSelector) {
        // Holding Left Alt and Left Shift together switches to remove mode and shows the remove
        // material.
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift)) {
            buildRemove = true;
            boxSelector.renderer.material = removeTexture;
        }
        else {
            buildRemove = false;
            boxSelector.renderer.material = chopTexture;
        }
    }

    /// <summary>
    /// Called every frame while a build box is dragged. It picks the mode from the modifier keys
    /// and, only when the size or the key state has changed, refills selectedBlocks with integer
    /// offsets for the chosen shape.
    /// </summary>
    public void SelectingBuildArea(Vector3 size, Vector3 startChunk, Vector3 startBlock, Transform boxSelector) {
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift)) {
            buildRemove = true;
            boxSelector.renderer.material = removeTexture;
        }
        else {
            buildRemove = false;
            boxSelector.renderer.material = buildTexture;
        }
        // Pressing or releasing any modifier changes the shape even if the box size does not
        // change, so lastSize is spoiled to force the rebuild below.
        if (Input.GetKeyDown(KeyCode.LeftAlt) || Input.GetKeyUp(KeyCode.LeftAlt)
        || Input.GetKeyDown(KeyCode.LeftControl) || Input.GetKeyUp(KeyCode.LeftControl)
        || Input.GetKeyDown(KeyCode.LeftShift) || Input.GetKeyUp(KeyCode.LeftShift)) {
            lastSize.x = -1000.0f;
        }

        if (size != lastSize) {
            selectedBlocks.Clear();
            // Entry 0 is the start cell's world position. The outline mesh is built around it, and
            // the close pass skips it.
            selectedBlocks.Add(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(startChunk, startBlock));
            // Left Alt alone gives hollow walls. A cell is kept when its x or z is on the first or
            // last layer, for every y. For a size of (3,1,3) the nine cells lose only the centre
            // (1,0,1), leaving 8.
            if (Input.GetKey(KeyCode.LeftAlt) && !buildRemove) {
                boxSelector.GetComponent<MeshRenderer>().renderer.enabled = false;
                buildSelector.GetComponent<MeshRenderer>().renderer.enabled = true;
                // Each axis counts from 0 toward the signed size in steps of one, so it visits
                // |size| values. For example, size.x = -3 gives x = 0, -1, -2, and a size of 0 on
                // any axis adds no cells.
                for (int x = 0; x != size.x; x = x) {
                    for (int y = 0; y != size.y; y = y) {
                        for (int z = 0; z != size.z; z = z) {
                            // Mathf.Abs lets the far wall be found for negative sizes too. With
                            // size.z = -3 the last layer is z = -2, and |-2| == 3 - 1.
                            if (z == 0 || Mathf.Abs(z) == Mathf.Abs(size.z) - 1
                            || x == 0 || Mathf.Abs(x) == Mathf.Abs(size.x) - 1) {
                                selectedBlocks.Add(new Vector3(x, y, z));
                            }
                            if (size.z < 0) {
                                z--;
                            }
                            else {
                                z++;
                            }
                        }
                        if (size.y < 0) {
                            y--;
                        }
                        else {
                            y++;
                        }
                    }
                    if (size.x < 0) {
                        x--;
                    }
                    else {
                        x++;
                    }
                }
            }
            else if (Input.GetKey(KeyCode.LeftShift) && !buildRemove) {
                boxSelector.GetComponent<MeshRenderer>().renderer.enabled = false;
                buildSelector.GetComponent<MeshRenderer>().renderer.enabled = true;
                // Comparing absolute sizes picks the drag direction whatever its sign.
                if (Mathf.Abs(size.x) > Mathf.Abs(size.z)) {
                    for (int x = 0; x != size.x; x = x) {
                        for (int y = 0; y != size.y; y = y) {
                            selectedBlocks.Add(new Vector3(x, y, 0));
                            if (size.y < 0) {
                                y--;
                            }
                            else {
                                y++;
                            }
                        }
                        if (size.x < 0) {
                            x--;
                        }
                        else {
                            x++;
                        }
                    }
                }
                else {
                    for (int z = 0; z != size.z; z = z) {
                        for (int y = 0; y != size.y; y = y) {
                            selectedBlocks.Add(new Vector3(0, y, z));
                            if (size.y < 0) {
                                y--;
                            }
                            else {
                                y++;
                            }
                        }
                        if (size.z < 0) {
                            z--;
                        }
                        else {
                            z++;
                        }
                    }
                }
            }
            else if (Input.GetKey(KeyCode.LeftControl) && !buildRemove) {
                boxSelector.GetComponent<MeshRenderer>().renderer.enabled = false;
                buildSelector.GetComponent<MeshRenderer>().renderer.enabled = true;
                if (Mathf.Abs(size.x) > Mathf.Abs(size.z)) {
                    // The step is two, so the exit test must also catch overshoot. With size.x = 5
                    // the loop adds 0, 2 and 4, then x becomes 6 and breaks. With size.x = 4 it
                    // adds 0 and 2, then stops when x equals 4.
                    for (int x = 0; x != size.x; x = x) {
                        selectedBlocks.Add(new Vector3(x, 0, 0));
                        if (size.x < 0) {
                            x -= 2;
                            if (x < size.x) break;
                        }
                        else {
                            x += 2;
                            if (x > size.x) break;
                        }
                    }
                }
                else {
                    for (int z = 0; z != size.z; z = z) {
                        selectedBlocks.Add(new Vector3(0, 0, z));
                        if (size.z < 0) {
                            z -= 2;
                            if (z < size.z) break;
                        }
                        else {
                            z += 2;
                            if (z > size.z) break;
                        }
                    }
                }
            }
            else {
                boxSelector.GetComponent<MeshRenderer>().renderer.enabled = true;
                buildSelector.GetComponent<MeshRenderer>().renderer.enabled = false;
                for (int x = 0; x != size.x; x = x) {
                    for (int y = 0; y != size.y; y = y) {
                        for (int z = 0; z != size.z; z = z) {
                            selectedBlocks.Add(new Vector3(x,y,z));
                            if (size.z < 0) {
                                z--;
                            }
                            else {
                                z++;
                            }
                        }
                        if (size.y < 0) {
                            y--;
                        }
                        else {
                            y++;
                        }
                    }
                    if (size.x < 0) {
                        x--;
                    }
                    else {
                        x++;
                    }
                }
            }
            // Shaped selections are drawn with the custom mesh. This is skipped when Alt and Shift
            // are held together, because that is remove mode, which keeps the plain box.
            if (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.LeftControl)) {
                if (!Input.GetKey(KeyCode.LeftAlt) || !Input.GetKey(KeyCode.LeftShift)) {
                    RebuildSelectionMesh(1);
                }
            }
            // Storing the size makes later frames with the same size and the same keys leave
            // selectedBlocks untouched.
            lastSize = size;
        }
    }

    /// <summary>
    /// Mine selection always uses the full solid box. Only the material and the remove flag depend
    /// on the modifier keys.
    /// </summary>
    public void SelectingMineArea(Vector3 size, Vector3 startChunk, Vector3 startBlock, Transform boxSelector) {
        if (Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.LeftShift)) {
            buildRemove = true;
            boxSelector.renderer.material = removeTexture;
        }
        else {
            buildRemove = false;
            boxSelector.renderer.material = mineTexture;
        }
        // The list is rebuilt only when the dragged size changes. The loops follow the same signed
        // stepping as the build selection.
        if (size != lastSize) {
            selectedBlocks.Clear();
            selectedBlocks.Add(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(startChunk, startBlock));
            boxSelector.GetComponent<MeshRenderer>().renderer.enabled = true;
            mineSelector.GetComponent<MeshRenderer>().renderer.enabled = false;
            for (int x = 0; x != size.x; x = x) {
                for (int y = 0; y != size.y; y = y) {
                    for (int z = 0; z != size.z; z = z) {
                        selectedBlocks.Add(new Vector3(x, y, z));
                        if (size.z < 0) {
                            z--;
                        }
                        else {
                            z++;
                        }
                    }
                    if (size.y < 0) {
                        y--;
                    }
                    else {
                        y++;
                    }
                }
                if (size.x < 0) {
                    x--;
                }
                else {
                    x++;
                }
            }
            lastSize = size;
        }
    }

    /// <summary>
    /// Takes a worker off the list for its profession. Builders and miners are removed from this
    /// manager's lists, and a farmer is asked to be removed from every farm zone, since this
    /// manager does not track which zone the farmer works in.
    /// </summary>
    public void RemoveWorker(Transform worker) {
        // Profession strings must match exactly. A worker with any other profession is ignored.
        if (worker.GetComponent<UnitController>().profession == "Builder") {
            if (builders.Count > 0) {
                for (int x = 0; x < builders.Count; x++) {
                    if (builders[x] == worker) {
                        builders.RemoveAt(x);
                        return;
                    }
                }
            }
        }
        else if (worker.GetComponent<UnitController>().profession == "Miner") {
            if (miners.Count > 0) {
                for (int x = 0; x < miners.Count; x++) {
                    if (miners[x] == worker) {
                        miners.RemoveAt(x);
                        return;
                    }
                }
            }
        }
        else if (worker.GetComponent<UnitController>().profession == "Farmer") {
            for (int x = 0; x < farmZones.Count; x++) {
                farmZones[x].GetComponent<Designation>().RemoveWorker(worker);
            }
        }
    }

    /// <summary>
    /// Registers a builder or miner at most once. Any other profession is ignored. FindBuildingWork
    /// and FindMiningWork call this after a unit accepts work.
    /// </summary>
    public void AddWorker(Transform worker) {
        if (worker.GetComponent<UnitController>().profession == "Builder") {
            if (builders.Count > 0) {
                for (int x = 0; x < builders.Count; x++) {
                    if (builders[x] == worker) {
                        return;
                    }
                }
            }
            builders.Add(worker);
        }
        else if (worker.GetComponent<UnitController>().profession == "Miner") {
            if (miners.Count > 0) {
                for (int x = 0; x < miners.Count; x++) {
                    if (miners[x] == worker) {
                        return;
                    }
                }
            }
            miners.Add(worker);
        }
    }

    /// <summary>
    /// Applies the chop box. Every tree in selectedTrees after the bounds check is added to, or in
    /// remove mode removed from, the TerrainObjectManager's chop queue by tree index. The box
    /// object is then destroyed.
    /// </summary>
    public void CloseChopSelection(Vector3 startChunk, Vector3 startBlock, Transform currentSelectBox) {
        if (buildRemove) {
            terrainMgrObj.GetComponent<TerrainObjectManager>().CheckChopDesignation(currentSelectBox.collider.bounds);
            for (int x = 0; x < selectedTrees.Count; x++) {
                terrainMgrObj.GetComponent<TerrainObjectManager>().RemoveFromChopQueue(
                    selectedTrees[x].GetComponent<TreeFlora>().treeIndex);
            }
        }
        else {
            terrainMgrObj.GetComponent<TerrainObjectManager>().CheckChopDesignation(currentSelectBox.collider.bounds);
            for (int x = 0; x < selectedTrees.Count; x++) {
                terrainMgrObj.GetComponent<TerrainObjectManager>().AddToChopQue(
                    selectedTrees[x].GetComponent<TreeFlora>().treeIndex);
            }
        }
        // Clearing here keeps trees from this box out of the next chop selection.
        selectedTrees.Clear();
        Destroy(currentSelectBox.gameObject);
    }

    /// <summary>
    /// Turns the closed build box into build orders. Each offset in selectedBlocks is added to
    /// startBlock and wrapped into chunk and block coordinates, then either removed from or added
    /// to the parallel build lists. The lists are then filtered and the outline is redrawn.
    /// </summary>
    public void CloseBuildSelection(Vector3 startChunk, Vector3 startBlock, int tile, Transform currentSelectBox) {

        Vector3 chunk;
        Vector3 blockPosition;
        if (buildRemove) {
            // Index 0 is the start world position, not an offset, so it is skipped.
            for (int x = 1; x < selectedBlocks.Count; x++) {
                blockPosition = startBlock + selectedBlocks[x];
                chunk = startChunk;
                // x wraps into 0..chunkSizeX-1 by stepping the chunk. With chunkSizeX = 32,
                // startBlock.x = 30 and offset 4, the sum 34 becomes chunk x + 1 and block 2. An
                // offset of -32 from block 30 gives -2, which becomes chunk x - 1 and block 30.
                while (blockPosition.x > chunkSizeX - 1) {
                    chunk.x++;
                    blockPosition.x -= chunkSizeX;
                }
                while (blockPosition.x < 0) {
                    chunk.x--;
                    blockPosition.x += chunkSizeX;
                }
                // Only a positive y is folded, and all of it moves into chunk.y, so chunks are one
                // block high along y as the code treats them.
                if (blockPosition.y > 0) {
                    chunk.y += blockPosition.y;
                    blockPosition.y = 0;
                }
                while (blockPosition.z > chunkSizeZ - 1) {
                    chunk.z++;
                    blockPosition.z -= chunkSizeZ;
                }
                while (blockPosition.z < 0) {
                    chunk.z--;
                    blockPosition.z += chunkSizeZ;
                }
                // An order matches only when both its block and its chunk are equal, since the
                // same block coordinates occur in every chunk.
                for (int y = 0; y < buildBlocks.Count; y++) {
                    if (blockPosition == buildBlocks[y] && chunk == buildChunks[y]) {
                        // Before the entry is removed, builders on this manager's orders with a
                        // larger index are moved down one to follow the shift. A builder on
                        // exactly this entry is set to idle if it was working or walking.
                        for (int i = 0; i < builders.Count; i++) {
                            if (builders[i].GetComponent<UnitController>().workingDesignation == transform) {
                                if (builders[i].GetComponent<UnitController>().designationBlock > y) {
                                    builders[i].GetComponent<UnitController>().designationBlock--;
                                }
                                else if (builders[i].GetComponent<UnitController>().designationBlock == y) {
                                    if (builders[i].GetComponent<UnitController>().action == "working" ||
                                        builders[i].GetComponent<UnitController>().action == "walking") {
                                        builders[i].GetComponent<UnitController>().action = "idle";
                                    }
                                }
                            }
                        }
                        // All three parallel lists drop the same index together so that they stay
                        // aligned.
                        buildBlocks.RemoveAt(y);
                        buildChunks.RemoveAt(y);
                        buildTiles.RemoveAt(y);
                    }
                }
            }
        }
        else {
            for (int x = 1; x < selectedBlocks.Count; x++) {
                blockPosition = startBlock + selectedBlocks[x];
                chunk = startChunk;
                while (blockPosition.x > chunkSizeX - 1) {
                    chunk.x++;
                    blockPosition.x -= chunkSizeX;
                }
                while (blockPosition.x < 0) {
                    chunk.x--;
                    blockPosition.x += chunkSizeX;
                }
                if (blockPosition.y > 0) {
                    chunk.y += blockPosition.y;
                    blockPosition.y = 0;
                }
                while (blockPosition.z > chunkSizeZ - 1) {
                    chunk.z++;
                    blockPosition.z -= chunkSizeZ;
                }
                while (blockPosition.z < 0) {
                    chunk.z--;
                    blockPosition.z += chunkSizeZ;
                }
                // A cell already ordered keeps its first tile, so reselecting an area never
                // duplicates entries.
                bool exists = false;
                for (int y = 0; y < buildBlocks.Count; y++) {
                    if (blockPosition == buildBlocks[y] && chunk == buildChunks[y]) {
                        exists = true;
                    }
                }
                if (!exists) {
                    buildChunks.Add(chunk);
                    buildBlocks.Add(blockPosition);
                    buildTiles.Add(tile);
                }
            }
        }
        // The selection offsets and the shaped preview mesh are dropped before filtering, so the
        // next drag starts empty.
        selectedBlocks.Clear();
        buildSelector.GetComponent<MeshFilter>().mesh.Clear();
        // Filtering runs before the redraw so the outline shows only the orders that survive.
        ParseDesignation(1);
        RebuildDesignationMesh(1);
        Destroy(currentSelectBox.gameObject);
    }

    /// <summary>
    /// Same wrapping and add or remove logic as CloseBuildSelection, applied to the mine lists,
    /// with no tile stored.
    /// </summary>
    public void CloseMineSelection(Vector3 startChunk, Vector3 startBlock, Transform currentSelectBox) {
        
        Vector3 chunk;
        Vector3 blockPosition;
        if (buildRemove) {
            for (int x = 1; x < selectedBlocks.Count; x++) {
                blockPosition = startBlock + selectedBlocks[x];
                chunk = startChunk;
                while (blockPosition.x > chunkSizeX - 1) {
                    chunk.x++;
                    blockPosition.x -= chunkSizeX;
                }
                while (blockPosition.x < 0) {
                    chunk.x--;
                    blockPosition.x += chunkSizeX;
                }
                if (blockPosition.y > 0) {
                    chunk.y += blockPosition.y;
                    blockPosition.y = 0;
                }
                while (blockPosition.z > chunkSizeZ - 1) {
                    chunk.z++;
                    blockPosition.z -= chunkSizeZ;
                }
                while (blockPosition.z < 0) {
                    chunk.z--;
                    blockPosition.z += chunkSizeZ;
                }
                for (int y = 0; y < mineBlocks.Count; y++) {
                    if (blockPosition == mineBlocks[y] && chunk == mineChunks[y]) {
                        for (int i = 0; i < miners.Count; i++) {
                            if (miners[i].GetComponent<UnitController>().workingDesignation == transform) {
                                if (miners[i].GetComponent<UnitController>().designationBlock > y) {
                                    miners[i].GetComponent<UnitController>().designationBlock--;
                                }
                                else if (miners[i].GetComponent<UnitController>().designationBlock == y) {
                                    if (miners[i].GetComponent<UnitController>().action == "working" ||
                                        miners[i].GetComponent<UnitController>().action == "walking") {
                                        miners[i].GetComponent<UnitController>().action = "idle";
                                    }
                                }
                            }
                        }
                        mineBlocks.RemoveAt(y);
                        mineChunks.RemoveAt(y);
                    }
                }
            }
        }
        else {
            for (int x = 1; x < selectedBlocks.Count; x++) {
                blockPosition = startBlock + selectedBlocks[x];
                chunk = startChunk;
                while (blockPosition.x > chunkSizeX - 1) {
                    chunk.x++;
                    blockPosition.x -= chunkSizeX;
                }
                while (blockPosition.x < 0) {
                    chunk.x--;
                    blockPosition.x += chunkSizeX;
                }
                if (blockPosition.y > 0) {
                    chunk.y += blockPosition.y;
                    blockPosition.y = 0;
                }
                while (blockPosition.z > chunkSizeZ - 1) {
                    chunk.z++;
                    blockPosition.z -= chunkSizeZ;
                }
                while (blockPosition.z < 0) {
                    chunk.z--;
                    blockPosition.z += chunkSizeZ;
                }
                bool exists = false;
                for (int y = 0; y < mineBlocks.Count; y++) {
                    if (blockPosition == mineBlocks[y] && chunk == mineChunks[y]) {
                        exists = true;
                    }
                }
                // A cell inside any farm zone counts as already taken and is not queued for
                // mining.
                if (farmZones.Count > 0) {
                    for (int i = 0; i < farmZones.Count; i++) {
                        if (farmZones[i].GetComponent<Designation>().CheckDuplicateZone(chunk, blockPosition)) {
                            exists = true;
                        }
                    }
                }
                if (!exists) {
                    mineChunks.Add(chunk);
                    mineBlocks.Add(blockPosition);
                }
            }
        }
        selectedBlocks.Clear();
        buildSelector.GetComponent<MeshFilter>().mesh.Clear();
        // Mine orders are filtered and redrawn as type 2.
        ParseDesignation(2);
        RebuildDesignationMesh(2);
        Destroy(currentSelectBox.gameObject);
    }

    /// <summary>
    /// Drops orders that cannot be carried out, checked against block codes from ChunkManager. Type
    /// 1 filters build orders and type 2 filters mine orders. Afterwards each list is cut to at
    /// most 1000 entries.
    /// </summary>
    public void ParseDesignation(int type) {
        if (type == 1) {
            for (int x = 0; x < buildChunks.Count; x++) {
                bool removeMe = false;
                // Build orders in chunks at or above WorldManager.worldSizeY - 3 are removed
                // outright.
                if (buildChunks[x].y < worldMgrObj.GetComponent<WorldManager>().worldSizeY - 3) {
                    int designBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                        buildChunks[x], buildBlocks[x], Vector3.zero);
                    int belowBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                        buildChunks[x], buildBlocks[x], Vector3.down);
                    int aboveBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                        buildChunks[x], buildBlocks[x], Vector3.up);
                    // While F3 is held, the rule changes: any cell whose code is not -99 is
                    // dropped.
                    if (Input.GetKey(KeyCode.F3)) {
                        if (designBlock != -99) {
                            removeMe = true;
                        }
                    }
                    else if (designBlock != 0 && designBlock != -99 && designBlock != 80 ||
                        (belowBlock > -60 && belowBlock < -40 || aboveBlock == 80)) {
                        removeMe = true;
                    }
                    Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(buildChunks[x], buildBlocks[x]);
                    // A downward pick starts 0.6 above the cell's world position. If the first
                    // block hit has code 62, 63 or 64, the order is dropped.
                    Vector3[] picked = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(worldPos.x, worldPos.y + 0.6f, worldPos.z), Vector3.down, false);
                    designBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(picked[0], picked[1], Vector3.zero);
                    if(designBlock > 61 && designBlock < 65)
                        removeMe = true;
                }
                else {
                    removeMe = true;
                }
                if (removeMe) {
                    buildChunks.RemoveAt(x);
                    buildBlocks.RemoveAt(x);
                    buildTiles.RemoveAt(x);
                    // Stepping back after RemoveAt makes the next pass look at the entry that
                    // moved into this index, so no entry is skipped.
                    x--;
                }
            }
            // The message is shown once per pass, before trimming. The trim then removes the
            // newest entries from the end until 1000 remain.
            if (buildBlocks.Count > 1000) {
                worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().AddTextLine(
                    "Designation cannot exceed 1000 blocks. Designation truncated.");
            }
            while (buildBlocks.Count > 1000) {
                buildBlocks.RemoveAt(buildBlocks.Count - 1);
                buildChunks.RemoveAt(buildChunks.Count - 1);
                buildTiles.RemoveAt(buildTiles.Count - 1);
            }
        }
        else if (type == 2) {
            for (int x = 0; x < mineChunks.Count; x++) {
                bool removeMe = false;
                // Mine orders in chunk layer 0 or below are always removed.
                if (mineChunks[x].y > 0) {
                    Vector3 worldPos = chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(mineChunks[x], mineBlocks[x]);
                    Vector3[] picked = chunkMgrObj.GetComponent<ChunkManager>().Pick(new Vector3(worldPos.x, worldPos.y + 0.6f, worldPos.z), Vector3.down, false);
                    int designBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(picked[0], picked[1], Vector3.zero);
                    if(designBlock > 61 && designBlock < 65)
                        removeMe = true;
                    designBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(mineChunks[x], mineBlocks[x], Vector3.zero);
                    int aboveBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(mineChunks[x], mineBlocks[x], Vector3.up);
                    // The cell itself cannot have code 0, -99, 80 or -98, and the block above
                    // cannot have code -98, 80 or -97.
                    if (designBlock == 0 || designBlock == -99 || designBlock == 80 || designBlock == -98
                    || aboveBlock == -98 || aboveBlock == 80 || aboveBlock == -97) {
                        removeMe = true;
                    }
                    // Cells flagged as road or hall in the chunk array cannot be mined.
                    if (chunkMgrObj.GetComponent<ChunkManager>().chunkArray[
                        (int)mineChunks[x].x, (int)mineChunks[x].y, (int)mineChunks[x].z].isRoad[
                        (int)mineBlocks[x].x, (int)mineBlocks[x].y, (int)mineBlocks[x].z]) {
                        removeMe = true;
                    }
                    if (chunkMgrObj.GetComponent<ChunkManager>().chunkArray[
                        (int)mineChunks[x].x, (int)mineChunks[x].y, (int)mineChunks[x].z].isHall[
                        (int)mineBlocks[x].x, (int)mineBlocks[x].y, (int)mineBlocks[x].z]) {
                        removeMe = true;
                    }
                }
                else {
                    removeMe = true;
                }
                if (removeMe) {
                    mineChunks.RemoveAt(x);
                    mineBlocks.RemoveAt(x);
                    x--;
                }
            }
            // Mine orders share the 1000-entry cap, trimmed from the end in the same way.
            if (mineBlocks.Count > 1000) {
                worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().AddTextLine(
                    "Designation cannot exceed 1000 blocks. Designation truncated.");
            }
            while (mineBlocks.Count > 1000) {
                mineBlocks.RemoveAt(mineBlocks.Count - 1);
                mineChunks.RemoveAt(mineChunks.Count - 1);
            }
        }
    }

    /// <summary>
    /// Builds the shaped preview mesh from selectedBlocks. Type 1 draws on buildSelector and type 2
    /// on mineSelector. A face is drawn only when the neighbouring offset on that side is not also
    /// selected, so shared inner walls are left out.
    /// </summary>
    public void RebuildSelectionMesh(int type) {
        Transform selector = null;
        if (type == 1) {
            selector = buildSelector;
        }
        else if (type == 2) {
            selector = mineSelector;
        }

        // A fresh Mesh replaces the old one on the filter, and the shared scratch buffers are
        // emptied before cubes are appended.
        selector.GetComponent<MeshFilter>().mesh.Clear();
        Mesh voxelMesh = new Mesh();
        selector.GetComponent<MeshFilter>().mesh = voxelMesh;

        newVertices.Clear();
        newTriangles.Clear();

        // Cubes are placed relative to the start cell's world position, pulled back 0.1 on each
        // axis. Offset (2,0,1) is therefore drawn at start - 0.1 + (0.4, 0, 0.2), because each
        // block is 0.2 units wide.
        Vector3 position = selectedBlocks[0] - new Vector3(0.1f, 0.1f, 0.1f);
        for (int x = 1; x < selectedBlocks.Count; x++) {
            bool top = true;
            bool wF = true;
            bool wB = true;
            bool wL = true;
            bool wR = true;
            // Every pair of selected offsets is compared, so the cost grows with the square of the
            // selection size. Only the top face and the four side faces are tested, and
            // CreateVoxelMesh never draws a bottom face.
            for (int y = 1; y < selectedBlocks.Count; y++) {
                Vector3 pos = selectedBlocks[y];
                if (selectedBlocks[x] + Vector3.left == pos) {
                    wL = false;
                }
                else if (selectedBlocks[x] + Vector3.right == pos) {
                    wR = false;
                }
                else if (selectedBlocks[x] + Vector3.up == pos) {
                    top = false;
                }
                else if (selectedBlocks[x] + Vector3.forward == pos) {
                    wF = false;
                }
                else if (selectedBlocks[x] + Vector3.back == pos) {
                    wB = false;
                }
            }
            CreateVoxelMesh(position + selectedBlocks[x] * 0.2f, top, wB, wF, wL, wR);
        }

        // The arrays are assigned only after all cubes are appended, and normals and bounds are
        // recalculated from them.
        voxelMesh.vertices = newVertices.ToArray();
        voxelMesh.triangles = newTriangles.ToArray();
        voxelMesh.RecalculateNormals();
        voxelMesh.RecalculateBounds();
    }

    /// <summary>
    /// Checks a road zone and then claims its cells. Each block is wrapped into 0..31 of a
    /// neighbouring chunk and written back to the zone. The whole zone is rejected if any cell
    /// fails. Only after every cell has passed are the isRoad flags set and the road links
    /// computed.
    /// </summary>
    public bool ParseRoad(Transform zone) {
        for (int x = 0; x < zone.GetComponent<Designation>().blocks.Count; x++) {
            Vector3 chunk = zone.GetComponent<Designation>().chunks[x];
            Vector3 block = zone.GetComponent<Designation>().blocks[x];
            // This wrapping uses a fixed 32 for x and z rather than chunkSizeX and chunkSizeZ. For
            // example, block x = -3 becomes chunk x - 1 and block 29.
            while (block.x < 0) {
                chunk.x--; block.x = 32 + block.x;
            }
            while (block.x > 31) {
                chunk.x++; block.x = block.x - 32;
            }
            // Any nonzero y, negative or positive, is moved into chunk.y and the block y becomes
            // 0.
            while (block.y < 0) {
                chunk.y += block.y; block.y = 0;
            }
            while (block.y > 0) {
                chunk.y += block.y; block.y = 0;
            }
            while (block.z < 0) {
                chunk.z--; block.z = 32 + block.z;
            }
            while (block.z > 31) {
                chunk.z++; block.z = block.z - 32;
            }
            // The normalised coordinates are stored back into the zone before validation, so they
            // remain even if the road is rejected.
            zone.GetComponent<Designation>().blocks[x] = block;
            zone.GetComponent<Designation>().chunks[x] = chunk;
            int topBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.zero);
            int aboveBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.up);
            // A road cell's own code must be from 1 to 39, and the block above must have code 0,
            // -99, -98 or -97.
            if (topBlock < 1 || topBlock > 39 || aboveBlock != 0 && aboveBlock != -99 && aboveBlock != -98 && aboveBlock != -97) {
                worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Invalid road designation.");
                // Returning here leaves the chunk flags untouched, because no isRoad flag has been
                // set yet.
                return false;
            }
        }
        for (int x = 0; x < zone.GetComponent<Designation>().blocks.Count; x++) {
            Vector3 chunk = zone.GetComponent<Designation>().chunks[x];
            Vector3 block = zone.GetComponent<Designation>().blocks[x];
            chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].isRoad[
                (int)block.x, (int)block.y, (int)block.z] = true;
        }
        // The zone gets both manager references before GetWorldRoads and GetHallRoads run.
        zone.GetComponent<Designation>().chunkMgrObj = chunkMgrObj;
        zone.GetComponent<Designation>().designMgrObj = transform;
        zone.GetComponent<Designation>().GetWorldRoads();
        zone.GetComponent<Designation>().GetHallRoads();
        return true;
    }

    /// <summary>
    /// Installs a zone as the hall. The previous hall's flags are cleared, every cell of the new
    /// zone is flagged as both road and hall, a debugGizmo marker is placed 0.2 above each cell and
    /// listed in hallRoads, and each road zone then recomputes its hall connections. The return
    /// value is true.
    /// </summary>
    public bool ParseHall(Transform zone) {

        for (int x = 0; x < zone.GetComponent<Designation>().blocks.Count; x++) {
            int topBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.zero);
            int aboveBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.up);
        }

        // Clearing the old hall first means cells shared by the old and new halls end up flagged,
        // rather than being wiped after the new flags are set.
        RemoveOldHall();

        // Hall markers from the previous hall are dropped from the list before the new markers are
        // added.
        hallRoads.Clear();
        for (int x = 0; x < zone.GetComponent<Designation>().blocks.Count; x++) {
            Vector3 chunk = zone.GetComponent<Designation>().chunks[x];
            Vector3 block = zone.GetComponent<Designation>().blocks[x];
            chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].isRoad[
                (int)block.x, (int)block.y, (int)block.z] = true;
            chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].isHall[
                (int)block.x, (int)block.y, (int)block.z] = true;
            Transform debugInst = (Transform)Instantiate(debugGizmo,
            chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(chunk, block) + new Vector3(0, 0.2f, 0),
            Quaternion.identity);
            // Markers are parented under this manager, so moving or destroying it takes them
            // along.
            debugInst.parent = transform;
            AddHallRoadPos(debugInst);
        }

        // Roads are refreshed last, once every hall cell is flagged, so their hall links see the
        // whole new hall.
        for (int x = 0; x < roadZones.Count; x++) {
            roadZones[x].GetComponent<Designation>().GetHallRoads();
        }
        return true;
    }

    /// <summary>
    /// Clears the isHall and isRoad flags for every cell of the current hall zone. This does
    /// nothing when there is no hall. The zone object itself is left in place.
    /// </summary>
    public void RemoveOldHall() {
        if (hallZone == null) {
            return;
        }
        for (int x = 0; x < hallZone.GetComponent<Designation>().blocks.Count; x++) {
            Vector3 chunk = hallZone.GetComponent<Designation>().chunks[x];
            Vector3 block = hallZone.GetComponent<Designation>().blocks[x];

            chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].isHall[
                (int)block.x, (int)block.y, (int)block.z] = false;
            chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].isRoad[
                (int)block.x, (int)block.y, (int)block.z] = false;
        }
    }

    /// <summary>
    /// Checks every cell of a new farm zone and stops at the first failure with a message. The
    /// cell's own code must be from 1 to 6, the block above must have code 0 or -99, the cell must
    /// not be a road block, and it must not overlap an existing farm zone. On success the cells are
    /// flagged as farm.
    /// </summary>
    public bool ParseFarmZone(Transform zone) {

        for (int x = 0; x < zone.GetComponent<Designation>().blocks.Count; x++) {
            int topBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.zero);
            int aboveBlock = chunkMgrObj.GetComponent<ChunkManager>().GetBlockAtPosition(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.up);
            // Codes above 6 and 0 are rejected. Negative codes are not caught by this test.
            if (topBlock > 6 || topBlock == 0 || aboveBlock != 0 && aboveBlock != -99) {
                worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Farms can only be built on dirt and grass.");
                return false;
            }
            if (chunkMgrObj.GetComponent<ChunkManager>().CheckForRoadBlock(
                zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x],
                Vector3.zero)) {
                worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Farms cannot be built in road designations.");
                return false;
            }
            for (int y = 0; y < farmZones.Count; y++) {
                if (farmZones[y].GetComponent<Designation>().CheckDuplicateZone(
                    zone.GetComponent<Designation>().chunks[x], zone.GetComponent<Designation>().blocks[x])) {
                    worldMgrObj.GetComponent<WorldManager>().GUIMgrObj.GetComponent<GUIManager>().AddTextLine("Farming designations cannot overlap.");
                    return false;
                }
            }
        }
        SetFarmBlocks(zone);
        return true;
    }

    /// <summary>
    /// Sets isFarm on every cell of the zone. LoadGame also calls this after loading a zone's
    /// blocks from the save file.
    /// </summary>
    public void SetFarmBlocks(Transform zone) {
        for (int x = 0; x < zone.GetComponent<Designation>().blocks.Count; x++) {
            Vector3 chunk = zone.GetComponent<Designation>().chunks[x];
            Vector3 block = zone.GetComponent<Designation>().blocks[x];

            chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].isFarm[
                (int)block.x, (int)block.y, (int)block.z] = true;
        }
    }

    /// <summary>
    /// Redraws the outline of all pending orders: type 1 onto buildObject and type 2 onto
    /// mineObject. Every order gets a full cube with top and all four sides, and no neighbour
    /// culling is done.
    /// </summary>
    public void RebuildDesignationMesh(int type) {
        Transform selector = null;
        if (type == 1) {
            selector = buildObject;
        }
        if (type == 2) {
            selector = mineObject;
        }
        selector.GetComponent<MeshFilter>().mesh.Clear();
        // The mesh held by the filter is cleared and refilled in place rather than replaced.
        Mesh voxelMesh = selector.GetComponent<MeshFilter>().sharedMesh;
        newVertices.Clear();
        newTriangles.Clear();

        if (type == 1) {
            for (int x = 0; x < buildBlocks.Count; x++) {
                // The cube position is chunk * chunkSize * 0.2 minus half the world's width plus
                // block * 0.2. With chunkSizeX 32 and worldSizeX 4, chunk x 2 and block x 5 give
                // 12.8 - 12.8 + 1.0 = 1.0. The y axis uses no chunk size, because chunks are one
                // block high along y.
                Vector3 position = new Vector3(buildChunks[x].x * chunkSizeX * 0.2f - (worldSizeX * 0.2f) * chunkSizeX / 2 + buildBlocks[x].x * 0.2f,
                    (buildChunks[x].y) * 0.2f - (worldSizeY * 0.2f) / 2 + buildBlocks[x].y * 0.2f,
                    buildChunks[x].z * chunkSizeZ * 0.2f - (worldSizeZ * 0.2f) * chunkSizeZ / 2 + buildBlocks[x].z * 0.2f);
                bool top = true;
                bool wF = true;
                bool wB = true;
                bool wL = true;
                bool wR = true;
                CreateVoxelMesh(position, top, wF, wB, wL, wR);
            }
        }
        else if (type == 2) {
            for (int x = 0; x < mineBlocks.Count; x++) {
                Vector3 position = new Vector3(mineChunks[x].x * chunkSizeX * 0.2f - (worldSizeX * 0.2f) * chunkSizeX / 2 + mineBlocks[x].x * 0.2f,
                    (mineChunks[x].y) * 0.2f - (worldSizeY * 0.2f) / 2 + mineBlocks[x].y * 0.2f,
                    mineChunks[x].z * chunkSizeZ * 0.2f - (worldSizeZ * 0.2f) * chunkSizeZ / 2 + mineBlocks[x].z * 0.2f);
                CreateVoxelMesh(position, true, true, true, true, true);
            }
        }
        // Vertex and index arrays are set only after every cube has been appended.
        voxelMesh.vertices = newVertices.ToArray();
        voxelMesh.triangles = newTriangles.ToArray();
        voxelMesh.RecalculateNormals();
        voxelMesh.RecalculateBounds();
    }

    /// <summary>
    /// Appends one block-sized box to newVertices and newTriangles, with one quad per requested
    /// face. The box runs from -0.01 to 0.21 around position, so it is slightly larger than a 0.2
    /// block and sits just outside its surfaces. No bottom face is produced.
    /// </summary>
    public void CreateVoxelMesh(Vector3 position, bool top, bool front, bool back, bool left, bool right) {
        if (top) {
            Vector3 v1 = new Vector3(-0.01f, 0.21f, -0.01f) + position;
            Vector3 v2 = new Vector3(-0.01f, 0.21f, 0.21f) + position;
            Vector3 v3 = new Vector3(0.21f, 0.21f, 0.21f) + position;
            Vector3 v4 = new Vector3(0.21f, 0.21f, -0.01f) + position;

            newVertices.Add(v1);
            newVertices.Add(v2);
            newVertices.Add(v3);
            newVertices.Add(v4);
            // Indices are counted back from the current vertex count, so each quad refers to its
            // own four vertices however many came before. Triangles (n-4, n-3, n-2) and (n-2, n-1,
            // n-4) split the quad.
            int triCount = newVertices.Count;
            newTriangles.Add(triCount - 4);
            newTriangles.Add(triCount - 3);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 1);
            newTriangles.Add(triCount - 4);
        }
        if (front) {
            Vector3 v1 = new Vector3(-0.01f, 0.21f, -0.01f) + position;
            Vector3 v2 = new Vector3(0.21f, 0.21f, -0.01f) + position;
            Vector3 v3 = new Vector3(-0.01f, -0.01f, -0.01f) + position;
            Vector3 v4 = new Vector3(0.21f, -0.01f, -0.01f) + position;

            // The order of the vertices sets each face's winding and therefore which way it faces.
            // It differs for each face so that every face points outward.
            newVertices.Add(v3);
            newVertices.Add(v1);
            newVertices.Add(v2);
            newVertices.Add(v4);
            int triCount = newVertices.Count;
            newTriangles.Add(triCount - 4);
            newTriangles.Add(triCount - 3);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 1);
            newTriangles.Add(triCount - 4);
        }
        if (back) {
            Vector3 v1 = new Vector3(-0.01f, 0.21f, 0.21f) + position;
            Vector3 v2 = new Vector3(0.21f, 0.21f, 0.21f) + position;
            Vector3 v3 = new Vector3(-0.01f, -0.01f, 0.21f) + position;
            Vector3 v4 = new Vector3(0.21f, -0.01f, 0.21f) + position;

            newVertices.Add(v4);
            newVertices.Add(v2);
            newVertices.Add(v1);
            newVertices.Add(v3);
            int triCount = newVertices.Count;
            newTriangles.Add(triCount - 4);
            newTriangles.Add(triCount - 3);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 1);
            newTriangles.Add(triCount - 4);
        }
        if (left) {
            Vector3 v1 = new Vector3(-0.01f, 0.21f, -0.01f) + position;
            Vector3 v2 = new Vector3(-0.01f, 0.21f, 0.21f) + position;
            Vector3 v3 = new Vector3(-0.01f, -0.01f, -0.01f) + position;
            Vector3 v4 = new Vector3(-0.01f, -0.01f, 0.21f) + position;

            newVertices.Add(v4);
            newVertices.Add(v2);
            newVertices.Add(v1);
            newVertices.Add(v3);
            int triCount = newVertices.Count;
            newTriangles.Add(triCount - 4);
            newTriangles.Add(triCount - 3);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 1);
            newTriangles.Add(triCount - 4);
        }
        if (right) {
            Vector3 v1 = new Vector3(0.21f, 0.21f, 0.21f) + position;
            Vector3 v2 = new Vector3(0.21f, 0.21f, -0.01f) + position;
            Vector3 v3 = new Vector3(0.21f, -0.01f, 0.21f) + position;
            Vector3 v4 = new Vector3(0.21f, -0.01f, -0.01f) + position;

            newVertices.Add(v4);
            newVertices.Add(v2);
            newVertices.Add(v1);
            newVertices.Add(v3);
            int triCount = newVertices.Count;
            newTriangles.Add(triCount - 4);
            newTriangles.Add(triCount - 3);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 2);
            newTriangles.Add(triCount - 1);
            newTriangles.Add(triCount - 4);
        }
    }

    /// <summary>
    /// Completes a build order at the given index. One unit of the material matching the tile is
    /// spent, the block is placed, builders are moved to the shifted indices, the order is removed
    /// from all three lists, and the outline is redrawn.
    /// </summary>
    public void BuildBlock(int index) {
        // Each listed tile code spends one unit from a fixed materials slot. Tiles 21 and 22 both
        // use slot 26, and tiles 23 and 27 both use slot 27. A tile code not listed spends
        // nothing.
        int buildingType = buildTiles[index];
        if (buildingType == 1) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[0]--;
        }
        else if (buildingType == 8) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[1]--;
        }
        else if (buildingType == 20) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[2]--;
        }
        else if (buildingType == -19) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[5]--;
        }
        else if (buildingType == 24) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[24]--;
        }
        else if (buildingType == 25) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[25]--;
        }
        else if (buildingType == 21) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[26] -= 1;
        }
        else if (buildingType == 22) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[26] -= 1;
        }
        else if (buildingType == 23) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[27] -= 1;
        }
        else if (buildingType == 27) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[27] -= 1;
        }
        else if (buildingType == 26) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[30]--;
        }
        else if (buildingType == 18) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[44]--;
        }
        else if (buildingType == 13) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[45]--;
        }
        else if (buildingType == 14) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[46]--;
        }
        else if (buildingType == 15) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[47]--;
        }
        else if (buildingType == 16) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[48]--;
        }
        else if (buildingType == 17) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[49]--;
        }
        else if (buildingType == 28) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[50]--;
        }
        else if (buildingType == 29) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[51]--;
        }
        else if (buildingType == 30) {
            resourceMgrObj.GetComponent<ResourceManager>().materials[52]--;
        }

        // The tile is placed at the order's chunk and block before the order is removed from the
        // lists.
        chunkMgrObj.GetComponent<ChunkManager>().AddBlock(
            buildChunks[index], buildBlocks[index], buildingType, true);
        // Entries after this index move down by one after RemoveAt, so builders pointing past it
        // are decremented. A builder pointing at this entry is idled if it was working or walking.
        // For example, with builders on 3 and 5 and index 3 done, the second becomes 4.
        for (int x = 0; x < builders.Count; x++) {
            if (builders[x].GetComponent<UnitController>().workingDesignation == transform) {
                if (builders[x].GetComponent<UnitController>().designationBlock > index) {
                    builders[x].GetComponent<UnitController>().designationBlock--;
                }
                else if (builders[x].GetComponent<UnitController>().designationBlock == index) {
                    if (builders[x].GetComponent<UnitController>().action == "working" ||
                        builders[x].GetComponent<UnitController>().action == "walking") {
                        builders[x].GetComponent<UnitController>().action = "idle";
                    }
                }
            }
        }
        buildBlocks.RemoveAt(index);
        buildChunks.RemoveAt(index);
        buildTiles.RemoveAt(index);
        RebuildDesignationMesh(1);
    }

    /// <summary>
    /// Applies mineValue damage to the ordered block through ChunkManager.DamageBlock and returns
    /// its result. A nonzero result is treated as the block being finished: the order is removed,
    /// miners past it are shifted down, and the outline is redrawn.
    /// </summary>
    public int MineBlock(int index, float mineValue) {
        int pickNoise = chunkMgrObj.GetComponent<ChunkManager>().DamageBlock(
            mineChunks[index], mineBlocks[index], Vector3.zero, mineValue);
        if (pickNoise != 0) {
            // Only miners on this manager's orders with a larger index are shifted. A miner on
            // this exact entry keeps its index.
            for (int x = 0; x < miners.Count; x++) {
                if (miners[x].GetComponent<UnitController>().workingDesignation == transform &&
                    miners[x].GetComponent<UnitController>().designationBlock > index) {
                    miners[x].GetComponent<UnitController>().designationBlock--;
                }
            }
            mineBlocks.RemoveAt(index);
            mineChunks.RemoveAt(index);
            RebuildDesignationMesh(2);
        }
        return pickNoise;
    }

    /// <summary>
    /// Registers a finished zone by type: 3 farm, 4 stockpile, 6 road, 7 hall. Farm, road and hall
    /// zones are validated first, and the zone object is destroyed when validation fails. Types 1,
    /// 2 and 5 do nothing here.
    /// </summary>
    public void AddDesignation(Transform design, int type) {
        if (type == 1) {
            //Build
        }
        else if (type == 2) {
            //Mine
        }
        else if (type == 3) {
            //Farm Field
            if (!ParseFarmZone(design)) {
                Destroy(design.gameObject);
                return;
            }
            farmZones.Add(design);
            design.GetComponent<Designation>().designMgrObj = transform;
            design.GetComponent<Designation>().chunkMgrObj = chunkMgrObj;
            // designerIndex records the zone's position in its list. RemoveDesignation relies on
            // it staying equal to that position.
            design.GetComponent<Designation>().designerIndex = farmZones.Count - 1;
        }
        else if (type == 4) {
            //Storage Unit
            stockPileZones.Add(design);
            design.GetComponent<Designation>().designMgrObj = transform;
            design.GetComponent<Designation>().chunkMgrObj = chunkMgrObj;
            design.GetComponent<Designation>().designerIndex = stockPileZones.Count - 1;
        }
        else if (type == 5) {
            //Chop
        }
        else if (type == 6) {
            //Road
            if (!ParseRoad(design)) {
                Destroy(design.gameObject);
                return;
            }
            roadZones.Add(design);
            design.GetComponent<Designation>().designMgrObj = transform;
            design.GetComponent<Designation>().chunkMgrObj = chunkMgrObj;
            design.GetComponent<Designation>().designerIndex = roadZones.Count - 1;
        }
        else if (type == 7) {
            //Hall
            if (!ParseHall(design)) {
                Destroy(design.gameObject);
                return;
            }
            // The previous hall's object is destroyed only after the new hall passes ParseHall,
            // and the new zone then becomes the only hall.
            if (hallZone != null) Destroy(hallZone.gameObject);
            design.GetComponent<Designation>().designMgrObj = transform;
            design.GetComponent<Designation>().chunkMgrObj = chunkMgrObj;
            hallZone = design;
        }
    }

    /// <summary>
    /// Hides the build and mine outlines, the queued-tree markers, and every farm, road and hall
    /// zone renderer. Stockpile zones are not hidden.
    /// </summary>
    public void HideDesignations() {
        buildObject.renderer.enabled = false;
        mineObject.renderer.enabled = false;
        terrainMgrObj.GetComponent<TerrainObjectManager>().HideTreesInQueue();
        for (int x = 0; x < farmZones.Count; x++) {
            farmZones[x].renderer.enabled = false;
        }
        for (int x = 0; x < roadZones.Count; x++) {
            roadZones[x].renderer.enabled = false;
        }
        if (hallZone != null)
            hallZone.renderer.enabled = false;
    }

    /// <summary>
    /// Reverses HideDesignations for the same set of objects.
    /// </summary>
    public void ShowDesignations() {
        buildObject.renderer.enabled = true;
        mineObject.renderer.enabled = true;
        terrainMgrObj.GetComponent<TerrainObjectManager>().ShowTreesInQueue();
        for (int x = 0; x < farmZones.Count; x++) {
            farmZones[x].renderer.enabled = true;
        }
        for (int x = 0; x < roadZones.Count; x++) {
            roadZones[x].renderer.enabled = true;
        }
        if (hallZone != null)
            hallZone.renderer.enabled = true;
    }

    /// <summary>
    /// Adds a hall marker to hallRoads only if it is not already there.
    /// </summary>
    public void AddHallRoadPos(Transform gizmo) {
        if (!hallRoads.Contains(gizmo)) {
            hallRoads.Add(gizmo);
        }
    }

    /// <summary>
    /// Removes a zone's effects by type: 3 farm, 6 road, 7 hall. The world flags it set are cleared
    /// and the zone is taken out of its list. Zone objects are not destroyed here. For type 7 the
    /// index is ignored, because there is only one hall.
    /// </summary>
    public void RemoveDesignation(int type, int index) {
        if (type == 3) {
            //Farm Field
            for (int x = 0; x < farmZones[index].GetComponent<Designation>().blocks.Count; x++) {
                Vector3 chunk = farmZones[index].GetComponent<Designation>().chunks[x];
                Vector3 block = farmZones[index].GetComponent<Designation>().blocks[x];

                chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].
                    isFarm[(int)block.x, (int)block.y, (int)block.z] = false;
            }
            // Later farm zones move down one place after RemoveAt, so their designerIndex is
            // decremented to keep matching the list.
            for (int x = 0; x < farmZones.Count; x++) {
                if (farmZones[x].GetComponent<Designation>().designerIndex > index) {
                    farmZones[x].GetComponent<Designation>().designerIndex--;
                }
            }
            farmZones.RemoveAt(index);
        }
        else if (type == 6) {
            //Road
            for (int x = 0; x < roadZones[index].GetComponent<Designation>().blocks.Count; x++) {
                Vector3 chunk = roadZones[index].GetComponent<Designation>().chunks[x];
                Vector3 block = roadZones[index].GetComponent<Designation>().blocks[x];

                chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].
                    isRoad[(int)block.x, (int)block.y, (int)block.z] = false;

                // The gizmo removal runs again for every block of the road. List.Remove returns
                // false for a gizmo already taken out, so the repeats change nothing.
                if (roadZones[index].GetComponent<Designation>().edgeGizmos.Count > 0) {
                    for (int y = 0; y < roadZones[index].GetComponent<Designation>().edgeGizmos.Count; y++) {
                        edgeRoads.Remove(roadZones[index].GetComponent<Designation>().edgeGizmos[y]);
                    }
                }
                if (roadZones[index].GetComponent<Designation>().meetGizmos.Count > 0) {
                    for (int y = 0; y < roadZones[index].GetComponent<Designation>().meetGizmos.Count; y++) {
                        hallRoads.Remove(roadZones[index].GetComponent<Designation>().meetGizmos[y]);
                    }
                }
            }
            for (int x = 0; x < roadZones.Count; x++) {
                if (roadZones[x].GetComponent<Designation>().designerIndex > index) {
                    roadZones[x].GetComponent<Designation>().designerIndex--;
                }
            }
            roadZones.RemoveAt(index);
        }
        else if (type == 7) {
            //Hall
            for (int x = 0; x < hallZone.GetComponent<Designation>().blocks.Count; x++) {
                Vector3 chunk = hallZone.GetComponent<Designation>().chunks[x];
                Vector3 block = hallZone.GetComponent<Designation>().blocks[x];

                chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].
                    isHall[(int)block.x, (int)block.y, (int)block.z] = false;
                chunkMgrObj.GetComponent<ChunkManager>().chunkArray[(int)chunk.x, (int)chunk.y, (int)chunk.z].
                    isRoad[(int)block.x, (int)block.y, (int)block.z] = false;
            }
            // Only the reference is dropped. The hall object itself stays in the scene.
            hallZone = null;
        }
    }

    /// <summary>
    /// Finds work for a unit by type: 1 build, 2 mine, 3 farm. Build and mine get a speech bubble
    /// when there are no orders. Farming picks the nearest workable block across all farm zones and
    /// registers the unit with that zone. It returns true only when work was assigned.
    /// </summary>
    public bool FindDesignation(int type, Transform unit) {
        Vector3[] workArray = new Vector3[3];
        if (type == 1) {
            if (buildChunks.Count == 0) {
                unit.GetComponent<UnitController>().AddBubble("We have no designs to build.");
                return false;
            }
            return FindBuildingWork(unit);
        }
        else if (type == 2) {
            if (mineChunks.Count == 0) {
                unit.GetComponent<UnitController>().AddBubble("We have no designs to dig.");
                return false;
            }
            return FindMiningWork(unit);
        }
        else if (type == 3) {
            if (farmZones.Count == 0) { return false; }
            int designIndex = -1;
            // Starting at 1000 means blocks 1000 or more units away are never chosen.
            float dist = 1000;
            for (int x = 0; x < farmZones.Count; x++) {
                if (farmZones[x].GetComponent<Designation>().CheckForFarmWork()) {
                    Vector3[] arr = farmZones[x].GetComponent<Designation>().FindClosestBlock(unit.position);
                    if (arr != null) {
                        float newDist = Vector3.Distance(unit.position,
                            chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(arr[0], arr[1]));
                        if (newDist < dist) {
                            designIndex = x;
                            workArray = arr;
                            dist = newDist;
                        }
                    }
                }
            }
            if (designIndex > -1) {
                // For farm work, workingDesignation is the farm zone itself, not this manager, so
                // the build and mine index shifting never affects farmers.
                unit.GetComponent<UnitController>().workingDesignation = farmZones[designIndex];
                unit.GetComponent<UnitController>().workArray = workArray;
                farmZones[designIndex].GetComponent<Designation>().AddWorker(unit);
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Picks the nearest build order the unit can start. An order is skipped when another builder
    /// already holds its index, when the unit marked it unpathable, when a lower pending order lies
    /// within 1.0 units (so building goes bottom up), or when materials are short. The rest must
    /// have a walkable neighbour or be next to where the unit stands.
    /// </summary>
    public bool FindBuildingWork(Transform unit) {
        int designIndex = -1;
        float dist = 1000;
        for (int x = 0; x < buildBlocks.Count; x++) {
            bool inProgress = false;
            bool below = false;
            bool unpathable = false;
            float newDist = Vector3.Distance(unit.position,
                chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(buildChunks[x], buildBlocks[x]));
            // Orders no nearer than the best so far are skipped before any other checks. Each
            // accepted order lowers dist, so the final choice is the nearest one that qualifies.
            if (newDist < dist && !unit.GetComponent<UnitController>().unpathableIndexes.Contains(x)) {
                for (int y = 0; y < builders.Count; y++) {
                    // Any builder holding this index counts, whichever designation that builder is
                    // working on.
                    if (builders[y].GetComponent<UnitController>().designationBlock == x) {
                        inProgress = true;
                        break;
                    }
                }
                // Another order in a lower chunk layer within 1.0 world units, which is five
                // blocks at 0.2 per block, must be built first. Orders the unit cannot reach are
                // ignored in this test.
                for (int y = 0; y < buildChunks.Count; y++) {
                    if (buildChunks[y].y < buildChunks[x].y && !unit.GetComponent<UnitController>().unpathableIndexes.Contains(y) &&
                        Vector3.Distance(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(buildChunks[x], buildBlocks[x]),
                            chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(buildChunks[y], buildBlocks[y])) < 1.0d) {
                        below = true;
                        break;
                    }
                }
                if (!CheckBuildResources(buildTiles[x])) {
                    unit.GetComponent<UnitController>().AddBubble("We don't have enough building material.");
                    unpathable = true;
                }
                if (!inProgress && !unpathable && !below) {
                    // A Ladder in the unit's left hand is passed to WalkableNeighbor, which
                    // decides whether the cell can be reached.
                    if (chunkMgrObj.GetComponent<ChunkManager>().WalkableNeighbor(buildChunks[x], buildBlocks[x],
                        unit.GetComponent<UnitController>().weaponL != null && unit.GetComponent<UnitController>().weaponL.GetComponent<Equipment>().equipmentName == "Ladder", true) ||
                        unit.GetComponent<UnitController>().CheckStandingOnNeighbor(buildChunks[x], buildBlocks[x])) {
                        designIndex = x;
                        dist = newDist;
                        continue;
                    }
                }
                // This message is also shown when an order failed only because another builder
                // holds it.
                if (CheckBuildResources(buildTiles[x]) && !below) {
                    unit.GetComponent<UnitController>().AddBubble("I can't get to the building area.");
                }
            }
        }
        if (designIndex < 0) {
            return false;
        }
        // The work array holds the chunk in slot 0, the block in slot 1, and the list index in
        // slot 2's x. BuildBlock and the index shifting depend on that index staying correct.
        Vector3[] workArray = new Vector3[3];
        workArray[2].x = designIndex;

        workArray[1] = buildBlocks[designIndex];
        workArray[0] = buildChunks[designIndex];

        unit.GetComponent<UnitController>().workArray = workArray;
        unit.GetComponent<UnitController>().workingDesignation = transform;
        AddWorker(unit);
        return true;
    }

    /// <summary>
    /// Picks the nearest mine order the unit can start, using the same nearest-first scan as
    /// building. Here the blocking rule is reversed: a reachable pending order in a higher chunk
    /// layer within 1.0 units must be mined first, so digging goes top down.
    /// </summary>
    public bool FindMiningWork(Transform unit) {
        int designIndex = -1;
        float dist = 1000;
        for (int x = 0; x < mineBlocks.Count; x++) {
            bool inProgress = false;
            bool below = false;
            // Distance is measured from 0.2 above the unit's position, which is one block up.
            float newDist = Vector3.Distance(unit.position + new Vector3(0, 0.2f, 0),
                chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(mineChunks[x], mineBlocks[x]));
            if (newDist < dist && !unit.GetComponent<UnitController>().unpathableIndexes.Contains(x)) {
                for (int y = 0; y < miners.Count; y++) {
                    if (miners[y].GetComponent<UnitController>().designationBlock == x) {
                        inProgress = true;
                        break;
                    }
                }
                for (int y = 0; y < mineChunks.Count; y++) {
                    if (mineChunks[y].y > mineChunks[x].y &&
                        Vector3.Distance(chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(mineChunks[x], mineBlocks[x]),
                        chunkMgrObj.GetComponent<ChunkManager>().GetWorldPosition(mineChunks[y], mineBlocks[y])) < 1.0d &&
                            chunkMgrObj.GetComponent<ChunkManager>().WalkableNeighbor(mineChunks[y], mineBlocks[y],
                                unit.GetComponent<UnitController>().weaponL != null, true)) {
                        below = true;
                        break;
                    }
                }
                if (!inProgress && !below) {
                    if (chunkMgrObj.GetComponent<ChunkManager>().WalkableNeighbor(mineChunks[x], mineBlocks[x],
                        unit.GetComponent<UnitController>().weaponL != null, true) ||
                        unit.GetComponent<UnitController>().CheckStandingOnNeighbor(mineChunks[x], mineBlocks[x])) {
                        designIndex = x;
                        dist = newDist;
                    }
                }
            }
        }
        if (designIndex < 0) {
            return false;
        }

        Vector3[] workArray = new Vector3[3];
        workArray[2].x = designIndex;

        workArray[1] = mineBlocks[designIndex];
        workArray[0] = mineChunks[designIndex];

        unit.GetComponent<UnitController>().workArray = workArray;
        unit.GetComponent<UnitController>().workingDesignation = transform;
        AddWorker(unit);
        return true;
    }

    /// <summary>
    /// The tile's absolute value indexes ChunkManager.blockObjects. That object's
    /// Resource.resourceIndex, also made absolute, picks the materials slot, and at least one unit
    /// must be in stock.
    /// </summary>
    public bool CheckBuildResources(int tile) {
        Transform blockType = chunkMgrObj.GetComponent<ChunkManager>().
            blockObjects[Mathf.Abs(tile)];
        if (resourceMgrObj.GetComponent<ResourceManager>().materials[Mathf.Abs(blockType.GetComponent<Resource>().resourceIndex)] > 0) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Writes all designations to saves/&lt;folder&gt;/de.sav in a fixed order that LoadGame reads
    /// back. It returns an empty string on success, or the exception text after closing the writer.
    /// </summary>
    public string SaveGame(string gameFolder) {
        StreamWriter theWriter = new StreamWriter("saves/" + gameFolder + "/de.sav");
        try {
            string line = string.Empty;

            //Save Farm Designations: float x3
            line = farmZones.Count.ToString();
            theWriter.WriteLine(line);
            for (int i = 0; i < farmZones.Count; i++) {
                line = farmZones[i].GetComponent<Designation>().GetFarmSaveLine();
                theWriter.WriteLine(line);
            }

            //Save Build Designations: int, then string["float,float,float", ""], then string["float,float,float", ""]
            line = string.Empty;
            line += buildBlocks.Count;
            theWriter.WriteLine(line);
            line = string.Empty;
            // Build section: one line holding every tile, then every block, then every chunk, each
            // entry followed by a slash. Two orders with tiles 1 and 8 start the line with "1/8/",
            // followed by two "x,y,z/" blocks and two chunks.
            for (int i = 0; i < buildTiles.Count; i++) {
                line = line + string.Empty + buildTiles[i] + "/";
            }
            for (int i = 0; i < buildBlocks.Count; i++) {
                line = line + string.Empty + buildBlocks[i].x + "," + buildBlocks[i].y + "," + buildBlocks[i].z + "/";
            }
            for (int i = 0; i < buildChunks.Count; i++) {
                line = line + string.Empty + buildChunks[i].x + "," + buildChunks[i].y + "," + buildChunks[i].z + "/";
            }
            theWriter.WriteLine(line);

            //Save Mine Designations: int, then string["float,float,float", ""]
            line = string.Empty;
            line += mineBlocks.Count;
            theWriter.WriteLine(line);
            line = string.Empty;
            // Mine section: blocks, then chunks, on one slash-separated line after the count.
            for (int i = 0; i < mineBlocks.Count; i++) {
                line = line + string.Empty + mineBlocks[i].x + "," + mineBlocks[i].y + "," + mineBlocks[i].z + "/";
            }
            for (int i = 0; i < mineChunks.Count; i++) {
                line = line + string.Empty + mineChunks[i].x + "," + mineChunks[i].y + "," + mineChunks[i].z + "/";
            }
            theWriter.WriteLine(line);

            //Save Road Designations: float x3
            line = string.Empty;
            line = roadZones.Count.ToString();
            theWriter.WriteLine(line);
            // Road zones use the same count-then-lines layout, with each line produced by the
            // zone's Designation.
            for (int i = 0; i < roadZones.Count; i++) {
                line = roadZones[i].GetComponent<Designation>().GetRoadSaveLine();
                theWriter.WriteLine(line);
            }

            line = string.Empty;
            //Save Hall Designation: float x3
            if (hallZone != null) {
                theWriter.WriteLine("1");
                line = hallZone.GetComponent<Designation>().GetRoadSaveLine();
                theWriter.WriteLine(line);
            }
            else {
                theWriter.WriteLine("0");
            }

            line = string.Empty;
            theWriter.Flush();
            theWriter.Close();
            return string.Empty;
        }
        catch (Exception ex) {
            theWriter.Close();
            Debug.Log(ex);
            return ex.ToString();
        }
    }

    /// <summary>
    /// Reads de.sav in the same order SaveGame wrote it and rebuilds every zone and order list. The
    /// loaded lists are appended to, not cleared first. Everything ends up hidden.
    /// </summary>
    public void LoadGame(string gameFolder) {
        StreamReader theReader = File.OpenText("saves/" + gameFolder + "/de.sav");

        int designCount = int.Parse(theReader.ReadLine());
        for (int i = 0; i < designCount; i++) {
            Transform design = Instantiate(farmDesignation, Vector3.zero, Quaternion.identity) as Transform;
            // The farm zone is registered through AddDesignation before its save line is loaded
            // into it. SetFarmBlocks then flags the loaded cells.
            AddDesignation(design, 3);
            design.GetComponent<Designation>().LoadFarmSaveLine(theReader.ReadLine());
            SetFarmBlocks(design);
        }

        int buildCount = int.Parse(theReader.ReadLine());
        // Splitting on the slash leaves an empty last element from the final separator, which is
        // never read. Blocks start at index buildCount and chunks at 2 * buildCount.
        string[] lines = theReader.ReadLine().Split("/"[0]);
        for (int i = 0; i < buildCount; i++) {
            buildTiles.Add(int.Parse(lines[i]));
        }

        for (int i = 0; i < buildCount; i++) {
            string[] numbers = lines[buildCount + i].Split(","[0]);
            // Coordinates are parsed as integers. SaveGame writes the Vector3 components as
            // numbers, and int.Parse accepts them only when they hold whole numbers.
            buildBlocks.Add(new Vector3(int.Parse(numbers[0]), int.Parse(numbers[1]), int.Parse(numbers[2])));
        }
        for (int i = 0; i < buildCount; i++) {
            string[] numbers = lines[buildCount + buildCount + i].Split(","[0]);
            buildChunks.Add(new Vector3(int.Parse(numbers[0]), int.Parse(numbers[1]), int.Parse(numbers[2])));
        }
        // The build outline is drawn from the loaded lists before the mine section is read.
        RebuildDesignationMesh(1);

        // The same count variable is reused for the mine section: blocks at indices 0..n-1 and
        // chunks at n..2n-1.
        buildCount = int.Parse(theReader.ReadLine());
        lines = theReader.ReadLine().Split("/"[0]);
        for (int i = 0; i < buildCount; i++) {
            string[] numbers = lines[i].Split(","[0]);
            mineBlocks.Add(new Vector3(int.Parse(numbers[0]), int.Parse(numbers[1]), int.Parse(numbers[2])));
        }
        for (int i = 0; i < buildCount; i++) {
            string[] numbers = lines[buildCount + i].Split(","[0]);
            mineChunks.Add(new Vector3(int.Parse(numbers[0]), int.Parse(numbers[1]), int.Parse(numbers[2])));
        }
        RebuildDesignationMesh(2);
        // Hidden right after the mine outline is drawn. This is called again at the end, so zones
        // loaded afterwards are hidden as well.
        HideDesignations();

        int roadCount = int.Parse(theReader.ReadLine());
        for (int i = 0; i < roadCount; i++) {
            Transform design = Instantiate(roadDesignation, Vector3.zero, Quaternion.identity) as Transform;
            // Each road passes through AddDesignation, then loads its save line, then runs
            // ParseRoad again so the road flags and links come from the loaded blocks.
            design.GetComponent<Designation>().designType = 6;
            AddDesignation(design, 6);
            design.GetComponent<Designation>().LoadRoadSaveLine(theReader.ReadLine());
            ParseRoad(design);
        }

        // The hall is built from the road prefab with designType 7 and installed through ParseHall
        // directly, without AddDesignation. hallZone is then set to it.
        if (theReader.ReadLine() == "1") {
            Transform design = Instantiate(roadDesignation, Vector3.zero, Quaternion.identity) as Transform;
            design.GetComponent<Designation>().designType = 7;
            design.GetComponent<Designation>().LoadRoadSaveLine(theReader.ReadLine());
            ParseHall(design);
            hallZone = design;
        }
        theReader.Close();
        HideDesignations();
    }
}
