using UnityEngine;
using System.Collections;

/// <summary>
/// The player's truck. It drives along +x at the truck speed, scores the distance while a round is
/// on, and holds the truck's health: damage empties the HUD hearts, and at zero the truck plays its
/// death and the round ends lost. WinGame ends the round won.
/// </summary>
public class Truck : MonoBehaviour
{
	public static Truck instance;

	public Camera truckCamera;
	public CameraShake cameraShake;
	public Transform grenadeSpawnPoint;
	/// <summary>
	/// Where riders that jump on land; the truck itself when unset.
	/// </summary>
	public Transform tailGate;

	public ParticleHelper leftDamageParticles;
	public ParticleHelper rightDamageParticles;

	/// <summary>
	/// The driver in the cab: cheers on a combo, plays the truck's death, idles otherwise.
	/// </summary>
	public Animation driverAnimation;
	public string idleAnimation = "idle";
	public string comboAnimation = "woohoo";
	public string deathAnimation = "death";

	/// <summary>
	/// Seconds between the end of a round and the game-over panel.
	/// </summary>
	public float gameOverDelay = 2f;

	public Renderer truckRenderer;
	public Renderer skyRenderer;
	public AudioSource engineSource;

	[HideInInspector]
	public int health;
	[HideInInspector]
	public bool playingDeath;

	private bool roundOver;
	private float lastScoredX;

	public static int MaxHealth
	{
		get { return (int)GameParameters.truckHitPoints; }
	}

	void Awake()
	{
		instance = this;
		health = MaxHealth;
		lastScoredX = transform.position.x;
		if (cameraShake == null && truckCamera != null)
		{
			cameraShake = truckCamera.GetComponent<CameraShake>();
			if (cameraShake == null)
			{
				cameraShake = truckCamera.gameObject.AddComponent<CameraShake>();
			}
		}
	}

	void Start()
	{
		EnableSounds(true);
	}

	void Update()
	{
		transform.position += Vector3.right * (float)GameParameters.truckSpeed * Time.deltaTime;

		if (Menu.instance == null || !Menu.instance.isInGame || playingDeath || roundOver)
		{
			return;
		}
		int meters = (int)(transform.position.x - lastScoredX);
		if (meters > 0)
		{
			lastScoredX += meters;
			GameController.instance.ScoreDistance(meters);
			MissionManager.Singleton.BroadcastMessage("OnTravelled", meters, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void TakeDamage(int damage)
	{
		if (playingDeath || roundOver || damage <= 0)
		{
			return;
		}
		SetHealth(health - damage);
		if (health <= 0)
		{
			StartCoroutine(PlayDeath());
		}
	}

	public void SetHealth(int health)
	{
		this.health = Mathf.Clamp(health, 0, MaxHealth);
		Hud.UpdateHealth((float)this.health / MaxHealth);
	}

	/// <summary>
	/// Repairs the truck fully and puts out its damage smoke.
	/// </summary>
	public void HealToMax()
	{
		SetHealth(MaxHealth);
		StopDamageParticles();
	}

	public bool IsMaxHealth()
	{
		return health >= MaxHealth;
	}

	public void ResetHealth()
	{
		SetHealth(MaxHealth);
	}

	/// <summary>
	/// Readies the truck for a new round: full health, no smoke or shake, the driver idling.
	/// </summary>
	public void Reset()
	{
		StopAllCoroutines();
		playingDeath = false;
		roundOver = false;
		ResetHealth();
		StopDamageParticles();
		if (cameraShake != null)
		{
			cameraShake.StopShake();
		}
		if (driverAnimation != null)
		{
			AnimUtil.PlayAnimation(driverAnimation, idleAnimation, false);
		}
		ResetDistance();
	}

	/// <summary>
	/// Distance is scored from where the truck is now.
	/// </summary>
	public void ResetDistance()
	{
		lastScoredX = transform.position.x;
	}

	public void QuickShake(float magnitude)
	{
		if (cameraShake != null)
		{
			cameraShake.QuickShake(magnitude);
		}
	}

	public Transform GetTailGateObject()
	{
		return tailGate != null ? tailGate : transform;
	}

	/// <summary>
	/// Smoke from the side of the truck a rider is hitting.
	/// </summary>
	public void PlayDamageParticles(bool left)
	{
		ParticleHelper particles = left ? leftDamageParticles : rightDamageParticles;
		if (particles != null)
		{
			particles.ActivateAndPlay();
		}
	}

	public void ShowCombo(int comboLevel)
	{
		if (driverAnimation != null && !playingDeath)
		{
			StartCoroutine(AnimUtil.Anim1ThenAnim2(driverAnimation, comboAnimation, idleAnimation, 0f));
		}
	}

	/// <summary>
	/// The engine loop runs only while sound is on.
	/// </summary>
	public void EnableSounds(bool enable)
	{
		AudioSource source = engineSource != null ? engineSource : audio;
		if (source == null)
		{
			return;
		}
		if (enable && SoundManager.instance.SoundEnabled())
		{
			source.loop = true;
			if (!source.isPlaying)
			{
				source.Play();
			}
			SoundManager.instance.RegisterSourceForPause(source);
		}
		else
		{
			source.Stop();
			SoundManager.instance.UnRegisterSourceForPause(source);
		}
	}

	/// <summary>
	/// Ends the round: the HUD shows success or failure, and after gameOverDelay the game controller
	/// runs its game over.
	/// </summary>
	public void WinGame(bool won)
	{
		if (roundOver || (won && playingDeath))
		{
			return;
		}
		roundOver = true;
		StartCoroutine(EndRound(won));
	}

	/// <summary>
	/// Paints the truck in the skin of the current world.
	/// </summary>
	public void SetupTruckModel()
	{
		if (truckRenderer != null)
		{
			truckRenderer.material.mainTexture = Resources.Load("TruckSkins/Truck_" + RoadTileManager.instance.GetCurrentSceneInfo().sceneName, typeof(Texture2D)) as Texture2D;
		}
	}

	/// <summary>
	/// Puts the sky of the current world on the sky dome that travels with the truck.
	/// </summary>
	public void SetupSkybox()
	{
		if (skyRenderer != null)
		{
			skyRenderer.material.mainTexture = Resources.Load("Skyboxes/Sky_" + RoadTileManager.instance.GetCurrentSceneInfo().sceneName, typeof(Texture2D)) as Texture2D;
		}
	}

	private void StopDamageParticles()
	{
		if (leftDamageParticles != null)
		{
			leftDamageParticles.Deactivate();
		}
		if (rightDamageParticles != null)
		{
			rightDamageParticles.Deactivate();
		}
	}

	private IEnumerator PlayDeath()
	{
		playingDeath = true;
		QuickShake(1.5f);
		float deathTime = driverAnimation != null ? AnimUtil.PlayAnimation(driverAnimation, deathAnimation, false) : 0f;
		yield return new WaitForSeconds(deathTime);
		WinGame(false);
	}

	private IEnumerator EndRound(bool won)
	{
		if (Hud.instance != null)
		{
			Hud.instance.ShowGameOverText(won);
		}
		yield return new WaitForSeconds(gameOverDelay);
		GameController.instance.PlayerGameOver(won);
	}

	/// <summary>
	/// Shakes the camera it sits on: QuickShake jolts it for a moment, harder for a bigger
	/// magnitude, and StopShake puts it back at rest.
	/// </summary>
	public class CameraShake : MonoBehaviour
	{
		public float duration = 0.4f;
		/// <summary>
		/// Largest offset, in units, for a magnitude of 1.
		/// </summary>
		public float unitsPerMagnitude = 0.1f;

		private Vector3 restPosition;
		private float timeLeft;
		private float amplitude;

		public void QuickShake(float magnitude)
		{
			if (timeLeft <= 0f)
			{
				restPosition = transform.localPosition;
			}
			amplitude = Mathf.Max(magnitude * unitsPerMagnitude, timeLeft > 0f ? amplitude : 0f);
			timeLeft = duration;
		}

		public void StopShake()
		{
			if (timeLeft > 0f)
			{
				transform.localPosition = restPosition;
			}
			timeLeft = 0f;
		}

		void Update()
		{
			if (timeLeft <= 0f)
			{
				return;
			}
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0f)
			{
				transform.localPosition = restPosition;
				return;
			}
			float a = amplitude * timeLeft / duration;
			transform.localPosition = restPosition + new Vector3(Random.Range(-a, a), Random.Range(-a, a), 0f);
		}
	}
}
