/*
 * Passes grenade hits on to the linked enemy's crate when one exists.
 */
using UnityEngine;

public class CrateBackup : MonoBehaviour
{
    public Enemy enemyObj;

    private void Awake()
    {
        // Starts inactive, so no collisions arrive until it is enabled.
        gameObject.SetActive(false);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Grenade") && enemyObj.myCrateControl != null)
        {
            enemyObj.myCrateControl.enemyCrate.HandleDirectHit();
        }
    }
}
