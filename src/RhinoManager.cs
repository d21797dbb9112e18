/*
 * Replaces the rhino truck at Start and whenever UpdateArmoredTruck is called: the current
 * CoinGoblin.truckInstance is removed, and after the end of the frame a prefab for the current
 * scene is loaded, put under this object and parked 1000 units below it.
 */
using UnityEngine;
using System.Collections;

public class RhinoManager : MonoBehaviour
{
	public static RhinoManager instance;
	
	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		UpdateArmoredTruck();
	}
	
	public void UpdateArmoredTruck()
	{
		StartCoroutine(UpdateArmoredTruckRoutine());
	}
	
	IEnumerator UpdateArmoredTruckRoutine()
	{
		//destroy the current RhinoTruck
		if(CoinGoblin.truckInstance != null)
		{
			CoinGoblin.truckInstance.SafeDestroy();
		}
		yield return new WaitForEndOfFrame();
		
		// The path ends with the scene name, e.g. a scene named "Desert" loads
		// "ArmoredTruckPrefabs/CoinGoblinRhinoTruck_Desert".
		GameObject prefab = (GameObject)Resources.Load("ArmoredTruckPrefabs/CoinGoblinRhinoTruck_" + RoadTileManager.instance.GetCurrentSceneInfo().sceneName, typeof(GameObject));
		GameObject truckObj = (GameObject)GameObject.Instantiate(prefab);
		
		truckObj.transform.parent = transform;
		truckObj.transform.localPosition = new Vector3(0, -1000, 0);
	}

}
