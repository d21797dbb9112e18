/*
 * Shows a barrel that tweens in and back out, pours its oil particles one every 0.3 seconds, and
 * enables a slick collider set loose in world space. Three seconds after the barrel hides, the
 * collider is disabled and put back under this object. IsActive reports whether the barrel is
 * showing.
 */
using UnityEngine;
using System.Collections;

public class OilBarrel : MonoBehaviour {
	
	public GameObject barrelObject;
	public TweenPosition barrelTween;
	public Renderer barrelRenderer;
	
	public ParticleHelper[] oilParticles;
	private Transform myTransform;
	
	public static OilBarrel instance;
	
	public Collider slickCollider;
	
	void Awake(){
		instance = this;
		barrelRenderer.enabled = false;
		myTransform = transform;
		// Replaces whatever the inspector assigned with the ParticleHelpers found among the
		// children.
		oilParticles = gameObject.GetComponentsInChildren<ParticleHelper>();
		
		slickCollider.enabled = false;
	}
	
	public void Activate(){
		barrelRenderer.enabled = true;
		slickCollider.enabled = true;
		
		{
			// Detached so the slick's world position no longer follows this object.
			slickCollider.transform.parent = null;
		}
		
		barrelTween.ResetToBeginning();
		StartCoroutine(PlayAnim());

		StartCoroutine(PourOil());
		
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_oil_pour",false,1f,true);
	}
	
	private IEnumerator PourOil()
	{
		for(int i = 0; i < oilParticles.Length; ++i)
		{
			yield return new WaitForSeconds(0.3f);
			
			Vector3 pos = myTransform.position;
			pos.z = barrelObject.transform.position.z;
			// Each particle is placed at the barrel's z and a fixed height of 0.33.
			pos.y = 0.33f;
			
			oilParticles[i].transform.position = pos;
			oilParticles[i].transform.parent = null;
			
			Transform particleTransform = oilParticles[i].transform;
			
			// Captures the transform in a local so the callback can parent this particle back
			// under the barrel.
			oilParticles[i].ActivateAndPlay(() => {
				particleTransform.parent = myTransform;
			});
		}
	}
	
	private IEnumerator PlayAnim()
	{
		barrelTween.Play(true);
		
		yield return new WaitForSeconds(barrelTween.duration);
		
		barrelTween.Play(false);
		
		yield return new WaitForSeconds(barrelTween.duration);
		
		barrelRenderer.enabled = false;

		yield return new WaitForSeconds(3f);
		
		Deactivate();
	}
	
	void Deactivate(){
		slickCollider.enabled = false;
		
		slickCollider.transform.parent = this.transform;
		slickCollider.transform.localPosition = new Vector3(0, 0,26); // we can scroll this down the field as-is
	}
	
	public bool IsActive(){
		return barrelRenderer.enabled;
	}
}
