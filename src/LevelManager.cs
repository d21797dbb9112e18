/*
 * A MonoBehaviour with an empty Start and a private nested class grouping six prefab and tile path
 * strings.
 */
using UnityEngine;
	
public class LevelManager : MonoBehaviour
{
	void Start()
	{
	}
	
	class LevelAssets
	{
		public string bearPrefabPath;
		public string cratePrefabPath;
		public string bossPrefabPath;
		public string bearTruckPrefabPath;
		public string playerTruckPrefabPath;
		public string tilesPath;
	}	
}
