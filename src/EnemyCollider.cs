/*
 * Routes hits on one enemy collider to its Enemy. Thrown non-exploding weapons deal damage or
 * cause swerves, depending on weapon type and whether the enemy is chasing, jumping or at the
 * truck. Vehicle hits follow the bale and grenade rules in VehicleHitByNonExploding. Trigger
 * overlaps with goblin- or enemy-tagged objects go to CheckForCollisions, and each grenade is
 * deflected at most once through its deflectForceApplied flag.
 */
using UnityEngine;

public class EnemyCollider : MonoBehaviour
{
	#region vars
    public bool isVehicle;
    public Enemy enemyObject;
    public bool isFaceCollider; 
    private int numFramesInsideRhino = 0;
	#endregion
	
	#region methods
    /// <summary>
    /// Counts every hit and splits bearStartHealth over hitsToKillBear. Example: health 100 and 4
    /// hits give 25 per hit, and once the count reaches 4 that hit deals 100.
    /// </summary>
    public void EnemyHitByNonExploding( Grenade.NonExplosionInfo nonExplodeInfo )
    {
        if( enemyObject.isDying ) return;

        enemyObject.hitsSoFar++;
        int perHit = (int) GameParameters.bearStartHealth / (int) GameParameters.hitsToKillBear; 
        
        // Still on the road: neither jumping nor at the truck.
        bool treatLikeEnemy = !enemyObject.isJumping && !enemyObject.reachedTruck;

        if( treatLikeEnemy )
        {
            // Bales destroy a chasing enemy outright with 100 damage and skip the per-hit rule.
            if( nonExplodeInfo.grenadeType == GrenadeManager.GrenadeType.Haybale ||
                nonExplodeInfo.grenadeType == GrenadeManager.GrenadeType.FlameBale )
            {
                enemyObject.ApplySimpleDamage( nonExplodeInfo.grenadeType, 100, false );
                MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", nonExplodeInfo.grenadeType, SendMessageOptions.DontRequireReceiver );
                
                return;
            }

            // Nine grenades in ten are checked for contact with the head collider, which goes to
            // HitByNonExploding and returns. Other grenades fall through to normal damage.
            if( nonExplodeInfo.grenadeType == GrenadeManager.GrenadeType.Grenades && Random.value < 0.9f )
            {
                foreach( ContactPoint c in nonExplodeInfo.contacts )
                {
                    if( c.otherCollider == enemyObject.headCollider )
                    {
                        enemyObject.HitByNonExploding( nonExplodeInfo.grenadeType );
                        return;
                    }
                }
            }
            else if( nonExplodeInfo.grenadeType == GrenadeManager.GrenadeType.Basketball && Random.value < 0.5f )
            {
                enemyObject.SwerveAndLive(nonExplodeInfo.grenadeType, true);
            }
            else if( nonExplodeInfo.grenadeType == GrenadeManager.GrenadeType.Darts )
            {
                // A stacked bear's collider makes the enemy swerve and still take damage below,
                // while the main rider is put to sleep and takes none.
                if( this is EnemyColliderStack )
                {
                    enemyObject.SwerveAndLive(nonExplodeInfo.grenadeType, true);
                }
                else
                {
                    enemyObject.StartCoroutine( "SleepAndSwerve" );
                    return;
                }
            }
        }
        else if( enemyObject.isJumping && !enemyObject.reachedTruck && nonExplodeInfo.grenadeType != GrenadeManager.GrenadeType.Basketball )
        {
            enemyObject.ApplySimpleDamage( nonExplodeInfo.grenadeType, 100, false );
            MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", nonExplodeInfo.grenadeType, SendMessageOptions.DontRequireReceiver );

            return;
        }

        // otherwise continue on with the go sequence
        if( enemyObject.hitsSoFar >= (int) GameParameters.hitsToKillBear ) perHit = 100;

        // The destroyed message goes out only when the remaining health is zero or less.
        if( enemyObject.ApplySimpleDamage( nonExplodeInfo.grenadeType, perHit, false ) <= 0 )
        {
            MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", nonExplodeInfo.grenadeType, SendMessageOptions.DontRequireReceiver);
        }

    }

    /// <summary>
    /// Upgraded bales always trip the vehicle, and plain bales trip it with probability
    /// baleVehicleDeathProb or else make it swerve. Grenades and plungers deal one more than the
    /// per-hit share, so hitsToKillBear hits always empty the health: 100 over 3 gives 34, and 3
    /// hits deal 102. A plunger that does not kill causes a swerve. Other weapons do nothing here.
    /// </summary>
    public void VehicleHitByNonExploding( Grenade grenade )
    {
        if( ( grenade.weaponType == GrenadeManager.GrenadeType.Haybale || grenade.weaponType == GrenadeManager.GrenadeType.FlameBale ) && grenade.UpgradeLevel >= 1f )
        {
            enemyObject.HaybaleTripDeath( grenade.weaponType );
        }
        else
        {
            if( grenade.weaponType == GrenadeManager.GrenadeType.Haybale || grenade.weaponType == GrenadeManager.GrenadeType.FlameBale )
            {
                if( Random.value < GameParameters.baleVehicleDeathProb )
                {
                    enemyObject.HaybaleTripDeath( grenade.weaponType );
                }
                else
                {
                    enemyObject.SwerveAndLive( grenade.weaponType, false );
                }
            }
            else if( grenade.weaponType == GrenadeManager.GrenadeType.Grenades || grenade.weaponType == GrenadeManager.GrenadeType.Plunger  )
            {
                int perHit = (int) GameParameters.bearStartHealth / (int) GameParameters.hitsToKillBear + 1;
                if( enemyObject.ApplySimpleDamage( grenade.weaponType, perHit, false ) <= 0 ) 
                {
                    MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", grenade.weaponType, SendMessageOptions.DontRequireReceiver );
                }
                else if (grenade.weaponType == GrenadeManager.GrenadeType.Plunger ) {
                    enemyObject.SwerveAndLive( grenade.weaponType, false );
                }
            }
        }
    }

    void OnTriggerEnter( Collider col )
    {
        // Goblin overlaps reset numFramesInsideRhino. A grenade trigger is handled only when it
        // has a rigidbody and has not been deflected, then is played, deflected and treated as a
        // vehicle hit.
        if( col.tag.Contains("Goblin") )
        {
            numFramesInsideRhino = 0;
            enemyObject.CheckForCollisions( col.transform );
        }
        else if( col.tag.Contains("Enemy") )
        {
            EnemyCollider coll = col.GetComponent<EnemyCollider>();

            if( coll != null )
            {
                Enemy other = coll.enemyObject;
                if( other != null )
                {
                    if( enemyObject != null )
                    {
                        // Skips overlaps between colliders of the same enemy.
                        if( other != enemyObject )
                        {
                            enemyObject.CheckForCollisions( col.transform );
                        }
                    }
                }
            }
        }
        else if( col.tag.Contains("Grenade") && col.rigidbody != null && !col.gameObject.GetComponent<Grenade>().deflectForceApplied ) // not a token, we can deflect it.
        {
            // we bounce this off us
            Grenade grenade = col.gameObject.GetComponent<Grenade>();

            grenade.PlayHitSound();
            DeflectGrenade( grenade );
            VehicleHitByNonExploding( grenade );
        }
    }

    void OnCollisionEnter( Collision collision )
    {
        // Solid collisions only deflect and deal no damage. Grenades flagged bossCreted are left
        // alone.
        if( collision.collider.CompareTag("Grenade") && collision.collider.rigidbody != null )
        {
            if( collision.gameObject.GetComponent<Grenade>().bossCreted ) return;
            if( !collision.gameObject.GetComponent<Grenade>().deflectForceApplied )
            {
                DeflectGrenade( collision.gameObject.GetComponent<Grenade>() );
            }
        }
    }

    private void DeflectGrenade( Grenade g )
    {
        // The flag is set first so later contacts skip this grenade. Bouncing grenades get a
        // forward and upward impulse with a random sideways part, smaller for basketballs, and
        // half the time the enemy swerves without a hit animation.
        g.deflectForceApplied = true;
        if( g.shouldBounceOfBikes )
        {
            if( g.weaponType == GrenadeManager.GrenadeType.Basketball )
            {
                g.rigidbody.AddForce( 4.5f, 2.5f, RandomUtil.Rnd( new float[]{-2.5f, -1.5f, 1.5f, 2.5f} ), ForceMode.Impulse );
            }
            else
            {
                g.rigidbody.AddForce( 11.5f, 4.5f, RandomUtil.Rnd( new float[]{-3.5f, -2.5f, 2.5f, 3.5f} ), ForceMode.Impulse );
            }

            if( Random.value < 0.5f )
            {
                enemyObject.SwerveAndLiveNoHitAnim(g.weaponType, true);
            }
        }
    }

    public void DoPlungerFaceDeath( Transform plungerTransform )
    {
        // The coroutine runs on this collider's component rather than on the enemy's.
        StartCoroutine( enemyObject.DoPlungerFaceDeath( plungerTransform ) );
    }
	#endregion
} // class
