/*
 * Drives one enemy vehicle through its life: parked and hidden under the Truck, it drives in from
 * a side once an intersection tile has passed, hovers beside the truck and rams it now and then,
 * and then either drives off past the truck or is destroyed and drops coins. Spawn resets state
 * and starts WaitForIntersection, which unparents and activates it; LateUpdate then steers it each
 * frame through x-thresholds measured from the Truck, with DoHover ending the hover and
 * AdjustAttack running the rams. Grenade, explosion, napalm and molotov entry points all lead to
 * Hit and CheckHitPoints, which drop coins, scorch materials, throw off pieces and, at zero hit
 * points, start DoExplosion, which ends in Deactivate. The static truckInstance, bossInstance and
 * activeInstance are shared by all instances, and damage, hover time, coins and mission messages
 * branch on which one is active. Virtual hooks let subclasses change animations, sounds, exit and
 * health UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class CoinGoblin : MonoBehaviour
{
	///////////////////////////////
	// Vars
	///////////////////////////////
	public static CoinGoblin activeInstance = null;
	/// <summary>
	/// Awake fills one of these two by whether the object's name contains "Boss"; if several
	/// objects awake, the last one of each kind wins. activeInstance is set to whichever instance
	/// last ran Spawn.
	/// </summary>
	public static CoinGoblin truckInstance = null;
	public static CoinGoblin bossInstance = null;
	public AudioSource HornSource;
	public AudioSource ExplodeSource;
	public AudioSource SquealSource;
	public AudioSource RhinoDeathSource;
	public AudioSource PiecesAudioSource;
	public AudioSource TruckCrashSource;
	
	public string[] RhinoDamageSounds = new string[] { "Sounds/Game/SndGame_rhino_hit1", "Sounds/Game/SndGame_rhino_hit2", "Sounds/Game/SndGame_rhino_hit3",};
	public string[] TruckDamageSounds = new string[] { "Sounds/Game/SndGame_truck_destroy1", "Sounds/Game/SndGame_truck_destroy2", "Sounds/Game/SndGame_truck_destroy3", };
	public string[] BearEjectSound = new string[] { "Sounds/Game/SndGame_bear_die3"};
	
	/// <summary>
	/// Spawn sets speed to GameParameters.truckSpeed + speedDiff, so on the approach the vehicle is
	/// faster than that value by 3 units per second, before AdvanceInWorld scales it by distance.
	/// </summary>
	float speed = 0;
	float speedDiff = 3;
	/// <summary>
	/// startHitPoints is the full health; scorching and falling pieces compare hitPoints against
	/// fractions of it.
	/// </summary>
	protected int hitPoints = 0;
	protected int startHitPoints = 0;
	public Transform coinSpawn = null;
	public ParticleHelper coinParticles = null;

	/// <summary>
	/// These are local positions under the Truck, applied while still parented. spawnPoint1 is on
	/// the +z side and spawnPoint2 on the -z side; a LEFT_ONLY terrain uses spawnPoint2 and a
	/// RIGHT_ONLY terrain uses spawnPoint1.
	/// </summary>
	Vector3 spawnPoint1 = new Vector3(-15, 0.7f, 13);
	Vector3 spawnPoint2 = new Vector3(-15, 0.7f, -13);
	Vector3 spawnPoint3 = new Vector3(-75, 0.7f, 0);
	/// <summary>
	/// The approach phase in LateUpdate lasts while the vehicle's x is below this x plus the
	/// truck's x, that is, until it is 9 units behind the truck.
	/// </summary>
	[HideInInspector]
	public Vector3 firstTargetPoint = new Vector3(-9, 0.7f, 0 );

	/// <summary>
	/// Beside and past points are picked as a pair in Spawn, so the hover lane and the exit lane
	/// are always on the same z side (-3.5 or 3.5).
	/// </summary>
	Vector3 besideTruckTargetPoint = new Vector3();
	Vector3 besideTruckTargetPoint1 = new Vector3(10, 0.7f, -3.5f);
	Vector3 besideTruckTargetPoint2 = new Vector3(10, 0.7f, 3.5f);

	Vector3 pastTruckTargetPoint = new Vector3();
	Vector3 pastTruckTargetPoint1 = new Vector3(20, 0.7f, -3.5f);
	Vector3 pastTruckTargetPoint2 = new Vector3(20, 0.7f, 3.5f);
	
	//this is for events where you want bears spawning from a different start position
	public Vector3 spawnOffset = Vector3.zero;

	Vector3 spawnPoint = Vector3.zero;
	protected float swerveAmount = 2.6f;
	protected float attackOffset = 0;
	protected float swerveOffset = 0;
	/// <summary>
	/// LateUpdate only begins the x-phase logic once |z| is below startTurnToTruckAt +
	/// startTurnAtOffset. With an offset of 2, the vehicle must first reach z between -5 and 5.
	/// </summary>
	private float startTurnToTruckAt = 3.0f;
	private float startTurnAtOffset = 0;
	private float durationTurnToTruck = 0.45f;
	[HideInInspector]
	public bool isActive = false;
	[HideInInspector]
	public bool isWaiting = false;
	[HideInInspector]
	public bool isDead = false;
	protected bool isHovering = false;
	bool isDoneHovering = false;
	Vector3 nextTarget = Vector3.zero;
	float hoverXOffset = 0.0f;
	/// <summary>
	/// doneA, doneB and doneC mark the approach, hover and exit phases as passed, so LateUpdate
	/// never falls back into an earlier branch.
	/// </summary>
	bool doneA = false;
	bool doneB = false;
	bool doneC = false;
	/// <summary>
	/// Ram state used by AdjustAttack: 1 charges at the truck, 2 falls back to the hover slot, 3
	/// ends the ram.
	/// </summary>
	protected int beAttackingStep = 0;
	protected bool beAttacking = false;
	
	string anim_damage = "damage1";
	string anim_death = "death";
	string anim_idle = "idle";
	string anim_driver = "brinks1_idle";
	string anim_rider = "idle";
	string anim_topRider = "shotgunIdle";

	Vector3 initPos = new Vector3();
	Quaternion initRot = new Quaternion();
	Transform myTransform = null;
	public ModelExploder truckExploder = null;
	public ModelExploder[] rhinoExploders = null;
	public Animation truckAnimation = null;
	public Animation driverAnimation = null;
	public Animation riderAnimation = null;
	public Animation topRiderAnimation = null;
	public int points = 0;
	public GameObject truckMain = null;
	public GameObject rhinoColliderParent = null;
	Collider[] myColliders = null;
	Collider myCollider = null;
	Rigidbody myRigidbody = null;
	Renderer[] allChildRenderers = null;
	Collider[] allChildColliders = null;
	Rigidbody[] allChildRigidbodies = null;
	public Renderer Shadow = null;
	public ParticleHelper blackSmoke = null;
	public ParticleHelper[] DirtParticles = null;

	/// <summary>
	/// Sent with OnDestroyedWith mission messages, so each damage path records its weapon before it
	/// calls Hit.
	/// </summary>
	GrenadeManager.GrenadeType lastHitWith = 0;

	// You need to assign these to the materials to get the 'scorching' effect.
	public Material truckMaterial;
	public Texture scorchVehicle;

	public Material[] bearMaterials;
	public Texture scorchBear;

	public Transform[] fallOffPieces;
	/// <summary>
	/// Copy of fallOffPieces that is refilled on each Spawn; pieces are removed from it as they are
	/// thrown off.
	/// </summary>
	private List<Transform> currFallOffPieces;
	

	

	/// <summary>
	/// Spawn sets this to 2 and each bear piece that falls off lowers it; SendBearKilledMessages
	/// sends one more bear message than its value at death.
	/// </summary>
	protected int numExtraBears = 0;
	
	/// <summary>
	/// Reads the starting health, caches components and disables every collider, so the parked
	/// vehicle can't be hit; it ends hidden by SetActive(false) until Spawn.
	/// </summary>
	protected virtual void Awake(){
		hitPoints = (int)GameParameters.truckBearStartHealth;
		startHitPoints = hitPoints;
		
		myTransform = transform;
		myRigidbody = rigidbody;
		if( gameObject.name.Contains("Boss") ){
			bossInstance = this;
		} else {
			truckInstance = this;
		}
		// Collision detection stays off until WaitForIntersection places the vehicle on the road.
		myRigidbody.detectCollisions = false;
		
		myColliders = rhinoColliderParent.GetComponentsInChildren<Collider>();
		foreach( Collider c in myColliders ){
			c.enabled = false;
		}
		myCollider = collider;
		if( myCollider != null ){
			myCollider.enabled = false;
		}
		if( truckExploder ){
			truckExploder.DisableColliders();
		}
		foreach( ModelExploder e in rhinoExploders ){
			e.DisableColliders();
		}
		
		// Deactivate restores these local values after reparenting to the Truck, which returns the
		// vehicle to its parked pose.
		initPos = myTransform.localPosition;
		initRot = myTransform.localRotation;
		
		allChildRenderers = GetComponentsInChildren<Renderer>();
		allChildColliders = GetComponentsInChildren<Collider>();
		allChildRigidbodies = GetComponentsInChildren<Rigidbody>();
		BujianManager[] bujian = this.gameObject.GetComponentsInChildren<BujianManager>();
		lstBujian = new List<BujianManager>();
		for (int i = 0; i < bujian.Length; i++) {
			lstBujian.Add(bujian[i]);
		}
		SetActive(false);
	}

	/// <summary>
	/// Called from Spawn, so parts hidden during the last run show again.
	/// </summary>
	void ResetBujian(){
		foreach(BujianManager be in lstBujian){
			be.ResetShow();
		}
	}

	/// <summary>
	/// Parenting to the Truck makes the spawn points and the parked pose local to it; the audio
	/// source is registered so pausing the game pauses it.
	/// </summary>
	protected virtual void Start(){
		myTransform.parent = Truck.instance.transform;
		SoundManager.instance.RegisterSourceForPause(audio);
	}
	
	public void Reset(){
		Deactivate();
	}
	
	protected virtual void StartAnimations(){
		AnimUtil.PlayAnimation(driverAnimation, anim_driver, true);
		AnimUtil.PlayAnimation(riderAnimation, anim_rider, true);
		AnimUtil.PlayAnimation(topRiderAnimation, anim_topRider, true);
		AnimUtil.PlayAnimation(truckAnimation, anim_idle, true);
	}
	
	protected virtual void StopAnimations(){
		truckAnimation.Stop();
		if( driverAnimation != null ){
			driverAnimation.Stop();
		}
		if( riderAnimation != null ){
			riderAnimation.Stop();
		}
		if( topRiderAnimation != null ){
			topRiderAnimation.Stop();
		}
	}
	
	/// <summary>
	/// Switches the renderers and colliders of every child together; rigidbodies are set kinematic
	/// in both cases, and dirt particles start only on activation and only when a truckExploder is
	/// assigned.
	/// </summary>
	public void SetActive(bool active){
		if( !active ){
			StopAnimations();
		} else {
			StartAnimations();
		}
		foreach( Renderer r in allChildRenderers ){
			r.enabled = active;
		}
		foreach( Collider c in allChildColliders ){
			c.enabled = active;
		} 
		foreach( Rigidbody r in allChildRigidbodies ){
			r.isKinematic = true;
		}
		if( truckExploder && active ){
			foreach( ParticleHelper p in DirtParticles ){            
				p.ActivateAndPlay();
			}
		}
	}
	
	/// <summary>
	/// Returns early while a previous run is active or still waiting, so a second call cannot
	/// restart a run already under way.
	/// </summary>
	public virtual void Spawn(){
		if(isActive || isWaiting){
			Debug.LogWarning("CoinGoblin is still active " + isActive + " or waiting " + isWaiting);
			return;
		}

		// Set first, because the damage, hover and coin code compares activeInstance against
		// truckInstance and bossInstance.
		activeInstance = this;

		if( rhinoExploders != null ){
			foreach( ModelExploder e in rhinoExploders ){
				e.Reconstruct();
			}
		}
		if( truckExploder ){
			truckExploder.Reconstruct();
		}

		// A fresh list every spawn, so all fall-off pieces count again for the health thresholds
		// in CheckHitPoints.
		currFallOffPieces = new List<Transform>();
		currFallOffPieces.AddRange(fallOffPieces);

		
		if (truckMaterial != null) {
			// Clears any scorch texture left from the previous run's damage.
			truckMaterial.SetTexture ("_LightmapTex", null);
		}

		foreach(Material m in bearMaterials){
			m.SetTexture ("_LightmapTex", null);
		}

		SetActive(true);
		// DoHover is started by name, so stopping it by name here ends a hover still pending from
		// an earlier run.
		StopCoroutine("DoHover");
		
		// isWaiting stays true until WaitForIntersection runs, and it blocks Spawn in the
		// meantime.
		isWaiting = true;
		
		if(RoadTileManager.instance.GetCurrTerrainSpawnOrigin() == TerrainInfo.SpawnOrigin.LEFT_ONLY)
			spawnPoint = spawnPoint2 + spawnOffset;
		else if(RoadTileManager.instance.GetCurrTerrainSpawnOrigin() == TerrainInfo.SpawnOrigin.RIGHT_ONLY)
			spawnPoint = spawnPoint1 + spawnOffset;
		else
			spawnPoint = (Random.value < 0.5) ? spawnPoint1+spawnOffset : spawnPoint2+spawnOffset;
		
		
		// The hover side is drawn on its own and does not depend on the spawn side.
		if(Random.value < 0.5f){
			besideTruckTargetPoint = besideTruckTargetPoint1;
			pastTruckTargetPoint = pastTruckTargetPoint1;
		}  else {
			besideTruckTargetPoint = besideTruckTargetPoint2;
			pastTruckTargetPoint = pastTruckTargetPoint2;
		}
		
		speed = GameParameters.truckSpeed + speedDiff;
		hitPoints = startHitPoints;

		
		doneA = false;
		doneB = false;
		doneC = false;
		
		beAttacking = false;
		beAttackingStep = 0;
		// No ram is scheduled until the hover begins, when LateUpdate sets the first one 5 seconds
		// later.
		nextAttackTime = float.MaxValue;
		
		if( Shadow != null ){
			Shadow.gameObject.SetActiveRecursively(true);
			Shadow.enabled = true;
		}


		// The vehicle appears only once this intersection tile has reached the position tested in
		// WaitForIntersection.
		RoadCollider intersection = RoadTileManager.instance.AddIntersectionTile();
		StartCoroutine(WaitForIntersection(intersection));

		numExtraBears = 2;

		ResetBujian();
	}

	/// <summary>
	/// Polls every frame. With a zero spawnOffset, spawnPoint.x is -15, so it waits until the
	/// intersection's start point x is at or below the truck's x minus 33.
	/// </summary>
	IEnumerator WaitForIntersection(RoadCollider intersection){
		while(intersection.startPoint.transform.position.x > spawnPoint.x + Truck.instance.transform.position.x - 18){
			yield return new WaitForEndOfFrame();
		}
		
		// On a terrain open on both sides the side is chosen again here; a one-sided terrain keeps
		// the side chosen in Spawn.
		if(RoadTileManager.instance.GetCurrTerrainSpawnOrigin() == TerrainInfo.SpawnOrigin.BOTH_SIDES)
			spawnPoint = (Random.value < 0.5) ? spawnPoint1+spawnOffset : spawnPoint2+spawnOffset;
		isWaiting = false;
		isHovering = false;
		isDoneHovering = false;
		isDead = false;
		// If the truck's death is already playing, the vehicle goes straight back to parked and is
		// never placed on the road.
		if( Truck.instance.playingDeath ){
			Deactivate();
			yield break;
		}
		
		// The position is set while still parented to the Truck, then unparenting leaves the
		// vehicle in world space, so it moves independently of the truck.
		myTransform.localPosition = spawnPoint;
		myTransform.parent = null;
		// Faces the point at z 0 level with itself, then hands the yaw target (0, 90, 0) and
		// durationTurnToTruck to localEularAnglesTo; 90 matches the default targetRot that
		// AdjustZPosition keeps.
		myTransform.LookAt(new Vector3(myTransform.position.x, myTransform.position.y, 0));
		// Clearing the remembered explosion id means the first explosion of this run is not
		// ignored as a repeat.
		lastExplosionId = -1;
		
		myRigidbody.detectCollisions = true;
		
		isActive = true;
		OnActivated();
		
		// With int arguments Random.Range excludes the upper bound, so the offset is 0, 1, 2 or 3.
		startTurnAtOffset = Random.Range(0, 4);
		
		myTransform.localEularAnglesTo(durationTurnToTruck, new Vector3(0, 90, 0), false); 
		
		if( SoundManager.instance.SoundEnabled() && audio && audio.clip != null ){
			audio.Play();
		}
		PlayEntranceSounds();
		
		foreach( Collider c in myColliders ){
			c.enabled = true;
		}
		myCollider.enabled = true;
		// Exploder pieces are shown, but their colliders stay off while the vehicle is intact.
		if( truckExploder ){
			truckExploder.EnableRenderers();
			truckExploder.DisableColliders();
		}
		if( rhinoExploders != null ){
			foreach( ModelExploder e in rhinoExploders ){
				e.EnableRenderers();
			}
			foreach( ModelExploder e in rhinoExploders ){
				e.DisableColliders();
			}
		}
	}
	
	protected virtual void OnActivated(){
	}
	
	/// <summary>
	/// Tire squeal plays at once; the horn follows after a delay of 1.
	/// </summary>
	protected virtual void PlayEntranceSounds(){
		SoundManager.instance.PlaySoundFromResources(soundSqueal, SquealSource, false, SquealSource.volume);
		
		SoundManager.instance.PlaySoundFromResourcesDelayed(soundHorn, HornSource, 1, false, HornSource.volume);
	}
	
	/// <summary>
	/// Returns the vehicle to the hidden, parked state under the Truck. It restores the
	/// "CoinGoblin" tag that DoExplosion swapped out and hides the boss health bar.
	/// </summary>
	private void Deactivate(){
		SetActive(false);
		myRigidbody.detectCollisions = false;
		if( audio ){
			audio.Stop();
		}
		StopCoroutine("DoHover");
		foreach( Collider c in myColliders ){
			c.enabled = false;
		}
		myCollider.enabled = false;
		truckMain.tag = "CoinGoblin";
		myTransform.parent = Truck.instance.transform;
		myTransform.localPosition = initPos;
		myTransform.localRotation = initRot;
		

		coinParticles.Deactivate();
		

		if (truckMaterial != null) {
			truckMaterial.SetTexture("_LightmapTex", null);
		}
		
		foreach(Material m in bearMaterials){
			m.SetTexture ("_LightmapTex", null);
		}
		
		DeactivateDamageParticles();

		foreach( ParticleHelper p in DirtParticles ){            
		    p.Deactivate();
		}

		isActive = false;
		
		Hud.instance.ToggleBossBearHealthBar(false);
	}
	
	float nextAttackTime = float.MaxValue;
	public float attackInterval = 10;
	/// <summary>
	/// Runs only while active and alive. Each frame it schedules rams, steers toward the road
	/// centre, picks the phase from the vehicle's x relative to the truck, then moves, attacks and
	/// updates the pursuit agent.
	/// </summary>
	void LateUpdate(){
		if(isActive && !isDead){
			// After the first ram, rams repeat every attackInterval seconds for as long as the
			// vehicle stays alive and active.
			if(Time.time > nextAttackTime){
				beAttacking = true;
				beAttackingStep = 1;
				nextAttackTime = Time.time + attackInterval;
			}
		
			// Outside the z band and before the hover is done, only z is eased toward 0 (the
			// centre line), and the frame ends here. After the hover this check no longer applies.
			if(!(myTransform.position.z > -(startTurnToTruckAt + startTurnAtOffset)) 
					|| !(myTransform.position.z < startTurnToTruckAt + startTurnAtOffset)){
				
				if( !isDoneHovering ){
					swerveOffset = 0;
					AdjustZPosition();
					return;
				}
			}

			// Approach phase: the lane target is the z of firstTargetPoint plus the truck's z and
			// spawnOffset.
			if(myTransform.position.x < firstTargetPoint.x + Truck.instance.transform.position.x && !doneA){
				nextTarget = firstTargetPoint + Truck.instance.transform.position + spawnOffset;
				swerveOffset = nextTarget.z;
				
			} else if(myTransform.position.x < besideTruckTargetPoint.x + Truck.instance.transform.position.x && !isDoneHovering && !doneB) {
				doneA = true;
				nextTarget = besideTruckTargetPoint + Truck.instance.transform.position + spawnOffset;
				
				if( !isHovering ){
					hoverXOffset = Truck.instance.transform.position.x - myTransform.position.x;
					
					isHovering = true;
					nextAttackTime = Time.time + 5;
					StartCoroutine("DoHover");
				}
				
				if( !beAttacking ){
					myTransform.position = new Vector3(Truck.instance.transform.position.x - hoverXOffset, myTransform.position.y, myTransform.position.z);
				}
			} else if(myTransform.position.x < pastTruckTargetPoint.x + Truck.instance.transform.position.x  && !doneC){
				if( !doneB ){
					DoExit();
				}
				doneB = true;
				nextTarget = pastTruckTargetPoint + Truck.instance.transform.position + spawnOffset;
				
				beAttacking = false;
			} else if(myTransform.position.x >= pastTruckTargetPoint.x + Truck.instance.transform.position.x){
				doneC = true;
				Deactivate();
				StatsTracking.logEvent("CoinGoblin", "Killed", "No");
				CollabDiffusion.instance.RemovePursuingAgent(gameObject);
				return;
			}

			Vector3 diff = Truck.instance.transform.position - base.transform.position;
			// dist is squared, so 16 means within 4 units of the truck; close up the damage smoke
			// is turned off.
			float dist = Vector3.SqrMagnitude(diff);
			if(dist < 16)
				DeactivateDamageParticles();
		
			// While hovering, x is held by the hover lock and by AdjustAttack, so forward driving
			// is skipped.
			if(!isHovering){
				AdvanceInWorld(dist);
			}
			
			
			AdjustAttack();
			AdjustZPosition();
			
			// blockOffsetSquares are passed as this vehicle's blocking offsets each frame.
			CollabDiffusion.instance.UpdatePursuingAgent(gameObject, blockOffsetSquares);
		}
	}
	
	public virtual void DoExit(){
		
	}
	
	public void SetSwerve(float val){
		swerveOffset = val;
	}
	
	/// <summary>
	/// Ends the hover. While bear movement is paused it polls every 0.2 s, then waits the same
	/// total again. Boss scenes and normal level 9 wait int.MaxValue seconds, so there the hover
	/// does not end from here. Otherwise the wait is the rhino or boss hover time, by which
	/// instance is active.
	/// </summary>
	private IEnumerator DoHover(){
		// We need to check if the game is paused beforehand and afterwards, if it was paused, to compensate
		// the amount of time it took for the queue closing.
		float timePopupWasUp = 0f;
		while (EnemyManager.instance.pauseBearMovement) {
			yield return new WaitForSeconds (0.2f);
			timePopupWasUp += 0.2f;
		}
		yield return new WaitForSeconds (timePopupWasUp);

		if(Singleton<SceneManager>.GetInstance.GetCurrentScene () == SceneType.SceneType_Boss){
			yield return new WaitForSeconds(int.MaxValue);
		} else if(Singleton<SceneManager>.GetInstance.GetCurrentScene () == SceneType.SceneType_NormalLevel && 
		   Singleton<SceneManager>.GetInstance.CurrentBattleInfo.levelId == 9){
			yield return new WaitForSeconds(int.MaxValue);
		} else if(activeInstance == truckInstance){
			yield return new WaitForSeconds(GameParameters.rhinoHoverTime);}
			
		else if(activeInstance == bossInstance){
			yield return new WaitForSeconds(GameParameters.bossHoverTime);}
		
		timePopupWasUp = 0f;
		while (EnemyManager.instance.pauseBearMovement) {
			yield return new WaitForSeconds (0.2f);
			timePopupWasUp += 0.2f;
		}
		yield return new WaitForSeconds (timePopupWasUp);

		// The exit lane follows the side the vehicle is on: z below 0.2 takes -3.5 and z above
		// takes 3.5; a z of exactly 0.2 is drawn at random.
		if(myTransform.position.z < 0.2){
			swerveOffset = besideTruckTargetPoint1.z;
		} else if(myTransform.position.z > 0.2){
			swerveOffset = besideTruckTargetPoint2.z;
		} else if(Random.value < 0.5){
			swerveOffset = besideTruckTargetPoint1.z;
		} else {
			swerveOffset = besideTruckTargetPoint2.z;
		}
		// isDoneHovering lets LateUpdate move into the exit phase and skip the z-band check.
		isHovering = false;
		isDoneHovering = true;
		targetRot = 90;

	}
	
	/// <summary>
	/// Eases z toward swerveOffset by the fraction deltaTime*swerveSpeed each frame, and yaw toward
	/// targetRot twice as fast. At deltaTime 0.02, z goes from 13 toward 0 by 5%, that is 0.65, in
	/// one frame.
	/// </summary>
	private void AdjustZPosition(float swerveSpeed = 2.5f){
		Vector3 swerveAway = myTransform.position;
		swerveAway.z = Mathf.Lerp(myTransform.position.z, swerveOffset, Time.deltaTime * swerveSpeed);
		myTransform.position = swerveAway;
		
		Quaternion rot = myTransform.rotation;
		Vector3 euler = rot.eulerAngles;
		euler.y = Mathf.Lerp(euler.y, targetRot,  Time.deltaTime * swerveSpeed * 2);
		rot.eulerAngles = euler;
		myTransform.rotation = rot;
	}
	
	float targetRot = 90;
	[HideInInspector]
	public EnemyKindType kindType = EnemyKindType.EnemyKindType_Rhino;
	/// <summary>
	/// Step 1 jumps 3 units along flat forward each frame, with no deltaTime scaling. Once within
	/// 2.5 units of the truck's x it shakes the truck and deals boss skill damage or car damage
	/// (only the non-boss sends OnCarAttack), then moves to step 2. Step 2 drives at truckSpeed-5
	/// until it is back behind the hover slot, then snaps to the slot, and step 3 ends the ram.
	/// </summary>
	public virtual void AdjustAttack(){
		if( beAttacking ){
			Vector3 forward = myTransform.forward;
			forward.y = 0;
			
			if(myTransform.position.x < Truck.instance.transform.position.x && beAttackingStep == 1){
				myTransform.position += forward*3;
				
				if(myTransform.position.x >= Truck.instance.transform.position.x - 2.5){
					Truck.instance.QuickShake(1.5f);
					Hud.instance.ShowLieSprite();
					int dmg = SYNONIAGameParameters.EnemyCarHitPoints;
					if( activeInstance == bossInstance ){
						dmg = SYNONIAGameParameters.BossSkillHitPoints;
					} else {
						dmg = SYNONIAGameParameters.EnemyCarHitPoints;
						MissionManager.Singleton.BroadcastMessage("OnCarAttack", SendMessageOptions.DontRequireReceiver);
					}
					Truck.instance.TakeDamage(dmg);
					beAttackingStep = 2;
				}
			} else if(beAttackingStep == 2){
				myTransform.position += forward*(GameParameters.truckSpeed-5)*Time.deltaTime;
				
				if(myTransform.position.x < Truck.instance.transform.position.x - hoverXOffset){
					beAttackingStep = 3;
					myTransform.position = new Vector3(Truck.instance.transform.position.x - hoverXOffset, myTransform.position.y, myTransform.position.z);
				}
			} else if(beAttackingStep == 3){
				beAttacking = false;
			} else {
				return;
			}
		}
	}

	/// <summary>
	/// dist is the squared distance to the truck. Beyond 100 (10 units) it drives at base speed;
	/// from 100 down to 50 the factor climbs from 1.0 to 1.5, so at 75 it is 1+(0.5-0.25)=1.25;
	/// below that it is 1.5.
	/// </summary>
	private void AdvanceInWorld(float dist){
		Vector3 forward = myTransform.forward;
		forward.y = 0;
		
		if(dist > 100){
			myTransform.position += forward*speed*Time.deltaTime;
		} else if(dist > 50){
			myTransform.position += forward*speed*Time.deltaTime*(1+(0.5f-(dist-50)/(100)));
		} else {
			myTransform.position += forward*speed*Time.deltaTime*1.5f;
		}
	}


	/// <summary>
	/// Every Hit calls this, but a swerve happens only during the hover.
	/// </summary>
	protected virtual void DoSwerve(){
		if( !isHovering ){
			return;
		}
		StartCoroutine("SwerveRoutine");
	}
	
	/// <summary>
	/// Starts a ram at step 1 unless one is already running.
	/// </summary>
	private IEnumerator AttackTruck(){
		if(!beAttacking){
			beAttacking = true;
			beAttackingStep = 1;
		}
		yield return 1;
	}
	
	/// <summary>
	/// In the centre lane (offset 0) it nudges 0.52 toward one side, then swings 2.6 to the other.
	/// In a side lane it overshoots to 1.2 times the offset, then returns to 0; from 3.5 it goes to
	/// 4.2, then 0. Yaw tilts to 80 or 100 and returns to 90 after 0.9 s.
	/// </summary>
	private IEnumerator SwerveRoutine(){
		float swerveOffset1 = 0;
		float swerveOffset2 = 0;
		
		float targetRot1 = 90;
		float targetRot2 = 0;
		
		if(swerveOffset == 0)
		{
			bool swerveRight = Random.value < 0.5;
			swerveOffset1 = swerveRight ? swerveAmount * 0.2f : swerveAmount * -0.2f;
			swerveOffset2 = swerveRight ? -swerveAmount : swerveAmount;
			
			if( swerveRight ){
				targetRot1 = 80;
				targetRot2 = 100;
			} else {
				targetRot1 = 100;
				targetRot2 = 80;
			}
		}
		else if(swerveOffset != 0)
		{
			swerveOffset1 = swerveOffset * 1.2f;
			swerveOffset2 = 0;
			
			
			if( swerveOffset > 0 ){
				targetRot1 = 80;
				targetRot2 = 100;
			} else {
				targetRot1 = 100;
				targetRot2 = 80;
			}
		}
		
		yield return new WaitForSeconds(0.3f);
		// Stopping once the hover has ended keeps this routine from overwriting the exit lane that
		// DoHover just set.
		if( !isHovering ){
			yield break;
		}
		
		swerveOffset = swerveOffset1;
		targetRot = targetRot1;

		yield return new WaitForSeconds(0.3f);
		if( !isHovering ){
			yield break;
		}
		
		swerveOffset = swerveOffset2;
		targetRot = targetRot2;
		yield return new WaitForSeconds(0.3f);
		
		targetRot = 90;
	}

	public void EnemyHitByNonExploding(Grenade.NonExplosionInfo nonExplodeInfo){
		EnemyHitByNonExploding(nonExplodeInfo.grenade);
	}
	
	Grenade lastGrenade;
	
	/// <summary>
	/// The same grenade damages only once: it is remembered for 1 s by ClearLastGrenade, and dead
	/// vehicles ignore hits.
	/// </summary>
	public void EnemyHitByNonExploding(Grenade g){
		
		if(!isDead && lastGrenade != g){
			lastHitWith = g.weaponType;
			Hit((int)g.defaultPowerFactor);
			lastGrenade = g;
			StartCoroutine(ClearLastGrenade());
		}
	}
	
	IEnumerator ClearLastGrenade(){
		yield return new WaitForSeconds(1.0f);
		lastGrenade = null;
	}
	
	int lastExplosionId = -1;
	/// <summary>
	/// Only nuke explosions schedule this, so after 3 s the same nuke id can hurt again; other ids
	/// stay until a new explosion or a respawn.
	/// </summary>
	private IEnumerator ResetNukeExplosionID(int nukeID){
		yield return new WaitForSeconds(3.0f);
		if(lastExplosionId == nukeID){
			lastExplosionId = -1;
		}
	}
	
	/// <summary>
	/// Each explosion id damages once. Nukes and boss nukes deal full power as a forced critical at
	/// any distance. Other explosions compare the squared distance from the collider bounds to the
	/// centre, at the vehicle's height, with the squared radius: at radius 10 and 5 units away,
	/// 25/100 = 0.25 is checked against the explode, swerve-die and live bands in that order.
	/// </summary>
	public void ApplyDamageFromExplosion(Grenade.ExplosionInfo explosionInfo){
		if(!isActive || isDead || explosionInfo.explosionId == lastExplosionId){
			return;
		}
		
		lastExplosionId = explosionInfo.explosionId;

		if(explosionInfo.grenadeType == GrenadeManager.GrenadeType.Nuke){
			lastHitWith = GrenadeManager.GrenadeType.Nuke;
			StartCoroutine(ResetNukeExplosionID(explosionInfo.explosionId));
			Hit((int)explosionInfo.power, true);
			return;
		}
		else if(explosionInfo.grenadeType == GrenadeManager.GrenadeType.BossNuke){
			lastHitWith = GrenadeManager.GrenadeType.Nuke;
			StartCoroutine(ResetNukeExplosionID(explosionInfo.explosionId));
			Hit((int)explosionInfo.power, true);
			return;
		}
		
		
		Vector3 explosionCenter = new Vector3(explosionInfo.x, myTransform.position.y, explosionInfo.z);
		float dist = collider.bounds.SqrDistance(explosionCenter);
		
		float distPercent = dist/Mathf.Pow(explosionInfo.radius, 2.0f);
		
		if(distPercent <= explosionInfo.radiusPercentExplode) 
		{ 	
			lastHitWith = explosionInfo.grenadeType;
			Hit((int)(explosionInfo.power * GameParameters.percentDmgExplode)); // instant explode
		}
		else if(distPercent <= explosionInfo.radiusPercentSwerveDie){
			lastHitWith = explosionInfo.grenadeType;
			Hit((int)(explosionInfo.power * GameParameters.percentDmgChar)); // swerve and die
		}
		else if(distPercent <= explosionInfo.radiusPercentCharLive){
			lastHitWith = explosionInfo.grenadeType;
			Hit((int)(explosionInfo.power * GameParameters.percentDmgSwerve)); // swerve
		}
		else { // no damage
		}
	}
	
	/// <summary>
	/// Napalm also deals one hit at once, using Molotov explosion power, or 10 if none is found.
	/// Each call refreshes burnTime, and a new damage-over-time coroutine starts only if none is
	/// burning.
	/// </summary>
	public void OnNapalm(BurnNearObjects.BurnData burnData){
		lastHitWith = burnData.isNapalm ? GrenadeManager.GrenadeType.NapalmRocket : GrenadeManager.GrenadeType.GooCap;
		if(burnData.isNapalm && hitPoints > 0){
			float dmg = 10;
			Grenade.ExplosionInfo info = GrenadeManager.instance.GetExplosionInfoForType(GrenadeManager.GrenadeType.Molotov);
			if(info != null){
				dmg = info.power;
			}
			Hit((int)dmg);
		}
		
		burnTime = burnData.BurnTime;
		
		if(!isBurning){
			StartCoroutine("FireDamageOverTime", burnData);
		}
		
		isBeingBurnedByNapalm = burnData.isNapalm;
	}
	
	protected bool isBurning = false;
	private float burnTime = 0;
	
	bool isBeingBurnedByNapalm = false;
	/// <summary>
	/// Adds DPS per fixed step and applies it once its integer part passes 5. At DPS 20 and a 0.02
	/// fixed step that is 0.4 a step, so 6 damage lands every 15 steps. It subtracts hitPoints
	/// directly instead of calling Hit, so it causes no swerve and bypasses the boss jump check,
	/// and OnNapalm can extend burnTime while it runs.
	/// </summary>
	public IEnumerator FireDamageOverTime(BurnNearObjects.BurnData burnData){
		if(hitPoints <= 0){
			yield break;
		}
		
		burnTime = burnData.BurnTime;
		var DPS = burnData.DPS;
		
		isBurning = true;	
		float cumulativeDmg = 0;
		while(burnTime > 0){
			burnTime -= Time.fixedDeltaTime;
			cumulativeDmg += DPS * Time.fixedDeltaTime;
			
			if((int)cumulativeDmg > 5){
				if(isDead){
					break;
				}
				
				lastHitWith = isBeingBurnedByNapalm ? GrenadeManager.GrenadeType.NapalmRocket : GrenadeManager.GrenadeType.Molotov;
				hitPoints -= (int)cumulativeDmg;
				cumulativeDmg = 0;
				CheckHitPoints((int)cumulativeDmg, false);
				if( activeInstance == bossInstance ){
					bossInstance.UpdateHealthUI();
				}
				if(hitPoints <= 0){
					break;
				}
			}
			
			yield return new WaitForFixedUpdate();
		}
		
		isBurning = false;
	}

	/// <summary>
	/// While the boss instance is active and its BossBear is jumping, all damage to this vehicle is
	/// ignored; a failed cast is caught and damage goes on.
	/// </summary>
	protected virtual void Hit(int dmg, bool forceCrit = false){
		if( bossInstance.isActive){
			try{
				BossBear bear = (BossBear)bossInstance;
				if( bear.isJumping){
					return;
				}
			} catch(System.Exception){
				
			}
		}
		
		DoSwerve();
		hitPoints -= dmg;
		CheckHitPoints(dmg, forceCrit);
	}
	
	protected virtual void UpdateHealthUI(){
		
	}
	
	/// <summary>
	/// At zero or below it rolls coins, and a forced crit or a roll equal to the crit outcome shows
	/// the critical popup. It then drops coins, sends mission messages, marks the vehicle dead,
	/// disables its colliders and starts DoExplosion. Otherwise it drops coins for the hit,
	/// scorches below half health, may throw off a piece and plays hit sounds; UpdateHealthUI runs
	/// either way.
	/// </summary>
	protected void CheckHitPoints(int dmg, bool forceCrit){
		if(hitPoints <= 0){
			int coins = GameParameters.GetCoinsOnRhinoExplode();
			int crit = GameParameters.coinsOnRhinoExplodeRoll.GetLastOutcome<int>();
			if( forceCrit ){
				coins = crit;
			}
			if( coins == crit ){
				Hud.instance.ShowCriticalPopup(coinSpawn.position + new Vector3(0, 0.5f));
			}
			CoinManager.instance.DropCoinHelper(coinSpawn.position, coins, CoinManager.DropStyle.Particles, 1, HornSource, 1.1f);
			
			if( activeInstance == truckInstance ){
				MissionManager.Singleton.BroadcastMessage("OnDestroyed", DestroyedMission.EnemyType.Rhino , SendMessageOptions.DontRequireReceiver); 
			} else if( activeInstance == bossInstance ){
				MissionManager.Singleton.BroadcastMessage("OnDestroyed", DestroyedMission.EnemyType.Boss , SendMessageOptions.DontRequireReceiver); 
			}
			
			MissionManager.Singleton.BroadcastMessage("DestroyedEnemy", kindType , SendMessageOptions.DontRequireReceiver ); 
			
			StartCoroutine(SendBearKilledMessages());
			
			GameController.instance.CheckCombo(gameObject);
			
			StatsTracking.logEvent("CoinGoblin", "Killed", "Yes");
			
			isDead = true;
			ExplosionManager.instance.ExplodeOne(myTransform.position, GrenadeManager.GrenadeType.Cluster.ToString(), 1.5f);
			foreach( Collider c in myColliders ){
				c.enabled = false;
			}
			foreach( ParticleHelper p in DirtParticles ){            
			    p.Deactivate();
			}
			myCollider.enabled = false;
			StartCoroutine(DoExplosion());
			CollabDiffusion.instance.RemovePursuingAgent(gameObject);
		} else {
			if(truckInstance.isActive){
				// The rhino drops coins for damage times the ratio, clamped to 1-5; with damage 10
				// and a ratio of 0.2 that is 2. The boss uses its own roll.
				CoinManager.instance.DropCoinHelper(coinSpawn.position, Mathf.Clamp((int)(dmg*GameParameters.coinsPerRhinoDmgRatio), 1, 5), CoinManager.DropStyle.Phys, 1, null, 0.4f);
			} else if(bossInstance.isActive){
				int coins = GameParameters.bossBearCoinRoll.Roll();
				CoinManager.instance.DropCoinHelper(coinSpawn.position, coins, CoinManager.DropStyle.Phys, 1, null, 0.4f);
			}
			
			if(hitPoints < startHitPoints * 0.25f){
				if (truckMaterial != null) {
					truckMaterial.SetTexture("_LightmapTex", scorchVehicle);
				}

				foreach(Material m in bearMaterials){
					m.SetTexture ("_LightmapTex", scorchBear);
				}

				PlayDamageParticles();
			} else if(hitPoints < startHitPoints * 0.5f){
				if (truckMaterial != null) {
					truckMaterial.SetTexture("_LightmapTex", scorchVehicle);

				}

				
				foreach(Material m in bearMaterials){
					m.SetTexture ("_LightmapTex", scorchBear);
				}
				
				PlayDamageParticles();			
			}
			
			// Do Piece Damage
			if(currFallOffPieces != null && currFallOffPieces.Count > 0 &&  hitPoints < startHitPoints * ((float)currFallOffPieces.Count / fallOffPieces.Length)) {
				Transform modelPiece = currFallOffPieces[Random.Range(0, currFallOffPieces.Count)];
				currFallOffPieces.Remove(modelPiece);

				if(modelPiece == null || modelPiece.parent == null){
					Debug.LogError(this.gameObject.name);
				}

				modelPiece.parent = null;
				modelPiece.rigidbody.isKinematic = false;
				modelPiece.collider.enabled = true;

				// Not all objects have a renderer. They are just there to apply a collider to a point on the object, so it doesn't need to be shown.
				Renderer renderer = null;
				
				renderer = modelPiece.gameObject.GetComponent<Renderer>();
				if(renderer != null){
					NGUITools.SetActive(modelPiece.gameObject, true);					
					renderer.enabled = true;
				}
				
				Vector3 force = new Vector3(Random.Range(500f,700f),Random.Range(400f,700f),Random.Range(-100f,100f));
				modelPiece.rigidbody.AddForce(force);
				StartCoroutine(AddTorque(modelPiece.rigidbody));
				// Pieces named with "teddy" or "Dong_" count as ejected bears, with their own
				// mission messages, and lower numExtraBears.
				if( modelPiece.name.Contains("teddy") || modelPiece.name.Contains("Dong_")){
					SoundManager.instance.PlaySoundFromResources(BearEjectSound, PiecesAudioSource, false, 1, true);
					MissionManager.Singleton.BroadcastMessage("OnDestroyed", DestroyedMission.EnemyType.Bear, SendMessageOptions.DontRequireReceiver); 
					MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", lastHitWith, SendMessageOptions.DontRequireReceiver);

					MissionManager.Singleton.BroadcastMessage("DestroyedEnemy", kindType , SendMessageOptions.DontRequireReceiver ); 

					numExtraBears--;
				} else {
					SoundManager.instance.PlaySoundFromResources(TruckDamageSounds, PiecesAudioSource, false, 1, true);
				}
			}
			
			PlayDamageSounds();
			
		}//end checkHitPoints else
		
		UpdateHealthUI();
		
	}
	
	/// <summary>
	/// Torque is applied a frame after the launch force; GetRand keeps each axis at least 8 in
	/// size, so a max of 20 gives 8 to 28 in either direction.
	/// </summary>
	private IEnumerator AddTorque(Rigidbody rb){
		if( rb == null ){
			yield break;
		}
		yield return new WaitForEndOfFrame();
		Vector3 trq = new Vector3(GetRand(20), GetRand(22), GetRand(22));
		rb.AddTorque(trq);
	}
	
	private float GetRand(float max){
		float val = Random.Range(-max, max);
		if( val < 0 ){
			return val - 8;
		} else {
			return val + 8;
		}
	}
	virtual public void PlayDamageSounds(){
		SoundManager.instance.PlaySoundFromResources(RhinoDamageSounds, true, 1, true);
	}
	
	virtual public void PlayDamageParticles(){
		blackSmoke.ActivateAndPlay();
	}
	
	virtual public void DeactivateDamageParticles(){
		if( blackSmoke ){
			blackSmoke.Deactivate();
		}
	}
	
	virtual public void PlayDamageAnim(){
		StartCoroutine(Anim1Then2(driverAnimation, anim_damage, anim_driver, 0.1f));
		StartCoroutine(Anim1Then2(riderAnimation, anim_damage, anim_rider, 0.1f));
		StartCoroutine(Anim1Then2(topRiderAnimation, anim_damage, anim_topRider, 0.1f));
	}
	
	/// <summary>
	/// Waits for the value AnimUtil.PlayAnimation returns plus waitBeforeIdle, then plays the
	/// follow-up clip.
	/// </summary>
	private IEnumerator Anim1Then2(Animation anim, string animToPlay, string animAfter, float waitBeforeIdle = 0.7f){
		yield return new WaitForSeconds(AnimUtil.PlayAnimation(anim, animToPlay, true)+waitBeforeIdle);
		AnimUtil.PlayAnimation(anim, animAfter, true);
	}
	
	/// <summary>
	/// Besides the death clips, this awards GameParameters.truckPoints.
	/// </summary>
	virtual protected void PlayDeathAnimations(){
		AnimUtil.PlayAnimation(driverAnimation, anim_death, true);
		AnimUtil.PlayAnimation(riderAnimation, anim_death, true);
		AnimUtil.PlayAnimation(topRiderAnimation, anim_death, true);
		
		GameController.instance.ScorePoints((int)GameParameters.truckPoints);
	}
	
	virtual protected void PlayDeathSounds(){
		SoundManager.instance.PlaySoundFromResources(soundExplode, ExplodeSource, false, ExplodeSource.volume);
		SoundManager.instance.PlaySoundFromResources(soundDie, RhinoDeathSource, false, RhinoDeathSource.volume);
	}
	
	/// <summary>
	/// Hides the shadow and explodes the bear models. Only a non-boss vehicle explodes its truck
	/// model, which sets the cleanup wait, and its body is then dropped 20 units out of sight. The
	/// tag changes after 0.1 s, and Deactivate runs after the cleanup wait.
	/// </summary>
	private IEnumerator DoExplosion(){
		if( Shadow != null ){
			Shadow.enabled = false;
			Shadow.gameObject.SetActiveRecursively(false);
		}
		
		PlayDeathAnimations();
		PlayDeathSounds();
		if( rhinoExploders != null ){
			foreach( ModelExploder e in rhinoExploders ){
				e.Explode();
			}
		}
		
		// A boss keeps its truck model and still waits the exploder's timeBeforeCleanup; with no
		// exploder the wait is 0.
		float timeForCleanup = truckExploder ? truckExploder.timeBeforeCleanup : 0;
		if( truckExploder && activeInstance != bossInstance ){
			timeForCleanup = truckExploder.Explode();
			myTransform.localPosition = new Vector3(myTransform.localPosition.x, myTransform.localPosition.y-20, myTransform.localPosition.z);

		}
	
		yield return new WaitForSeconds(0.1f);
		truckMain.tag = "EnemyVehicle";
		yield return new WaitForSeconds(timeForCleanup);
		Deactivate();
	}

	public void ApplyMolotovHit(float dmg){
		Hit((int)dmg);
	}
	
	virtual public void AddDistance(){
		
	}
	
	/// <summary>
	/// This base class can always spawn.
	/// </summary>
	virtual public bool CanSpawn(){
		return true;
	}
	
	/// <summary>
	/// Stops all coroutines and unregisters the pause source before destroying the object, so no
	/// coroutine runs on a destroyed object.
	/// </summary>
	public void SafeDestroy(){
		this.StopAllCoroutines();
		SoundManager.instance.UnRegisterSourceForPause(audio);
		Destroy(gameObject);
	}
	
	Vector2[] blockOffsetSquares = new Vector2[5]
	{
		new Vector2(1, 0),
		new Vector2(-1, 0),
		new Vector2(1, -1),
		new Vector2(0, -1),
		new Vector2(-1, -1)
	};

	private List<BujianManager> lstBujian = new List<BujianManager>();

	string soundSqueal = "Sounds/Game/SndGame_armor_truck_tire_squeal";
	string soundDie = "Sounds/Game/SndGame_bear_truck_die";
	string soundHorn = "Sounds/Game/SndGame_armor_truck_horn";
	string soundExplode = "Sounds/Game/SndGame_armor_truck_explode";

	/// <summary>
	/// Counts from numExtraBears down to 0 inclusive, one OnDestroyed and OnDestroyedWith pair per
	/// frame; with one bear piece already thrown off (numExtraBears 1) that is 2 pairs.
	/// </summary>
	private IEnumerator SendBearKilledMessages(){
		int x = numExtraBears;
		while (x >= 0) {
			MissionManager.Singleton.BroadcastMessage("OnDestroyed",
		                                               DestroyedMission.EnemyType.Bear, 
		                                               SendMessageOptions.DontRequireReceiver); 
			MissionManager.Singleton.BroadcastMessage("OnDestroyedWith",
			                                          lastHitWith,
			                                          SendMessageOptions.DontRequireReceiver);
			yield return new WaitForEndOfFrame();
			x--;

		}

	}
}
