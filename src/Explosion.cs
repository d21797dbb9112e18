/*
 * Pooled explosion effect that ExplosionManager looks up by the name of its grenade type. Awake
 * multiplies every child particle system's start size by tweakSize once and records the results.
 * Explode rescales from those recorded sizes, plays the sound and particles, and optionally casts
 * a decal, spreads napalm and shakes the camera. While active it can drift along x with the truck
 * until DeActivate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
	public GrenadeManager.GrenadeType grenadeType;

	[HideInInspector]
	public string explosionKey;

	public string[] sounds_explosion = new string[]
	{
		"Sounds/Game/SndGame_explosion_close1",
		"Sounds/Game/SndGame_explosion_close2",
		"Sounds/Game/SndGame_explosion_close3",
		"Sounds/Game/SndGame_explosion_close4",
		"Sounds/Game/SndGame_explosion_close5"
	};

	public bool cacheSounds = true;

	[HideInInspector]
	public float origSize;

	private float mySize = 10f;

	public float tweakSize = 1f;

	private Dictionary<ParticleSystem, float> origSizeMap = new Dictionary<ParticleSystem, float>();

	public ParticleHelper[] particles;

	private BurnNearObjects napalmEffect;

	public float ratioOfTruckSpeed = 0.5f;

	public float cleanupDelay = 4f;

	private ParticleSystem[] subSystems;

	private bool isActive;

	private Vector3 moveVector = Vector3.zero;

	public bool moveWhileActive;

	public bool shakesCamera;

	public bool castsExplosionDecal;

	private GrenadeUpgrade grenadeUpgrade;

	private void Awake()
	{
		// ExplosionManager groups and returns explosions by this key.
		this.explosionKey = this.grenadeType.ToString();
		this.napalmEffect = base.GetComponent<BurnNearObjects>();
		this.subSystems = base.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem subSystem in this.subSystems)
		{
			// tweakSize is applied once; for example, a start size of 2 with tweakSize 1.5 is
			// recorded as 3.
			subSystem.startSize = subSystem.startSize * this.tweakSize;
		}
		foreach (ParticleSystem subSystem in this.subSystems)
		{
			this.origSizeMap.Add(subSystem, subSystem.startSize);
		}
	}

	private void Start()
	{
		this.grenadeUpgrade = GrenadeUpgradeManager.instance.GetGrenadeUpgrade(this.grenadeType);
	}

	public virtual void Explode(float scaleSize = 1f, float soundDelay = 0f)
	{
		if (this.castsExplosionDecal)
		{
			base.StartCoroutine(this.CastDecal());
		}
		this.isActive = true;
		float visualRadiusMultiplier = 1f;
		if (this.grenadeUpgrade != null)
		{
			visualRadiusMultiplier = this.grenadeUpgrade.GetVisualRadiusMultiplier();
		}
		// For example, scaleSize 0.5 with an upgrade multiplier of 2 brings back the recorded
		// sizes.
		this.ScaleSize(scaleSize * visualRadiusMultiplier);
		if (soundDelay > 0f)
		{
			SoundManager.instance.PlaySoundFromResourcesDelayed(this.sounds_explosion, base.audio, soundDelay, this.cacheSounds, 1f, true);
		}
		else
		{
			SoundManager.instance.PlaySoundFromResources(this.sounds_explosion, base.audio, this.cacheSounds, 1f, true, false, 1f);
		}
		foreach (ParticleHelper particleHelper in this.particles)
		{
			particleHelper.ActivateAndPlay(null);
		}
		if (this.napalmEffect != null)
		{
			this.napalmEffect.SpreadBurn();
		}
		if (this.shakesCamera && Truck.instance != null)
		{
			Truck.instance.QuickShake(1.5f);
		}
	}

	public IEnumerator CastDecal()
	{
		yield return new WaitForSeconds(0.08f);
		DecalPool.instance.SetDecal(base.transform.position, 3f);
		yield break;
	}

	public virtual void ScaleSize(float s)
	{
		foreach (ParticleSystem subSystem in this.subSystems)
		{
			if (subSystem != null)
			{
				// Scaling always starts from the recorded sizes, so repeated explosions don't
				// compound.
				subSystem.startSize = this.origSizeMap[subSystem] * s;
			}
		}
	}

	public virtual void SetSizeX(float s)
	{
		// mySize is only stored and returned by GetSize; it does not affect the particles.
		this.mySize = s;
	}

	public virtual float GetSize()
	{
		return this.mySize;
	}

	public void DeActivate()
	{
		this.isActive = false;
		foreach (ParticleHelper particleHelper in this.particles)
		{
			particleHelper.Deactivate();
		}
	}

	private void Update()
	{
		if (this.isActive && this.moveWhileActive)
		{
			this.moveVector = base.gameObject.transform.position;
			// Moves along +x each frame at a share of truck speed; for example, truckSpeed 10 with
			// ratio 0.5 gives 5 units per second.
			this.moveVector.x += (float)GameParameters.truckSpeed * this.ratioOfTruckSpeed * Time.deltaTime;
			base.gameObject.transform.position = this.moveVector;
		}
	}
}
