using UnityEngine;

/// <summary>
/// One cell of the world-selection map; mapManager.CreateMapMesh fills it from the noise maps.
/// </summary>
public class MapData {
	public Vector3 position;
	public bool land;
	public bool coast;
	public bool river;
	public float trees;
	public string biome;
	public int typography;
	public float mine_coal;
	public float mine_copper;
	public float mine_iron;
	public float mine_tin;
	public float animals_boar;
	public float animals_chicken;
	public float animals_sheep;
}
