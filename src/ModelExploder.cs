using UnityEngine;
using System.Collections;

/// <summary>
/// A model built from loose pieces (the children with a rigidbody). Explode throws the pieces out
/// from the centre; Reconstruct puts them back in place, hidden and frozen.
/// </summary>
public class ModelExploder : MonoBehaviour
{
	/// <summary>
	/// Seconds the pieces stay out before they are gathered up again; Explode returns it.
	/// </summary>
	public float timeBeforeCleanup = 3f;
	public float explodeForce = 8f;
	public float upwardForce = 6f;
	public float maxTorque = 200f;

	private Rigidbody[] pieces;
	private Transform[] pieceParents;
	private Vector3[] piecePositions;
	private Quaternion[] pieceRotations;

	void Awake()
	{
		Init();
	}

	/// <summary>
	/// Records where each piece sits in the intact model; runs once, on first use.
	/// </summary>
	private void Init()
	{
		if (pieces != null)
		{
			return;
		}
		pieces = System.Array.FindAll(GetComponentsInChildren<Rigidbody>(true), r => r.transform != transform);
		pieceParents = new Transform[pieces.Length];
		piecePositions = new Vector3[pieces.Length];
		pieceRotations = new Quaternion[pieces.Length];
		for (int i = 0; i < pieces.Length; i++)
		{
			Transform t = pieces[i].transform;
			pieceParents[i] = t.parent;
			piecePositions[i] = t.localPosition;
			pieceRotations[i] = t.localRotation;
		}
	}

	public float Explode()
	{
		Init();
		StopAllCoroutines();
		Vector3 centre = transform.position;
		EnableRenderers();
		foreach (Rigidbody piece in pieces)
		{
			piece.transform.parent = null;
			if (piece.collider != null)
			{
				piece.collider.enabled = true;
			}
			piece.isKinematic = false;
			piece.velocity = Vector3.zero;
			Vector3 outward = piece.transform.position - centre;
			outward.y = 0f;
			outward = outward.sqrMagnitude > 0.0001f ? outward.normalized : new Vector3(Random.Range(-1f, 1f), 0f, Random.Range(-1f, 1f));
			piece.AddForce(outward * explodeForce + Vector3.up * upwardForce * Random.Range(0.5f, 1f), ForceMode.Impulse);
			piece.AddTorque(new Vector3(Random.Range(-maxTorque, maxTorque), Random.Range(-maxTorque, maxTorque), Random.Range(-maxTorque, maxTorque)));
		}
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(CleanupAfter(timeBeforeCleanup));
		}
		return timeBeforeCleanup;
	}

	public void Reconstruct()
	{
		Init();
		StopAllCoroutines();
		for (int i = 0; i < pieces.Length; i++)
		{
			Rigidbody piece = pieces[i];
			if (piece == null)
			{
				continue;
			}
			EnemyPart.Freeze(piece);
			Transform t = piece.transform;
			t.parent = pieceParents[i];
			t.localPosition = piecePositions[i];
			t.localRotation = pieceRotations[i];
			if (piece.renderer != null)
			{
				piece.renderer.enabled = false;
			}
		}
		DisableColliders();
	}

	public void EnableRenderers()
	{
		Init();
		foreach (Rigidbody piece in pieces)
		{
			if (piece != null && piece.renderer != null)
			{
				piece.renderer.enabled = true;
			}
		}
	}

	public void DisableColliders()
	{
		Init();
		foreach (Rigidbody piece in pieces)
		{
			if (piece != null && piece.collider != null)
			{
				piece.collider.enabled = false;
			}
		}
	}

	private IEnumerator CleanupAfter(float wait)
	{
		yield return new WaitForSeconds(wait);
		Reconstruct();
	}
}
