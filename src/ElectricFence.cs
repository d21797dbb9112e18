/*
 * Electric fence powerup that runs on a consumable count. Awake hides it. Activate shows the
 * model, enables the trigger collider, starts particles and sounds, and zaps enemies already at
 * the truck. Enemies entering the trigger are zapped too. Each zap goes through ZapBear: it spends
 * one charge, toasts and burns the enemy, flashes a shock renderer set, then deals lethal damage.
 * When the charges run out the fence deactivates. ThorZapBear plays the same effect through
 * ZapBear_Mallet and spends no charge. The static instance lets Reset switch the fence off.
 */
using System;
using System.Collections;
using UnityEngine;

public class ElectricFence : MonoBehaviour
{
	public GameObject elecFenceModel;

	public Renderer[] leftRenderers;

	public Renderer[] rightRenderers;

	public Renderer[] centerRenderers;

	public ParticleHelper electricParticles;

	/// <summary>
	/// Set to the most recent fence to run Awake; Reset acts on it.
	/// </summary>
	public static ElectricFence instance;

	private Collider myCollider;

	/// <summary>
	/// Arc sounds wait RandomBase plus a random amount in [0, RandomRange), which is 5 to 6 seconds
	/// with these defaults.
	/// </summary>
	public float RandomBase = 5f;

	public float RandomRange = 1f;

	public string fenceOnSound = "Sounds/Game/SndGame_electric_fence_on";

	public string fenceLoop = "Sounds/Game/SndGame_electric_fence_loop";

	public string[] fenceRandom = new string[]
	{
		"Sounds/Game/SndGame_electric_fence_arc1",
		"Sounds/Game/SndGame_electric_fence_arc2"
	};

	public string fenceOffSound = "Sounds/Game/SndGame_electric_fence_off";

	public AudioSource electricLoopSource;

	/// <summary>
	/// Optional; when it is present, each zap sets the enemy alight through it.
	/// </summary>
	private BurnNearObjects myBurn;

	private void Awake()
	{
		ElectricFence.instance = this;
		this.myCollider = base.collider;
		// The collider stays off until Activate, so OnTriggerEnter cannot fire while the fence is
		// down.
		this.myCollider.enabled = false;
		this.elecFenceModel.active = false;
		foreach (Renderer renderer in this.leftRenderers)
		{
			renderer.enabled = false;
		}
		foreach (Renderer renderer in this.rightRenderers)
		{
			renderer.enabled = false;
		}
		foreach (Renderer renderer in this.centerRenderers)
		{
			renderer.enabled = false;
		}
		this.myBurn = base.GetComponent<BurnNearObjects>();
	}

	/// <summary>
	/// Enabling plays the loop only while the fence is up; the pause registration with SoundManager
	/// is undone when sound is disabled.
	/// </summary>
	public void EnableSounds(bool enabl)
	{
		if (!enabl)
		{
			this.electricLoopSource.Stop();
			SoundManager.instance.UnRegisterSourceForPause(this.electricLoopSource);
		}
		else if (this.elecFenceModel.active)
		{
			this.electricLoopSource.Play();
			SoundManager.instance.RegisterSourceForPause(this.electricLoopSource);
		}
	}

	public bool Activate()
	{
		if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.ElecFence) <= 0)
		{
			return false;
		}
		// The model's active flag is the fence's on/off state; an active fence reports success
		// without restarting effects or a second PlayRandom.
		if (this.elecFenceModel.active)
		{
			return true;
		}
		this.electricParticles.ActivateAndPlay(null);
		SoundManager.instance.PlaySoundFromResources(this.fenceOnSound, false, 1f, true);
		this.myCollider.enabled = true;
		this.elecFenceModel.active = true;
		this.electricLoopSource.loop = true;
		this.electricLoopSource.volume = 0.5f;
		// Enemies already at the truck are zapped when the fence activates, not only those that
		// enter the trigger later.
		this.KillBearsOnTruck();
		if (SoundManager.instance.SoundEnabled())
		{
			this.EnableSounds(true);
		}
		// Started by name so Deactivate can stop it by the same name.
		base.StartCoroutine("PlayRandom");
		return true;
	}

	private void KillBearsOnTruck()
	{
		foreach (Enemy enemy in EnemyManager.instance.enemiesUsed)
		{
			// Each zap spends a charge, so only as many enemies as there are charges are zapped.
			if (enemy.reachedTruck && InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.ElecFence) > 0)
			{
				this.ZapEnemyObj(enemy);
			}
		}
	}

	private void Deactivate()
	{
		// The early return makes repeated calls from Reset and from zero-charge checks do nothing
		// after the first.
		if (!this.elecFenceModel.active)
		{
			return;
		}
		this.electricParticles.Deactivate();
		SoundManager.instance.PlaySoundFromResources(this.fenceOffSound, false, 1f, true);
		this.myCollider.enabled = false;
		this.elecFenceModel.active = false;
		PowerupActive.Refresh();
		this.EnableSounds(false);
		base.StopCoroutine("PlayRandom");
	}

	private void Deactivate_Mallet()
	{
		// Only refreshes PowerupActive and leaves the fence state as it is.
		PowerupActive.Refresh();
	}

	public static void Reset()
	{
		if (ElectricFence.instance != null)
		{
			ElectricFence.instance.Deactivate();
		}
	}

	public IEnumerator PlayRandom()
	{
		while (true)
		{
			// This loop never ends on its own; Deactivate stops the coroutine.
			yield return new WaitForSeconds(this.RandomBase + UnityEngine.Random.Range(0f, this.RandomRange));
			SoundManager.instance.PlaySoundFromResources(this.fenceRandom[UnityEngine.Random.Range(0, this.fenceRandom.Length)], false, 1f, true);
		}
		yield break;
	}

	public bool IsActive()
	{
		return this.elecFenceModel.active;
	}

	private void OnTriggerEnter(Collider col)
	{
		// An enemy entering while no charges are left switches the fence off instead of being
		// zapped.
		if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.ElecFence) > 0)
		{
			if (col.tag.Contains("Enemy"))
			{
				// The Enemy is reached through the collider's EnemyCollider.enemyObject, not
				// through the hit object itself.
				EnemyCollider enemyCollider = col.gameObject.GetComponent<EnemyCollider>();
				if (enemyCollider != null)
				{
					this.ZapEnemyObj(enemyCollider.enemyObject);
				}
			}
		}
		else
		{
			this.Deactivate();
		}
	}

	private void ZapEnemyObj(Enemy enemyObject)
	{
		// isZapped is set before the coroutine starts, so a second entry or KillBearsOnTruck
		// cannot zap the same enemy again. Dying and sleeping enemies are skipped.
		if (!enemyObject.isZapped && !enemyObject.isDying && !enemyObject.isSleeping)
		{
			// The sign of z picks which shock renderers flash, and anything within ±0.1 uses the
			// center set; for example, z = -0.5 uses leftRenderers.
			if (enemyObject.myEnemyCharacter.transform.position.z < -0.1f)
			{
				enemyObject.isZapped = true;
				base.StartCoroutine(this.ZapBear(enemyObject, this.leftRenderers, true, true));
			}
			else if (enemyObject.myEnemyCharacter.transform.position.z > 0.1f)
			{
				enemyObject.isZapped = true;
				base.StartCoroutine(this.ZapBear(enemyObject, this.rightRenderers, true, true));
			}
			else
			{
				enemyObject.isZapped = true;
				base.StartCoroutine(this.ZapBear(enemyObject, this.centerRenderers, true, true));
			}
		}
	}

	/// <summary>
	/// isRight is not read here.
	/// </summary>
	private IEnumerator ZapBear(Enemy enemy, Renderer[] shockRenderers, bool isRight, bool sendEvent = true)
	{
		// The charge is spent immediately, before any delay, so the next zap in the same frame sees
		// it gone. The check that follows switches the fence off at zero.
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.ElecFence, -1, InventoryManager.TransactionType.EarnedLevel, 0, string.Empty);
		enemy.PlayOneFireScream();
		enemy.myEnemyCharacter.UpdateDamageState(Enemy.DamageState.TOAST);
		if (InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.ElecFence) <= 0)
		{
			this.Deactivate();
		}
		if (this.myBurn)
		{
			this.myBurn.BurnSingleObject(enemy.myEnemyCharacter.gameObject);
		}
		enemy.myEnemyCharacter.ReturnHatToPool();
		yield return new WaitForSeconds(0.2f);
		if (sendEvent)
		{
			SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_electric_fence_zap", false, 1f, true);
		}
		bool showBones = true;
		int i = 0;
		// Up to five toggles 0.14 s apart (about 0.7 s), showing the shock renderers while the
		// bear is hidden; the loop stops early once the enemy is dying.
		while (i < 5 && !enemy.isDying)
		{
			foreach (Renderer renderer in shockRenderers)
			{
				renderer.enabled = showBones;
			}
			enemy.EnableBearRenderer(!showBones);
			yield return new WaitForSeconds(0.14f);
			showBones = !showBones;
			i++;
		}
		// The zap always ends with the shock renderers hidden and the bear visible, however the
		// loop ended.
		foreach (Renderer renderer in shockRenderers)
		{
			renderer.enabled = false;
		}
		enemy.EnableBearRenderer(true);
		if (sendEvent)
		{
			MissionManager.Singleton.BroadcastMessage("OnDestroyedWith", GrenadeManager.GrenadeType.ElectFence, SendMessageOptions.DontRequireReceiver);
		}
		enemy.isZappedToDeath = true;
		// Damage equal to the bear's starting health.
		enemy.ApplySimpleDamage(GrenadeManager.GrenadeType.ElectFence, (int)GameParameters.bearStartHealth, false, Enemy.instance.maxCoins, false);
		yield break;
	}

	/// <summary>
	/// Same sequence as ZapBear, except that it spends no charge, never deactivates the fence,
	/// deals 100 damage as a Mallet and broadcasts no OnDestroyedWith.
	/// </summary>
	private IEnumerator ZapBear_Mallet(Enemy enemy, Renderer[] shockRenderers, bool isRight, bool sendEvent = true)
	{
		enemy.PlayOneFireScream();
		enemy.myEnemyCharacter.UpdateDamageState(Enemy.DamageState.TOAST);
		if (this.myBurn)
		{
			this.myBurn.BurnSingleObject(enemy.myEnemyCharacter.gameObject);
		}
		enemy.myEnemyCharacter.ReturnHatToPool();
		yield return new WaitForSeconds(0.2f);
		if (sendEvent)
		{
			SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_electric_fence_zap", false, 1f, true);
		}
		bool showBones = true;
		int i = 0;
		while (i < 5 && !enemy.isDying)
		{
			foreach (Renderer renderer in shockRenderers)
			{
				renderer.enabled = showBones;
			}
			enemy.EnableBearRenderer(!showBones);
			yield return new WaitForSeconds(0.14f);
			showBones = !showBones;
			i++;
		}
		foreach (Renderer renderer in shockRenderers)
		{
			renderer.enabled = false;
		}
		enemy.EnableBearRenderer(true);
		enemy.isZappedToDeath = true;
		enemy.ApplySimpleDamage(GrenadeManager.GrenadeType.Mallet, 100, false, Enemy.instance.maxCoins, false);
		yield break;
	}

	public void ThorZapBear(Enemy enemy)
	{
		// Unlike ZapEnemyObj, this marks and zaps without checking dying, sleeping or earlier
		// zaps. sendEvent is false, so no zap sound plays.
		enemy.isZapped = true;
		if (enemy.myEnemyCharacter.transform.position.z < -0.1f)
		{
			base.StartCoroutine(this.ZapBear_Mallet(enemy, this.leftRenderers, true, false));
		}
		else if (enemy.myEnemyCharacter.transform.position.z > 0.1f)
		{
			base.StartCoroutine(this.ZapBear_Mallet(enemy, this.rightRenderers, false, false));
		}
		else
		{
			base.StartCoroutine(this.ZapBear_Mallet(enemy, this.centerRenderers, false, false));
		}
	}
}
