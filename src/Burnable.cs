/*
 * Gives a burnable's attach points, or null when none are set.
 */
using UnityEngine;

public class Burnable : MonoBehaviour
{
	public Transform[] burnPoints;

	public Transform[] GetBurnLocations()
	{
		if (this.burnPoints != null && this.burnPoints.Length > 0)
		{
			return this.burnPoints;
		}
		return null;
	}
}
