/*
 * Runs one pooled road enemy, a bear on a bike that may be a crate carrier or carry a stack of
 * extra bears, from spawn to death. Awake caches child components and hides the object, and Spawn
 * shows it again and resets every per-life flag. LateUpdate then moves it toward the truck:
 * CollabDiffusion steers its lane, it either holds a fixed gap or takes a final approach to a
 * truck Z slot claimed from EnemyManager, and finally it jumps onto the truck and attacks. The
 * damage entry points share the health, isDying, reachedTruck and bearStack state and end in Kill
 * or PlayDeathSequence, which release the slot, award coins and notify MissionManager.
 * KillImmediately and CollectEnemy return the object to EnemyManager's pool, so Spawn must run
 * again before it is reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Enemy : MonoBehaviour {
	/// <summary>
	/// Awake overwrites this, so with several enemies alive it refers to whichever one woke last.
	/// </summary>
	public static Enemy instance = null;

	public bool bombsCauseInstantDeath;
	/// <summary>
	/// When set, Spawn skips the outfit and hats and uses the fixed speed truckSpeed + maxSpeed.
	/// The enemy also starts out carrying a crate, which blocks jumping, stacking and the final
	/// approach.
	/// </summary>
	public bool isCrateBear;
	public Renderer[] subObjRenderer;
	/// <summary>
	/// An explosion kill closer than this distance to the truck passes true to
	/// EnemyCharacter.ApplyExplosion.
	/// </summary>
	private float minDistForFlyover = 15f;

	[HideInInspector]
	public int health = 20;		// total to take before dying

	[HideInInspector]
	public int hitsSoFar;		// the # of hits on the enemy so far
	private Animation anim;
	public int maxCoins = 3;	

	/// <summary>
	/// Enemies not spawned from the side drive along their forward axis until |z| drops below this
	/// value plus the per-spawn startTurnAtOffset, then turn to face +X.
	/// </summary>
	private float startTurnToTruckAt = 9f;
	private float durationTurnToTruck = 0.5f;

	private bool turnFinished;

	/// <summary>
	/// The holding pattern keeps a fixed X gap behind the truck while no truck Z slot is free; the
	/// final approach steers toward truckZ. LateUpdate never sets both flags at once.
	/// </summary>
	public bool isHoldingPattern;
	public bool isOnFinalApproach;
	private float holdingPatternX;
	/// <summary>
	/// X distance behind the truck at which the enemy chooses holding or final approach, and at
	/// which a crate carrier swings out to z = ±4.
	/// </summary>
	public float holdingPatternAt = 10f;
	public float howCloseBeforeJump = 3f;

	/// <summary>
	/// Once reachedTruck is set, LateUpdate pins the enemy to truck X plus this offset at height
	/// lockToTruckY and keeps its own z.
	/// </summary>
	public float lockToTruckXOffset = 0.8f;
	public float lockToTruckY = 1.12f;

	private float waitBeforeAttackAnim = 0.6f;
	private float damageFrequencyMin = 1.3f;
	private float damageFrequencyMax = 1.95f;
	/// <summary>
	/// Spawn sets this to waitBeforeAttack, so the first attack check fires after 1.6 s spent on
	/// the truck.
	/// </summary>
	private float damageFrequencyCurr = 0.8f;

	private float waitBeforeAttack = 1.6f;

	// ----- ANIMATIONS ------//
	public string[] anim_run = {"idle"};
	// started with '4' -- removed 2,3,4 from list -- might want to add these back in if multiple sounds provided
	private string[] anim_specialIdle = {"idle1Edit", "idle2Edit", "idle3Edit", "idle4Edit", "idle5Edit", "idle6Edit"};
	/// <summary>
	/// Taunt set used instead of anim_specialIdle when extra bears are stacked; Play1Then2 plays it
	/// on the top bear.
	/// </summary>
	private string[] anim_bearStackTaunt = {"idle1Edit", "idle2Edit", "idle3Edit", "idle4Edit", "idle5Edit"};
	/// <summary>
	/// Each anim_ array lists alternative clip names and callers pick one entry at random, so a
	/// one-entry array always plays the same clip.
	/// </summary>
	private string[] anim_enter = {"enter2Edit"};
	private string[] anim_swerve = {"damaged"};
	public string[] anim_flail = {"flailing"};
	public string[] anim_jump = {"bear_jumpToTruck"};
	private string[] anim_death = {"bear_deathBellyFlopEdit", "death1", "death3", "death4"};
	private string[] anim_bike_death = {"death5"};
	private string[] anim_deathPose = {"deathPose"};
	private string[] anim_hit = {"truckHit"};
	private string[] anim_gotHit = {"hit2Edit"};
	private string[] anim_wrenchHit = {"hit1"};
	private string[] anim_attack = {"bear_attackTruckEdit"};
	private string[] anim_hitFromLeft = {"hitFromLeft"};
	private string[] anim_hitFromRight = {"hitFromRight"};

	// ------ SOUNDS -------//
	public string[] sound_attack = {"Sounds/Game/SndGame_bear_attack1", "Sounds/Game/SndGame_bear_attack2", "Sounds/Game/SndGame_bear_attack3", "Sounds/Game/SndGame_null", "Sounds/Game/SndGame_null", "Sounds/Game/SndGame_null", "Sounds/Game/SndGame_null"};
	/// <summary>
	/// Played by ApplySimpleDamageNoDeath, PlayHitSound and PlayWrenchDeath, each of which skips it
	/// while the character is burning.
	/// </summary>
	public string[] sound_hurt = {"Sounds/Game/SndGame_bear_hit1", "Sounds/Game/SndGame_bear_hit2", "Sounds/Game/SndGame_bear_hit3", "Sounds/Game/SndGame_null", "Sounds/Game/SndGame_null"};
	public string[] sound_death = {"Sounds/Game/SndGame_bear_die1", "Sounds/Game/SndGame_bear_die2", "Sounds/Game/SndGame_bear_die3"};
	public string[] sound_tires = {"Sounds/Game/SndGame_tire_squeal1"};
	public string[] sound_vehicle_explosion = {"Sounds/Game/SndGame_explosion_close1", "Sounds/Game/SndGame_explosion_close2"};
	public string[] sound_vehicle_crash = {"Sounds/Game/SndGame_motorcycle_crash1", "Sounds/Game/SndGame_motorcycle_crash2"};
	public string[] sound_bounce = {"Sounds/Game/SndGame_bear_fall1", "Sounds/Game/SndGame_bear_fall2"};
	public string[] sound_fire = {"Sounds/Game/SndGame_bear_scream1", "Sounds/Game/SndGame_bear_scream2"};
	private string[] sound_bear_yawn = {"Sounds/Game/SndGame_bear_yawn2", "Sounds/Game/SndGame_bear_yawn3" };
	private string[] sound_bear_snore = {"Sounds/Game/SndGame_bear_snore2" };
	/// <summary>
	/// Upper bound, in seconds, of the random extra gap FireScreams adds after each scream clip.
	/// </summary>
	public float FireSoundDelay = 1f;
	public string[] sound_jump = {"Sounds/Game/SndGame_bear_jump1", "Sounds/Game/SndGame_bear_jump2", "Sounds/Game/SndGame_bear_jump3"};

	
	/// <summary>
	/// Filled from the child BujianManager components in Awake; ResetBujian calls ResetShow on each
	/// one at every Spawn.
	/// </summary>
	private List<BujianManager> lstBujian = new List<BujianManager>();
	
	/// <summary>
	/// Caches transforms and child components once and then hides the object. A pooled enemy stays
	/// hidden until Spawn, which toggles exactly the renderers, colliders and rigidbodies cached
	/// here.
	/// </summary>
	private void Awake()
	{
		instance = this;
		myTransform = gameObject.transform;
		origRot = myTransform.localRotation;
		myEnemyCharacter = GetComponentInChildren<EnemyCharacter>();
		myCrateControl = GetComponentInChildren<EnemyCrateControl>();
		engineSounds = GetComponent<EngineSounds>(); // might be null

		// Points each child EnemyCollider back at this enemy so hits on child colliders can reach
		// it.
		for(int z = 0; z < GetComponentsInChildren<EnemyCollider>().Length; z++) {
			GetComponentsInChildren<EnemyCollider>()[z].enemyObject = this;
		}
		
		// DeActivate and Spawn iterate these arrays, so they must be filled before the DeActivate
		// call below; children added later are not included.
		allChildRenderers = GetComponentsInChildren<Renderer>();
		allChildColliders = GetComponentsInChildren<Collider>();
		allChildRigidbodies = GetComponentsInChildren<Rigidbody>();
		
		BujianManager[] arrBujians = gameObject.GetComponentsInChildren<BujianManager>();
		lstBujian = new List<BujianManager>();
		for (int i = 0; i < arrBujians.Length; i++)
		{
			lstBujian.Add(arrBujians[i]);
		}
		
		DeActivate();
	}
	
	/// <summary>
	/// Called from Spawn so each reused enemy starts with its BujianManager parts reset.
	/// </summary>
	private void ResetBujian()
	{
		foreach (BujianManager bujian in lstBujian)
		{
			bujian.ResetShow();
		}
	}
	
	/// <summary>
	/// Hides and freezes the enemy: renderers and colliders off, rigidbodies kinematic, and running
	/// cleared so LateUpdate skips all movement. Spawn reverses each of these steps.
	/// </summary>
	public void DeActivate() {
		running = false;
		isActive = false;
		
		foreach(Renderer r in allChildRenderers) {
			// Unity's implicit bool check skips renderers destroyed since Awake cached them.
			if(r) r.enabled = false;
		}
		foreach(Collider c in allChildColliders) {
			c.enabled = false;
		}
		foreach(Rigidbody rig in allChildRigidbodies) {
			rig.isKinematic = true;
		}
	}
	
	/// <summary>
	/// Shadow is optional, so a null reference simply does nothing.
	/// </summary>
	void ShowShadow(bool beShow)
	{
		if(shadow != null)
			shadow.enabled = beShow;
	}

	/// <summary>
	/// Start runs once per object, not once per Spawn, so a pooled enemy gets its health bar HUD
	/// and pause registration only once.
	/// </summary>
	void Start () {
		if(useHealthBar) {
			AddUnitHUD ahud = gameObject.AddComponent<AddUnitHUD>();
			ahud.Init(healthbarPrefab, false);
		}
		// register this audio source so it gets muted on Pause
		SoundManager.instance.RegisterSourceForPause(audio);
	}

	/// <summary>
	/// Stops coroutines and invokes on both this object and its character, and removes the
	/// character material from the truck's TurningManager. It also undoes the pause registration
	/// made in Start before destroying the object.
	/// </summary>
	public void SafeDestroy() {
		StopAllCoroutines();
		myEnemyCharacter.StopAllCoroutines();
		myEnemyCharacter.CancelInvoke();
		Truck.instance.GetComponent<TurningManager>().RemoveBendyMat(myEnemyCharacter.partRenderer.material);
		SoundManager.instance.UnRegisterSourceForPause(audio);
		Destroy(gameObject);
	}

	private Transform myTransform;
	[HideInInspector]
	public UISlider healthBar;

	/// <summary>
	/// Set to the truck transform on every Spawn; all X distance checks measure against it.
	/// </summary>
	private Transform target;

	/// <summary>
	/// True from spawn for crate bears. LostCrate clears it only while the enemy is still more than
	/// holdingPatternAt behind the truck.
	/// </summary>
	private bool isCarryingCrate;
	public bool running = false;

	/// <summary>
	/// Speed rolled in Spawn. LateUpdate's slowdown never brings speed below it, and
	/// SwerveAndLiveRoutine restores it.
	/// </summary>
	private float origSpeed;

	[HideInInspector]
	public bool reachedTruck;

	[HideInInspector]
	public bool isJumping;

	[HideInInspector]
	public bool jumpComplete;

	public int points = 0;

	[HideInInspector]
	public bool isDying = false;

	private int attacksMade;						// # of times this bear's attacked the truck
	private int invulnerableHits = 0;

	public bool thorZapped;		// is it thor zapped?  parts then make sure not to count it as a kill on enemy manager

	[HideInInspector]
	public bool isSleeping;

	public bool useHealthBar;
	public GameObject healthbarPrefab;

	private GameObject myUnitHUD;
	/// <summary>
	/// Explosion distance in the XZ plane minus 0.6, stored by ApplyDamageFromExplosion and reset
	/// to 0 by Spawn.
	/// </summary>
	private float distanceToExplosion = 0;

	public float speed = 0; 			// local change speed

	[HideInInspector]
	public bool finishedSpawning;

	private Quaternion origRot;

	[HideInInspector]
	public EnemyManager.SpawnLocInfo mySpawnInfo;
	private EngineSounds engineSounds;

	[HideInInspector]
	public EnemyCharacter myEnemyCharacter;

	[HideInInspector]
	public EnemyCrateControl myCrateControl;

	public AudioSource enemyCharacterSounds;
	public AudioSource enemyBikeSounds;
	
	private Renderer[] allChildRenderers;
	private Collider[] allChildColliders;
	private Rigidbody[] allChildRigidbodies;
	
	[HideInInspector]
	public bool isActive = false;
	
	/// <summary>
	/// Handed to CollabDiffusion.UpdatePursuingAgent on each diffusion check.
	/// </summary>
	public Vector2[] offsetsToBlock;

	/// <summary>
	/// Z slot on the truck granted by EnemyManager.GetAvailableTruckZ. RemoveEnemyFromWave releases
	/// it and then stores 1001, and only values below 1000 count as held, so the slot is released
	/// at most once.
	/// </summary>
	[HideInInspector]
	public float truckZ;
	/// <summary>
	/// Time spent pinned to the truck; Spawn resets it, and AttackTruck is called once it exceeds
	/// damageFrequencyCurr.
	/// </summary>
	private float timeCloseToTruck = 0;
	
	private float useZTarget;

	[HideInInspector]
	public bool isZapped;
	[HideInInspector]
	public bool isZappedToDeath;
	public enum DamageState {
		HEALTHY = 0,
		DAMAGED = 1,
		TOAST = 2
	}
	private DamageState currentDamageState;
	
	/// <summary>
	/// Counts LateUpdate frames down to the next special-idle attempt.
	/// </summary>
	private int framesUntilSpecialIdle;
	public SphereCollider headCollider;
	/// <summary>
	/// Extra bears riding on top, bottom first. Each new bear is activated on the one below it, and
	/// the last element is the top bear that loses hits and plays taunts.
	/// </summary>
	public List<EnemyExtraBikeBear> bearStack;
	public AudioSource idleSoundSource;
	public Transform coinSpawn;
	public ParticleHelper[] sleepParticles;
	public MeshRenderer shadow;
	public AudioSource fireScreamAudioSource;
	/// <summary>
	/// Progress marker written at each stage of Spawn, for example 3 once the character setup block
	/// is passed. Because it is static, it holds the stage reached by whichever enemy spawned most
	/// recently.
	/// </summary>
	public static int enemySpawnProg;
	
	/// <summary>
	/// Reinitialises a pooled enemy at loc: shows and unfreezes it, resets all per-life flags, and
	/// rolls its speed, facing and an optional stack of extra bears. An exception inside either try
	/// block is swallowed and spawning continues with the next step.
	/// </summary>
	public void Spawn(Vector3 loc, EnemyManager.SpawnLocInfo spawnInfo, bool forceNoStack = false, bool playEngineSounds = true) {
		// The ground height is kept before any raise, so LateUpdate can lower a high spawn back
		// down to it.
		targetPosY = loc.y;
		enemySpawnProg = 0;
		playedJumpSound = false;
		isActive = true;
		foreach(Renderer r in allChildRenderers) {
			if(r) r.enabled = true;
		} 
		ShowShadow(true);
		
		ResetBujian();
		enemySpawnProg = 1;
		foreach(Collider c in allChildColliders) {
			c.enabled = true;
		}
		foreach(Rigidbody rig in allChildRigidbodies) {
			rig.isKinematic = false;
		}
		
		mySpawnInfo = spawnInfo;
		
		PlaySounds(playEngineSounds);
		enemySpawnProg = 2;
		try {
			if(!isCrateBear) myEnemyCharacter.PutOnOutfit ();

	   		myEnemyCharacter.OnSpawn();
	   		myEnemyCharacter.UpdateDamageState(DamageState.HEALTHY);
			AnimUtil.PlayAnimationAtRandomFrame (myEnemyCharacter.anim, RandomUtil.Rnd (anim_run));
		   	myEnemyCharacter.enemyObject = this;

			if(myCrateControl != null) {
				myCrateControl.OnSpawn();
		     	myCrateControl.enemyObject = this;
			}
		} catch(System.Exception) {
		}
	  	enemySpawnProg = 3;

		target = Truck.instance.transform;
		
		myTransform.position = loc;

		running = true;
		// On raised terrain, spawns that do not come from the side start higher by the spawn
		// height, and spawnedHigh makes LateUpdate sink them down.
		if(RoadTileManager.instance.GetCurrentSpawnHeight() > 0) {
			if(spawnInfo.startSide != 0) {
				myTransform.position = new Vector3(loc.x, loc.y + RoadTileManager.instance.GetCurrentSpawnHeight(), loc.z);
				spawnedHigh = true;
			}
		}

		distanceToExplosion = 0;	
		
		isDying = false;
		thorZapped = false;
		isSleeping = false;
		
		health = EnemyManager.instance.EnemyBlood;
		hitsSoFar = 0;
	   	enemySpawnProg = 4;
		// Keeps maxSpeed at or above minSpeed.
		if(GameParameters.maxSpeed < GameParameters.minSpeed) {
			GameParameters.maxSpeed = GameParameters.minSpeed;
		}
		// The roll is truckSpeed + (rand × (currMaxSpeed − minSpeed) + EnemyMoveSpeed). For
		// example, truckSpeed 10, currMaxSpeed 6, minSpeed 2, EnemyMoveSpeed 1 and rand 0.5 give
		// 10 + (2 + 1) = 13.
		speed = GameParameters.truckSpeed + (UnityEngine.Random.value * (EnemyManager.instance.currMaxSpeed - GameParameters.minSpeed) + EnemyManager.instance.EnemyMoveSpeed);
		origSpeed = speed;
		
		if(isCrateBear) {
			// Crate bears override the current speed, but origSpeed keeps the rolled value, so any
			// later reset to origSpeed drops a crate bear to it.
			speed = GameParameters.truckSpeed + GameParameters.maxSpeed;
		} else {
			myEnemyCharacter.myTransform.localScale = Vector3.one;
		}
	   	enemySpawnProg = 5;
	   	isJumping = false;
		reachedTruck = false;
		jumpComplete = false;
		isHoldingPattern = false;
		isOnFinalApproach = false;
		isSwervingOffRoad = false;
		isZapped = false;
		isZappedToDeath = false;
		turnFinished = false;
		didCriticalDamage = false;
		myEnemyCharacter.isBurning = false;
		
		attacksMade = 0;
		invulnerableHits = 0;
		isCarryingCrate = isCrateBear;
		
		damageFrequencyCurr = waitBeforeAttack;
		timeCloseToTruck = 0;
		
	   	finishedSpawning = true;
	   	enemySpawnProg = 6;

	   	// Initial tire screech?
		SoundManager.instance.PlaySoundFromResourcesDelayed(sound_tires, enemyCharacterSounds, .5f, true, 1, true);
		
		// A random 0–1 offset added to startTurnToTruckAt, so enemies spawned together turn at
		// slightly different z.
		startTurnAtOffset = UnityEngine.Random.value;
		useZTarget = mySpawnInfo.targetZ;
		
		// Unity's forward axis follows the Y angle. At 90° the enemy faces +X toward the truck's
		// line. At 0° a spawn below z = 0 heads +Z toward the road centre, and at 180° a spawn
		// above z = 0 heads −Z.
		if(spawnInfo.startSide == 0) {	// coming from side
			myTransform.localEulerAngles = new Vector3(0f,90,0f);
			alreadyRotatedToTruck = true;
		} else {
			if(myTransform.position.z < 0) {
				myTransform.localEulerAngles = new Vector3(0,0,0);
			} else {
				myTransform.localEulerAngles = new Vector3(0,180,0);
			}
			alreadyRotatedToTruck = false;
		}
	   	enemySpawnProg = 7;

		// The first special-idle attempt comes 100–200 LateUpdate frames after spawn.
		framesUntilSpecialIdle = UnityEngine.Random.Range(100,200);
		
		// 10% of spawns play the entry clip first and return to a run clip after 0.7 s.
		if(UnityEngine.Random.value < 0.1f) StartCoroutine(Play1Then2(anim_enter, anim_run, 0.7f));
		enemySpawnProg = 8;

		try {
			// Random.Range with int bounds excludes its maximum, so maxBearsInStack 3 yields 1–3
			// extra bears. When the pool returns null for a bear, that bear is skipped.
			if(UnityEngine.Random.value < GameParameters.chanceOfBearStack && !isCarryingCrate && !forceNoStack) {
				// spawn multiple bears!
				int bearStackCount = UnityEngine.Random.Range(1, (int)GameParameters.maxBearsInStack+1);
				for(int i = 0; i < bearStackCount; i++) {
					EnemyExtraBikeBear ebear = HatPool.instance.GetExtraBear();
					if(ebear != null) {
						if(bearStack.Count > 0) {
							// Each new bear is seated on the current top bear, or on the main
							// character when the stack is empty.
							ebear.Activate(bearStack[bearStack.Count-1]);
						} else {
							ebear.Activate(myEnemyCharacter);
						}
						bearStack.Add(ebear);
						AnimUtil.PlayAnimationAtRandomFrame(ebear.anim, RandomUtil.Rnd (anim_run));
					}
				}
			}
		} catch(Exception ) {
		}

	  	enemySpawnProg = 9;
		// Crate carriers get no hats; otherwise every stacked bear and the rider take one from the
		// pool.
		if(!isCarryingCrate) {
			if(bearStack.Count > 0) {
				foreach(EnemyExtraBikeBear bear in bearStack) {
					bear.GrabHatFromPool();
				}
			}
		  	enemySpawnProg = 10;
			myEnemyCharacter.GrabHatFromPool();			// don't take hat if its a crate boy
		   	enemySpawnProg = 11;
		}
	}

	/// <summary>
	/// Uses the EngineSounds component when present and falls back to this object's AudioSource
	/// otherwise; nothing plays while sound is disabled.
	/// </summary>
	public void PlaySounds(bool playEngineSounds = true) {
		// Start playing engine sounds
		if(playEngineSounds && SoundManager.instance.SoundEnabled()) {
			if(engineSounds != null) {
				engineSounds.Activate();
			} else {
				audio.Play();
			}
		}
	}
	public void StopSounds() {
		if(engineSounds != null) {
			engineSounds.Deactivate();
		} else {
			audio.Stop();
		}
	}

	/// <summary>
	/// Per-frame state machine for a running enemy. It handles taunts, diffusion lane checks, the
	/// high-spawn descent, the turn toward the truck, speed bands and the jump trigger. It then
	/// picks one positioning mode (on truck, menu offset, holding, or advancing) and finally kills
	/// any enemy that fell below y = −10.
	/// </summary>
	void LateUpdate() {

		if(running) {
			// Positive while the truck is ahead on +X; every check below compares against this
			// value.
			xDistToTruck = target.position.x - myTransform.position.x;	// precalc this
			// The post-decrement fires once the counter passes below zero, and only while the
			// enemy is upright and still on the road.
			if(framesUntilSpecialIdle-- < 0 && !isDying && !isJumping && !reachedTruck && !isSwervingOffRoad) {
				framesUntilSpecialIdle = UnityEngine.Random.Range(200,300);
				
				
				// check whether we are already playing any special idle or not
				bool playingAnyIdle = false;
				foreach(string anim in anim_run) {
					if(myEnemyCharacter.anim != null && myEnemyCharacter.anim.IsPlaying(anim)) {
						playingAnyIdle = true;
					}
				}
				// A taunt starts only while a run clip is playing, the truck is 9–24 units ahead,
				// and EnemyManager permits one, which blocks other taunts.
				if(playingAnyIdle && xDistToTruck < 24f && xDistToTruck > 9f && EnemyManager.instance.CanPlayTaunt()) {
					EnemyManager.instance.BlockTaunts();
					if(bearStack.Count > 0) {
						StartCoroutine(Play1Then2(anim_bearStackTaunt, anim_run, 0));
					} else {
						StartCoroutine(Play1Then2(anim_specialIdle, anim_run, 0));
					}
					// listen for interrupts to this audio
					StartCoroutine (CheckForIdleInterrupt());
				} else {
					framesUntilSpecialIdle = UnityEngine.Random.Range(75,150);		// a little sooner if we couldn't play this time
				}
				
			}

			// Asks CollabDiffusion for a new lane target every third frame. The check stops once
			// the enemy is committed to the truck, because the final approach steers to truckZ
			// instead.
			if(framesSinceDiffusionCheck >= diffusionCheckEveryFrames && !isDying && !reachedTruck && !isOnFinalApproach) {
			    currentDiffusionTarget = CollabDiffusion.instance.UpdatePursuingAgent(gameObject, offsetsToBlock);
				framesSinceDiffusionCheck = 0;
			}
			framesSinceDiffusionCheck++;
			
			// new start at offset
			// smooth in
			if(spawnedHigh) {
				if(myTransform.position.y > targetPosY) {
					myTransform.position += -myTransform.up * speed * 0.6f * Time.deltaTime;
					if(myTransform.position.y < targetPosY) {
						myTransform.position = new Vector3(myTransform.position.x, targetPosY - 0.01f, myTransform.position.z);
					}
				}
			}

			// Outside the turn band the enemy moves along its forward axis at 80% speed. Once
			// inside, it starts the 90° tween exactly once and CompleteTurn flags when it is done.
			// With offset 0.4, the turn starts when |z| < 9.4.
			if(!(myTransform.position.z > -(startTurnToTruckAt + startTurnAtOffset) && myTransform.position.z < (startTurnToTruckAt + startTurnAtOffset)) && !alreadyRotatedToTruck) { 
				myTransform.position += myTransform.forward * speed * 0.8f * Time.deltaTime;
			} else if(!alreadyRotatedToTruck) {
				GoKitTweenExtensions.localEularAnglesTo(myTransform, durationTurnToTruck, new Vector3(0, 90, 0), false);
				StartCoroutine(CompleteTurn());
				alreadyRotatedToTruck = true;
			} 
			
			// slow down when getting close to the truck
			if(!isSleeping && !isDying) {
				// More than 50 units behind, speed is doubled. Inside 45, 28 and 20 units it sheds
				// 20, 30 and 50 per second while above origSpeed + 0.5. Between 45 and 50 units
				// the speed is left as it is.
				if(xDistToTruck > 50) {
					speed = origSpeed * 2;
				} else if(xDistToTruck < 20 && speed > origSpeed + 0.5f) {
					speed -= Time.deltaTime * 50;
				} else if (xDistToTruck < 28 && speed > origSpeed + 0.5f) {
					speed -= Time.deltaTime * 30;
				} else if(xDistToTruck < 45 && speed > origSpeed + 0.5f) {
					speed -= Time.deltaTime * 20;
				}
				if(speed < origSpeed) {
					speed = origSpeed;
				}
			}

			// if close enough to truck - initiate jump
			if(xDistToTruck <= howCloseBeforeJump && !isJumping && !jumpComplete && !Truck.instance.playingDeath && !isDying && !isSwervingOffRoad && !isCarryingCrate) {
				speed = GameParameters.truckSpeed;
				isJumping = true;
				StartCoroutine("JumpOnTruck");
				LoseBearStack(GrenadeManager.GrenadeType.None);
			}
			
			// The branches are ordered: the first one that matches runs. Landing sets
			// reachedTruck, clears both approach flags and disables the character colliders.
			if(!reachedTruck && jumpComplete && !isDying) {
				isOnFinalApproach = false;
				isHoldingPattern = false;
				reachedTruck = true;
				foreach(Collider c in myEnemyCharacter.myColliders) {
					c.enabled = false;					// disable their colliders once they're on the truck
				}
			} else if(!reachedTruck && !isHoldingPattern && !isOnFinalApproach && !isCarryingCrate && !EnemyManager.instance.IsTruckZAvailable() && xDistToTruck <= holdingPatternAt) {
				isHoldingPattern = true;
				holdingPatternX = (myTransform.position.x - target.position.x);
			} else if(!isDying && !reachedTruck && !isHoldingPattern && !isOnFinalApproach && !isCarryingCrate && EnemyManager.instance.IsTruckZAvailable() 
				&& xDistToTruck <= holdingPatternAt && alreadyRotatedToTruck) {
				truckZ = EnemyManager.instance.GetAvailableTruckZ(this);
				isOnFinalApproach = true;
				CollabDiffusion.instance.RemovePursuingAgent(gameObject);
			} else {
				// move around on the road
				if(isCarryingCrate && xDistToTruck <= holdingPatternAt) {
					if(myTransform.position.z <= 0) {
						currentDiffusionTarget.z = -4;
					} else {
						currentDiffusionTarget.z = 4;
					}
					speed = GameParameters.truckSpeed + (1.5f * GameParameters.maxSpeed);
					DiffuseMyZ();
					AdvanceTowardsTruck();
					return;
				}

				// After the turn, an enemy more than 5 units off centre gets a 0.3 s avoid toward
				// z = 0 at the fast z rate.
				if(turnFinished && !isAvoiding && !isSwervingOffRoad) {
					if(Mathf.Abs(myTransform.position.z) > 5.0f) {
						if(myTransform.position.z < 0) {
							DoBriefAvoid(0.0f); // Smart moves.
						} else {
							DoBriefAvoid(0.0f);
						}
					}
				}
			}
			
			if(reachedTruck && !isDying) {
				// Pinned to the truck; attacks come from the time accumulated here.
				myTransform.position = new Vector3(target.position.x + lockToTruckXOffset, lockToTruckY, myTransform.position.z);
				timeCloseToTruck += Time.deltaTime;
				if(timeCloseToTruck > damageFrequencyCurr && !isZapped) {
					AttackTruck();
				}
			} else if(EnemyManager.instance.pauseBearMovement && menuXPosOffset > 0) {
				myTransform.position = new Vector3(target.position.x - menuXPosOffset, myTransform.position.y, myTransform.position.z);
			} else if(isHoldingPattern && !isDying) {
				// Holds the X gap recorded on entry and keeps steering in z. A slot is checked for
				// every frame, and as soon as one frees the enemy switches to final approach.
				myTransform.position = new Vector3(target.position.x + holdingPatternX, myTransform.position.y, myTransform.position.z);
				DiffuseMyZ();
				
				
				// check for truck z lock here?
				if(!isDying && EnemyManager.instance.IsTruckZAvailable()) {
					truckZ = EnemyManager.instance.GetAvailableTruckZ(this);
					isOnFinalApproach = true;
					isHoldingPattern = false;
					CollabDiffusion.instance.RemovePursuingAgent(gameObject);
				}
			} else {
				if(Truck.instance.playingDeath) {
					speed = GameParameters.truckSpeed;
				}
				if(isOnFinalApproach) {
					// Final approach caps speed at truckSpeed plus maxBearSpeed, or plus
					// maxBearSpeedShitty when UtilScript.isShittyDevice returns true.
					if(UtilScript.isShittyDevice() && speed > GameParameters.truckSpeed + GameParameters.maxBearSpeedShitty) {
						speed = GameParameters.truckSpeed + GameParameters.maxBearSpeedShitty;
					} else if(speed > GameParameters.truckSpeed + GameParameters.maxBearSpeed) {		// cap out on final approach speed at maximum
						speed = GameParameters.truckSpeed + GameParameters.maxBearSpeed;
					}
				}
				AdvanceTowardsTruck();
			}
		}
		
		// Safety checks to make sure they don't fall in a hole...
		if(myTransform.position.y < -10 && finishedSpawning) {
			KillImmediately();
			return;
	    }
	}

	/// <summary>
	/// Sets turnFinished once the turn tween's duration has passed. One second later it records the
	/// X gap used when EnemyManager pauses bear movement.
	/// </summary>
	private IEnumerator CompleteTurn() {
		yield return new WaitForSeconds(durationTurnToTruck);
		turnFinished = true;
		yield return new WaitForSeconds(1f);
		menuXPosOffset = target.position.x - myTransform.position.x;
	}

	public bool IsVehicleMoving() {
		return !isDying && !isHoldingPattern && !reachedTruck && !EnemyManager.instance.pauseBearMovement; 
	}

	/// <summary>
	/// Sets the avoid target one unit further from the other object in z. The normalized X
	/// difference later speeds the enemy up (when ahead) or slows it down (when behind) in
	/// AdvanceTowardsTruck. The hit-side clip only plays while the enemy is still freely on the
	/// road.
	/// </summary>
	public void CheckForCollisions(Transform otherObj) {
		Vector3 diffWithOther = myTransform.position - otherObj.position;
		if(diffWithOther.z < 0) {
			avoidVector.z = myTransform.position.z - 1;
		} else {
			avoidVector.z = myTransform.position.z + 1;
		}
		avoidVector.x = diffWithOther.normalized.x;
		if(!isDying && !isOnFinalApproach && !reachedTruck && !isJumping && !isSwervingOffRoad) {
			if(avoidVector.z > myTransform.position.z) {
				StartCoroutine(Play1Then2(anim_hitFromLeft, anim_run, 0));
			} else {
				StartCoroutine(Play1Then2(anim_hitFromRight, anim_run, 0));
			}
		}
		DoBriefAvoid(avoidVector.z);
	}

	/// <summary>
	/// Each call restarts avoidance for 0.3 s. Overlapping calls each clear isAvoiding after their
	/// own wait, so the earliest timer ends it.
	/// </summary>
	void DoBriefAvoid(float z) {
		avoidVector.z = z;
		isAvoiding = true;
		StartCoroutine(CancelSwerveToAvoid());
	} 

	IEnumerator CancelSwerveToAvoid(float wait = 0.3f) {
		yield return new WaitForSeconds(wait);
		isAvoiding = false;
	}

	IEnumerator DoStrafing() {
		yield break;
	}

	public Vector3 currentDiffusionTarget;
	public Vector3 lastDiffusionTarget;
	private int diffusionCheckEveryFrames = 3;

	private int framesSinceDiffusionCheck;
	/// <summary>
	/// The z target is chosen in rising priority: current z, then a nonzero diffusion target, then
	/// truckZ once committed, with an active avoid overriding all three at zSpeed 8. The lerp
	/// closes deltaTime × zSpeed of the gap, so at 60 fps and 0.6 that is 1% per frame.
	/// </summary>
	private void DiffuseMyZ() {
		useZTarget = myTransform.position.z;
		zSpeed = 0.6f;
		if(currentDiffusionTarget != Vector3.zero) {
			useZTarget = currentDiffusionTarget.z;
		}
		if(reachedTruck || isOnFinalApproach) {
			useZTarget = truckZ;
		}
		if(isAvoiding) {
			useZTarget = avoidVector.z;
			zSpeed = 8f;
		}

		Vector3 willBe = myTransform.position;
		willBe.z = Mathf.Lerp(myTransform.position.z, useZTarget, Time.deltaTime * zSpeed);
		myTransform.position = willBe;
		

		// Every 50 calls the face turns toward the side the enemy is on once it is within 5 units
		// of truck X, or back to default.
		if(framesSinceEyeCheck > framesBetweenEyeCheck) {
			float xDiffFromTruck = Truck.instance.transform.position.x - myTransform.position.x;
			if(myTransform.position.z < -1f && xDiffFromTruck < 5f) {
				myEnemyCharacter.UpdateFaceAndStay (EnemyCharacter.FaceExpression.Left);
			} else if(myTransform.position.z > 1f && xDiffFromTruck < 5f) {
				myEnemyCharacter.UpdateFaceAndStay (EnemyCharacter.FaceExpression.Right);
			} else {
				myEnemyCharacter.UpdateFaceAndStay (EnemyCharacter.FaceExpression.Default);
			}
			framesSinceEyeCheck = 0;
		}
		framesSinceEyeCheck++;		
	}

	private float zSpeed = 1.3f;

	private int framesBetweenEyeCheck = 50;
	private int framesSinceEyeCheck;


	private float menuXPosOffset;
	[HideInInspector]
	public float xDistToTruck;


	private bool isAvoiding;
	private Vector3 avoidVector;
	private bool isStrafing;

	private bool spawnedHigh;
	private float targetPosY;
	private float startTurnAtOffset;
	private float useSpeed;

	/// <summary>
	/// Z torque choices for the tumble; one is picked at random per death.
	/// </summary>
	private float[] zTumbleImpulses = {160, -160, 80, -80, 0};
	private bool playedJumpSound;

	/// <summary>
	/// Forward is flattened to the road and its z component cut to 80%; DiffuseMyZ then handles
	/// lateral movement. Facing +X, forward is (1,0,0), so the full speed goes into X.
	/// </summary>
	private void AdvanceTowardsTruck() {
		Vector3 shouldBe = myTransform.forward;
		shouldBe.y = 0;
		shouldBe.z = shouldBe.z * 0.8f;
		useSpeed = speed;
		if(isAvoiding) {
			if(avoidVector.x > 0) {
				useSpeed = speed * 1.2f;
			} else if(avoidVector.x < 0) {
				useSpeed = speed * 0.7f;
			}
		}

		myTransform.position += shouldBe * useSpeed * Time.deltaTime;
		DiffuseMyZ();
	}

	[HideInInspector]
	public bool swervingOnOil;
    /// <summary>
    /// Drops the stack, releases the truck slot and returns to the pool without death animations,
    /// coins or mission messages.
    /// </summary>
    public void KillImmediately() {
		LoseBearStack(GrenadeManager.GrenadeType.None);
		running = false;
		RemoveEnemyFromWave();
		EnemyManager.instance.PutBackInPool(this);
		
		if(sleepParticles != null && sleepParticles.Length > 0) {
			for(int i = 0; i < sleepParticles.Length; i++) {
				sleepParticles[i].Deactivate();
			}
		}
	}

	[HideInInspector]
	public bool isSwervingOffRoad;

	/// <summary>
	/// Plays the jump clip and the jump sound once, then marks the jump complete so LateUpdate
	/// locks the enemy on. The attack clip is delayed by 0.6 × √(1/wave), so wave 4 waits 0.3 s,
	/// and a wave count below 1 counts as 1.
	/// </summary>
	private IEnumerator JumpOnTruck() {
		StopFirescreams();

		myEnemyCharacter.OnJump(-truckZ);
		float dur = AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_jump, true);

	  // Jump sound?
	  if(!reachedTruck && !playedJumpSound) {
		playedJumpSound = true;
		SoundManager.instance.PlaySoundFromResources(RandomUtil.Rnd(sound_jump), enemyCharacterSounds, true, 1, true);
	  }

		yield return new WaitForSeconds(dur);
		jumpComplete = true;
		
		if(!isDying) {
			float w = waitBeforeAttackAnim * Mathf.Sqrt (1f/(EnemyManager.instance.CurrWaveCount < 1 ? 1 : EnemyManager.instance.CurrWaveCount));
			yield return new WaitForSeconds (w);
			AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_attack, true);
		}
	}


	private void AttackTruck() {
		if(EnemyManager.instance.pauseBearMovement) {
			return;
		}
	}

	/// <summary>
	/// Called from the attack clip's animation event. Damage is the integer part of damageAmount /
	/// 3, so 10 deals 3.
	/// </summary>
	public void AttackFromAnimEvent() {
		if(!thorZapped) {
			SoundManager.instance.PlaySoundFromResources(sound_attack, true, 1, true);
			HudTapManager.Instance.ShowTap();
			attacksMade++;
			Truck.instance.TakeDamage((int)((int)GameParameters.damageAmount / 3f));
		}
	}

	/// <summary>
	/// CleanUpUI later reaches the HUD through myUnitHUD, and only when healthBar was found here.
	/// </summary>
	public void SetUnitHUD(GameObject unitHUD) {
		myUnitHUD = unitHUD;
		healthBar = myUnitHUD.GetComponentInChildren<UISlider>();
	}

	/// <summary>
	/// Returns the remaining health, or 0 without effect while already dying. A mallet always deals
	/// 100. At zero health the death sequence runs with coins awarded, otherwise a surviving hit
	/// reaction plays.
	/// </summary>
	public int ApplySimpleDamage(GrenadeManager.GrenadeType type, int dmg, bool fromMallet = false, int coinsAwarded = 1, bool fromNuke = false) {
		if(isDying == true) {		// already dying
			return 0;
		}

		// 50% chance of losing a hat
		if(UnityEngine.Random.value < 0.5f)
			myEnemyCharacter.DropHat ();

		if(type == GrenadeManager.GrenadeType.Mallet) {
			dmg = 100;
		}

		int result = ApplySimpleDamageNoDeath(type, dmg, coinsAwarded);

		if(result <= 0) {
			if(fromMallet) {		// Mallet applies 100% dmg so we need to stop the anims
				AnimUtil.StopAnimations(myEnemyCharacter.anim);
				
				// The anims are stopped before the death sequence because a mallet kill ends on
				// 100 damage; EnemyManager's hasMalletedBear records the first such kill.
				MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", type, SendMessageOptions.DontRequireReceiver);
                if (!EnemyManager.instance.hasMalletedBear) {
					AnimUtil.StopAnimations(myEnemyCharacter.anim);
					EnemyManager.instance.hasMalletedBear = true;
				}
			}
			ShowShadow(false);
			PlayDeathSequence(type, false, true, fromNuke);
		} else if(reachedTruck) {
			myEnemyCharacter.UpdateFaceAndRevert(EnemyCharacter.FaceExpression.Hit, 1f);
		} else {
			// do an impact pose?
			if(!isJumping && !isDying && !isSwervingOffRoad) {
				StartCoroutine(Play1Then2(anim_wrenchHit, anim_run, UnityEngine.Random.Range(0f, 0.2f)));
			}
		}
		return result;
	}

	/// <summary>
	/// Unless the rider is burning, the top stacked bear is knocked off before any health loss.
	/// Coins drop only on a surviving hit. The health bar shows health over bearStartHealth, so 10
	/// of 20 reads 0.5.
	/// </summary>
	public int ApplySimpleDamageNoDeath(GrenadeManager.GrenadeType type, int _dmg, int coinsAwarded=1) {
		
	  // Lose top bear in the stack - always
		if(!myEnemyCharacter.isBurning) {
			LoseTopBear (type);
		}

		health -= _dmg;

		if(health <= 0) {
			health = 0;

			// disable collider - hmm doesn't seem to work sometimes once coins get picked up
			myEnemyCharacter.UntriggerColliders();
			
			ShowShadow(false);
			
		} else {
			// damaged audio?
			CoinManager.instance.DropCoinHelper(coinSpawn.position, coinsAwarded, CoinManager.DropStyle.Script, 0.5f, null, 0.4f);
			if(!myEnemyCharacter.isBurning) {
				SoundManager.instance.PlaySoundFromResources(sound_hurt, enemyCharacterSounds, true, 1, true);
			}
		}
		
		if(healthBar != null) {
			healthBar.sliderValue = (float)health / (float)(int)GameParameters.bearStartHealth;
		}

		return health;
	}

	public void PlayHitSound() {
		if(!myEnemyCharacter.isBurning) {
			SoundManager.instance.PlaySoundFromResources (sound_hurt, enemyCharacterSounds, true, 1.0f, true);
		}
	}

	/// <summary>
	/// On the truck only nukes hurt, and they deal a 100-damage kill. On the road the blast
	/// distance, as a fraction of the radius, picks a band. The innermost band is an explosion
	/// kill, the next is damage that may swerve and die, and everything further out chars and
	/// swerves.
	/// </summary>
	public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo) {
		if(isDying == true) {		// don't get hit from other explosions if you're dying
			return;
		}

		if(reachedTruck) {
			if(explosionInfo.grenadeType == GrenadeManager.GrenadeType.Nuke || explosionInfo.grenadeType == GrenadeManager.GrenadeType.BossNuke) {
				MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", GrenadeManager.GrenadeType.Nuke, SendMessageOptions.DontRequireReceiver);
				ApplySimpleDamage(explosionInfo.grenadeType, 100, false, 4, false);
			}
			return; 
		}
	
		// XZ distance minus 0.6. For example, radius 5 at distance 2.6 gives 2.0 / 5 = 0.4.
		distanceToExplosion = Vector3.Distance(new Vector3(explosionInfo.x, myTransform.position.y, explosionInfo.z), myTransform.position) - 0.6f;
		float explodedPercent = distanceToExplosion / explosionInfo.radius;
		
		// Crate carriers also die outright up to 0.1 beyond the swerve-die band.
		if(explodedPercent <= explosionInfo.radiusPercentExplode || (explodedPercent <= explosionInfo.radiusPercentSwerveDie + 0.1f && isCarryingCrate)) {
			MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", explosionInfo.grenadeType, SendMessageOptions.DontRequireReceiver);

			myEnemyCharacter.UpdateDamageState(DamageState.TOAST);
			CharBearStack();

			AwardRandomCoins(explosionInfo.grenadeType == GrenadeManager.GrenadeType.Nuke || explosionInfo.grenadeType == GrenadeManager.GrenadeType.BossNuke);

			running = false;
			bool useExplodedAnim = true;
			if(isJumping) {
				myEnemyCharacter.StopJump();
			}
			if(useExplodedAnim) {
				Vector2 ap = new Vector2(myTransform.position.x - explosionInfo.x, myTransform.position.z - explosionInfo.z);
				float distToTruck = Vector3.Distance(myTransform.position, Truck.instance.transform.position);
				myEnemyCharacter.ApplyExplosion(ap, (distToTruck < minDistForFlyover));
			}
			ShowShadow(false);
			Kill(explosionInfo.grenadeType, useExplodedAnim);

		} else if(explodedPercent <= explosionInfo.radiusPercentSwerveDie) {
			//No body anim (when only hit by the offscreen part of the blast)
			//SWERVE + DIE

			// wasn't melted apparently, but still damaged
			myEnemyCharacter.UpdateDamageState(DamageState.TOAST);
			CharBearStack();
			// Damage is blast power times percentDmgChar, truncated to an int.
			int result = ApplySimpleDamageNoDeath(explosionInfo.grenadeType, (int)(explosionInfo.power * GameParameters.percentDmgChar));
			
			if(result <= 0) {
				ShowShadow(false);
				// if died, act like a swerve-die
				MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", explosionInfo.grenadeType, SendMessageOptions.DontRequireReceiver);
				SwerveAndDie(explosionInfo.grenadeType);
			} else {
				// otherwise you're partially removed and survive
				SwerveAndLive(explosionInfo.grenadeType, false);
			}


		} else if(explodedPercent <= explosionInfo.radiusPercentCharLive) {
			// SWERVE + LIVE
			myEnemyCharacter.UpdateDamageState(DamageState.TOAST);
			CharBearStack();
			
			SwerveAndLive(explosionInfo.grenadeType, false);
		} else {
			// SWERVE + LIVE
			myEnemyCharacter.UpdateDamageState(DamageState.TOAST);
			CharBearStack();

			SwerveAndLive(explosionInfo.grenadeType, false);
		}
	}
	
	/// <summary>
	/// Outside holdingPatternAt the enemy becomes a normal chaser; closer in it keeps the
	/// crate-carrier steering but gains 1.5 speed either way.
	/// </summary>
	public void LostCrate() {
		float xDiffFromTruck = target.position.x - myTransform.position.x;
		if(xDiffFromTruck > holdingPatternAt) {
			isCarryingCrate = false;
		}
		speed += 1.5f;
	}

	/// <summary>
	/// Returns to the pool without release of a truck slot or kill bookkeeping.
	/// </summary>
	public void CollectEnemy() {
		// did we die without hitting the road (let's just escape them)
		running = false;
	   	EnemyManager.instance.PutBackInPool(this);
	}
	
	/// <summary>
	/// With a stack, the top bear falls and the rider keeps running without a hit clip. Otherwise
	/// the rider plays the hit clip and resumes running after it; jumping or dying enemies ignore
	/// this.
	/// </summary>
	public void SwerveAndLive(GrenadeManager.GrenadeType type, bool alsoSlowDown = false) {
		if(bearStack.Count > 0) {
			SwerveAndLiveNoHitAnim(type, alsoSlowDown);
			return;
		}
	
		if(isJumping || isDying) {
			return;
	  	}
	 	 SoundManager.instance.PlaySoundFromResources(sound_tires, enemyBikeSounds, true, 1, true);
		float wait = AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_gotHit, true);
		StartCoroutine(SwerveAndLiveRoutine(alsoSlowDown, wait));
		LoseTopBear(type);
	}
	
	public void SwerveAndLiveNoHitAnim(GrenadeManager.GrenadeType type, bool alsoSlowDown = false) {
		if(isJumping || isDying) {
			return;
	  	}
	 	 SoundManager.instance.PlaySoundFromResources(sound_tires, enemyBikeSounds, true, 1, true);
		StartCoroutine(SwerveAndLiveRoutine(alsoSlowDown, 0f));
		LoseTopBear(type);
	}
	
	/// <summary>
	/// With slow-down, speed drops to origSpeed − 2 and the loop runs twice (i = 0, 1), adding 0.2
	/// every 0.1 s. It then waits 30% of the clip time and restores origSpeed.
	/// </summary>
	private IEnumerator SwerveAndLiveRoutine(bool alsoSlowDown, float wait) {
		if(alsoSlowDown) {
			speed = origSpeed - 2f;
			for(float i = 0; i < 2f; i++) {
				speed += 0.2f;
				yield return new WaitForSeconds(0.1f);
			}
			yield return new WaitForSeconds(wait * 0.3f); 
		} else {
			yield return new WaitForSeconds(wait * GameController.timeScale);
		}
		speed = origSpeed;
		if(!isDying && !reachedTruck && !isJumping && !isSwervingOffRoad) {
			AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_run, true);
		}
	}

	/// <summary>
	/// Drops the enemy to spawn height and runs the death sequence as a haybale trip with coins.
	/// </summary>
	public void HaybaleTripDeath(GrenadeManager.GrenadeType grenadeType) {
		if(isDying) {
			return;
		}
		SoundManager.instance.PlaySoundFromResources(sound_tires, enemyBikeSounds, true, 1, true);
		myTransform.position = new Vector3(myTransform.position.x, EnemyManager.instance.spawnEnemyY, myTransform.position.z);

		MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", grenadeType, SendMessageOptions.DontRequireReceiver);
		PlayDeathSequence(grenadeType, true);
	}

	public void SwerveAndDie(GrenadeManager.GrenadeType type, float wait = 0.0f) {
		StartCoroutine(SwerveAndDieRoutine(type, wait));
	}

	/// <summary>
	/// On terrain with no spawn origin on the enemy's side, or raised terrain, the wait ends early
	/// once |z| exceeds 5. Elsewhere the full wait runs. A tire squeal and a 0.2 s pause then
	/// precede the death at spawn height.
	/// </summary>
	private IEnumerator SwerveAndDieRoutine(GrenadeManager.GrenadeType type, float wait) {
		bool needToExplodeAtEdge = false;
		TerrainInfo.SpawnOrigin spawnOrigin = RoadTileManager.instance.GetCurrTerrainSpawnOrigin();
		float spawnHeight = RoadTileManager.instance.GetCurrentSpawnHeight();
		if(spawnOrigin == TerrainInfo.SpawnOrigin.NONE || spawnHeight > 0.1f) {
			needToExplodeAtEdge = true;
		}
		if(myTransform.position.z > 0 && spawnOrigin == TerrainInfo.SpawnOrigin.LEFT_ONLY) {
			needToExplodeAtEdge = true;
		}
		if(myTransform.position.z <= 0 && spawnOrigin == TerrainInfo.SpawnOrigin.RIGHT_ONLY) {
			needToExplodeAtEdge = true;
		}

		if(needToExplodeAtEdge) {
			float timeToWait = wait;
			while(timeToWait > 0) {
				if(Mathf.Abs(myTransform.position.z) > 5) {				// dies at edge
					break;
				}
				timeToWait -= Time.deltaTime;
				yield return new WaitForEndOfFrame();
			}
		} else {
			yield return new WaitForSeconds(wait);
		}

		SoundManager.instance.PlaySoundFromResources(sound_tires, enemyBikeSounds, true, 1, true);
		yield return new WaitForSeconds(0.2f);
		
		myTransform.position = new Vector3(myTransform.position.x, EnemyManager.instance.spawnEnemyY, myTransform.position.z);

		PlayDeathSequence(type, false);
	}

	/// <summary>
	/// Chars the rider and stack, then picks one outcome. An enemy committed to the truck takes 1
	/// damage. Otherwise 75% slow and swerve-die after up to 2 s, and the rest veer off the road
	/// and explode as the swerve ends.
	/// </summary>
	public IEnumerator SwerveOnNapalm(bool realNapalm) {
		// only for napalm oil can they swerve off road
		if(isSwervingOffRoad || swervingOnOil || isDying) {
			yield break;
		}

		myEnemyCharacter.UpdateDamageState(DamageState.TOAST);
		CharBearStack();

		AnimUtil.PlayAnimationAtRandomFrame(myEnemyCharacter.anim, RandomUtil.Rnd (anim_flail));
		if(bearStack.Count > 0) {
			foreach(EnemyExtraBikeBear bearOnStack in bearStack) {
				AnimUtil.PlayAnimationAtRandomFrame(bearOnStack.anim, RandomUtil.Rnd (anim_flail));
			}
		}

		if(isOnFinalApproach || isJumping || reachedTruck) {
			// damage the bear but don't die
			ApplySimpleDamage(realNapalm ? GrenadeManager.GrenadeType.Napalm : GrenadeManager.GrenadeType.OilNapalm, 1, false, 0);
			MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", (realNapalm ? GrenadeManager.GrenadeType.Napalm : GrenadeManager.GrenadeType.OilNapalm));
		} else if(UnityEngine.Random.value < 0.75f) {	// 75% die
			// Random.Range(5,9) with ints yields 5–8, so speed becomes 50–80% of its value.
			speed *= UnityEngine.Random.Range(5,9) / 10f;
			yield return new WaitForSeconds(UnityEngine.Random.value * 2f);
			MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", (realNapalm ? GrenadeManager.GrenadeType.Napalm : GrenadeManager.GrenadeType.OilNapalm), SendMessageOptions.DontRequireReceiver);
			SwerveAndDie((realNapalm ? GrenadeManager.GrenadeType.Napalm : GrenadeManager.GrenadeType.OilNapalm), 0);
		} else {
			isSwervingOffRoad = true;
			yield return new WaitForSeconds(UnityEngine.Random.value * 2f);
			// Y angles of 65–75 point forward with a +Z lean and 105–115 with a −Z lean, so the
			// enemy veers away from the centre on its own side.
			if(myTransform.position.z >= 0) {
				GoKitTweenExtensions.localEularAnglesTo(myTransform, 
					0.75f, 
					new Vector3(0, RandomUtil.Rnd(new float[] {65, 75}), 0)
				);
			} else {
				GoKitTweenExtensions.localEularAnglesTo(myTransform, 
					0.75f, 
					new Vector3(0, RandomUtil.Rnd(new float[] {115, 105}), 0)
				);
			}
			float swerveTime = RandomUtil.Rnd(1.4f,1.7f);
			MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", (realNapalm ? GrenadeManager.GrenadeType.Napalm : GrenadeManager.GrenadeType.OilNapalm), SendMessageOptions.DontRequireReceiver);
			SwerveAndDie((realNapalm ? GrenadeManager.GrenadeType.Napalm : GrenadeManager.GrenadeType.OilNapalm), swerveTime);
			yield return new WaitForSeconds(swerveTime);
			ExplosionManager.instance.ExplodeOne(myTransform.position, GrenadeManager.GrenadeType.TNTs.ToString(), 1f);
		}
	}
	
	/// <summary>
	/// Puts the rider to sleep. With 55% chance, or never with a stack, the rider is thrown off;
	/// otherwise it loops the sleep clip. The bike then veers off and explodes. isDying blocks
	/// other damage during the clip and is cleared just before SwerveAndDie so PlayDeathSequence's
	/// guard lets the death run.
	/// </summary>
	public IEnumerator SleepAndSwerve() {
		if(isSwervingOffRoad || swervingOnOil || isDying) {
			yield break;
		}
		bool fallOffBike = UnityEngine.Random.value < 0.55f;	// 55% but none if on a stack
		if(bearStack.Count > 0) {
			fallOffBike = false;
		}
		isSleeping = true;
		// Started by name so Kill can stop it by name.
		StartCoroutine("PlaySleepingSounds");
		isDying = true;
		isSwervingOffRoad = true;
		if(sleepParticles != null && sleepParticles.Length > 0) {
			for(int i = 0; i < sleepParticles.Length; i++) {
				sleepParticles[i].ActivateAndPlay(null);
			}
		}
		string fallAsleepAnimation = "hit3";
		if(!fallOffBike) { fallAsleepAnimation = "hit3_2"; }
		float timeToWait = AnimUtil.PlayAnimation(myEnemyCharacter.anim, fallAsleepAnimation, true) * GameController.timeScale;
		if(fallOffBike) { timeToWait *= 0.85f; }	// cut off wait time right before the fall off bike down the road
		float startTime = Time.time;
		// Holds truck speed so the sleeping rider stays level with the truck while the clip plays.
		while(Time.time < startTime + timeToWait) {
			speed = GameParameters.truckSpeed;
			yield return new WaitForEndOfFrame();
		}
		
		if(fallOffBike) {
			if(sleepParticles != null && sleepParticles.Length > 0) {
				for(int i = 0; i < sleepParticles.Length; i++) {
					sleepParticles[i].Deactivate();
				}
			}
			LoseBearStack(GrenadeManager.GrenadeType.Darts);
			print (myEnemyCharacter.partRenderer.transform.position);
			AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_deathPose, false);
			// The character is unparented and placed at its mesh position before tumbling, so the
			// bike and rider separate.
			myEnemyCharacter.transform.parent = null;	// unparent from bike because we're throwing it
			myEnemyCharacter.transform.position = myEnemyCharacter.partRenderer.transform.position;
			myEnemyCharacter.transform.rotation = Quaternion.Euler(Vector3.zero);
			myEnemyCharacter.partRenderer.transform.localRotation = Quaternion.Euler(0, 90, 90);
			myEnemyCharacter.ApplyTumble();
		} else {
			// loop sleeping anim on the bike
			AnimUtil.PlayAnimation(myEnemyCharacter.anim, "sleep", true, 1f);
			if(bearStack.Count > 0) {
				foreach(EnemyExtraBikeBear bearOnStack in bearStack) {
					AnimUtil.PlayAnimationAtRandomFrame(bearOnStack.anim, RandomUtil.Rnd (anim_flail));
				}
			}
		}
		if(myTransform.position.z >= 0) {
			GoKitTweenExtensions.localEularAnglesTo(myTransform, 
				0.75f, 
				new Vector3(0, RandomUtil.Rnd(new float[] {65, 75}), 0)
			);
		} else {
			GoKitTweenExtensions.localEularAnglesTo(myTransform, 
				0.75f, 
				new Vector3(0, RandomUtil.Rnd(new float[] {115, 105}), 0)
			);
		}
		float swerveTime = RandomUtil.Rnd(1.4f,1.7f);
		MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", GrenadeManager.GrenadeType.Darts, SendMessageOptions.DontRequireReceiver);
		isDying = false;
		SwerveAndDie(GrenadeManager.GrenadeType.Darts, swerveTime);
		yield return new WaitForSeconds(swerveTime);
		ExplosionManager.instance.ExplodeOne(myTransform.position, GrenadeManager.GrenadeType.TNTs.ToString(), 1f);
	}
	
	
	/// <summary>
	/// A jumping enemy dies at once. Otherwise the plunger is fixed to the face and the bike keeps
	/// truck speed for 40% of the clip, then swerves. At 45% the plunger is released with an upward
	/// push, and 15% later the enemy flails and explodes.
	/// </summary>
	public IEnumerator DoPlungerFaceDeath(Transform plungerTransform) {
		if(isSwervingOffRoad || swervingOnOil || isDying) {
			yield break;
		}
		if(isJumping) {
			// just blow up!
			PlayDeathSequence(GrenadeManager.GrenadeType.Plunger, false);
			yield break;
		}
		
		isDying = true;
		isSwervingOffRoad = true;
		LoseBearStack(GrenadeManager.GrenadeType.Plunger);
		plungerTransform.parent = myEnemyCharacter.plungerLocator;
		plungerTransform.localRotation = Quaternion.identity;
		plungerTransform.localPosition = Vector3.zero;
		plungerTransform.rigidbody.isKinematic = true;
		float animTime = AnimUtil.PlayAnimation(myEnemyCharacter.anim, "hit4", true, 1f);
		
		float startTime = Time.time;
		while(Time.time < startTime + animTime * 0.4f * GameController.timeScale) {
			speed = GameParameters.truckSpeed;
			yield return new WaitForEndOfFrame();
		}
		
		if(myTransform.position.z >= 0) {
			GoKitTweenExtensions.localEularAnglesTo(myTransform, 
				0.75f, 
				new Vector3(0, RandomUtil.Rnd(new float[] {65, 75}), 0)
			);
		} else {
			GoKitTweenExtensions.localEularAnglesTo(myTransform, 
				0.75f, 
				new Vector3(0, RandomUtil.Rnd(new float[] {115, 105}), 0)
			);
		}
		float swerveTime = RandomUtil.Rnd(1.4f,1.7f);
		MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", GrenadeManager.GrenadeType.Plunger, SendMessageOptions.DontRequireReceiver);
		isDying = false;
		SwerveAndDie(GrenadeManager.GrenadeType.Plunger, swerveTime);
		
		startTime = Time.time;
		while(Time.time < startTime + animTime * 0.45f * GameController.timeScale) {		// cut off animation right before pulling off the face - 55
			speed = GameParameters.truckSpeed;
			yield return new WaitForEndOfFrame();
		}
		plungerTransform.parent = null;
		plungerTransform.rigidbody.isKinematic = false;
		plungerTransform.rigidbody.AddForce(0,50,0);
		
		yield return new WaitForSeconds(animTime * 0.15f * GameController.timeScale);
		
		AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_flail, true);
		ExplosionManager.instance.ExplodeOne(myTransform.position, GrenadeManager.GrenadeType.TNTs.ToString(), 1f);
	}
	
	/// <summary>
	/// Yawns once, then snores every 0.8 s for as long as the enemy stays active; Kill stops it by
	/// name.
	/// </summary>
	public IEnumerator PlaySleepingSounds() {
		float dur = SoundManager.instance.PlaySoundFromResources(sound_bear_yawn, fireScreamAudioSource, true, 1, true);
		yield return new WaitForSeconds(dur + 0.3f);
		
		while(isActive) {
			SoundManager.instance.PlaySoundFromResources(sound_bear_snore, fireScreamAudioSource, true, 1, true);
			yield return new WaitForSeconds(0.8f);
		}
	}

	public void PlayOneFireScream() {
		SoundManager.instance.PlaySoundFromResources(sound_fire[UnityEngine.Random.Range(0, sound_fire.Length)], fireScreamAudioSource, false, 1, true);
	}
	
	/// <summary>
	/// Unity stops a coroutine by string only when it was started by name, so this ends a
	/// FireScreams run started that way and clears the burning flag.
	/// </summary>
	public void StopFirescreams() {
		StopCoroutine ("FireScreams");
		myEnemyCharacter.isBurning = false;
	}
	
	/// <summary>
	/// Loops with no exit; each scream is followed by its length plus up to FireSoundDelay seconds.
	/// </summary>
	public IEnumerator FireScreams() {
		while(true) {
			float time = SoundManager.instance.PlaySoundFromResources(sound_fire[UnityEngine.Random.Range(0, sound_fire.Length)], fireScreamAudioSource, false, 1, true);
			
			yield return new WaitForSeconds(time + UnityEngine.Random.value * FireSoundDelay);
		}
	}
	
	/// <summary>
	/// Common death bookkeeping. It drops the stack, re-enables the character colliders, counts the
	/// kill, and notifies missions and GameController. Without an explosion and with a clip name,
	/// the character rides the truck for that clip's length; otherwise it holds the death pose with
	/// a death sound.
	/// </summary>
	public void Kill(GrenadeManager.GrenadeType type, bool exploded = false, string animToPlay = "") {
		if(sleepParticles != null && sleepParticles.Length > 0) {
			for(int i = 0; i < sleepParticles.Length; i++) {
				sleepParticles[i].Deactivate();
			}
		}
		idleSoundSource.Stop();
		LoseBearStack(type);

		StopCoroutine("PlaySleepingSounds");

		foreach(Collider c in myEnemyCharacter.myColliders) {
			c.enabled = true;
		}
	  // Zapped enemies and enemies that reached the truck do not add to bearsKilled.
	  if(!isZapped && !reachedTruck)
		 	 EnemyManager.instance.bearsKilled++;
		if(reachedTruck) {
			// Logs how many attacks a truck-riding enemy made, bucketed into the listed ranges.
			StatsTracking.logEvent("BearsHitTruck", "hits", StatsTracking.ToRange(attacksMade, new int[] {0,1,3,4,5,6,7,8,9,10,15,20}));
		}

		if(UnityEngine.Random.value < 0.5f)
			myEnemyCharacter.DropHat ();

		MissionManager.Singleton.BroadcastMessage("OnDestroyed", DestroyedMission.EnemyType.Bear, SendMessageOptions.DontRequireReceiver);
		// Read before StopFirescreams clears the flag.
		bool wasBurning = myEnemyCharacter.isBurning;
		StopFirescreams ();
		RemoveEnemyFromWave();

		if(!exploded && animToPlay.Length > 0) {
			myEnemyCharacter.myTransform.parent = Truck.instance.transform;
			StartCoroutine(UnparentCharacter(AnimUtil.PlayAnimation(myEnemyCharacter.anim, animToPlay)));
		} else {
			AnimUtil.PlayAnimation(myEnemyCharacter.anim, anim_deathPose, false);

			if(wasBurning) {
				fireScreamAudioSource.Stop();
			}

			// Start playing one, instead of reading directly from the string list
			SoundManager.instance.PlaySoundFromResources(sound_death, enemyCharacterSounds, true, 1, true);
		}

		StartCoroutine(DelayStopAnimations());

		CleanUpUI();
		GameController.instance.CheckCombo(gameObject);
		GameController.instance.BearKilled();
		alreadyCrashedBike = false;

		if(myCrateControl != null) {
			myCrateControl.DeathThis();
		}
	}
	
	private IEnumerator UnparentCharacter(float wait, bool crashBikeAtEnd = false) {
		yield return new WaitForSeconds(wait);
		myEnemyCharacter.myTransform.parent = null;
	}
	
    /// <summary>
    /// Leaves diffusion and marks the enemy dying. The truck slot is released only when one is
    /// held, and the sentinel 1001 stops a second release.
    /// </summary>
    void RemoveEnemyFromWave() {
		// let's remove them from this wave
		CollabDiffusion.instance.RemovePursuingAgent(gameObject);
        isDying = true;
		if(reachedTruck || isOnFinalApproach) {
            if(truckZ < 1000) {
                EnemyManager.instance.ReleaseTruckZ(this);
                truckZ = 1001f; 
			}
		}
	}

	public void CleanUpUI() {
		if(healthBar) {
			myUnitHUD.GetComponent<UnitHUD>().Activate(false);
		}
	}
	
	/// <summary>
	/// Ignored while already dying. Coins are awarded when requested or when the rider is burning.
	/// The awardCoins path tumbles and plays the belly-flop clip, while the other path tumbles and,
	/// when zapped to death, adds a backward launch.
	/// </summary>
	public void PlayDeathSequence(GrenadeManager.GrenadeType type, bool haybaleTrip, bool awardCoins = true, bool forceCrit = false) {
		if(isDying == true) {		// already dying
			return;
		}
		
		if(isJumping) {
			myEnemyCharacter.StopJump();
		}
		if(awardCoins || myEnemyCharacter.isBurning) {
			AwardRandomCoins(forceCrit);
		}
		bool useExplodedAnim = true;
		running = false;
		if(awardCoins) {
			if(useExplodedAnim) {
				myEnemyCharacter.ApplyTumble(new Vector3(450,5, RandomUtil.Rnd (zTumbleImpulses)));
			}
			Kill(type, useExplodedAnim, "bear_deathBellyFlopEdit");
		} else {
			myEnemyCharacter.ApplyTumble(new Vector3(450,5, RandomUtil.Rnd (zTumbleImpulses)));
			if(isZappedToDeath) {
				myEnemyCharacter.ApplyForce(new Vector3(-800,700,0));
			}
			Kill(type, true);
		}

		// A rider that never landed on the truck is detached so its tumble moves freely.
		if(useExplodedAnim && !jumpComplete) {
			myEnemyCharacter.myTransform.parent = null;
		}
	}
	
	/// <summary>
	/// Awards nothing unless LoadingScript's continueLoading is set. A crit, or forceCrit, replaces
	/// the award with the roll's last outcome. Whenever the two counts match, didCriticalDamage is
	/// set and the crit popup shows.
	/// </summary>
	private void AwardRandomCoins(bool forceCrit = false) {
		if(!Singleton<LoadingScript>.GetInstance.continueLoading) {
			return;
		}

		int coinsAwarded = GameParameters.GetCoinsOnEnemy(); int standardCoins = GameParameters.coinsOnEnemyRoll.GetLastOutcome<int>();
		float critVal = 0;		
		// now check crit chance from nukes
		if(GrenadeManager.instance.lastThrown != null) {
			critVal = GrenadeManager.instance.lastThrown.UpgradedCritChance;
		}
		float rollVal = UnityEngine.Random.value;
		// A crit needs a positive upgraded chance on the last thrown grenade. For example, 0.10
		// plus a base of 0.05 succeeds on 15% of rolls.
		if(critVal > 0 && rollVal < (critVal + GameParameters.baseCritChance)) {
			coinsAwarded = standardCoins;
		}

		if(forceCrit) {
			coinsAwarded = standardCoins;
		}
		if(coinsAwarded == standardCoins) {
			didCriticalDamage = true;
			Hud.instance.ShowCriticalPopup(coinSpawn.position + new Vector3(0,.5f,0));
		}
		if(coinsAwarded > 0) {
			CoinManager.instance.DropCoinHelper(coinSpawn.position, coinsAwarded, CoinManager.DropStyle.Phys, 1, null, 0.4f);
		}
	}
	
	[HideInInspector]
	public bool didCriticalDamage;
	/// <summary>
	/// Awards coins, reacts and dies with the death4 clip on the truck parent. It always reports
	/// Wrench to missions whatever type was passed.
	/// </summary>
	public void HitByNonExploding(GrenadeManager.GrenadeType type) {
		if(isDying == true) {		// already dying
			return;
		}
		AwardRandomCoins();
		MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", GrenadeManager.GrenadeType.Wrench, SendMessageOptions.DontRequireReceiver);

		SwerveAndLive(type);
		Kill(type, true, "death4");
		StartCoroutine(PlayWrenchDeath());
		isOnFinalApproach = false;
	}
	
	private IEnumerator PlayWrenchDeath() {
		if(!myEnemyCharacter.isBurning) {
			SoundManager.instance.PlaySoundFromResources(sound_hurt, enemyCharacterSounds, true, 1, true);
		}
		yield return new WaitForSeconds(0.2f); // maybe take this out...? makes for awkward timing...
		myEnemyCharacter.ApplyTumble(new Vector3(450,5, RandomUtil.Rnd (zTumbleImpulses)));

		// Matches truck speed only when within holdingPatternAt of the truck, so the body stays in
		// view; movement stops after another 0.8 s.
		if(myTransform.position.x > Truck.instance.transform.position.x - holdingPatternAt) {
			speed = GameParameters.truckSpeed;
		}

		yield return new WaitForSeconds(0.8f);
		running = false;
	}
	
	/// <summary>
	/// Destroys grenades stuck to the enemy and resets every child part. A thrown-off rider is
	/// reset separately.
	/// </summary>
	public void ResetParts() {
		foreach(Grenade grenade in GetComponentsInChildren<Grenade>()) {
			Destroy(grenade.gameObject);
		}
		
		foreach(EnemyPart part in GetComponentsInChildren<EnemyPart>()) {
			part.OnReset(myTransform);
		}
		// A rider thrown off the bike is no longer among its children.
		if(!myEnemyCharacter.myTransform.IsChildOf(myTransform)) {
			myEnemyCharacter.OnReset(myTransform);
		}
	}
	
	public void EnableBearRenderer( bool enbld )
	{
		foreach(Renderer mr in myEnemyCharacter.myRenderers) {
			mr.enabled = enbld;
		}
	}
	

	private bool alreadyRotatedToTruck;
	/// <summary>
	/// Plays a random anim1 clip on the top bear, or on the rider when the stack is empty, after
	/// the delay. It waits until nothing plays and then resumes anim2, unless the enemy is dying,
	/// on the truck, jumping or swerving off.
	/// </summary>
	private IEnumerator Play1Then2(string[] anim1, string[] anim2, float delay = 0) {
		yield return new WaitForSeconds(delay);
		Animation animToPlay = myEnemyCharacter.anim;
		if(bearStack.Count > 0) {
			animToPlay = bearStack[bearStack.Count-1].anim;	// play on top bear - ranges up from 0
		}
		AnimUtil.PlayAnimation(animToPlay, anim1[UnityEngine.Random.Range(0, anim1.Length)], true);
		while(animToPlay != null && animToPlay.isPlaying) {
			yield return new WaitForEndOfFrame();
		}
		if(!isDying && !reachedTruck && !isJumping && !isSwervingOffRoad) {
			AnimUtil.PlayAnimation(animToPlay, anim2[UnityEngine.Random.Range(0, anim2.Length)], true);
		}
	}

	public void ApplyMolotovHit(float dmg) {
		ApplySimpleDamage(GrenadeManager.GrenadeType.Molotov, (int)dmg, false, 0);
	}

	[HideInInspector]
	public bool alreadyCrashedBike;

	private IEnumerator DelayStopAnimations() {
		yield return new WaitForSeconds(1f);
		AnimUtil.StopAnimations(myEnemyCharacter.anim);
	}

	/// <summary>
	/// Knocks off and removes the last list entry, the top bear. Missions hear of it only when a
	/// weapon type is given.
	/// </summary>
	private void LoseTopBear(GrenadeManager.GrenadeType type) {
		if(bearStack.Count > 0) {
			bearStack[bearStack.Count-1].KnockOff();
			bearStack.RemoveAt(bearStack.Count-1);
			
			if(type != GrenadeManager.GrenadeType.None) {
				MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", type, SendMessageOptions.DontRequireReceiver);
				MissionManager.Singleton.BroadcastMessage("OnDestroyed", DestroyedMission.EnemyType.Bear, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// Knocks off every stacked bear, sending the mission messages per bear when a type is given,
	/// then starts a new empty list.
	/// </summary>
	private void LoseBearStack(GrenadeManager.GrenadeType type) {
		if(bearStack.Count > 0) {
			foreach(EnemyExtraBikeBear bear in bearStack) {
				bear.KnockOff();
				if(type != GrenadeManager.GrenadeType.None) {
					MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", type, SendMessageOptions.DontRequireReceiver);
					MissionManager.Singleton.BroadcastMessage("OnDestroyed", DestroyedMission.EnemyType.Bear, SendMessageOptions.DontRequireReceiver);
				}
			}
			bearStack = new List<EnemyExtraBikeBear>();
		}
	}

	private void CharBearStack() {
		if(bearStack.Count > 0) {
			foreach(EnemyExtraBikeBear bear in bearStack) {
				bear.UpdateDamageState(DamageState.TOAST);
			}
		}
	}

	// listen for any interrupts to bear taunts - otherwise Interrupt() 
	private IEnumerator CheckForIdleInterrupt() {
		// Polls every 0.1 s for up to 5 s and stops the idle sound as soon as no special-idle clip
		// is playing on the top bear.
		float endTime = Time.time + 5f;

		Animation animToCheck = myEnemyCharacter.anim;
		if(bearStack.Count > 0) {
			animToCheck = bearStack[bearStack.Count-1].anim;	// play on top bear - ranges up from 0
		}
		while(Time.time < endTime) {
			yield return new WaitForSeconds(0.1f);
			// check whether we are already playing any special idle or not
			bool playingAnyIdle = false;
			foreach(string anim in anim_specialIdle) {
				if(animToCheck.IsPlaying(anim)) {
					playingAnyIdle = true;
				}
			}
			
			if(!playingAnyIdle) {
				idleSoundSource.Stop();
				break;
			}
		}
	}

	public void PlayTruckHitAnimation() {	
		// The truck-hit clip hands back to the attack clip when it ends.
		StartCoroutine(AnimUtil.Anim1ThenAnim2(myEnemyCharacter.anim, anim_hit, anim_attack));
	}

	/// <summary>
	/// Starts the flail clip at a random frame on the rider and every stacked bear, so they do not
	/// move in sync.
	/// </summary>
	public void StartFlail () {
		AnimUtil.PlayAnimationAtRandomFrame(myEnemyCharacter.anim, RandomUtil.Rnd (anim_flail));
		if(bearStack.Count > 0) {
			foreach(EnemyExtraBikeBear bearOnStack in bearStack) {
				AnimUtil.PlayAnimationAtRandomFrame(bearOnStack.anim, RandomUtil.Rnd (anim_flail));
			}
		}
	}
}
