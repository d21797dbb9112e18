using UnityEngine;

/// <summary>
/// Very basic script that will spin an object. Attach to any object you want to spin.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin")]
public class SlowingSpin : IgnoreTimeScale {
	public bool ignoreTimeScale = false;
	/// <summary>
	/// Measured in full turns per second; ApplyDelta multiplies by 360 to get degrees.
	/// </summary>
	public Vector3 rotationsPerSecond = new Vector3(0, 0.1f, 0);
	public Vector3 rotationSlowDownPerSecond = new Vector3(0, 0.01f, 0);
	public float speedAtWhichToTriggerMessage = 0.4f;
	Vector3 currRotationSpeed;
	bool isRotating;

	Rigidbody mRb;
	Transform mTrans;
	public GameObject target;
	public string functionName;
	
	void Start () { mTrans = transform; mRb = rigidbody; }
	
	public void StartSpin() {
		currRotationSpeed = rotationsPerSecond;
		isRotating = true;
	}
	
	void Update () 
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;

		// With a Rigidbody present Update never rotates, so ApplyDelta must then be called from
		// elsewhere.
		if (isRotating && mRb == null)
			ApplyDelta(delta);
	}
	
	protected override void OnEnable()
	{
		// Each enable starts the spin from the identity rotation.
		gameObject.transform.localRotation = Quaternion.identity;
		base.OnEnable();
	}

	public void ApplyDelta (float delta)
	{
		// Apply the slow down
		currRotationSpeed -= (rotationSlowDownPerSecond * delta);
		
		delta *= 360;
		Quaternion rot = Quaternion.Euler(currRotationSpeed * delta);
		if (mRb == null) mTrans.rotation = mTrans.rotation * rot;
		else mRb.MoveRotation(mRb.rotation * rot);
		
		// Stop rotating when we slow down enough
		if(currRotationSpeed.y < speedAtWhichToTriggerMessage)
		{
			isRotating = false;
			// Stopping before sending means the message goes out once per StartSpin.
			if(target != null)
				target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
}
