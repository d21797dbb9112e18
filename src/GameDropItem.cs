using UnityEngine;
using System.Collections;

/// <summary>
/// Pooled pickup (a coin) that CoinManager throws out of a hit enemy. It is shown for lifetime
/// seconds and then handed back to CoinManager; the coins themselves are credited by CoinManager.
/// </summary>
public class GameDropItem : MonoBehaviour
{
	public CoinManager.DropItemType key;

	public float lifetime = 1.5f;

	/// <summary>
	/// Impulse ranges for DropWithForces: up, and sideways on x and z.
	/// </summary>
	public float minUpForce = 4f;
	public float maxUpForce = 7f;
	public float sideForce = 2f;

	/// <summary>
	/// Height and length of the hop that DropWithScript plays.
	/// </summary>
	public float hopHeight = 1.5f;
	public float hopTime = 0.6f;

	private Vector3 baseScale = Vector3.zero;

	public void Spawn(float scale, Vector3 pos)
	{
		if (baseScale == Vector3.zero)
		{
			baseScale = transform.localScale;
		}
		gameObject.SetActiveRecursively(true);
		transform.position = pos;
		transform.localScale = baseScale * scale;
		StartCoroutine(CollectAfter(lifetime));
	}

	/// <summary>
	/// Lets physics throw the item up and out; without a rigidbody it hops by script instead.
	/// </summary>
	public void DropWithForces()
	{
		if (rigidbody == null)
		{
			DropWithScript();
			return;
		}
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.AddForce(new Vector3(Random.Range(-sideForce, sideForce), Random.Range(minUpForce, maxUpForce), Random.Range(-sideForce, sideForce)), ForceMode.Impulse);
	}

	public void DropWithScript()
	{
		if (rigidbody != null)
		{
			rigidbody.isKinematic = true;
		}
		StartCoroutine(Hop(new Vector3(Random.Range(-sideForce, sideForce), 0f, Random.Range(-sideForce, sideForce)) * 0.5f));
	}

	/// <summary>
	/// Stops the item and hides it until the next Spawn.
	/// </summary>
	public void Inactivate()
	{
		StopAllCoroutines();
		if (rigidbody != null)
		{
			if (!rigidbody.isKinematic)
			{
				rigidbody.velocity = Vector3.zero;
			}
			rigidbody.isKinematic = true;
		}
		gameObject.SetActiveRecursively(false);
	}

	private IEnumerator Hop(Vector3 sideways)
	{
		Vector3 start = transform.position;
		for (float t = 0f; t < hopTime; t += Time.deltaTime)
		{
			float f = t / hopTime;
			transform.position = start + sideways * f + Vector3.up * (4f * hopHeight * f * (1f - f));
			yield return null;
		}
		transform.position = start + sideways;
	}

	private IEnumerator CollectAfter(float wait)
	{
		yield return new WaitForSeconds(wait);
		CoinManager.instance.CollectDropItem(this);
	}
}
