/*
 * Relays hits on a rhino truck part to CoinGoblin.activeInstance and, when shouldDeflectGrenade is
 * set, knocks grenades entering its trigger sideways once each. Driver parts also play the damage
 * animation on a direct hit or on an explosion within 2 units.
 */
using UnityEngine;

public class RhinoCollider : MonoBehaviour
{
	public bool isDriver;
	
	public bool shouldDeflectGrenade;
	public float xForceToGrenade 		= 6.5f;
	public float yForceToGrenade 		= 4;
	
	//for player grenades
	public void EnemyHitByNonExploding(Grenade.NonExplosionInfo nonExplodeInfo)
	{
		if(isDriver && CoinGoblin.activeInstance != null)
		{
			CoinGoblin.activeInstance.PlayDamageAnim();			
		}
		if(CoinGoblin.activeInstance != null)
			CoinGoblin.activeInstance.EnemyHitByNonExploding(nonExplodeInfo.grenade);
	}
	
	//for grenades
	public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo)
	{
		if(isDriver)
		{
			// Uses this object's height for the blast point, so only horizontal distance counts
			// toward the 2-unit check.
			Vector3 gPos = new Vector3(explosionInfo.x, transform.position.y, explosionInfo.z);
			if(VectorUtil.CloserThan(gPos, transform.position, 2f) && CoinGoblin.activeInstance != null)
			{
				CoinGoblin.activeInstance.PlayDamageAnim();				
			}
		}
		
				
		if(CoinGoblin.activeInstance != null)
			CoinGoblin.activeInstance.ApplyDamageFromExplosion(explosionInfo);
	}
	
	void OnTriggerEnter(Collider col)
	{
		Grenade grenade = ApplyForce(col);
		
		if(grenade != null)
		{
			if(CoinGoblin.activeInstance != null)
				CoinGoblin.activeInstance.EnemyHitByNonExploding(grenade);
		}
	}
	
	void OnTriggerStay(Collider col)
	{
		ApplyForce(col);
	}
	
	Grenade ApplyForce(Collider col)
	{
		// deflectForceApplied makes the push happen once per grenade, although OnTriggerStay calls
		// this every physics step while it overlaps.
		if(shouldDeflectGrenade && col.CompareTag("Grenade") && col.rigidbody != null && !col.gameObject.GetComponent<Grenade>().deflectForceApplied)
		{
			Grenade grenade = col.gameObject.GetComponent<Grenade>();
			grenade.deflectForceApplied = true;
			grenade.PlayHitSound();		
			
			// Only bouncing grenades are pushed and returned; others are marked and play the sound
			// but return null, so OnTriggerEnter sends no hit for them.
			if(grenade.shouldBounceOfBikes)
			{
				if(grenade.weaponType == GrenadeManager.GrenadeType.Basketball)
				{
					// Basketballs get a fixed 3.5, 2.5 impulse while others use xForceToGrenade
					// and yForceToGrenade; the sideways z comes from a set without zero.
					grenade.rigidbody.AddForce(3.5f, 2.5f, RandomUtil.Rnd(new float[]{-2.5f, -1.5f, 1.5f, 2.5f}), ForceMode.Impulse );
				}
				else
				{
					col.rigidbody.AddForce(xForceToGrenade, yForceToGrenade, RandomUtil.Rnd(new float[]{-4f, -3f, 3f, 4f}), ForceMode.Impulse );
				}
				
				return grenade;
			}
		}
		
		return null;
	}

}
