/*
 * Wobbles the object's local rotation about one chosen axis, in a loop that runs from each Menu
 * unpause event until the next pause or TweenedReset. Each swing is a Tween wrapped in a new
 * TweenChain. It plays forward for shakeSpeed seconds, then backwards for the same time, then
 * rests for a random time. GiveItAMove only waits one rest interval and then ends.
 */
using UnityEngine;
using System.Collections;

public class SmoothShake2 : MonoBehaviour 
{
	public bool useNegPosRotAmountOnly = false;
	public float minRestTime = 0f;
	public enum AxisToShake { X, Y, Z}
	public AxisToShake axis;
	public float waitSecondsAfterUnpause = 0f;
	float timeOfLastUnpause;
	
	public bool isEnabled = true;
	
	Hashtable propRotate;
	
	public float minRotateTime = 0.15f;
	public float maxRotateTime = 0.25f;
	public float maxRotateAmount = 2.5f;
	public iTween.EaseType rotateEaseType = iTween.EaseType.easeInOutCubic;
	
	Hashtable propMove;
	
	public float minMoveTime = 0.15f;
	public float maxMoveTime = 0.25f;
	public float maxMoveAmount = 8f;
	public iTween.EaseType moveEaseType = iTween.EaseType.easeInOutCubic;
	
	public float maxRestTime = 1f;

	
	private Quaternion initRot;
	private Vector3 initialPosition;
	Transform myTransform;

	private Vector3 targetRot;
	
	void Awake()
	{		
		myTransform = transform;
		Menu.OnPauseListener += PauseListener;
		Menu.OnUnPauseListener += UnPauseListener;
		
		initRot = myTransform.localRotation;
		initialPosition = myTransform.localPosition;	
	}
	
	void OnDestroy()
	{
		Menu.OnPauseListener -= PauseListener;
		Menu.OnUnPauseListener -= UnPauseListener;
	}
	
	void PauseListener()
	{
		if(!isEnabled)
			return;

		StopCoroutine("GiveItAShake");
		StopCoroutine("GiveItAMove");
	}
	
	public void TweenedReset()
	{	
      	StopCoroutine("GiveItAShake");
		StopCoroutine("GiveItAMove");
		
		myTransform.localEularAnglesTo(0.7f, initRot.eulerAngles, false);
	}
	
	void UnPauseListener()
	{
		if(!isEnabled)
		{
			return;
		}
			
		StopCoroutine("GiveItAShake");
		StopCoroutine("GiveItAMove");
		
		// Restores the pose captured in Awake before the loop is started again.
		myTransform.localRotation = initRot;
		myTransform.localPosition = initialPosition;
		
		timeOfLastUnpause = Time.timeSinceLevelLoad;
		
		StartCoroutine("GiveItAShake");
		StartCoroutine("GiveItAMove");
	}
	
	IEnumerator GiveItAShake()
	{
		// Holds the loop, one frame at a time, until waitSecondsAfterUnpause seconds have passed
		// since the last unpause.
		while(waitSecondsAfterUnpause > 0f 
		   && Time.timeSinceLevelLoad - timeOfLastUnpause < waitSecondsAfterUnpause)
			yield return null;
		
		while(true)
		{			
			float shakeSpeed = (UnityEngine.Random.Range(minRotateTime * 100f, maxRotateTime*100f))/100f;
			float shakeToAngle = UnityEngine.Random.Range(-maxRotateAmount, maxRotateAmount);
			
			// With this flag set, the angle is always the full -maxRotateAmount or
			// maxRotateAmount, each at even odds. Otherwise it is any value between them, such as
			// -2.5 to 2.5 with the default.
			if(useNegPosRotAmountOnly)
				shakeToAngle = UnityEngine.Random.value < 0.5f ? -maxRotateAmount : maxRotateAmount;
			
			switch(axis)
			{
				case AxisToShake.X:
					targetRot = new Vector3(shakeToAngle, 0f, 0f);
					break;
				
				case AxisToShake.Y:
					targetRot = new Vector3(0f, shakeToAngle, 0f);
					break;
					
				case AxisToShake.Z:
					targetRot = new Vector3(0f,0f,shakeToAngle);
					break;
			}

			Tween rotTweenDown = new Tween(myTransform, shakeSpeed, new TweenConfig().localEulerAngles(targetRot, true));
			TweenChain chain = new TweenChain();
			chain.append(rotTweenDown);
			chain.play();

			yield return new WaitForSeconds (shakeSpeed);
			
			// Reversing the same chain brings the transform back, and the following wait of
			// shakeSpeed seconds matches that leg.
			chain.playBackwards();
			yield return new WaitForSeconds (shakeSpeed);
			
			yield return new WaitForSeconds ((UnityEngine.Random.Range(minRestTime*100f, maxRestTime*100f))/100f);
		}
	}
	
	IEnumerator GiveItAMove()
	{
		yield return new WaitForSeconds ((UnityEngine.Random.Range(minRestTime*100f, maxRestTime*100f))/100f);;
	}

	public void OverrideShake(float magnitude)
	{

	}
}
