using UnityEngine;

/// <summary>
/// Turns its object steadily, e.g. the rays behind the level-up dialog.
/// </summary>
public class Spin : IgnoreTimeScale
{
	/// <summary>
	/// Full turns per second around each axis.
	/// </summary>
	public Vector3 rotationsPerSecond = new Vector3(0f, 0f, 0.1f);
	public bool ignoreTimeScale = true;

	void Update()
	{
		float delta = ignoreTimeScale ? UpdateRealTimeDelta() : Time.deltaTime;
		transform.localRotation = transform.localRotation * Quaternion.Euler(rotationsPerSecond * (delta * 360f));
	}
}
