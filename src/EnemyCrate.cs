/*
 * Runs a supply crate: a grenade hit or enough ground bounces opens it, and a timer started on the
 * first bounce opens it anyway. Opening hides the crate, tells missions and picks a reward. The
 * first six openings follow a fixed sequence saved in KeychainPrefs and later ones roll from
 * crateContentRoll, while a nuke replaces the pick during a nuke mission when none are held. The
 * pick becomes a weapon type and count shown through the Hud, and crateAlreadyExploded lets each
 * crate open once until it is reset on spawn.
 */
using UnityEngine;
using System.Collections;

public class EnemyCrate : MonoBehaviour
{
	//vars
	public EnemyPart cratePart;
	public Transform coinSpawn;
	
	[HideInInspector]
	public int bouncesSoFar;
	[HideInInspector]
	public bool crateAlreadyExploded;
	
	public int explodeOnBounce = 1;
	private string SCRIPTED_CRATE_SEQUENCE_PARAM = "ScriptCrateSeq";
	
	//methods
	private void InitLockedWeapons() {
		// Adds darts and plunger to the crate roll when their unlock flags are set. The Contains
		// checks stop repeated openings from adding them twice.
		if (KeychainPrefs.GetInt("UnlockDarts", 0) !=0) {
			if (!GameParameters.crateContentRoll.Outcomes.Contains(InventoryManager.ComsumableType.Darts)) {
				GameParameters.crateContentRoll.Add(GameParameters.crateWeightDart, InventoryManager.ComsumableType.Darts);
			}
		}
		if (KeychainPrefs.GetInt("UnlockPlunger", 0) !=0) {
			if (!GameParameters.crateContentRoll.Outcomes.Contains(InventoryManager.ComsumableType.Plunger)) {
				GameParameters.crateContentRoll.Add(GameParameters.crateWeightPlunger, InventoryManager.ComsumableType.Plunger);
			}
		}
	}
	
    void OnCollisionEnter( Collision other )
    {
        if( crateAlreadyExploded ) return;

        if( other.gameObject.CompareTag("Grenade") )
        {
            HandleDirectHit();
        }
        else if( other.gameObject.CompareTag("Ground") )
        {
            // on the first bounce, trigger our backup explode timer
            if( bouncesSoFar == 0 )
            {
                // Only the first ground bounce starts the one-second backup. With explodeOnBounce
                // at 1, that same bounce also opens the crate.
                BlowUpCrateDelayed();
            }

            bouncesSoFar++;

            if( bouncesSoFar >= explodeOnBounce )
            {
                DropWeapon();
            }
        }
    }

    public void HandleDirectHit()
    {
        if( crateAlreadyExploded ) return;
        // A direct hit shows a popup, drops 5 coins at coinSpawn, opens the crate and tells the
        // owning enemy it lost it. The early return keeps an opened crate from paying out again.
        Hud.instance.ShowTextPopup( gameObject.transform.position + new Vector3(0, 0.5f, 0), "Bullseye!" );

        CoinManager.instance.DropCoinHelper( coinSpawn.position, 5, CoinManager.DropStyle.Particles, 1f, audio, 0.8f );
        DropWeapon();

        cratePart.enemyObject.LostCrate();
    }

    public void BlowUpCrateDelayed( float wait=1f )
    {
        StartCoroutine( BackupCrateExplode( wait ) );
    }

    private IEnumerator BackupCrateExplode( float wait )
    {
        yield return new WaitForSeconds( wait );

        // Explodes the crate part and opens it only if nothing opened it during the wait.
        if( !crateAlreadyExploded )
        {
            cratePart.AlwaysExplode( cratePart.myTransform.position );
            DropWeapon();
        }
    }

    public void DropWeapon()
    {
        if( crateAlreadyExploded ) return;

        // The flag is set before anything else, so a later collision or the backup timer does
        // nothing.
        crateAlreadyExploded = true;
        gameObject.GetComponent<EnemyPart>().partRenderer.gameObject.active = false;
        MissionManager.Singleton.BroadcastMessage( "OnDestroyed", DestroyedMission.EnemyType.Crate, SendMessageOptions.DontRequireReceiver );
        
        AddWeapon();
    }

    private void AddWeapon()
    {
        
        InitLockedWeapons();
        
        InventoryManager.ComsumableType weaponConsum = InventoryManager.ComsumableType.None;
        // Step in the scripted sequence, saved across sessions. Steps 0 to 5 give grenades,
        // mallets, repair kits, bombs, electric fence and bucks, and 6 or above rolls at random.
        int seqIndex = KeychainPrefs.GetInt( SCRIPTED_CRATE_SEQUENCE_PARAM, 0 );
        
        switch( seqIndex ) {
        	case 0:
				weaponConsum = InventoryManager.ComsumableType.Grenades;
				seqIndex = seqIndex + 1;
				break;
			case 1:
				weaponConsum = InventoryManager.ComsumableType.Mallets;
				seqIndex = seqIndex + 1;	
				break;
			case 2:
				weaponConsum = InventoryManager.ComsumableType.RepairKits;
				seqIndex = seqIndex + 1;
				break;
			case 3:
				weaponConsum = InventoryManager.ComsumableType.Bombs;
				seqIndex = seqIndex + 1;
				break;
			case 4:
				weaponConsum = InventoryManager.ComsumableType.ElecFence;
				seqIndex = seqIndex + 1;
				break;
			case 5:
				weaponConsum = InventoryManager.ComsumableType.Bucks;
				seqIndex = seqIndex + 1;
				break;
			default:
    			weaponConsum = GameParameters.crateContentRoll.Roll();
				break;
        }
        Debug.Log(weaponConsum + ":Add weaponCOnsum------------");
        
		// nukes are granted while a nuke mission is active and none are held; otherwise advance the scripted sequence
		if (MissionManager.Singleton.HasNukeMission() && (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Nukes) == 0)) {
        	weaponConsum = InventoryManager.ComsumableType.Nukes;
        }
        else {
	        // The index is saved only when no nuke replaces the pick, so a replaced scripted step
	        // comes up again on the next crate.
	        KeychainPrefs.SetInt( SCRIPTED_CRATE_SEQUENCE_PARAM, seqIndex );
        }

        // These four types go to the Hud as consumables and are left out of the first-drop
        // doubling below.
        bool usingConsumable = 
			weaponConsum == InventoryManager.ComsumableType.Nukes || 
			weaponConsum == InventoryManager.ComsumableType.Mallets ||
			weaponConsum == InventoryManager.ComsumableType.RepairKits ||
			weaponConsum == InventoryManager.ComsumableType.ElecFence;

        // Consumables without a case here, including None, map to Wrench.
        GrenadeManager.GrenadeType weaponType = GrenadeManager.GrenadeType.Wrench;
        switch( weaponConsum )
        {
            case InventoryManager.ComsumableType.Haybale:       weaponType = GrenadeManager.GrenadeType.Haybale;         break;
            case InventoryManager.ComsumableType.Molotovs:      weaponType = GrenadeManager.GrenadeType.Molotov;        break;
            case InventoryManager.ComsumableType.Grenades:      weaponType = GrenadeManager.GrenadeType.Grenades;        break;
            case InventoryManager.ComsumableType.Bombs:         weaponType = GrenadeManager.GrenadeType.Bombs;           break;
            case InventoryManager.ComsumableType.Wrenches:      weaponType = GrenadeManager.GrenadeType.Wrench;          break;
            case InventoryManager.ComsumableType.Nukes:         weaponType = GrenadeManager.GrenadeType.Nuke;            break;
            case InventoryManager.ComsumableType.ElecFence:     weaponType = GrenadeManager.GrenadeType.ElectFence;      break;
            case InventoryManager.ComsumableType.Mallets:       weaponType = GrenadeManager.GrenadeType.Mallet;          break;
            case InventoryManager.ComsumableType.RepairKits:    weaponType = GrenadeManager.GrenadeType.RepairKit;       break;
            case InventoryManager.ComsumableType.FlameBale:     weaponType = GrenadeManager.GrenadeType.FlameBale;        break;
            case InventoryManager.ComsumableType.TNTs:          weaponType = GrenadeManager.GrenadeType.TNTs;            break;
            case InventoryManager.ComsumableType.Bucks:          weaponType = GrenadeManager.GrenadeType.Bucks;            break;
            case InventoryManager.ComsumableType.Darts:          weaponType = GrenadeManager.GrenadeType.Darts;            break;
            case InventoryManager.ComsumableType.Plunger:          weaponType = GrenadeManager.GrenadeType.Plunger;            break;
            case InventoryManager.ComsumableType.NinjaStar:          weaponType = GrenadeManager.GrenadeType.NinjaStar;            break;
            default:                                            weaponType = GrenadeManager.GrenadeType.Wrench;          break;
        }

        // Example: a weapon listed as 3 in weaponsInCrate whose icon has no _seenCrateDrop entry
        // gives 6.
        int weaponCount = 1;
        if( GameParameters.weaponsInCrate.ContainsKey( weaponType ) )
        {
            weaponCount = (int) GameParameters.weaponsInCrate[ weaponType ];
        }

        if( !usingConsumable && weaponType != GrenadeManager.GrenadeType.Bucks )
        {
            string iconName = GrenadeManager.IconFor( weaponType );
            if (KeychainPrefs.GetInt(iconName + "_seenCrateDrop", 0) == 0 )
            {
                weaponCount = weaponCount * 2;
            }
        }
        else if (weaponType == GrenadeManager.GrenadeType.Bucks) {
            // Bucks drops log games played and meters played, each bucketed by
            // StatsTracking.ToRange.
            StatsTracking.logEvent("GemDropFix", new string[]{"GamesPlayed", "MetersToDate"}, new string[]{StatsTracking.ToRange(LifetimeStatsTracker.instance.GetGamesPlayed(), StatsTracking.gamesPlayedBuckets), 
                StatsTracking.ToRange(LifetimeStatsTracker.instance.GetMetersPlayed(), StatsTracking.metersPlayedBuckets)});
        }
        
        Hud.instance.SetCrateSprite( weaponType, usingConsumable, transform.position, weaponCount, weaponConsum );
    }
}
