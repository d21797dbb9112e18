using UnityEngine;
using System.Collections;

/// <summary>
/// A piece of an enemy that can be knocked loose: the rider (EnemyCharacter) or the crate it
/// carries. It rides kinematic while attached, turns into a physics body when blown off, and is put
/// back where it started when the enemy is reset.
/// </summary>
public class EnemyPart : MonoBehaviour
{
	public Enemy enemyObject;
	public Renderer partRenderer;

	/// <summary>
	/// Textures shown for each Enemy.DamageState, by its value; none keeps the current look.
	/// </summary>
	public Texture[] damageTextures = new Texture[0];

	public float[] xTorquesExplosion = { -300f, -150f, 150f, 300f };
	public float[] yTorquesExplosion = { -300f, -150f, 150f, 300f };
	public float[] zTorquesExplosion = { -300f, -150f, 150f, 300f };

	/// <summary>
	/// Impulse of ApplyTumble when no impulse is given.
	/// </summary>
	public Vector3 defaultTumble = new Vector3(450f, 5f, 0f);

	[HideInInspector]
	public Transform myTransform;
	[HideInInspector]
	public Animation anim;
	[HideInInspector]
	public Collider[] myColliders;
	[HideInInspector]
	public Renderer[] myRenderers;

	private bool[] colliderWasTrigger;
	private Transform origParent;
	private Vector3 origPosition;
	private Quaternion origRotation;
	private Vector3 origScale;
	private Vector3 rendererPosition;
	private Quaternion rendererRotation;

	protected virtual void Awake()
	{
		myTransform = transform;
		anim = GetComponentInChildren<Animation>();
		if (partRenderer == null)
		{
			partRenderer = GetComponentInChildren<Renderer>();
		}
		myColliders = GetComponentsInChildren<Collider>(true);
		myRenderers = GetComponentsInChildren<Renderer>(true);
		colliderWasTrigger = new bool[myColliders.Length];
		for (int i = 0; i < myColliders.Length; i++)
		{
			colliderWasTrigger[i] = myColliders[i].isTrigger;
		}

		origParent = myTransform.parent;
		origPosition = myTransform.localPosition;
		origRotation = myTransform.localRotation;
		origScale = myTransform.localScale;
		if (partRenderer != null)
		{
			rendererPosition = partRenderer.transform.localPosition;
			rendererRotation = partRenderer.transform.localRotation;
		}
	}

	/// <summary>
	/// Shows the part, restores its colliders and holds it kinematic on its owner, then lets the
	/// subclass do its own spawning.
	/// </summary>
	public void OnSpawn()
	{
		if (partRenderer != null)
		{
			partRenderer.gameObject.SetActive(true);
		}
		SetEnabled(true);
		for (int i = 0; i < myColliders.Length; i++)
		{
			myColliders[i].isTrigger = colliderWasTrigger[i];
		}
		Freeze(rigidbody);
		ChildSpawnStuff();
	}

	/// <summary>
	/// Puts the part back under its original parent (enemyTransform if that is gone) in its
	/// original pose. A rider's mesh, which is turned when it falls off the bike, is set straight too.
	/// </summary>
	public void OnReset(Transform enemyTransform)
	{
		StopAllCoroutines();
		Freeze(rigidbody);
		myTransform.parent = origParent != null ? origParent : enemyTransform;
		myTransform.localPosition = origPosition;
		myTransform.localRotation = origRotation;
		myTransform.localScale = origScale;
		if (IsEnemyCharacter() && partRenderer != null)
		{
			partRenderer.transform.localPosition = rendererPosition;
			partRenderer.transform.localRotation = rendererRotation;
		}
	}

	/// <summary>
	/// Shows or hides the part. An enabled part is a live physics body; a disabled one is frozen.
	/// </summary>
	public void SetEnabled(bool enabled)
	{
		foreach (Renderer r in myRenderers)
		{
			r.enabled = enabled;
		}
		foreach (Collider c in myColliders)
		{
			c.enabled = enabled;
		}
		if (rigidbody != null)
		{
			if (enabled)
			{
				rigidbody.isKinematic = false;
			}
			else
			{
				Freeze(rigidbody);
			}
		}
	}

	/// <summary>
	/// Makes the colliders solid, so the loose body lands on the road instead of passing through.
	/// </summary>
	public void UntriggerColliders()
	{
		foreach (Collider c in myColliders)
		{
			c.isTrigger = false;
		}
	}

	public void ApplyTumble()
	{
		ApplyTumble(defaultTumble);
	}

	/// <summary>
	/// Knocks the part loose with the given impulse and a random spin.
	/// </summary>
	public void ApplyTumble(Vector3 impulse)
	{
		SetEnabled(true);
		UntriggerColliders();
		ApplyForce(impulse);
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(AddTorque(rigidbody, new Vector3(RandomUtil.Rnd(xTorquesExplosion), RandomUtil.Rnd(yTorquesExplosion), RandomUtil.Rnd(zTorquesExplosion))));
		}
	}

	public void ApplyForce(Vector3 force)
	{
		if (rigidbody != null)
		{
			rigidbody.isKinematic = false;
			rigidbody.AddForce(force, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Spins the body one physics step after it was set loose, once the force has taken hold.
	/// </summary>
	public IEnumerator AddTorque(Rigidbody body, Vector3 torque)
	{
		yield return new WaitForFixedUpdate();
		if (body != null && !body.isKinematic)
		{
			body.AddTorque(torque);
		}
	}

	/// <summary>
	/// Blows the part up where it is: an explosion there, and the part hidden and out of play.
	/// </summary>
	public void AlwaysExplode(Vector3 position)
	{
		ExplosionManager.instance.ExplodeOne(position, GrenadeManager.GrenadeType.TNTs.ToString(), 1f);
		SetEnabled(false);
	}

	public virtual void UpdateDamageState(Enemy.DamageState state)
	{
		int index = (int)state;
		if (partRenderer != null && index < damageTextures.Length && damageTextures[index] != null)
		{
			partRenderer.material.mainTexture = damageTextures[index];
		}
	}

	protected virtual void ChildSpawnStuff()
	{
	}

	protected virtual bool IsEnemyCharacter()
	{
		return false;
	}

	/// <summary>
	/// Stops a loose body (a part, or a ModelExploder piece) and holds it kinematic.
	/// </summary>
	public static void Freeze(Rigidbody body)
	{
		if (body == null)
		{
			return;
		}
		if (!body.isKinematic)
		{
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
		}
		body.isKinematic = true;
	}
}
