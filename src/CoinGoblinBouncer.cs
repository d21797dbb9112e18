/*
 * Tumbles and kills enemies that linger in this trigger, counting stay steps since the last enemy
 * entered.
 */
using System;
using UnityEngine;

public class CoinGoblinBouncer : MonoBehaviour
{
    private int numFramesInsideRhino;

    private void OnTriggerEnter(Collider col)
    {
        if (col.tag.Contains("Enemy"))
        {
            numFramesInsideRhino = 0;
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.CompareTag("Enemy") || col.CompareTag("EnemyVehicle"))
        {
            var enemyCollider = col.gameObject.GetComponent<EnemyCollider>();
            if (enemyCollider != null)
            {
                CheckCollisions(enemyCollider.enemyObject);
            }
        }
    }

    private void CheckCollisions(Enemy enemyObject)
    {
        enemyObject.CheckForCollisions(transform);

        // The old count is compared, so after a reset the seventh stay step passes; one counter
        // serves all overlapping enemies.
        if (numFramesInsideRhino++ > 5 && !enemyObject.isDying && !enemyObject.reachedTruck && !enemyObject.isJumping)
        {
            // Integer Random.Range excludes 2, giving a sideways push of -100, 0 or 100.
            enemyObject.myEnemyCharacter.ApplyTumble(new Vector3(450f, 5f, UnityEngine.Random.Range(-1, 2) * 100));
            enemyObject.Kill(GrenadeManager.GrenadeType.None, true, string.Empty);
        }
    }
}
