/*
 * Per-terrain settings: name, sky texture path, spawn rules, allowed bending and the tile prefabs
 * pooled for it, with enums for bending directions and spawn sides.
 */
using UnityEngine;

public class TerrainInfo : MonoBehaviour {

	public string terrainName = "default";
	public string bgTexturePath = string.Empty;
	
	//common terrain traits
    public bool canSpawnOnRoad = false;
    public SpawnOrigin possibleSpawnOrigin = SpawnOrigin.BOTH_SIDES;
    public float spawnHeight;

    public AllowedBending allowedBending;

    public RoadCollider[] tilesToAdd;

    public enum AllowedBending
    {
        ALL,
        UP_DOWN_ONLY,
        SIDE_ONLY,
        NONE
    }

    public enum SpawnOrigin
    {
        BOTH_SIDES,
        RIGHT_ONLY,
        LEFT_ONLY,
        NONE
    }
}
