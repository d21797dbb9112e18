using UnityEngine;

/// <summary>
/// Scorch marks left on the ground by explosions. The child objects are the pool; each new decal
/// takes the oldest one.
/// </summary>
public class DecalPool : MonoBehaviour
{
	public static DecalPool instance;

	/// <summary>
	/// Height the decals are laid at, just above the road.
	/// </summary>
	public float groundHeight = 0.05f;

	private Transform[] decals;
	private int nextDecal;

	void Awake()
	{
		instance = this;
		decals = new Transform[transform.childCount];
		for (int i = 0; i < decals.Length; i++)
		{
			decals[i] = transform.GetChild(i);
			decals[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Lays a decal of the given size under position, turned to a random angle.
	/// </summary>
	public void SetDecal(Vector3 position, float size)
	{
		if (decals.Length == 0)
		{
			return;
		}
		Transform decal = decals[nextDecal];
		nextDecal = (nextDecal + 1) % decals.Length;

		decal.position = new Vector3(position.x, groundHeight, position.z);
		decal.rotation = Quaternion.Euler(0f, Random.Range(0f, 360f), 0f);
		decal.localScale = Vector3.one * size;
		decal.gameObject.SetActive(true);
	}
}
