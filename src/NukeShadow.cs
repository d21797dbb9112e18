/*
 * After movement each frame, places this shadow where a ray from the nuke hits and shrinks it as
 * height grows.
 */
using UnityEngine;

public class NukeShadow : MonoBehaviour
{
	public GameObject Nuke;
	public float ScaleDist = 20f;
	public Vector3 MinScale = new Vector3(0.25f,0.25f,0.25f);
	public Vector3 MaxScale = new Vector3(2.0f,2f,2);

	public void LateUpdate()
	{
		RaycastHit hit;
		Physics.Raycast(Nuke.transform.position, -transform.up,out hit);

		transform.position = hit.point;
		float dist = Mathf.Abs(Nuke.transform.position.y - transform.position.y);
		// Lerp clamps: a distance of 10 with ScaleDist 20 gives 1.125, and 20 or more stays at
		// MinScale.
		transform.localScale = Vector3.Lerp(MaxScale, MinScale, dist/ScaleDist);

	} 
}
