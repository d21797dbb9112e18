using UnityEngine;
using System.Collections;

/// <summary>
/// Wraps the particle system on this object (and its child systems) so pooled effects can be
/// switched on, replayed and switched off as one.
/// </summary>
public class ParticleHelper : MonoBehaviour
{
	private ParticleSystem[] systems;

	private ParticleSystem[] Systems
	{
		get
		{
			if (systems == null)
			{
				systems = GetComponentsInChildren<ParticleSystem>(true);
			}
			return systems;
		}
	}

	/// <summary>
	/// Length of the longest system, in seconds.
	/// </summary>
	public float duration
	{
		get
		{
			float longest = 0f;
			foreach (ParticleSystem ps in Systems)
			{
				longest = Mathf.Max(longest, ps.duration);
			}
			return longest;
		}
	}

	public bool isPlaying
	{
		get
		{
			foreach (ParticleSystem ps in Systems)
			{
				if (ps.isPlaying)
				{
					return true;
				}
			}
			return false;
		}
	}

	public void ActivateAndPlay()
	{
		ActivateAndPlay(null);
	}

	/// <summary>
	/// Activates the object and restarts every system; onDone runs once they have all stopped.
	/// </summary>
	public void ActivateAndPlay(System.Action onDone)
	{
		gameObject.SetActive(true);
		Reset();
		foreach (ParticleSystem ps in Systems)
		{
			ps.Play();
		}
		if (onDone != null && gameObject.activeInHierarchy)
		{
			StartCoroutine(CallWhenDone(onDone));
		}
		else if (onDone != null)
		{
			onDone();
		}
	}

	/// <summary>
	/// Stops the systems and hides the object until the next ActivateAndPlay.
	/// </summary>
	public void Deactivate()
	{
		StopAllCoroutines();
		Reset();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Stops every system, so the next Play starts the effect over.
	/// </summary>
	public void Reset()
	{
		foreach (ParticleSystem ps in Systems)
		{
			ps.Stop();
		}
	}

	private IEnumerator CallWhenDone(System.Action onDone)
	{
		yield return null;
		while (isPlaying)
		{
			yield return null;
		}
		onDone();
	}
}
