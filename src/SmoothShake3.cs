/*
 * Shakes the object with one coroutine, RotateIt. Each cycle it picks an axis at random from the
 * axis array and rotates about it by a random angle, while moving vertically in the same Tween. It
 * then holds for a random pause, reverses the chain and rests. UnPauseListener starts the
 * coroutine only when coroutineRunning is false, so repeated unpause events do not stack copies.
 * TweenedReset stops it, clears the flag and sends the transform back toward the pose captured in
 * Awake.
 */
using UnityEngine;
using System.Collections;

public class SmoothShake3 : MonoBehaviour 
{
	public bool useNegPosRotAmountOnly = false;
	public bool useNegPosPositionAmountOnly = false;
	public float minMoveAmount = 0f;
	public float minRestTime = 0f;
	public enum AxisToShake { X, Y, Z}
	public AxisToShake[] axis;
	public float waitSecondsAfterUnpause = 0f;
	float timeOfLastUnpause;
	
	public bool isEnabled = true;
	
	Hashtable propRotate;
	
	public float minRotateTime = 0.15f;
	public float maxRotateTime = 0.25f;
	public float maxRotateAmount = 2.5f;
	public iTween.EaseType rotateEaseType = iTween.EaseType.easeInOutCubic;
	public float minWaitBeforeReverse = 0.5f;
	public float maxWaitBeforeReverse = 1.5f;
	
	Hashtable propMove;
	public float maxMoveAmount = 8f;
	public iTween.EaseType moveEaseType = iTween.EaseType.easeInOutCubic;
	
	public float maxRestTime = 1f;

	
	private Quaternion initRot;
	private Vector3 initialPosition;
	/// <summary>
	/// Set at the top of RotateIt and cleared only in TweenedReset. It is the only guard against a
	/// second copy of RotateIt running.
	/// </summary>
	bool coroutineRunning;

	private Vector3 targetRot;
	
	void Awake()
	{
		Menu.OnPauseListener += PauseListener;
		Menu.OnUnPauseListener += UnPauseListener;
		
		initRot = transform.localRotation;
		initialPosition = transform.localPosition;	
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
	}
	
	public void TweenedReset()
	{	
		if(!isEnabled)
			return;
		
      	StopCoroutine("RotateIt");
		// Cleared here because stopping RotateIt by name gives it no chance to clear the flag
		// itself. Without this line the next unpause would not restart the loop.
		coroutineRunning = false;
		
		transform.localEularAnglesTo(0.7f, initRot.eulerAngles, false);
		
		transform.localPositionTo(0.7f, initialPosition, false);
	}
	
	void UnPauseListener()
	{	
		if(!isEnabled)
			return;
		
		timeOfLastUnpause = Time.timeSinceLevelLoad;
				
		Debug.Log ("Unpause, coroutine running? " + coroutineRunning);
		
		if(!coroutineRunning)
			StartCoroutine("RotateIt");
	}
	
	IEnumerator RotateIt()
	{
		coroutineRunning = true;
		
		while(waitSecondsAfterUnpause > 0f 
		   && Time.timeSinceLevelLoad - timeOfLastUnpause < waitSecondsAfterUnpause)
			yield return null;
		
		while(true)
		{
			// The integer Random.Range excludes its upper bound, so any index from 0 to
			// axis.Length - 1 can be picked. The array must hold at least one entry.
			AxisToShake axisToUse = axis[Random.Range(0, axis.Length)];
			
			float shakeSpeed = (UnityEngine.Random.Range(minRotateTime * 100f, maxRotateTime*100f))/100f;
			float shakeToAngle = UnityEngine.Random.Range(-maxRotateAmount, maxRotateAmount);
			
			if(useNegPosRotAmountOnly)
				shakeToAngle = UnityEngine.Random.value < 0.5f ? -maxRotateAmount : maxRotateAmount;
			
			switch(axisToUse)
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

			// As for the rotation, useNegPosPositionAmountOnly moves by -maxMoveAmount or
			// maxMoveAmount at even odds; otherwise the move is a random value between the amounts.
			Vector3 moveAmt = new Vector3(0f, useNegPosPositionAmountOnly ? (UnityEngine.Random.value < 0.5f ? -maxMoveAmount : maxMoveAmount) : RandomUtil.Rnd(minMoveAmount, maxMoveAmount), 0f);

			Tween rotTweenDown = new Tween(transform, shakeSpeed, new TweenConfig().localEulerAngles(targetRot, true).localPosition(moveAmt, true));

			TweenChain chain = new TweenChain();
			chain.append(rotTweenDown);
			chain.play();

			// The forward tween takes shakeSpeed, and the pose is then held. With a shakeSpeed of
			// 0.2 and the default pause of 0.5 to 1.5, the reverse starts 0.7 to 1.7 seconds after
			// the tween began.
			yield return new WaitForSeconds (shakeSpeed + RandomUtil.Rnd(minWaitBeforeReverse, maxWaitBeforeReverse));
			
			chain.playBackwards();
			yield return new WaitForSeconds (shakeSpeed);
			
			yield return new WaitForSeconds ((UnityEngine.Random.Range(minRestTime*100f, maxRestTime*100f))/100f);
		}
	}

	public void OverrideShake(float magnitude)
	{

	}
}
