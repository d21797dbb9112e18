/*
 * Pools the child Explosion objects, grouped by explosion key. GetExplosion moves a random
 * available explosion to the in-use list, falling back to TNTs and then to Bombs. ExplodeOne
 * places and fires it, then schedules its return after its cleanupDelay. Reset returns every
 * explosion in use at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosionManager : MonoBehaviour
{
	public static ExplosionManager instance;

	/// <summary>
	/// Awake gives both dictionaries the same keys, so CollectExplosion can index either one for
	/// any pooled explosion.
	/// </summary>
	private Dictionary<string, List<Explosion>> explosionsAvail = new Dictionary<string, List<Explosion>>();

	private Dictionary<string, List<Explosion>> explosionsInUse = new Dictionary<string, List<Explosion>>();

	private void Awake()
	{
		ExplosionManager.instance = this;
		foreach (Explosion explosion in base.GetComponentsInChildren<Explosion>())
		{
			if (!this.explosionsAvail.ContainsKey(explosion.explosionKey))
			{
				this.explosionsAvail.Add(explosion.explosionKey, new List<Explosion>());
				this.explosionsInUse.Add(explosion.explosionKey, new List<Explosion>());
			}
			this.explosionsAvail[explosion.explosionKey].Add(explosion);
		}
	}

	public Explosion GetExplosion(string weaponName)
	{
		if (!string.IsNullOrEmpty(weaponName) && this.explosionsAvail.ContainsKey(weaponName) && this.explosionsAvail[weaponName].Count > 0)
		{
			Explosion explosion = this.explosionsAvail[weaponName][UnityEngine.Random.Range(0, this.explosionsAvail[weaponName].Count)];
			this.explosionsInUse[weaponName].Add(explosion);
			this.explosionsAvail[weaponName].Remove(explosion);
			return explosion;
		}
		// A missing or exhausted type falls back to TNTs. Exhausted TNTs fall back to Bombs, and
		// Bombs ends with null when TNTs is empty too.
		if (weaponName != GrenadeManager.GrenadeType.TNTs.ToString() && this.explosionsAvail.ContainsKey(GrenadeManager.GrenadeType.TNTs.ToString()) && this.explosionsAvail[GrenadeManager.GrenadeType.TNTs.ToString()].Count > 0)
		{
			return this.GetExplosion(GrenadeManager.GrenadeType.TNTs.ToString());
		}
		if (weaponName == GrenadeManager.GrenadeType.TNTs.ToString() && this.explosionsAvail.ContainsKey(GrenadeManager.GrenadeType.Bombs.ToString()) && this.explosionsAvail[GrenadeManager.GrenadeType.Bombs.ToString()].Count > 0)
		{
			return this.GetExplosion(GrenadeManager.GrenadeType.Bombs.ToString());
		}
		return null;
	}

	/// <summary>
	/// Returns the explosion's instance ID as a handle, or 0 when there is no explosion.
	/// </summary>
	public int ExplodeOne(Explosion explosion, Vector3 pos, float distanceFactor = 1f, float soundDelay = 0f)
	{
		if (explosion == null)
		{
			return 0;
		}
		explosion.transform.position = pos;
		explosion.Explode(distanceFactor, soundDelay);
		base.StartCoroutine(this.CollectExplosionDelayed(explosion));
		return explosion.GetInstanceID();
	}

	public int ExplodeOne(Vector3 pos, string weaponName, float distanceFactor = 1f, float soundDelay = 0f)
	{
		Explosion explosion = this.GetExplosion(weaponName);
		// A null from GetExplosion passes through here harmlessly and ends with a return of 0.
		this.ExplodeOne(explosion, pos, distanceFactor, soundDelay);
		if (explosion != null)
		{
			return explosion.GetInstanceID();
		}
		return 0;
	}

	public IEnumerator CollectExplosionDelayed(Explosion explosion)
	{
		yield return new WaitForSeconds(explosion.cleanupDelay);
		this.CollectExplosion(explosion);
		yield break;
	}

	public void CollectExplosion(Explosion explosion)
	{
		// The explosion must belong to this pool, or the key lookup throws.
		this.explosionsInUse[explosion.explosionKey].Remove(explosion);
		this.explosionsAvail[explosion.explosionKey].Add(explosion);
		explosion.DeActivate();
	}

	public void Reset()
	{
		// Every explosion in use is collected here, so their delayed collections must not run later.
		base.StopAllCoroutines();
		foreach (KeyValuePair<string, List<Explosion>> pair in this.explosionsInUse)
		{
			// A copy is needed because CollectExplosion removes entries from the list being
			// walked.
			List<Explosion> list = new List<Explosion>();
			list.AddRange(this.explosionsInUse[pair.Key]);
			foreach (Explosion explosion in list)
			{
				this.CollectExplosion(explosion);
			}
		}
	}
}
