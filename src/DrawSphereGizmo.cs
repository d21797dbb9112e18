/*
 * Draws a yellow sphere of radius 0.5 at the object's position whenever the editor draws gizmos.
 */
using UnityEngine;

public class DrawSphereGizmo : MonoBehaviour {

	void OnDrawGizmos(){
		
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.5f);		
	}
}
