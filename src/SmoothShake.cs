/*
 * Shakes the object in place, looping a rotation wobble about one chosen axis and a small vertical
 * bob, both around the local pose captured in Awake. Two coroutines drive iTween tweens, and each
 * cycle tweens out to a random offset, tweens back, snaps exactly to the rest pose and then rests
 * for a random time. The coroutines start from the Menu unpause event and stop on the pause event
 * or TweenedReset. FixedUpdate keeps bumpAnim looping, and the move loop plays a shake sound on
 * larger upward bobs while that clip plays.
 */
using UnityEngine;
using System.Collections;

public class SmoothShake : MonoBehaviour 
{
	public bool useNegPosRotAmountOnly = false;
	public float minRestTime = 0f;
	public enum AxisToShake { X, Y, Z}
	public AxisToShake axis;
	public float waitSecondsAfterUnpause = 0f;
	float timeOfLastUnpause;
	
	public Animation bumpAnim;
	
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
	
	public string[] barrelShakeSounds = new string[0];

	private Quaternion initRot;
	private Vector3 initialPosition;
	Transform myTransform;
	
	void Awake()
	{
		myTransform = transform;
		
		// These handlers are removed again in OnDestroy. The shake coroutines are started only
		// from UnPauseListener, so nothing moves until the first unpause event.
		Menu.OnPauseListener += PauseListener;
		Menu.OnUnPauseListener += UnPauseListener;
		
		initRot = myTransform.localRotation;
		initialPosition = myTransform.localPosition;	
		
		// Both hashtables are reused for every tween. The loops overwrite "rotation", "position"
		// and "time" before each call, and the two names keep the rotation tweens apart from the
		// move tweens.
		propRotate = iTween.Hash("easetype", rotateEaseType);
		propRotate["islocal"] = true;
		propRotate["name"] = name + "Rot";
		
		propMove = iTween.Hash("easetype", moveEaseType);		
		propMove["islocal"] = true;
		propMove["name"] = name + "Move";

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
		
		// Stopping by name matches the string-based StartCoroutine calls. iTween.Stop then halts
		// any tween already under way.
		StopCoroutine("GiveItAShake");
		StopCoroutine("GiveItAMove");
		
		iTween.Stop(gameObject);
	}
	
	public void TweenedReset()
	{
      	StopCoroutine("GiveItAShake");
		StopCoroutine("GiveItAMove");
		
		iTween.Stop(gameObject);
		
		propRotate["time"] = 0.7f; //exaggerate time so that it's not rejected from being too tiny
		propRotate["rotation"] = initRot.eulerAngles;
		
		iTween.RotateTo(gameObject, propRotate);
	}
	
	void UnPauseListener()
	{
		if(!isEnabled)
		{
			return;
		}
			
		StopCoroutine("GiveItAShake");
		StopCoroutine("GiveItAMove");
		
		iTween.Stop(gameObject);
		// Snaps back to the pose captured in Awake, so each new run of the loops starts from rest.
		myTransform.localRotation = initRot;
		myTransform.localPosition = initialPosition;
		
		timeOfLastUnpause = Time.timeSinceLevelLoad;
		
		StartCoroutine("GiveItAShake");
		StartCoroutine("GiveItAMove");
	}
	
	IEnumerator GiveItAShake()
	{
		// Only the rotation loop waits. It checks once per frame until waitSecondsAfterUnpause
		// seconds have passed since the unpause, while the move loop starts at once.
		while(waitSecondsAfterUnpause > 0f 
		   && Time.timeSinceLevelLoad - timeOfLastUnpause < waitSecondsAfterUnpause)
			yield return null;
		
		while(true)
		{			
			// With the defaults of 0.15 and 0.25, this gives a tween time of 0.15 to 0.25 seconds.
			// Each cycle spends it once going out and once coming back, then rests for minRestTime
			// to maxRestTime.
			float shakeSpeed = (UnityEngine.Random.Range(minRotateTime * 100f, maxRotateTime*100f))/100f;
			float shakeToAngle = UnityEngine.Random.Range(-maxRotateAmount, maxRotateAmount);
			
			if(useNegPosRotAmountOnly)
				shakeToAngle = UnityEngine.Random.value < 0.5f ? -maxRotateAmount : maxRotateAmount;
			
			switch(axis)
			{
				case AxisToShake.X:
				propRotate ["rotation"] = initRot.eulerAngles + new Vector3(shakeToAngle, 0f, 0f);
					break;
				
				case AxisToShake.Y:
				propRotate ["rotation"] = initRot.eulerAngles + new Vector3(0f, shakeToAngle, 0f);
					break;
					
				case AxisToShake.Z:
				propRotate ["rotation"] = initRot.eulerAngles + new Vector3(0f,0f,shakeToAngle);
					break;
			}
			
			propRotate ["time"] = shakeSpeed;
			
			iTween.RotateTo(gameObject, propRotate);
			yield return new WaitForSeconds (shakeSpeed);
			
			propRotate ["rotation"] = initRot.eulerAngles;
			iTween.RotateTo(gameObject, propRotate);
			yield return new WaitForSeconds (shakeSpeed);
			
			myTransform.localRotation = initRot; //lets sure sure the transform is exactly as it should initially be
			yield return new WaitForSeconds ((UnityEngine.Random.Range(minRestTime*100f, maxRestTime*100f))/100f);
		}
	}
	
	IEnumerator GiveItAMove()
	{
		while(true)
		{	
			float shakeSpeed = (UnityEngine.Random.Range(minMoveTime * 100f, maxMoveTime*100f))/100f;
			float yMovement = UnityEngine.Random.Range(-maxMoveAmount, maxMoveAmount);
			
			// Dividing by 100 shrinks the offset: a maxMoveAmount of 8 moves the object at most
			// 0.08 units above or below its start.
			propMove["position"] = initialPosition + new Vector3(0f, yMovement/100f, 0f);
			
			propMove ["time"] = shakeSpeed;
			
			if(bumpAnim != null && bumpAnim.IsPlaying("idleShaking"))
			{
				// With maxMoveAmount 8 the thresholds are 4.8 and 2, so a sound plays only for
				// upward moves above 2, and only while idleShaking is playing.
				if(yMovement > maxMoveAmount * 0.6f)
				{
					SoundManager.instance.PlaySoundFromResources(barrelShakeSounds, audio, true, 1f, true, false, 1f);
				}
				else if(yMovement > maxMoveAmount * 0.25f)
				{
					SoundManager.instance.PlaySoundFromResources(barrelShakeSounds, audio, true, 1f, true, false, 1f);
				}
			}
			
			iTween.MoveTo(gameObject, propMove);			
			yield return new WaitForSeconds (shakeSpeed);
			
			propMove ["position"] = initialPosition;
			iTween.MoveTo(gameObject, propMove);
			yield return new WaitForSeconds (shakeSpeed);
			
			myTransform.localPosition = initialPosition; //lets sure sure the transform is exactly as it should initially be
			yield return new WaitForSeconds ((UnityEngine.Random.Range(minRestTime*100f, maxRestTime*100f))/100f);
		}
	}

	public void OverrideShake(float magnitude)
	{

	}

	
	public void FixedUpdate()
	{
		// Restarts idleShaking whenever bumpAnim has stopped, which keeps it looping. The move
		// loop checks this clip before playing sounds.
		if(bumpAnim != null && !bumpAnim.isPlaying)
		{
			bumpAnim.Play("idleShaking");
		}
	}
}
