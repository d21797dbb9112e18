using UnityEngine;

/// <summary>
/// Tints this object's mesh with a colour picked at random from the list, or any colour when the
/// list is empty.
/// </summary>
public class ColourizeMesh : MonoBehaviour
{
	public Color[] colours = new Color[0];

	public void ColourMeshRandomly()
	{
		Renderer rend = GetComponentInChildren<Renderer>();
		if (rend == null)
		{
			return;
		}
		rend.material.color = colours.Length > 0
			? colours[Random.Range(0, colours.Length)]
			: new Color(Random.value, Random.value, Random.value, 1f);
	}
}
