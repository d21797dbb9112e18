/*
 * Drives an enemy's rider body. Start gathers the child BujianManager parts, registers the body's
 * material with the truck's TurningManager and schedules a repeating Blink. Outfit pieces are
 * taken from HatPool and pinned to locators, and they must go back through ReturnAccessoryToPool
 * or ReturnHatToPool before new ones are taken. When jumping, the body is tweened onto the truck's
 * tailgate. Explosions throw it with random impulses, and napalm runs a burn loop that deals
 * damage each fixed step. Update kills the enemy once the body falls below y -10, drops more than
 * 100 units behind the truck or, for a crate bear, gets more than 2 units ahead.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class EnemyCharacter : EnemyPart
{
    #region [enums]
    public enum FaceExpression {Default, Hit, Left, Right};
    #endregion

    #region [vars]

    /// <summary>
    /// Impulse sizes that ApplyExplosion picks from at random, one per axis. The zForces pick is
    /// negated when the body is left of the blast.
    /// </summary>
    public float[] xForces  = { 400f, 500f, 600f };
    public float[] yForces = { 600f, 800f, 1000f, 1100f };
    public float[] zForces = { 200f, 400f, 600f, 800f };

    /// <summary>
    /// Filled in Start with one texture offset per FaceExpression: Left and Right sit a third and
    /// two thirds across, and Hit sits lower.
    /// </summary>
    private Dictionary<FaceExpression, Vector2> expressionToOffset;

    /// <summary>
    /// Local offset from the tailgate that OnJump tweens to. Only x is replaced, by the jump
    /// target.
    /// </summary>
    private Vector3 bearToTruckOffset = new Vector3(0, 0.105f, -1.3f);

    public Transform plungerLocator, bearHeadLocater, neckLocator, rightShoulderLocator, leftShoulderLocator;
    public Transform rightHandLocator, leftHandLocator;

    private HatPool hatPool;
    private Transform myHat;

    private Transform myNeck;
    private Transform myRightShoulder, myLeftShoulder;
    private Transform myRightHand, myLeftHand;

    // fire stuff
    public Texture scorchLightmap;	
    /// <summary>
    /// Expression the face holds outside a temporary change. UpdateFaceAndRevert does nothing when
    /// asked for this same value.
    /// </summary>
    private FaceExpression currentDefault = FaceExpression.Default;

    /// <summary>
    /// Set by StopJump so that EnsureAttached, once its wait ends, leaves the body where it is.
    /// </summary>
    private bool stopJump = false;
    private Tween jumpTween;

    private float xImpulse;
    private float yImpulse;
    private float zImpulse;

    private BearOutfits.OutfitDetails myOutfit;

    #endregion

    protected List<BujianManager> lstBujian = new List<BujianManager>();
    #region [custom functions]
    void Start()
    {
        lstBujian = new List<BujianManager>();

        // Only active children are found, as GetComponentsInChildren is called without
        // includeInactive.
        BujianManager[] allBujians = gameObject.GetComponentsInChildren<BujianManager>();
        for (int i=0; i<allBujians.Length; i++)
        {
            lstBujian.Add(allBujians[i]);
        }

        Truck.instance.GetComponent<TurningManager>().AddBendyMat(partRenderer.material);

        expressionToOffset = new Dictionary<FaceExpression, Vector2>();
        expressionToOffset.Add(FaceExpression.Default, new Vector2(0, 0));
        expressionToOffset.Add(FaceExpression.Left, new Vector2( 0.333333f, 0));
        expressionToOffset.Add(FaceExpression.Right, new Vector2( 0.666666f , 0));
        expressionToOffset.Add(FaceExpression.Hit, new Vector2(0f, -0.238f));

        UpdateFaceAndStay( FaceExpression.Default );
        if( hatPool == null ) hatPool = HatPool.instance;

        // Blink first fires after a random pick of 0.5, 1.3 or 0.7 seconds and then repeats every
        // 2.5, 2.8 or 3.1 seconds. Both values are chosen once per Start, and the call is made by
        // name, so renaming Blink stops it.
        InvokeRepeating( "Blink", RandomUtil.Rnd( new float[]{0.5f,1.3f,0.7f} ), RandomUtil.Rnd( new float[]{2.5f, 2.8f, 3.1f} ) );
    }

    /// <summary>
    /// Calls ResetShow on each part gathered in Start. EnemyExtraBikeBear calls this when a stacked
    /// bear is reused.
    /// </summary>
    protected void ResetBujian()
    {
        foreach (BujianManager bujian in lstBujian)
        {
            bujian.ResetShow();
        }
    }

    public void GrabHatFromPool()
    {
        if( hatPool == null ) hatPool = HatPool.instance;
        // Gives back any hat still held before taking the one for the current outfit's head
        // accessory, so repeated calls do not keep pool items.
        ReturnAccessoryToPool( myHat );
        myHat = hatPool.GetSpecificHat( EnemyManager.instance.currentBearOutfit.headAccessory );
		
        if( myHat != null )
        {
            myHat.parent = bearHeadLocater;
            myHat.localPosition = Vector3.zero;
            myHat.localRotation = Quaternion.Euler(0, 0, 270);
            // The hat rides the head locator with no collider and, when it has a rigidbody,
            // kinematic physics, until DropHat releases it.
            myHat.collider.enabled = false;
            if( myHat.rigidbody != null )
            {
                myHat.rigidbody.isKinematic = true;
            }

            myHat.gameObject.active = true;
        }
    }

    public void DropHat()
    {
        if( myHat != null && myHat.rigidbody != null )
        {
            myHat.parent = null;
            // Random.Range with int bounds excludes the maximum, so the kick is 200 to 399 upward
            // and -100 to 99 sideways. Physics is switched on only after the force is added.
            myHat.rigidbody.AddForce( 0, UnityEngine.Random.Range( 200, 400 ), UnityEngine.Random.Range( -100, 100 ));
            myHat.rigidbody.isKinematic = false;
            myHat.collider.enabled = true;
        }
    }

    /// <summary>
    /// Clears myHat and the outfit's accessories after returning them, so a second call won't
    /// return the same ones twice.
    /// </summary>
    public void ReturnHatToPool()
    {
        if( myHat != null )
        {
            // Reparenting under the pool and resetting position and scale undoes placement on the
            // head or wherever the hat fell.
            myHat.parent = hatPool.transform;
            myHat.localPosition = Vector3.zero;
            myHat.localScale = Vector3.one;
            if( myHat.rigidbody != null )
            {
                myHat.rigidbody.isKinematic = true;
            }
            hatPool.ReturnHat( myHat );
            myHat = null;
        }
        foreach( Transform accessory in new[] { myNeck, myLeftShoulder, myRightShoulder, myLeftHand, myRightHand } )
        {
            ReturnAccessoryToPool( accessory );
        }
        myNeck = myLeftShoulder = myRightShoulder = myLeftHand = myRightHand = null;
    }

    /// <summary>
    /// Null is ignored, so empty slots can be passed. The caller's field still points at the item
    /// afterwards, so callers replace or clear it themselves.
    /// </summary>
    public void ReturnAccessoryToPool( Transform accessory )
    {
        if( accessory != null )
        {
            accessory.parent = hatPool.transform;
            accessory.localPosition = Vector3.zero;
            accessory.localScale = Vector3.one;
            if( accessory.rigidbody != null )
            {
                accessory.rigidbody.isKinematic = true;
            }
            hatPool.ReturnHat( accessory );
        }
    }

    public void Blink()      { UpdateFaceAndRevert( FaceExpression.Hit, 0.30f ); }

    public void UpdateFaceAndStay( FaceExpression toExpression )
    {
        if( currentDefault == toExpression ) return;

        StopCoroutine("ResetFace");
        currentDefault = toExpression;
    }

    /// <summary>
    /// Starts a fresh ResetFace wait of dur seconds; Blink passes Hit for 0.3 seconds. Nothing
    /// starts when toExpression equals currentDefault.
    /// </summary>
    public void UpdateFaceAndRevert( FaceExpression toExpression, float dur )
    {
        if( toExpression == currentDefault )    return;
        StopCoroutine("ResetFace");
        StartCoroutine( ResetFace(dur) );
    }


    private IEnumerator ResetFace(float dur=1.3f)
    {
        // IEnumerators can have an empty yield, but you need to have at least one yield
        // statement, so we've used a small time duration.

        yield return new WaitForSeconds(dur);
    }

    protected override void ChildSpawnStuff()
    {
        // Each spawn clears the burning flag, so the next OnNapalm starts a new FireDamageOverTime
        // loop.
        isBurning = false;
    }

    protected virtual void Update()
    {
        if (enemyObject!=null && enemyObject.isActive)
        {
            // With the truck at x 50, the enemy is killed below x -50, and a crate bear is also
            // killed past x 52.
            if (myTransform.position.y<-10f ||
                myTransform.position.x < Truck.instance.gameObject.transform.position.x - 100f ||
                (myTransform.position.x > Truck.instance.gameObject.transform.position.x + 2f && enemyObject.isCrateBear))
            {
                enemyObject.KillImmediately();
            }
        }
    }

    protected override bool IsEnemyCharacter() { return true; }

    /// <summary>
    /// The bounce sound plays before the dying check, so a dying rider still makes a ground bounce
    /// sound.
    /// </summary>
    void OnCollisionEnter( Collision collision )
    {
        if( enemyObject != null && collision.collider.CompareTag("Ground") )
        {
            SoundManager.instance.PlaySoundFromResources(enemyObject.sound_bounce, enemyObject.enemyCharacterSounds, true);
        }

        if( enemyObject == null || enemyObject.isDying ) return;

        // Touching another vehicle or enemy makes a live enemy swerve with no weapon type.
        if( collision.collider.CompareTag("EnemyVehicle") || collision.collider.CompareTag("Enemy") )
        {
            enemyObject.SwerveAndLive( GrenadeManager.GrenadeType.None, false );
        }
    }

    public void OnJump(float targetX)
    {
        stopJump = false;
        // Parents the body to the tailgate and tweens its local position over 70% of the first
        // jump animation's length. EnsureAttached checks the result 0.1 seconds after the tween
        // should end.
        myTransform.parent = Truck.instance.GetTailGateObject();
        Vector3 dest = bearToTruckOffset;
        dest.x = targetX;
        float dur = AnimUtil.QueryAnimLength(anim, Enemy.instance.anim_jump[0]) * 0.7f;
        jumpTween = Go.to(myTransform, dur, new TweenConfig().localPosition(dest, false));
        jumpTween.play();

        myTransform.localScale = Vector3.one;

        StartCoroutine(EnsureAttached(dur, dest));
    }

    /// <summary>
    /// Sets jumpComplete and clears isJumping in both branches. Unless StopJump ran, it snaps the
    /// body to dest when the z gap exceeds 0.1 and zeroes its local rotation.
    /// </summary>
    private IEnumerator EnsureAttached(float wait, Vector3 dest)
    {
        yield return new WaitForSeconds(wait + 0.1f);
        
        enemyObject.jumpComplete = true;
        if (stopJump)
        {
            enemyObject.isJumping = false;
            yield break;
        }
        enemyObject.isJumping = false;

        if (Mathf.Abs(myTransform.localPosition.z - dest.z) > 0.1f)
        {
            Debug.LogError("For some reason iTween failed to get bear close to truck, local pos: " + myTransform.localPosition + ", dest was: " + dest);
            myTransform.localPosition = dest;
        }

        myTransform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Pauses the tween and sets stopJump, so the pending EnsureAttached skips the snap to the
    /// truck.
    /// </summary>
    public void StopJump()
    {
        if (jumpTween != null)
        {
            jumpTween.pause();
        }
        stopJump = true;
    }

    /// <summary>
    /// Detaches from the truck and throws the body: x and y are random picks, z goes positive if
    /// posRelToExplosion.x &gt; 0.35, negative if x &lt; -0.35, else zero.
    /// </summary>
    public void ApplyExplosion( Vector2 posRelToExplosion, bool blowToCharacter ) {
        SetEnabled(true);

        // These locals hide the xImpulse and yImpulse fields, while zImpulse below still writes
        // its field.
        float xImpulse, yImpulse;

        myTransform.parent = null;
        if( posRelToExplosion.x > 0.35 ) { zImpulse = RandomUtil.Rnd( zForces ); }
        else if( posRelToExplosion.x < -0.35 ) { zImpulse = -RandomUtil.Rnd( zForces ); }
        else { zImpulse = 0f; }

        xImpulse = RandomUtil.Rnd( xForces );
        yImpulse = RandomUtil.Rnd( yForces );
        // A blow toward the character replaces the random picks with x 1400, y 800 and z of -300,
        // 0 or 300.
        if (blowToCharacter)  {
            xImpulse = 1400;
            yImpulse = 800;
            zImpulse = RandomUtil.Rnd(new float[]{-300, 0, 300});
        }

        // Example: posRelToExplosion.x 0.5 without blowToCharacter could give x 500, y 800 and z
        // 400, applied together as one impulse.
        Vector3 force = new Vector3(xImpulse, yImpulse, zImpulse );
        rigidbody.AddForce( force, ForceMode.Impulse );

        // The torque comes from random picks of the xTorquesExplosion, yTorquesExplosion and
        // zTorquesExplosion arrays and is applied by the AddTorque coroutine.
        StartCoroutine( AddTorque( rigidbody, new Vector3( RandomUtil.Rnd( xTorquesExplosion ), RandomUtil.Rnd( yTorquesExplosion ), RandomUtil.Rnd( zTorquesExplosion ) ) ) );
    }

    /// <summary>
    /// Per-tick probability, compared with Random.value, that a burn tick becomes a critical hit
    /// dealing bearStartHealth.
    /// </summary>
    private float chance = 0.0033333334f;
    // fire stuff
    public void OnNapalm( BurnNearObjects.BurnData burnData )
    {
        if( enemyObject.isDying ) return;

        // FireDamageOverTime sets burnTime to 5 when it starts, so this value counts only on later
        // calls while already burning, where it refreshes the remaining burn. The StartCoroutine
        // below sets isBurning before returning, so a second loop is never started while one runs.
        burnTime = burnData.BurnTime;

        if( !isBurning )
        {
            StartCoroutine( FireDamageOverTime( burnData.isNapalm ? GrenadeManager.GrenadeType.NapalmCrate : GrenadeManager.GrenadeType.FlameBaleCrate, burnData.DPS ));
        }

        burnFromNapalm = burnData.isNapalm;

        // The rider and every extra bear stacked on the bike each flail from a random frame of a
        // random flail animation.
        AnimUtil.PlayAnimationAtRandomFrame( anim, RandomUtil.Rnd( Enemy.instance.anim_flail ));

        if( enemyObject.bearStack.Count > 0 )
        {
            foreach( EnemyExtraBikeBear xtra in enemyObject.bearStack )
            {
                AnimUtil.PlayAnimationAtRandomFrame( xtra.anim, RandomUtil.Rnd( Enemy.instance.anim_flail ));
            }
        }

        enemyObject.StartCoroutine( "FireScreams" );
    }

    public bool isBurning = false;
    private bool burnFromNapalm = false;
    private float burnTime = 0f;

    /// <summary>
    /// Adds dps times fixedDeltaTime each fixed step. Once a whole point builds up, the total
    /// becomes 5 and a tick is dealt: either a critical of bearStartHealth or 5 damage, after which
    /// the fraction is kept. Example: dps 10 with steps of 0.02 adds 0.2 a step, so about every
    /// fifth step deals 5. The loop ends when burnTime runs out, or when health reaches zero, which
    /// starts SwerveOnNapalm.
    /// </summary>
    public IEnumerator FireDamageOverTime( GrenadeManager.GrenadeType type, float dps )
    {
        burnTime = 5f;
        isBurning = true;
        float cumulativeDmg = 0f;

        while( burnTime > 0f )
        {
            cumulativeDmg += dps * Time.fixedDeltaTime;
            if( (int) cumulativeDmg > 0 ) 
            {
                cumulativeDmg = 5f;

                if (UnityEngine.Random.value <= chance)
                {
                    enemyObject.ApplySimpleDamageNoDeath(type, (int) GameParameters.bearStartHealth, GameParameters.coinsOnEnemyRoll.GetLastOutcome());
                    Hud.instance.ShowCriticalPopup(enemyObject.transform.position + new Vector3(0f, 0.5f, 0f));
                }
                else 
                {
                    enemyObject.ApplySimpleDamageNoDeath( type, (int) cumulativeDmg, 0 );
                    cumulativeDmg -= (int) cumulativeDmg;
                }

                // if it kills them, then they're dead
                if( enemyObject.health <= 0 )
                {
                    enemyObject.StartCoroutine("SwerveOnNapalm", burnFromNapalm);
                    isBurning = false;
                    yield break;
                }
            }

            // OnNapalm can raise burnTime while the loop runs, which extends the burn.
            burnTime -= Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }


        isBurning = false;
    }
    #endregion
    
    #region [implements EnemyPart]
    /// <summary>
    /// Damage states leave this body unchanged.
    /// </summary>
    public override void UpdateDamageState( Enemy.DamageState state ) {
        // nop
    }

    #endregion
    #region [bear outfits]

    /// <summary>
    /// Puts the current outfit's accessories other than the head on their locators, giving back
    /// any held from an earlier spawn first; GrabHatFromPool does the head.
    /// </summary>
    public void PutOnOutfit() {
        if( hatPool == null ) hatPool = HatPool.instance;
        myOutfit = EnemyManager.instance.currentBearOutfit;
        myNeck = PutOn( myNeck, myOutfit.neckAccessory, neckLocator );
        myLeftShoulder = PutOn( myLeftShoulder, myOutfit.leftShoulderAccessory, leftShoulderLocator );
        myRightShoulder = PutOn( myRightShoulder, myOutfit.rightShoulderAccessory, rightShoulderLocator );
        myLeftHand = PutOn( myLeftHand, myOutfit.leftHandAccessory, leftHandLocator );
        myRightHand = PutOn( myRightHand, myOutfit.rightHandAccessory, rightHandLocator );
    }

    /// <summary>
    /// Returns held to the pool, then pins the pooled item of type to locator with no collider and
    /// kinematic physics. The result, which is null when the pool gives nothing, replaces the
    /// caller's field.
    /// </summary>
    private Transform PutOn( Transform held, HatPool.HatType type, Transform locator ) {
        ReturnAccessoryToPool( held );
        Transform accessory = hatPool.GetSpecificHat( type );
        if( accessory != null )
        {
            accessory.parent = locator;
            accessory.localPosition = Vector3.zero;
            accessory.localRotation = Quaternion.identity;
            accessory.collider.enabled = false;
            if( accessory.rigidbody != null )
            {
                accessory.rigidbody.isKinematic = true;
            }
        }
        return accessory;
    }
    #endregion
}
