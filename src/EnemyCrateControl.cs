/*
 * Resets the carried crate on each spawn: the accessory part respawns, its opened flag and bounce
 * count clear, it returns to its place on the bear, and the backup collider is reactivated.
 */
using UnityEngine;

public class EnemyCrateControl : EnemyPart
{
	//vars
	public EnemyPart crateAccessory;
	public EnemyCrate enemyCrate;
	public CrateBackup crateBackupCollider;
	
	//methods
	protected override void ChildSpawnStuff()
	{
		if( crateAccessory != null ) 
		{
		    crateAccessory.OnSpawn();
		    enemyCrate = crateAccessory.GetComponent<EnemyCrate>();
		    enemyCrate.crateAlreadyExploded = false;
		    enemyCrate.bouncesSoFar = 0;
		    
		    enemyCrate.transform.localPosition = new Vector3(0, 1.704f, -0.319f);
	    }
	    
        if( crateBackupCollider != null )
        {
            crateBackupCollider.gameObject.active = true;
        }
	}
	
	public void DeathThis(){
		// Does nothing if the crate has already opened.
		enemyCrate.DropWeapon();
	}	
}
