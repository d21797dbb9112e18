using UnityEngine;

public class VectorUtil
{
	/// <summary>
	/// True when a and b are less than distance apart.
	/// </summary>
	public static bool CloserThan(Vector3 a, Vector3 b, float distance)
	{
		return (a - b).sqrMagnitude < distance * distance;
	}
}
