/*
 * Inspector data describing one scene: resource paths for its terrains, starter and transition
 * tiles and music, plus outfits, fog colour and offsets.
 */
using UnityEngine;

public class SceneInfo : MonoBehaviour {
    public string sceneName;

    public string[] pathsToTerrainInfo;
    public string pathToStarterTile;
    public string pathToTransitionTile;
	
	public BearOutfits.OutfitName defaultBearOutfit;
	public BearOutfits.OutfitName[] allowedOutfits;
    public Color fogColor;
    public float firstTunnelXOffset = -20f;

    public string pathToMusic = "Track1";
    public float musicVol = 0.3f;
}
