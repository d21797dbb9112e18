using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Streams the road by moving pooled tiles from an available list to an active list ahead of the
/// player and back once passed, per terrain of the loaded scene.
/// </summary>
public class RoadTileManager : MonoBehaviour {
    
    public Material skyBackgroundMat;
    Texture2D bgTexture;
    

    //list of tiles for whatever terrain
    //this will change over how we chose it
    private List<RoadCollider> roadTilesAvail = new List<RoadCollider>(); //we can just choose a tile from this list at random
    /// <summary>
    /// A tile is in at most one of roadTilesAvail and roadTilesActive; AddNextTile and RemoveTile
    /// move tiles between them.
    /// </summary>
    private List<RoadCollider> roadTilesActive = new List<RoadCollider>();

    //the distance that constantly builds it
    private float buildAheadDistance = 20f;


    //how far ahead the truck must be before we remove the pack
    public float distancePastCarB4Remove = 240f;


    //whether or not we're currently using different tiles by default
    bool useDifferentTiles = false;

    //adding intersections using current terrain
    private RoadCollider intersectionTile = null;

    public RoadCollider transitionTile;
    public RoadCollider starterTile;
    public Vector3 dropTileVector = new Vector3(5f, -10, 0f);
    public Vector3 rotateTileTo = new Vector3(0f, 0f, 15f);
    public float dropTileTime = 3f;
    int terrainIdx;

    public GameObject playerObject;
    TurningManager turnMgr;

    /*terrain test*/
    string defaultTerrainName = string.Empty;
    string currentTerrainName = "default";
    /// <summary>
    /// Keyed by each tile's own terrainName, so a tile whose name has no TerrainInfo still gets a
    /// pool.
    /// </summary>
    private Dictionary<string, List<RoadCollider>> tilePoolsDictionary = new Dictionary<string, List<RoadCollider>>();
    private Dictionary<string, TerrainInfo> terrainInfoDictionary = new Dictionary<string, TerrainInfo>();
	private Dictionary<string, SceneInfo> sceneInfoDictionary = new Dictionary<string, SceneInfo>();
    public static RoadTileManager instance;
    public RoadCollider lastAddedTile;
    public RoadCollider secondLastAddedTile;
    public string lastTerrainName;
	private string[] terrains = new string[] {"tunnel", "corn", "cliff", "canyon", "default"};
    private List<string> terrainsAvail = new List<string>();
	public string lastSceneName;
	public SceneInfo lastScene;
	
    /* END terrain test*/
    private float xOfLastTileAdded;
    public string currentScene = "default";
    int ignoreLayer;

    /// <summary>
    /// Only the first instance becomes the static instance; a later one keeps running but is not
    /// reachable through it.
    /// </summary>
    void Awake() {
        if (instance == null) { instance = this; }
		ignoreLayer = LayerMask.NameToLayer("Ignore");
		currentScene = "default";
    }

    // Use this for initialization
    void Start () {
        if(!playerObject)
            Debug.LogError ("NEED A PLAYER OBJECT ASSIGNED TO ROADTILEMANAGER");

        // Must run before SetScene, since ClearTilePool and InitializeTilePool use turnMgr.
        turnMgr = Truck.instance.GetComponent<TurningManager>();

		// Duplicate sceneName values throw from Dictionary.Add and stop Start before any tiles
		// load.
		foreach (var scene in GetComponentsInChildren<SceneInfo>()) {
			Debug.Log ("Found scene info for: " + scene.sceneName);
			sceneInfoDictionary.Add (scene.sceneName, scene);
		}
		
		//load default scene tiles
		SetScene (currentScene);
		StartCoroutine("CheckForNewTile");
		
		// Throws if "default" has no SceneInfo child, because the indexer is used without a key
		// check.
		RenderSettings.fogColor = GetCurrentSceneInfo().fogColor;
    }


    //test function to force a random terrain swap over time
    private IEnumerator ForceTerrainSwap() {
        yield return new WaitForSeconds(30f);
        Debug.Log("ForceTerrainSwap");

        // Asks for a new terrain every 10 seconds after a 30 second wait.
        while(true) {
            yield return new WaitForSeconds(10f);
            Debug.Log("ForceTerrainSwap - do it now");
            useDifferentTiles = true; //flag for next tile to check
            CheckTerrainSwap();
        }
    }
    
	/// <summary>
	/// Throws KeyNotFoundException if currentScene names no registered SceneInfo.
	/// </summary>
	public SceneInfo GetCurrentSceneInfo() {
		return sceneInfoDictionary[currentScene];
	}	
	
	//called from somewhere to switch to the given scene and set the correct tiles
	public void SetScene(string sceneName) {
		if(sceneInfoDictionary.ContainsKey(sceneName)) {
			SoundManager.instance.LoadRandomMusic(sceneInfoDictionary[sceneName].pathToMusic);
			
			currentScene = sceneName;
			KeychainPrefs.SetString (SaveGame.sceneParam, sceneName);
			LoadSceneTiles(sceneInfoDictionary[sceneName]);
		} else {
			Debug.LogError ("CANNOT LOAD SCENE - " + sceneName);
		}
	}
	
	//calls all of the correct scene tiles into memory immediately
	private void LoadSceneTiles(SceneInfo sceneToLoad) {
		// Reloading the same scene is skipped, so pools, starter and transition tiles stay as they
		// are.
		if(sceneToLoad.sceneName == lastSceneName) {
			Debug.Log ("Scene hasn't changed, no reloading");
			return;
		}
		
		Debug.Log ("Scene changed from '" + lastSceneName + "' to " + sceneToLoad.sceneName);
		//clear the tile pool
		ClearTilePool();
		
		lastSceneName = sceneToLoad.sceneName;
		lastScene = sceneToLoad;
		
		List<string> terrainList = new List<string>();
		//load the tiles and keep track of them
		foreach(string path in sceneToLoad.pathsToTerrainInfo) {
			GameObject tileToLoad = Resources.Load(path, typeof(GameObject)) as GameObject;
			if(tileToLoad != null) {
				tileToLoad = GameObject.Instantiate(tileToLoad) as GameObject;
				TerrainInfo info = tileToLoad.GetComponent<TerrainInfo>();
				info.transform.parent = this.transform;

				// Only the first TerrainInfo with a given name is kept; later duplicates stay
				// instantiated under this object but unused.
				if(!terrainInfoDictionary.ContainsKey(info.terrainName)) {
	                terrainInfoDictionary.Add(info.terrainName, info);
					terrainList.Add (info.terrainName);
					
					// Each scene's first terrain becomes the default that Reset switches to.
					if(terrainList.Count == 1) {
						defaultTerrainName = info.terrainName;
						currentTerrainName = defaultTerrainName;
					}
				}
			}
		}
		
		// Throws on terrainList[0] below if no terrain path loaded.
		terrains = terrainList.ToArray();
		
		//create the starter tile
		GameObject tmpStarter = Resources.Load(sceneToLoad.pathToStarterTile, typeof(GameObject)) as GameObject;
        tmpStarter = GameObject.Instantiate(tmpStarter, Vector3.zero, Quaternion.identity) as GameObject;
		tmpStarter.transform.parent = this.transform;
		starterTile = tmpStarter.GetComponent<RoadCollider>();
		starterTile.terrainName = terrainList[0]; //set the starter tile to the first terrain in the scene
		
		//create the transition tile
		GameObject tmpTrans = Resources.Load(sceneToLoad.pathToTransitionTile, typeof(GameObject)) as GameObject;
        tmpTrans = GameObject.Instantiate(tmpTrans, Vector3.zero, Quaternion.identity) as GameObject;
		tmpTrans.transform.parent = this.transform;
		transitionTile = tmpTrans.GetComponent<RoadCollider>();
		transitionTile.manager = this;
		transitionTile.playerObject = playerObject;
		transitionTile.terrainName = terrainList[0]; //starts at first terrain for now
		
		//reload the terrains and tiles
		ReloadTerrainList();
		InitializeTilePool();
	}
	
	/// <summary>
	/// Order matters: bend materials are released while the renderers still exist, before the tiles
	/// are killed.
	/// </summary>
	public void ClearTilePool() {
		//disable any "onlyOnLow" objects
		QualitySet.instance.ClearDisableOnLow();
		
		//destroy any materials that are active that need bending shader wave
        foreach(Renderer rend in this.GetComponentsInChildren<Renderer>()) {
            // Objects named with "Sphere" are never registered as bend materials, here or in
            // InitializeTilePool.
            if(!rend.gameObject.name.Contains("Sphere"))
                turnMgr.RemoveBendyMat(rend.material);
        }

		//free up pools memory
		foreach(KeyValuePair<string, List<RoadCollider>> terrainPair in tilePoolsDictionary) {
			foreach(RoadCollider tile in terrainPair.Value) {
				tile.Kill();
			}
		}
		tilePoolsDictionary.Clear();

        //destroy the terrain stuffs
        foreach(KeyValuePair<string, TerrainInfo> terrainInfo in terrainInfoDictionary) {
            GameObject.Destroy(terrainInfo.Value.gameObject);
        }
        terrainInfoDictionary.Clear();

		//destroy scene-specific tiles currently in use
		foreach(RoadCollider tile in roadTilesAvail) {
			if(tile != null) {
				tile.Kill();
			}
		}
		roadTilesAvail.Clear();
		
		foreach(RoadCollider tile in roadTilesActive) {
			if(tile != null) {
				tile.Kill();
			}
		}
		roadTilesActive.Clear();
		
		if(starterTile != null) starterTile.Kill();
		if(transitionTile != null) transitionTile.Kill();
	}
	
	/// <summary>
	/// Instantiates one copy of every prefab in every TerrainInfo, then Reset lays out the starter
	/// tile and four tiles.
	/// </summary>
	public void InitializeTilePool() {
        //spawn all the tiles into the pool so they're ready to go
        //set each tile into the dictionary by terrain so we can use them at will

        foreach(TerrainInfo info in terrainInfoDictionary.Values)
        {
            foreach(RoadCollider col in info.tilesToAdd)
            {

                GameObject goToInstantiate = col.gameObject;

                GameObject newTileGO = GameObject.Instantiate(goToInstantiate, Vector3.zero, Quaternion.identity) as GameObject;
                newTileGO.transform.parent = this.transform;
                RoadCollider newTile = newTileGO.GetComponent<RoadCollider>();
                // Pooled tiles start on the Ignore layer, as removed tiles do in RemoveTile.
                UtilScript.SetLayerRecursively(newTileGO, ignoreLayer);

                //add the terrain to the dictionary so we can pull it up later
                if(!tilePoolsDictionary.ContainsKey(newTile.terrainName))
                    tilePoolsDictionary.Add(newTile.terrainName, new List<RoadCollider>());

                //add the tile to the fitting terrain dictionary
                tilePoolsDictionary[newTile.terrainName].Add(newTile);

                //setup manager references
                newTile.manager = this;
                newTile.playerObject = playerObject;
            }
        }
            
        //now stow materials that need to bend for animation
        foreach(Renderer rend in this.GetComponentsInChildren<Renderer>()) {
            if(!rend.gameObject.name.Contains("Sphere"))
                turnMgr.AddBendyMat(rend.material);
        }


        Reset();
	}
	
	
	//creates a new random list of terrains, swaps out indexes so terrains are different each time you switch scenes,
	//making it so that the player can see more terrains per scene
	private void ReloadTerrainList() {
		terrainsAvail.Clear();
		List<string> tmpTerrains = new List<string>(terrains); //temp to hold original terrains
		
		//run through array as many times as we have tiles, set it up so every combination is in there at some point
		for(int i = 0; i < terrains.Length; i++) {
			int rnd = UnityEngine.Random.Range(0, tmpTerrains.Count);
			terrainsAvail.Add(tmpTerrains[rnd]); //throw in a random terrain that hasn't already been used
			tmpTerrains.RemoveAt(rnd);
		}
	}

    //allowance for next tile so we don't make a mess on the track when it comes to terrain switches
    public void AllowTerrainSwap()
    {
        useDifferentTiles = true;
    }

    /// <summary>
    /// Runs only after AllowTerrainSwap and consumes that permission, so one request gives one
    /// swap.
    /// </summary>
    public void CheckTerrainSwap()
    {
        if (!useDifferentTiles)
            return;

        useDifferentTiles = false; 
        // When the shuffled list is used up it is reshuffled and restarts at index 0.
        if(terrainIdx >= terrainsAvail.Count) {
			terrainIdx = 0;
			ReloadTerrainList();
		}
		
		SwitchToTerrain(terrainsAvail[terrainIdx], true);
        terrainIdx++;
    }

    /// <summary>
    /// If the name is not in terrainsAvail, the current terrainIdx is used instead and may be out
    /// of range.
    /// </summary>
    public void ForceTerrain(string terrainName) {
        //get the correct index for the terrain name passed in
        for(int i = 0; i < terrainsAvail.Count; i++) {
            if(terrainsAvail[i] == terrainName)
                terrainIdx = i;
        }
        SwitchToTerrain(terrainsAvail[terrainIdx], true);
        terrainIdx++;
    }

    string GetDefaultTerrain() {
        return string.Empty;
    }

    //set back to default, clear
    public void Reset()
    {
        terrainIdx = 0;
        currentTerrainName = defaultTerrainName;
        // Copied to an array because RemoveTile removes from roadTilesActive during the loop.
        RoadCollider[] activeTiles = roadTilesActive.ToArray();
        foreach (RoadCollider tile in activeTiles)
            RemoveTile(tile);
		
		SwitchToTerrain(currentTerrainName);
        instance.starterTile.gameObject.SetActiveRecursively(true);
        roadTilesActive.Add(starterTile);
        starterTile.playerObject = playerObject;
        starterTile.manager = this;
        StartCoroutine(starterTile.CheckForRemoval());
		starterTile.EnableRenderers(true);
		
        // AddNextTile chains each new tile onto lastAddedTile, so this must be set before adding.
        lastAddedTile = starterTile;
        
        AddNextTile();
        AddNextTile();
        AddNextTile();
        AddNextTile();
    }


    //util functions
    public bool IsLastTileCornField()
    {
        return lastAddedTile.terrainName == "corn";
    }

    public float NextTileXDistFromTruck()
    {
        return lastAddedTile.transform.position.x - Truck.instance.transform.position.x;
    }

    public TerrainInfo.AllowedBending GetLastTileAllowedBending()
    {
        if (terrainInfoDictionary.ContainsKey(lastAddedTile.terrainName))
            return terrainInfoDictionary[lastAddedTile.terrainName].allowedBending;

        return TerrainInfo.AllowedBending.NONE;
    }

    public bool CurrTerrainSpawnsOnRoad()
    {
        if (terrainInfoDictionary.ContainsKey(lastAddedTile.terrainName))
            return terrainInfoDictionary[lastAddedTile.terrainName].canSpawnOnRoad;

        return false;

    }

    public TerrainInfo.SpawnOrigin GetCurrTerrainSpawnOrigin()
    {
        TerrainInfo info = GetCurrentTerrainInfo();

        return info.possibleSpawnOrigin;
    }

    /// <summary>
    /// Uses the newest tile's terrain when it is less than 30 units ahead of the truck, otherwise
    /// the one before it.
    /// </summary>
    private TerrainInfo GetCurrentTerrainInfo() {
        //whether to use this terrain or the last terrain
        if (NextTileXDistFromTruck() < 30 && terrainInfoDictionary.ContainsKey(lastAddedTile.terrainName))
            return terrainInfoDictionary[lastAddedTile.terrainName];
        else if(terrainInfoDictionary.ContainsKey(secondLastAddedTile.terrainName))
            return terrainInfoDictionary[secondLastAddedTile.terrainName];

        // Throws if no terrain is named "default".
        return terrainInfoDictionary["default"];
    }

    IEnumerator ForceHillDelay()
    {
        TurningManager.isWaitingToForceHill = true;
        yield return new WaitForSeconds(UnityEngine.Random.Range(6f, 7f));
        Truck.instance.GetComponent<TurningManager>().ForceHill();
    }

    public float GetCurrentSpawnHeight()
    {
        return GetCurrentTerrainInfo().spawnHeight;
    }

    /// <summary>
    /// Rebuilds roadTilesAvail from the pooled, inactive tiles of newTerrain, then swaps the sky
    /// texture.
    /// </summary>
    public void SwitchToTerrain(string newTerrain, bool useTransition = false) {
        lastTerrainName = newTerrain;

        StartCoroutine(ForceHillDelay());

        //set the new terrain so the tile gets swapped out
        currentTerrainName = newTerrain;

        // Tiles of the previous terrain are dropped from the available list; RemoveTile also
        // returns only tiles of lastTerrainName.
        roadTilesAvail.Clear();

        bool containsIntersectionTile = false;

        //fill in the new tiles available for this terrain
        foreach (RoadCollider col in tilePoolsDictionary[currentTerrainName])
        {
            //if the tile is available, add it in
            if (col.isPooled)
            {
                if(!roadTilesActive.Contains(col))
                    roadTilesAvail.Add(col);
            }
            else if (col.isIntersection)
            {
                intersectionTile = col;
                containsIntersectionTile = true;
            }
        }

        //use this to set the correct bgTexture for the terrain
        if(terrainInfoDictionary.ContainsKey(currentTerrainName)) {
            Texture2D tmpBgTexture = Resources.Load("Textures/" + terrainInfoDictionary[newTerrain].bgTexturePath, typeof(Texture2D)) as Texture2D;
            // An unchanged sky is left as it is; the checks and the transition tile below still run.
            if(tmpBgTexture != null && (bgTexture == null || tmpBgTexture.name != bgTexture.name)) {
                skyBackgroundMat.mainTexture = null;
                // The old texture is unloaded only after the material stops using it.
                Resources.UnloadAsset(bgTexture);
                
                bgTexture = tmpBgTexture;
                skyBackgroundMat.mainTexture = bgTexture;
            }
        }


        if (roadTilesAvail == null || roadTilesAvail.Count == 0) //make sure that the RoadTile is actually set
            Debug.LogError("NEED SOME TILES DROPPED INTO ARRAY IN ROADTILEMANAGER OF TYPE: " + currentTerrainName);

        if (!containsIntersectionTile)
            Debug.LogError("NO INTERSECTION TILE OF TYPE: " + currentTerrainName);


        if (intersectionTile == null)
            Debug.LogError("NO INTERSECTION TILE TO SPAWN RHINOS ON");

        //drop in a transition tile - rotate it back to transition
        if(useTransition) {
			// Tunnel terrains get a normal tile instead of the transition tile.
			if(newTerrain.ToLower().Contains("tunnel"))
				AddNextTile ();
			else
                AddNextTile(transitionTile);
        }
    }

    public IEnumerator CheckForNewTile() {
        while (true)
        {
            // Adds at most one tile per 0.1 s, whenever the player is within 20 units of the last
            // tile's x.
            if (playerObject.transform.position.x > xOfLastTileAdded - buildAheadDistance)
            {
                AddNextTile();
            }

            yield return new WaitForSeconds(0.1f);
        }
        
    }

  

    //the tile is added forward, so essentially if a tile is removed we will be spawning one in right after
    public void RemoveTile(RoadCollider roadTile)
    {
        
        //move it down and out of sight
		UtilScript.SetLayerRecursively(roadTile.gameObject, ignoreLayer);

        // Non-starter tiles drop 100 units and move to x 0, out of sight until reused.
        Vector3 pos = roadTile.gameObject.transform.localPosition;
        
        //starter tile should just be removed straight down
        if (!roadTile.isStarterTile)
        {
            pos.y -= 100;
            pos.x = 0;
        }

        roadTile.gameObject.transform.localPosition = pos;

        
        if (roadTilesActive.Contains(roadTile))
        {
            roadTilesActive.Remove(roadTile);


            //if the tile is pooled, we can start using it again
            if (roadTile.isPooled && roadTile.terrainName == lastTerrainName)
            {
                roadTilesAvail.Add(roadTile);
            }
        }
    }

    /// <summary>
    /// With no tile given, picks a random available tile; throws if none are available.
    /// </summary>
    public RoadCollider AddNextTile(RoadCollider tileToAdd = null, bool isFirstTunnel = false) {
        secondLastAddedTile = lastAddedTile;

        RoadCollider prevTile = lastAddedTile;
        if (secondLastAddedTile == null)
            secondLastAddedTile = prevTile;

        //if we passed in null, just use a random tile to spawn
        if(tileToAdd == null)
            tileToAdd = GetRandomTile(prevTile);

        // The tile leaves the available list so it cannot be picked twice while on the road.
        if(roadTilesAvail.Contains(tileToAdd))
            roadTilesAvail.Remove(tileToAdd);
		
        roadTilesActive.Add(tileToAdd);
		
        lastAddedTile = tileToAdd;
        tileToAdd.AddToRoad(prevTile, isFirstTunnel);
        
        // CheckForNewTile measures build distance from this x.
        xOfLastTileAdded = tileToAdd.transform.position.x;
        return tileToAdd;
    }

    public RoadCollider AddIntersectionTile() {
        return AddNextTile(intersectionTile);
    }

    RoadCollider GetRandomTile(RoadCollider prevTile) {
        return roadTilesAvail[UnityEngine.Random.Range(0, roadTilesAvail.Count)];
    }
}
