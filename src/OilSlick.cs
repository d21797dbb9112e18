/*
 * When an enemy enters, one that is not already swerving either takes the fatal napalm swerve,
 * with probability oilSlickDeathProb, or slows and swerves but lives. In that case its speed
 * returns after one second and it can slip again after five.
 */
using UnityEngine;
using System.Collections;

public class OilSlick : MonoBehaviour {

	void OnTriggerEnter(Collider col)
	{
		if(col.tag.Contains("Enemy"))
		{
			EnemyCollider enemyCol = col.gameObject.GetComponent<EnemyCollider>();
			
			if(enemyCol != null && !enemyCol.enemyObject.swervingOnOil && !enemyCol.enemyObject.isSwervingOffRoad)
			{
				// For example, with a probability of 0.3, about 30% of entries take the fatal
				// path.
				if(Random.value < GameParameters.oilSlickDeathProb){
					enemyCol.enemyObject.swervingOnOil = true;
					StartCoroutine(enemyCol.enemyObject.SwerveOnNapalm(false));
				}
				else
				{
					float origSpeed = enemyCol.enemyObject.speed;
					enemyCol.enemyObject.speed = 0.95f;
					enemyCol.enemyObject.swervingOnOil = true;
					enemyCol.enemyObject.SwerveAndLive(GrenadeManager.GrenadeType.None, false);
					
					StartCoroutine(ResetSlippingTag(enemyCol.enemyObject, origSpeed));
				}
			}
		}
	}
	
	private IEnumerator ResetSlippingTag(Enemy enemy, float origSpeed)
	{
		yield return new WaitForSeconds(1f);
		
		enemy.speed = origSpeed;
		
		yield return new WaitForSeconds(4f);
		
		enemy.swervingOnOil = false;
	}
}
