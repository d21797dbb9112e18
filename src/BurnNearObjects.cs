/*
 * Lends out a fixed pool of fire particles and attaches them to Burnable objects near this one or
 * handed to it. Awake fills the pool as children of this object. SpreadBurn finds Burnables within
 * the radius, and BurnBurnable either relights fires already attached to their burn points or
 * borrows pooled particles and parents them to each point. CleanupFire returns each borrowed
 * particle once it stops playing. The pool lists and cached_transf are shared state, and
 * cached_transf must be set before each PlayBurnParticles call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BurnNearObjects : MonoBehaviour
{
	[Serializable]
	public class BurnData
	{
		/// <summary>
		/// These values go with the OnNapalm message to each burned object; in this class isNapalm
		/// only decides whether Update keeps spreading.
		/// </summary>
		public float DPS = 10f;

		public bool isNapalm = true;

		public float BurnTime = 5f;
	}

	public BurnNearObjects.BurnData burnData;

	public Grenade grenade;

	public float radius = 10f;

	private Collider[] _colliders;

	public int burningParticlesToCache = 7;

	/// <summary>
	/// Each pooled particle gets this name, and BurnBurnable finds it by this name under a burn
	/// point to see whether that point is already alight.
	/// </summary>
	public static string fireName = "burnParticles";

	public ParticleHelper burningPrefab;

	/// <summary>
	/// A particle moves from this list to usedBurningParticles in PlayBurnParticles and back in
	/// CleanupFire.
	/// </summary>
	private List<ParticleHelper> availBurningParticles = new List<ParticleHelper>();

	private List<ParticleHelper> usedBurningParticles = new List<ParticleHelper>();

	public bool useCustomRotation;

	public Vector3 localEuler;

	internal Transform cached_transf;

	private void Awake()
	{
		// With no prefab the pool stays empty, and PlayBurnParticles then returns without doing
		// anything.
		for (int i = 0; i < this.burningParticlesToCache; i++)
		{
			if (this.burningPrefab != null)
			{
				ParticleHelper particleHelper = UnityEngine.Object.Instantiate(this.burningPrefab, base.transform.position, base.transform.rotation) as ParticleHelper;
				if (this.useCustomRotation)
				{
					particleHelper.gameObject.transform.localEulerAngles = this.localEuler;
				}
				particleHelper.name = BurnNearObjects.fireName;
				particleHelper.transform.parent = base.transform;
				this.availBurningParticles.Add(particleHelper);
			}
		}
	}

	public void OnEnable()
	{
		// Only idle particles are hidden; borrowed ones keep playing.
		foreach (ParticleHelper fire in this.availBurningParticles)
		{
			fire.gameObject.SetActiveRecursively(false);
		}
	}

	/// <summary>
	/// Returns true whenever go has a Burnable, even if the pool is empty and no particle appears.
	/// </summary>
	public bool BurnSingleObject(GameObject go)
	{
		Burnable burnable = go.GetComponent<Burnable>();
		if (burnable != null)
		{
			this.BurnBurnable(burnable);
			return true;
		}
		return false;
	}

	public void Update()
	{
		// A non-napalm burner scans again every frame while its grenade is active; a napalm one
		// burns only when something calls SpreadBurn, such as Explosion.Explode.
		if (!this.burnData.isNapalm && this.grenade && this.grenade.isActive)
		{
			this.SpreadBurn();
		}
	}

	public void SpreadBurn()
	{
		this._colliders = Physics.OverlapSphere(base.transform.position, this.radius);
		foreach (Collider collider in this._colliders)
		{
			// Checked for each collider, so a drained pool ends the scan and leaves the remaining
			// colliders unburned.
			if (this.availBurningParticles.Count == 0)
			{
				Debug.Log("Out of burn particles");
				return;
			}
			if (!collider)
			{
				Debug.Log("!hit?");
			}
			else
			{
				Burnable burnable = collider.gameObject.GetComponent<Burnable>();
				if (burnable != null)
				{
					this.BurnBurnable(burnable);
				}
			}
		}
	}

	private void BurnBurnable(Burnable b)
	{
		List<Transform> list = new List<Transform>();
		foreach (Transform burnPoint in b.burnPoints)
		{
			Transform fire = burnPoint.Find(BurnNearObjects.fireName);
			if (fire != null)
			{
				list.Add(fire);
			}
		}
		// Sent on every burn, relights included.
		b.gameObject.SendMessage("OnNapalm", this.burnData, SendMessageOptions.DontRequireReceiver);
		if (list.Count > 0)
		{
			// A relit fire keeps the cleanup already pending for it, which waits until the fire has
			// stopped playing; other fires' cleanups run on untouched.
			foreach (Transform fire in list)
			{
				fire.GetComponent<ParticleHelper>().ActivateAndPlay(null);
			}
			return;
		}
		// With no burn points, the particle is placed at the burnable's own origin.
		if (b.GetBurnLocations() == null)
		{
			this.cached_transf = b.transform;
			this.PlayBurnParticles(b, Vector3.zero);
		}
		else
		{
			foreach (Transform burnLocation in b.GetBurnLocations())
			{
				// PlayBurnParticles parents the particle to cached_transf, so this assignment must
				// come first; the particle then sits on the point itself.
				this.cached_transf = burnLocation;
				this.PlayBurnParticles(b, Vector3.zero);
			}
		}
	}

	private void PlayBurnParticles(Burnable b, Vector3 location)
	{
		if (this.availBurningParticles.Count == 0)
		{
			return;
		}
		// Takes the first idle particle; for example, a pool of 7 and a burnable with 3 burn
		// points leaves 4 idle.
		ParticleHelper particleHelper = this.availBurningParticles[0];
		this.availBurningParticles.Remove(particleHelper);
		this.usedBurningParticles.Add(particleHelper);
		particleHelper.gameObject.SetActiveRecursively(true);
		particleHelper.gameObject.transform.parent = this.cached_transf;
		particleHelper.gameObject.transform.localPosition = location;
		particleHelper.ActivateAndPlay(null);
		// Turning looping off lets isPlaying become false, which CleanupFire waits for.
		particleHelper.particleSystem.loop = false;
		base.StartCoroutine(this.CleanupFire(particleHelper));
	}

	private IEnumerator CleanupFire(ParticleHelper particles)
	{
		// With a duration of 5 s, the particle returns at the first half-second poll after
		// playback ends, which is 5 s at the earliest.
		yield return new WaitForSeconds(particles.duration);
		while (particles.isPlaying)
		{
			yield return new WaitForSeconds(0.5f);
		}
		this.availBurningParticles.Add(particles);
		this.usedBurningParticles.Remove(particles);
		particles.Deactivate();
		// Moving it back off the burn point means a later BurnBurnable no longer finds it there
		// and treats that point as unlit.
		particles.transform.parent = base.transform;
		particles.gameObject.SetActiveRecursively(false);
		yield break;
	}
}
