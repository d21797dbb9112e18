using UnityEngine;
using System.Collections;

/// <summary>
/// One road tile. Tiles are laid end to end along +x: a tile runs tileLength units forward from its
/// startPoint. A laid tile watches the player and hands itself back to the RoadTileManager once the
/// player is distancePastCarB4Remove past its end.
/// </summary>
public class RoadCollider : MonoBehaviour
{
	public Transform startPoint;
	public float tileLength = 40f;
	public string terrainName = "default";

	/// <summary>
	/// A pooled tile may be picked at random; an intersection tile is only laid on request.
	/// </summary>
	public bool isPooled = true;
	public bool isIntersection;
	public bool isStarterTile;

	[HideInInspector]
	public RoadTileManager manager;
	[HideInInspector]
	public GameObject playerObject;

	private int roadLayer;
	private int timesLaid;

	void Awake()
	{
		roadLayer = gameObject.layer;
		EnableRenderers(false);
	}

	private float StartX
	{
		get { return startPoint != null ? startPoint.position.x : transform.position.x; }
	}

	/// <summary>
	/// Lays this tile on the road right after prevTile, at its height and side position; the first
	/// tunnel tile of a scene is shifted by the scene's firstTunnelXOffset.
	/// </summary>
	public void AddToRoad(RoadCollider prevTile, bool isFirstTunnel)
	{
		gameObject.SetActiveRecursively(true);
		UtilScript.SetLayerRecursively(gameObject, roadLayer);

		Vector3 pos = transform.position;
		if (prevTile != null && prevTile != this)
		{
			pos.x += prevTile.StartX + prevTile.tileLength - StartX;
			pos.y = prevTile.transform.position.y;
			pos.z = prevTile.transform.position.z;
		}
		if (isFirstTunnel && manager != null)
		{
			pos.x += manager.GetCurrentSceneInfo().firstTunnelXOffset;
		}
		transform.position = pos;

		EnableRenderers(true);
		timesLaid++;
		StartCoroutine(CheckForRemoval());
	}

	/// <summary>
	/// Runs while the tile stays where it was laid, and removes it from the road once the player
	/// has gone far enough past it.
	/// </summary>
	public IEnumerator CheckForRemoval()
	{
		int layingWatched = timesLaid;
		while (layingWatched == timesLaid)
		{
			if (playerObject != null && manager != null
				&& playerObject.transform.position.x > StartX + tileLength + manager.distancePastCarB4Remove)
			{
				timesLaid++;
				manager.RemoveTile(this);
				yield break;
			}
			yield return new WaitForSeconds(0.5f);
		}
	}

	public void EnableRenderers(bool enabled)
	{
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = enabled;
		}
	}

	/// <summary>
	/// Destroys the tile for good, when the scene's tiles are thrown away.
	/// </summary>
	public void Kill()
	{
		StopAllCoroutines();
		Destroy(gameObject);
	}
}
