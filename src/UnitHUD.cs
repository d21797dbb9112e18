using UnityEngine;

/// <summary>
/// Overhead HUD of a unit (its health bar): placed on the UI over the target's position each frame,
/// shown or hidden with Activate.
/// </summary>
public class UnitHUD : MonoBehaviour
{
	public Transform target;
	public Vector3 offset = new Vector3(0f, 1.5f, 0f);

	bool active = true;
	Camera uiCamera;

	/// <summary>
	/// Turns the widgets on or off; the objects stay active so the unit can still reach its bar.
	/// </summary>
	public void Activate(bool initActive)
	{
		active = initActive;
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
		{
			widget.enabled = initActive;
		}
	}

	void LateUpdate()
	{
		if (!active || target == null || GameController.instance == null || GameController.instance.mainGameCamera == null)
		{
			return;
		}
		if (uiCamera == null)
		{
			uiCamera = NGUITools.FindInParents<Camera>(gameObject);
			if (uiCamera == null)
			{
				return;
			}
		}
		Vector3 pos = uiCamera.ViewportToWorldPoint(GameController.instance.mainGameCamera.WorldToViewportPoint(target.position + offset));
		pos.z = 0f;
		transform.position = pos;
	}
}
