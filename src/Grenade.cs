/*
 * Drives one thrown weapon from launch to removal, handing it back to GrenadeManager through
 * CollectGrenade when it is finished or falls below the level. LaunchedWithYForce records how hard
 * it was thrown, ArmBomb clears the per-throw flags, and StartFuse starts the fuse loop and
 * particles. OnCollisionEnter is the central dispatcher: explosive types call ApplyExplosions,
 * either at once or through DelayedExplosion, while non-explosive types stick, send hit messages,
 * or run the haybale burst rules. Update handles cluster splitting, the proximity trigger after a
 * homing bounce, and facing along the trajectory. The flags alreadyHitCollider, exploded and
 * hasHitSomething are shared by these paths, so a reused grenade must go through ArmBomb first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Grenade : MonoBehaviour {
	
	/// <summary>
	/// Selects the upgrade entry, the name string and many type-specific branches in the collision
	/// and explosion code.
	/// </summary>
	public GrenadeManager.GrenadeType weaponType;
	public InventoryManager.ComsumableType consumableType;
	[HideInInspector]
	public string weaponName;
	[HideInInspector]
	public string explosionKey;

	[SerializeField] private float reloadTime = .7f;
	[SerializeField] private float critChance = 0f;

	public bool isExplosive = true;
	/// <summary>
	/// Bounce counting happens at the end of OnCollisionEnter, after the explosion test, so 0
	/// explodes on the first ground contact and 1 on the second.
	/// </summary>
	public int bouncesBeforeExplode = 0;
	/// <summary>
	/// Any value above zero sends explosive hits through DelayedExplosion instead of exploding
	/// immediately.
	/// </summary>
	public float delayBeforeExplosion = 0;
	
	public bool shouldBounce = false;
	public bool shouldBounceOfBikes = false;
	public bool addCrazyTorque = false;
	/// <summary>
	/// Makes the first bounce aim at a nearby enemy, and after that bounce Update triggers the
	/// explosion when an enemy comes within range.
	/// </summary>
	public bool shouldHomeOnBounce = false;
	public bool isClusterBomb = false;
	public bool lookAtTrajectory = false;
	public bool isSticky = false;
	[HideInInspector]
	public bool deflectForceApplied = false;

	public ParticleHelper fuseParticlesHelper;
	public ParticleHelper bounceParticles;
	public ParticleHelper BendyParticleHelper;

	public string[] bounceSounds;
	public string[] enemyHitSounds = new string[0];

	public BurnNearObjects burnEffect;
	
	[HideInInspector]
	public bool isActive = false;

	public bool showDebugInfo = false;
	private bool alreadyBounced = false;
	private bool exploded = false;
	private bool clusterSplit = false;

	/// <summary>
	/// Counts ground contacts since the last ArmBomb.
	/// </summary>
	private int bouncesSoFar = 0;
	/// <summary>
	/// Launch strength kept for ApplyExplosions, where strong throws enlarge the blast.
	/// </summary>
	private float yForce = 0f;

	public float radiusFactor = 1f;

	[HideInInspector]
	public bool alreadyCollected = false;

	/// <summary>
	/// Debounce flag set by RegisterAlreadyHit. While it is true, OnCollisionEnter returns early,
	/// so no second explosion, message or bounce count occurs.
	/// </summary>
	private bool alreadyHitCollider = false;

	/// <summary>
	/// True after the first collision of a throw. It stops trajectory facing and prevents the
	/// grenade from sticking twice.
	/// </summary>
	private bool hasHitSomething = false;
	public ParticleHelper hitParticles;

	/// <summary>
	/// Null means every Upgraded* property falls back to the base values.
	/// </summary>
	private GrenadeUpgrade upgrade;
	
	public ParticleHelper Trail;
	
	public bool doMatSwtich = false;

	public string[] rhinoHitSounds;
	string fuseLoopPath = string.Empty;
	AudioClip fuseClip = null;

	public AudioSource secondarySource;

	public Animation animOnHit;

	[HideInInspector]
	public BurnNearObjects burnStarter;
	/// <summary>
	/// When true, OnCollisionEnter ignores every collision.
	/// </summary>
	[HideInInspector] public bool bossCreted = false;

	public Mesh[] upgradeMeshes;

	private MeshFilter myMeshFilter = null;
	private Renderer[] renderers;
	private ColourizeMesh meshColourizer;

	/// <summary>
	/// Example: a radiusFactor of 1 with an upgrade multiplier of 1.5 gives 1.5.
	/// </summary>
	public float UpgradedRadiusFactor 
	{
		get 
		{
			float returner = radiusFactor;
			if(upgrade != null) {
				returner *= upgrade.GetRadiusMultiplier();
			}
			return returner;
		}
	}

	public float defaultPowerFactor = 11f;

	public float UpgradedPowerFactor
	{
		get
		{
			float returner = defaultPowerFactor;
			if(upgrade != null) {
				returner *= upgrade.GetPowerMultiplier();
			}
			return returner;
		}
	}

	/// <summary>
	/// The upgrade's reduction is subtracted from the base, for example .7 - .2 = .5.
	/// </summary>
	public float UpgradedReloadTime
	{
		get
		{
			float returner = reloadTime;
			if(upgrade != null) {
				returner -= upgrade.GetReduceReloadTimeBy();
			}
			return returner;
		}
	}

	/// <summary>
	/// Takes the larger of the base and upgrade chances rather than their sum, for example base 0
	/// and upgrade .1 give .1.
	/// </summary>
	public float UpgradedCritChance
	{
		get
		{
			float returner = critChance;
			if(upgrade != null) {
				float newCrit = upgrade.GetCritChance();
				if(newCrit > returner) {
					returner = newCrit;
				}
			}
			return returner;
		}
	}

	/// <summary>
	/// Returns 0 without an upgrade. CheckHaybaleLevel compares this value against 1, 2 and 3.
	/// </summary>
	public float UpgradeLevel
	{
		get
		{
			int returner = 0;
			if(upgrade != null) {
				returner = upgrade.GetCurrentLevel();
			}
			return returner;
		}
	}

	/// <summary>
	/// Fraction of LaunchBombs.maxYForce above which a throw starts enlarging the blast radius.
	/// </summary>
	public float perOfMaxThrowBeforeIncrease = .5f;
	/// <summary>
	/// Exponent of the radius curve in ApplyExplosions. It is also the value handed to
	/// ApplyMolotovHit.
	/// </summary>
	public float distancePowerFactor = .7f;
	public float waitBeforeForceCollect = 1.0f;
	
	/// <summary>
	/// The three radius fractions travel in ExplosionInfo. radiusPercentExplode also sizes the
	/// homing proximity check, and radiusPercentSwerveDie sizes the fire area.
	/// </summary>
	public float radiusPercentExplode = .2f;
	public float radiusPercentSwerveDie = .4f;
	public float radiusPercentCharLive = .8f;
	public static float defaultDamageRadius = 5f;
	
	public Vector3 initialAngle = new Vector3(0,0,0);

	/// <summary>
	/// Base number of children a cluster split produces. The upgrade's GetExtraClusters adds to
	/// this.
	/// </summary>
	int numberInCluster = 3;
	/// <summary>
	/// Each child in a split takes a Z velocity from this pool and removes it, so children in one
	/// split never share a Z value.
	/// </summary>
	float[] clusterBombZForcesAll = new float[] {-3f, -2.25f, -1.5f, -0.75f, 0f, 0.75f, 1.5f, 2.25f, 3.0f};
	/// <summary>
	/// X jitter drawn with replacement, so children may repeat it.
	/// </summary>
	float[] clusterBombXForces = new float[] {-1.5f, 0 , 1.5f};
	List<float> clusterBombZForcesAvail = new List<float>();
	
	/// <summary>
	/// Caches child components and forces the body kinematic so physics does not move it before a
	/// launcher releases it. SplitBomb, for example, clears isKinematic on its children.
	/// </summary>
	void Awake()
	{
		myMeshFilter = gameObject.GetComponentInChildren<MeshFilter>();
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		weaponName = weaponType.ToString();
		burnStarter = GetComponentInChildren<BurnNearObjects>();

		if(audio && audio.clip != null) {
			// The fuse path is taken from the clip assigned in the editor before InitFuseSound
			// replaces audio.clip.
			fuseLoopPath = "Sounds/Game/" + audio.clip.name;
		}

		if(burnEffect) {
			burnEffect.gameObject.SetActiveRecursively(false);
		}

		rigidbody.isKinematic = true;

		meshColourizer = transform.GetComponent<ColourizeMesh>();
	}

	/// <summary>
	/// Toggles visibility and collision together.
	/// </summary>
	public void SetActive(bool actv)
	{
		foreach(Renderer renda in renderers) {
			if(renda) {
				renda.enabled = actv;
			}
		}
		collider.enabled = actv;
	}

	/// <summary>
	/// Hides the grenade but leaves its collider enabled.
	/// </summary>
	public void SetRenderUnActive()
	{
		foreach(Renderer renda in renderers) {
			if(renda) {
				renda.enabled = false;
			}
		}
		collider.enabled = true;
	}

	void Start()
	{
		upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(weaponType);
		// FlameBale uses the Haybale upgrade, replacing the lookup made on the previous line.
		if(weaponType == GrenadeManager.GrenadeType.FlameBale) {
			upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(GrenadeManager.GrenadeType.Haybale);
		}
		SoundManager.instance.RegisterSourceForPause(audio);
		if(Trail) {
			Trail.gameObject.SetActiveRecursively(true);
			Trail.Deactivate();
		}
		InitFuseSound();
	}

	/// <summary>
	/// Marks this grenade as the last thrown and stores the throw strength. NinjaStar skips the
	/// switch to bendy particles.
	/// </summary>
	public void LaunchedWithYForce(float yForce)
	{
		GrenadeManager.instance.countThrown++;
		GrenadeManager.instance.lastThrown = this;
		if(weaponType != GrenadeManager.GrenadeType.NinjaStar) {
			SwitchToBendyParticles();
		}
		this.yForce = yForce;
		isActive = true;
	}
	
	/// <summary>
	/// Resets per-throw state so a collected grenade behaves as a fresh one. Stopping
	/// DelayedCollection keeps a timer from an earlier throw from collecting the reused instance.
	/// </summary>
	public void ArmBomb()
	{
		if(weaponType == GrenadeManager.GrenadeType.Grenades) {
			SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/Game/SndGame_grenade_pin", audio, .1f, true);
		}
		StopCoroutine("DelayedCollection");
		alreadyCollected = false;
        alreadyHitCollider = false;
        alreadyBounced = false;
        exploded = false;
        clusterSplit = false;
        bouncesSoFar = 0;
        hasHitSomething = false;
        deflectForceApplied = false;
		delayingExplosion = false;
		enemyIdsHit.Clear();
        
        // ExplodeBaleOnHit detaches hitParticles, so they are reattached here.
        ReparentParticles();
        if(meshColourizer != null) {
			meshColourizer.ColourMeshRandomly();
		}
	}

	/// <summary>
	/// Loads the looping fuse clip only once, guarded by fuseClip being null.
	/// </summary>
	void InitFuseSound()
	{
		if(audio && fuseClip == null && !string.IsNullOrEmpty(fuseLoopPath)) {
			fuseClip = Resources.Load(fuseLoopPath) as AudioClip;
			audio.loop = true;
			audio.clip = fuseClip;
		}
	}

	/// <summary>
	/// Playback needs a loaded clip, an in-game menu state and sound enabled. Stopping is attempted
	/// only while the GameObject is active.
	/// </summary>
	public void EnableSounds(bool enabl)
	{
		if(enabl) {
			if(fuseClip != null && Menu.instance.isInGame) {
				if(audio && SoundManager.instance.SoundEnabled()) {
					audio.clip = fuseClip;
					audio.Play();
				}
			}
		} else if(gameObject.active) {
			if(audio && audio.clip != null && audio.isPlaying) {
				audio.Stop();
			}
		}
	}
	
	/// <summary>
	/// The fuse sound is started even when there are no fuse particles. With doMatSwtich set, the
	/// bendy particles are hidden in favour of the fuse.
	/// </summary>
	public void StartFuse()
	{
		EnableSounds(true);
		
		if(fuseParticlesHelper == null) {
			return;
		}
		
		if(doMatSwtich) {
			BendyParticleHelper.Deactivate();
		}
		fuseParticlesHelper.ActivateAndPlay();
	}

	/// <summary>
	/// Ensures a disabled grenade stops its sound and particles and is no longer active.
	/// </summary>
	void OnDisable()
	{
		StopFuse();
	}
	
	public void StopFuse()
	{
		isActive = false;
		if(fuseParticlesHelper != null) {
			fuseParticlesHelper.Deactivate();
		}
		if(BendyParticleHelper != null) {
			BendyParticleHelper.Deactivate();
		}

		EnableSounds(false);
	}
	
	// Update is called once per frame
	void Update() {
		// The else-if chain means a grenade collected this frame does not also split or run the
		// homing check.
		if(transform.position.y < -10) {
			GrenadeManager.instance.CollectGrenade(this);
		} else if(isClusterBomb && !clusterSplit && rigidbody.velocity.y < -.1) {
			clusterSplit = true;
			SplitBomb();
		} else if(shouldHomeOnBounce && bouncesSoFar > 0) {
			if(isExplosive && !exploded) {
				// Example: 5 × 1 × .2 × .8 gives a trigger radius of 0.8 units around the grenade.
				float bombRadius1 = defaultDamageRadius * UpgradedRadiusFactor * radiusPercentExplode * .8f;
				Collider[] colliders1 = Physics.OverlapSphere(transform.position, bombRadius1);
				foreach(Collider coll in colliders1) {
					if(coll.CompareTag("Enemy") ) {
						ApplyExplosions();
						break;
					}
				}
			}
		}

		if(isActive && lookAtTrajectory) {
			if(!hasHitSomething) {
				// LookRotation of a zero vector is skipped, so a resting body keeps its last
				// rotation.
				if(rigidbody.velocity != Vector3.zero) {
					transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
				}
			}
		}
	}
	
	/// <summary>
	/// Spawns numberInCluster plus any upgrade extras from the manager, then collects the parent.
	/// Each child inherits the parent's X and Y velocity, plus X jitter and a unique Z value.
	/// </summary>
	void SplitBomb()
	{
		clusterBombZForcesAvail.Clear();
		clusterBombZForcesAvail.AddRange(clusterBombZForcesAll);
		
		ExplosionManager.instance.ExplodeOne(transform.position, "ClusterSplit", .3f);
		
		int moreClusters = 0;
		if(upgrade != null) {
			moreClusters = upgrade.GetExtraClusters();
		}
		
		// Three children are placed at -0.5, 0 and 0.5 along X. A child the manager cannot supply
		// is skipped without advancing the offset.
		float xOffset = -.5f;
		for(int i=0; i < numberInCluster + moreClusters; i++) {
			
			Grenade bomb = GrenadeManager.instance.PrepNextGrenade(GrenadeManager.GrenadeType.Cluster);
			
			if(bomb != null) {
				bomb.transform.position = transform.position + new Vector3(xOffset, 0, 0) ;
				xOffset += .5f;
				bomb.rigidbody.isKinematic = false;
				bomb.collider.enabled = true;
				float zForce = RandomUtil.Rnd(clusterBombZForcesAvail);
				bomb.rigidbody.velocity = new Vector3(rigidbody.velocity.x + RandomUtil.Rnd(clusterBombXForces), rigidbody.velocity.y, zForce);
				bomb.AddTorque();
				clusterBombZForcesAvail.Remove(zForce);
			} else {
				Debug.LogWarning("Not enough cluster bombs!");
			}
		}
		
		GrenadeManager.instance.CollectGrenade(this);
	}
	
	IEnumerator ResetCollHit(float waitTime) {
		yield return new WaitForSeconds(waitTime);
		alreadyHitCollider = false;
	}
	
	/// <summary>
	/// Starts the reset timer only when the flag is not already set, so calls within the window
	/// neither extend it nor change its length.
	/// </summary>
	void RegisterAlreadyHit(float waitTime=.3f)
	{
		if(!alreadyHitCollider) {
			StartCoroutine(ResetCollHit(waitTime));
		}
		alreadyHitCollider = true;
	}
	
	/// <summary>
	/// Set on explosive hits. ApplyExplosions shifts the effect position along X when it is true.
	/// </summary>
	bool coinGoblinHit = false;

	/// <summary>
	/// Shared with DelayedCollection, which is started by name so that StopCoroutine in ArmBomb can
	/// cancel it.
	/// </summary>
	float waitToCollect = 0.0f;

	/// <summary>
	/// While a delayed explosion is pending, all collisions are ignored. Only ArmBomb clears this
	/// flag.
	/// </summary>
	private bool delayingExplosion = false;

	void OnCollisionEnter(Collision collision)
	{
		if(delayingExplosion) {
			return;
		}
		if(bossCreted) {
			return;
		}
		// A sticky grenade disables an EnemyDeflect collider and ignores the contact, which lets
		// it pass through that collider.
		if(isSticky && collision.collider.CompareTag("EnemyDeflect") )
		{
			collision.collider.enabled = false;
			return;
		}

		if(audio && audio.clip != null && audio.isPlaying) {
			audio.Stop();
		}
		
		// Only the first ground contact of a bouncing grenade bounces it, and that contact also
		// schedules the forced collection.
		if(!alreadyBounced && collision.collider.CompareTag("Ground") && shouldBounce ) {
			DeparentAndBounce();
			if(gameObject.active) {
				waitToCollect = waitBeforeForceCollect;
				StartCoroutine("DelayedCollection");
			}
		}

		// Inside the debounce window only the enemy-hit sound of non-explosives plays. The bounce
		// count and first-hit effects are skipped as well.
		if(alreadyHitCollider) {
			if(!isExplosive && collision.collider.CompareTag("Enemy")) {
				SoundManager.instance.PlaySoundFromResources(enemyHitSounds, audio, true);
			}
			return;
		}

		if(weaponType == GrenadeManager.GrenadeType.Molotov) {
			if( collision.collider.CompareTag("Enemy") || collision.collider.CompareTag("EnemyVehicle") || collision.collider.CompareTag("CoinGoblin") ) {
				collision.collider.gameObject.BroadcastMessage("ApplyMolotovHit", distancePowerFactor, SendMessageOptions.DontRequireReceiver);
			}	
		}

		//bomb
		if(isExplosive) {
			
			// Ground contacts explode only after enough bounces, while enemy, vehicle, crate and
			// goblin contacts explode on the first touch.
			if( (collision.collider.CompareTag("Ground") && bouncesSoFar >= bouncesBeforeExplode ) ||
			   (collision.collider.CompareTag("Enemy") || collision.collider.CompareTag("EnemyVehicle") || 
			    collision.collider.CompareTag("Crate") || collision.collider.CompareTag("CoinGoblin")) ){
				
				coinGoblinHit = collision.collider.CompareTag("CoinGoblin");

				EnemyCollider enemyTappable = null;
				if(collision.collider.CompareTag("Enemy")) {
					enemyTappable = collision.collider.gameObject.GetComponent<EnemyCollider>();

					if(enemyTappable != null && weaponType == GrenadeManager.GrenadeType.NinjaStar) {
						enemyTappable.enemyObject.PlayHitSound();
					}

					// Enemies that have reached the truck are ignored entirely, so no explosion,
					// bounce count or hit effect follows.
					if(enemyTappable != null && enemyTappable.enemyObject.reachedTruck) {
						return;
					}
				}

				// Sticks to the parent of a ground collider but directly to any other collider.
				if(isSticky && !hasHitSomething) {
					rigidbody.isKinematic = true;
					if(collision.collider.CompareTag("Ground")) {
						transform.parent = collision.contacts[0].otherCollider.transform.parent;
					} else {
						transform.parent = collision.contacts[0].otherCollider.transform;
					}
				}

				if(delayBeforeExplosion > 0f) {
					StartCoroutine(DelayedExplosion(enemyTappable));
				} else {
					StopFuse();
					
					RegisterAlreadyHit();
					ApplyExplosions();
				}
			}
			
		} else { //non explosive
			// A plunger landing on the ground stands upright at height 1, detached from any
			// parent.
			if(weaponType == GrenadeManager.GrenadeType.Plunger && collision.collider.CompareTag("Ground") && !hasHitSomething) {
				rigidbody.isKinematic = true;
				transform.localRotation = Quaternion.Euler(90,0,0);
				transform.parent = null;
				Vector3 newPos = transform.position;
				newPos.y = 1f;
				transform.position = newPos;
				
				if(animOnHit != null) {
					animOnHit.Play();
				}
				if(secondarySource != null) {
					SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_Plunger_Twang", secondarySource, true);
				}
			}
			
			if(collision.collider.CompareTag("Enemy") || collision.collider.CompareTag("CoinGoblin")) {
				bool notExecuted = false;
				// Darts do not stick to the goblin while the truck goblin is active.
				if(weaponType == GrenadeManager.GrenadeType.Darts && collision.collider.CompareTag("CoinGoblin") && CoinGoblin.truckInstance.isActive) {
					notExecuted = true;
				}

				if(isSticky && !hasHitSomething && !notExecuted) {
					rigidbody.isKinematic = true;
					transform.parent = collision.contacts[0].otherCollider.transform;
					transform.LookAt(transform.parent);
					StartCoroutine("FallOffTimer");
					
					if(animOnHit != null) {
						animOnHit.Play();
					}
					if(secondarySource != null) {
						SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_Plunger_Twang", secondarySource, true);
					}
				}
				
				if(collision.collider.CompareTag("Enemy")) {
					SoundManager.instance.PlaySoundFromResources(enemyHitSounds, audio, true);
				}

				NonExplosionInfo nonInfo = new NonExplosionInfo();
				nonInfo.grenade = this;
				nonInfo.contacts = collision.contacts;
				nonInfo.grenadeType = weaponType;
				
				bool execPlunger = false;
				if(weaponType == GrenadeManager.GrenadeType.Plunger) {
					// The first contact whose collider name contains "Face" runs the face-death
					// path and keeps the plunger attached by stopping FallOffTimer. An enemy that
					// is already dying ends the search, so the usual hit message is sent instead.
					foreach(ContactPoint contact in nonInfo.contacts) {
						if(contact.otherCollider.name.Contains("Face")) {
							if(contact.otherCollider.GetComponent<EnemyCollider>().enemyObject.isDying) {
								break;
							}
							StopCoroutine("FallOffTimer");
 							execPlunger = true;
							contact.otherCollider.GetComponent<EnemyCollider>().DoPlungerFaceDeath(transform);
							break;
						}
					}
				}

				if(!execPlunger) {
					collision.collider.gameObject.SendMessage("EnemyHitByNonExploding", nonInfo, SendMessageOptions.DontRequireReceiver);
				}

				// Enemy and goblin hits use a longer one-second debounce than the default .3
				// seconds.
				RegisterAlreadyHit(1.0f);

				// Against the active truck goblin a bale bursts at once, collected after .01
				// seconds. A FlameBale also emits its fire without being collected.
				if(collision.collider.CompareTag("CoinGoblin") && CoinGoblin.truckInstance.isActive) {
					PlayHitSound();

					if(weaponType == GrenadeManager.GrenadeType.Haybale || weaponType == GrenadeManager.GrenadeType.FlameBale)
					{
						if(weaponType == GrenadeManager.GrenadeType.FlameBale) {
							ApplyExplosions(false);
						}
						ExplodeBaleOnHit(collision.collider.CompareTag("CoinGoblin"), true);
					}
				} else if(collision.collider.CompareTag("CoinGoblin") && CoinGoblin.bossInstance.isActive) {
					SoundManager.instance.PlaySoundFromResources(enemyHitSounds, audio, true);

					CheckHaybaleLevel(collision.collider.gameObject, collision.collider.CompareTag("CoinGoblin"));
				} else {
					CheckHaybaleLevel(collision.collider.gameObject, collision.collider.CompareTag("CoinGoblin"));
				}
			} else if(collision.collider.CompareTag("EnemyVehicle")) {
				if(isSticky && !hasHitSomething && weaponType != GrenadeManager.GrenadeType.Darts) {
					rigidbody.isKinematic = true;
					transform.parent = collision.contacts[0].otherCollider.transform;
					StartCoroutine("FallOffTimer");
					
					if(animOnHit != null) {
						animOnHit.Play();
					}
					if(secondarySource != null) {
						SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_Plunger_Twang", secondarySource, true);
					}
				}
				
				PlayHitSound();

				NonExplosionInfo nonInfo = new NonExplosionInfo();
				nonInfo.grenade = this;
				nonInfo.contacts = collision.contacts;
				nonInfo.grenadeType = weaponType;
				
				RegisterAlreadyHit();
				
				// The receiver gets the Grenade itself, not the NonExplosionInfo built above.
				collision.collider.gameObject.SendMessage("VehicleHitByNonExploding", nonInfo.grenade, SendMessageOptions.DontRequireReceiver);
				
				CheckHaybaleLevel(collision.collider.gameObject, false);
				
			}
		}
		
		// Bounce effects and the bounce count apply to every ground contact that gets this far,
		// including one that has just exploded.
		if(collision.collider.CompareTag("Ground")) {
			if(bounceParticles != null) {
				bounceParticles.ActivateAndPlay();
			}
			if(bounceSounds != null && bounceSounds.Length > 0) {
				if(gameObject.active) {
					SoundManager.instance.PlaySoundFromResources(bounceSounds, audio, true);
				}
			}
			bouncesSoFar++;
		}
		
		if(!hasHitSomething) {
			hasHitSomething = true;
			if(hitParticles) {
				hitParticles.transform.localPosition = Vector3.zero;
				hitParticles.ActivateAndPlay();
			}
		}
	}

	private void playParticles()
	{

	}

	/// <summary>
	/// Distinct enemy instance IDs hit during this throw. ArmBomb clears the list.
	/// </summary>
	List<int> enemyIdsHit = new List<int>();
	
	/// <summary>
	/// A bale at level 1 or below bursts on its first hit. At level 2 it bursts on the second
	/// distinct enemy and at level 3 on the third. Hits without an EnemyCollider do not count
	/// toward these totals.
	/// </summary>
	void CheckHaybaleLevel(GameObject hit, bool coinGoblinHit)
	{
		if(weaponType == GrenadeManager.GrenadeType.Haybale || weaponType == GrenadeManager.GrenadeType.FlameBale) {
			if(UpgradeLevel <= 1f) {
				ExplodeBaleOnHit(coinGoblinHit, false);
			} else {
				EnemyCollider enemyTappable = hit.GetComponent<EnemyCollider>();
				if(enemyTappable != null) {
					if(!enemyIdsHit.Contains(enemyTappable.enemyObject.GetInstanceID())) {
						enemyIdsHit.Add(enemyTappable.enemyObject.GetInstanceID());
					}
					if( (enemyIdsHit.Count == 2 && UpgradeLevel == 2f)
					    || (enemyIdsHit.Count == 3 && UpgradeLevel == 3f) ) {
						
						ExplodeBaleOnHit(coinGoblinHit, false);
					}
				}
			}
		}
		
		if(weaponType == GrenadeManager.GrenadeType.FlameBale) {
			ApplyExplosions(false);
		}
	}
	
	/// <summary>
	/// Detaches hitParticles so they remain at the hit point after collection. They are offset +1
	/// on X, or +4 for the goblin.
	/// </summary>
	void ExplodeBaleOnHit(bool coinGoblinHit, bool instantCollect)
	{
		RegisterAlreadyHit();
		
		if(hitParticles != null) {
			hitParticles.transform.parent = null;
			Vector3 newHitPos = hitParticles.transform.position;
			newHitPos.x += 1;
			if(coinGoblinHit) {
				newHitPos.x += 3;
			}
			hitParticles.transform.position = newHitPos;
			hitParticles.ActivateAndPlay();
		}
		
		if(instantCollect) {
			waitToCollect = .01f;
		} else {
			waitToCollect = 1f;
		}
		StartCoroutine("DelayedCollection");
	}
	
	void ReparentParticles() {
		if(hitParticles != null) {
			hitParticles.transform.parent = transform;
			hitParticles.transform.localPosition = Vector3.zero;
		}
	}
	
	public void PlayHitSound()
	{
		SoundManager.instance.PlaySoundFromResources(rhinoHitSounds, audio, true);
	}
	
	/// <summary>
	/// An explosive that has not exploded by the end of the wait explodes at collection time.
	/// </summary>
	IEnumerator DelayedCollection() {
		yield return new WaitForSeconds(waitToCollect);
		if(isExplosive && !exploded) {
			ApplyExplosions();
		}
		GrenadeManager.instance.CollectGrenade(this);
	}
	
	/// <summary>
	/// Example of the homing impulse: an enemy at dx = -5, dz = 2 gives zForce = 20 / 5 = 4.
	/// </summary>
	void DeparentAndBounce() {
		alreadyBounced = true;
		transform.parent = null;
		//decide if we can go for an enemy
		Enemy enemy = null;
		if(shouldHomeOnBounce) {
			enemy = EnemyManager.instance.GetNearEnemy(transform.position);
		}
		
		if(enemy != null) {
			Vector3 direction = enemy.transform.position - transform.position;
			float zForce = (direction.z * 10) / (- direction.x);
			rigidbody.AddForce(-.5f, .8f, zForce, ForceMode.Impulse);
		} else {
			rigidbody.AddForce(-.5f, .6f, 0, ForceMode.Impulse);
		}
	}
	
	/// <summary>
	/// Data handed to every damage receiver of one explosion. explosionId is 0 when no effect was
	/// found.
	/// </summary>
	public class ExplosionInfo
	{
		public float x;
		public float z;
		public float radius;
		public float power;
		public float radiusPercentExplode;
		public float radiusPercentSwerveDie;
		public float radiusPercentCharLive;
		public int explosionId;
		public GrenadeManager.GrenadeType grenadeType;
	}

	public class NonExplosionInfo
	{
		public Grenade grenade;
		public ContactPoint[] contacts;
		public GrenadeManager.GrenadeType grenadeType;
	}

	/// <summary>
	/// A single instance reused by every explosion of this grenade, so its fields are overwritten
	/// each time.
	/// </summary>
	private ExplosionInfo explosionInfo = new ExplosionInfo();

	/// <summary>
	/// Ensures an enemy with several EnemyPart colliders inside the sphere is damaged only once.
	/// </summary>
	List<Enemy> enemiesAlreadyHit = new List<Enemy>();

	/// <summary>
	/// Radius is 5 × UpgradedRadiusFactor, enlarged for strong throws. If yForce is twice the
	/// threshold, powerFactor = 2 - 0.5^0.7 ≈ 1.38. The factor is 1 at the threshold and approaches
	/// 2 as yForce grows.
	/// </summary>
	void ApplyExplosions(bool collectOnExplode = true)
	{
		exploded = true;
		if(weaponType == GrenadeManager.GrenadeType.Nuke || weaponType == GrenadeManager.GrenadeType.BossNuke) {
			Hud.instance.NukeFlash();
		}
		float bombRadius = defaultDamageRadius * UpgradedRadiusFactor;
		float explosionPower = UpgradedPowerFactor;

		float perThrowToIncrease = LaunchBombs.maxYForce * perOfMaxThrowBeforeIncrease;
		
		float powerFactor = 1f;
		
		if(yForce > perThrowToIncrease) { 
			powerFactor = 2f - Mathf.Pow(perThrowToIncrease / yForce, distancePowerFactor);
			bombRadius *= powerFactor;
			if(showDebugInfo) {
				Debug.Log("Increasing damage radius (" + defaultDamageRadius + ") by factor of: " + powerFactor + " to radius of " + bombRadius);
			}
		}
		
		Explosion explosion = ExplosionManager.instance.GetExplosion(explosionKey);
		
		// The effect position is taken before collection and is shifted 3 on X for a goblin hit.
		Vector3 pos = transform.position;
		if(coinGoblinHit) {
			pos.x += 3f;
		}
		
		if(collectOnExplode) {
			GrenadeManager.instance.CollectGrenade(this);
		}

		// Fire types apply no ExplosionInfo damage. Instead they set enemy parts within bombRadius
		// × radiusPercentSwerveDie to TOAST, and a goblin hit shifts their effect by 6 in total.
		if(weaponType == GrenadeManager.GrenadeType.Molotov || weaponType == GrenadeManager.GrenadeType.FlameBale) {
			if(coinGoblinHit) {
				pos.x += 3f;
			}
			ExplosionManager.instance.ExplodeOne(explosion, pos, powerFactor);
			
			Collider[] colliders = Physics.OverlapSphere(transform.position, bombRadius * radiusPercentSwerveDie);
			foreach(Collider coll in colliders) {
				EnemyPart enemyCollider = coll.gameObject.GetComponent<EnemyPart>();
				if(enemyCollider != null) {
					enemyCollider.UpdateDamageState(Enemy.DamageState.TOAST);
				}
			}
		} else {
			ExplosionInfo boomInfo = explosionInfo;
			boomInfo.x = transform.position.x;
			boomInfo.z = transform.position.z;
			boomInfo.radius = bombRadius;
			boomInfo.power = explosionPower;
			boomInfo.radiusPercentExplode = radiusPercentExplode;
			boomInfo.radiusPercentSwerveDie = radiusPercentSwerveDie;
			boomInfo.radiusPercentCharLive = radiusPercentCharLive;
			
			boomInfo.explosionId = explosion != null ? explosion.GetInstanceID() : 0;
			boomInfo.grenadeType = weaponType;

			enemiesAlreadyHit.Clear();

			bool doCritical = false;

			Collider[] colliders = Physics.OverlapSphere(transform.position, bombRadius);
			foreach(Collider coll in colliders) {
				EnemyPart enemyCollider = coll.gameObject.GetComponent<EnemyPart>();
				if(enemyCollider != null && enemiesAlreadyHit.Contains(enemyCollider.enemyObject)) {
					continue;
				}
				if(enemyCollider != null && enemyCollider.enemyObject != null) {
					enemiesAlreadyHit.Add(enemyCollider.enemyObject);
					enemyCollider.enemyObject.ApplyDamageFromExplosion(boomInfo);
					// Any critical hit enlarges the effect scale by 1.3.
					if(enemyCollider.enemyObject.didCriticalDamage) {
						doCritical = true;
					}
				} else {
					coll.gameObject.SendMessage("ApplyDamageFromExplosion", boomInfo, SendMessageOptions.DontRequireReceiver);
				}
			}

			//if a nuke also explode on caravan
			if(weaponType == GrenadeManager.GrenadeType.Nuke || weaponType == GrenadeManager.GrenadeType.BossNuke) {
				// Nukes also damage every enemy that has reached the truck, wherever it is.
				foreach(Enemy enemy in EnemyManager.instance.enemiesUsed) {
					if(enemy.reachedTruck) {
						enemy.ApplyDamageFromExplosion(boomInfo);
					}
				}
			}
			
			ExplosionManager.instance.ExplodeOne(explosion, pos, doCritical ? powerFactor * 1.3f : powerFactor);
		}
	}
	
	public void AddTorque()
	{
		// Coroutines cannot start on an inactive object, so torque is skipped in that case.
		// Otherwise it is applied one frame later.
		if(gameObject.active) {
			StartCoroutine(AddTorqueDelayed());
		}
	}
	
	IEnumerator AddTorqueDelayed() {
		yield return null;
		if(addCrazyTorque) {
			rigidbody.AddTorque(new Vector3(Random.Range(-1000,10000),-55000,1));
		} else {
			rigidbody.AddTorque(new Vector3(Random.Range(-10,10),Random.Range(-10,10),4));
		}
	}
	
	public void SwitchToBendyParticles()
	{
		if(doMatSwtich && BendyParticleHelper != null) {
			BendyParticleHelper.ActivateAndPlay();
			fuseParticlesHelper.Deactivate();
		}
	}
	
	/// <summary>
	/// Same swap as SwitchToBendyParticles but without the doMatSwtich requirement.
	/// </summary>
	public void PlayParticles()
	{
		if(BendyParticleHelper != null) {
			BendyParticleHelper.ActivateAndPlay();
			fuseParticlesHelper.Deactivate();
		}
	}
	
	/// <summary>
	/// Fetches the upgrade if Start has not run yet. The level indexes upgradeMeshes, clamped to
	/// the last entry, so three meshes at level 5 use index 2.
	/// </summary>
	public void UpdateMesh() 
	{
		if(upgrade == null) {
			upgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(weaponType);
		}

		if(upgrade != null) {
			int currLevel = upgrade.GetCurrentLevel();
			if(upgradeMeshes.Length > 0) {
				if(upgradeMeshes.Length > currLevel) {
					myMeshFilter.mesh = upgradeMeshes[currLevel];
				} else {
					myMeshFilter.mesh = upgradeMeshes[upgradeMeshes.Length-1];
				}
			}
		}
	}

	/// <summary>
	/// While stuck, re-sets the debounce every .1 seconds for GameParameters.weaponStickTime. It
	/// exits early when the body is kinematic and unparented, then releases the grenade into
	/// physics if it is still active.
	/// </summary>
	IEnumerator FallOffTimer() {
		
		float startTime = Time.time;
		while(Time.time < startTime + GameParameters.weaponStickTime) {
			if(rigidbody.isKinematic && transform.parent == null) {
				break;
			}
			alreadyHitCollider = true;
			yield return new WaitForSeconds(.1f);
		}
		
		if(isActive) {
			rigidbody.isKinematic = false;
			transform.parent = null;
		}
	}

	/// <summary>
	/// Near the truck the delay shrinks in proportion: an xDistToTruck of 4 gives a modifier of .4.
	/// If the grenade is collected during the wait, the explosion does not happen.
	/// </summary>
	private IEnumerator DelayedExplosion(EnemyCollider enemyTappable)
	{
		SoundManager.instance.PlaySoundFromResources(enemyHitSounds, audio, true);
		delayingExplosion = true;
		
		float modifier = 1f;
		
		if(enemyTappable != null) {
			enemyTappable.enemyObject.StartFlail();
			if(enemyTappable.enemyObject.xDistToTruck < 10f) {
				modifier = Mathf.Clamp01(enemyTappable.enemyObject.xDistToTruck/10f);
			}
		}
		yield return new WaitForSeconds(delayBeforeExplosion * modifier);
		
		if(isActive) {
			StopFuse();
			
			RegisterAlreadyHit();
			ApplyExplosions();
		}
	}
}
