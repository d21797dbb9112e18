/*
 * Rocks the object's X rotation between 10 and 16 degrees on unscaled real time, so it keeps
 * moving while Time.timeScale is zero.
 */
using UnityEngine;

public class TeddyHeadBob : MonoBehaviour
{
	#region Public Properties.
	
	private Transform myTransform;			// The transform attached to this GameObject.
	private float realTimeLastFrame;
	private float speed = 35;

	#endregion
	#region Monobehaviour Functions.
	//-------------------------------------------------------------------------Awake
	private void Awake ()
	{
		myTransform = transform;
	}
	//-------------------------------------------------------------------------OnEnable
	private void OnEnable ()
	{
		realTimeLastFrame = Time.realtimeSinceStartup;
	}
	//-------------------------------------------------------------------------Update
	private void Update ()
	{
		float x = myTransform.localRotation.eulerAngles.x;
		 
		// Crossing a bound flips direction: under 10 it climbs at 35 degrees per second, over 16
		// it falls at 15.
		if (x < 10) {
			x = 10;
			speed = 35;
		} 
		else if (x > 16) {
			x = 16;
			speed = -15;
		}

		myTransform.localRotation = Quaternion.Euler(x + (Time.realtimeSinceStartup - realTimeLastFrame) * speed, 200, 0);
		realTimeLastFrame = Time.realtimeSinceStartup;
	}

	void OnApplicationPause(bool enabled) {
		// Resets the timestamp so time spent paused doesn't become one large rotation step.
		OnEnable();
	}
	#endregion
}
