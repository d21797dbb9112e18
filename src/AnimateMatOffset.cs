/*
 * Scrolls the renderer's material texture sideways at 0.3 units per second, wrapping the x offset
 * back to 0 once it passes 1.
 */
using UnityEngine;

public class AnimateMatOffset : MonoBehaviour
{
	private Material mat;
	public string materialTextureName = "_MainTex";
	private float rate = 0.3f;
	private Vector2 offset = Vector2.zero;
    // Use this for initialization
    void Start ()
	{
		mat = gameObject.renderer.material;
	}
	
	void LateUpdate ()
	{
		offset.x += rate * Time.deltaTime;
		if (offset.x > 1) offset.x = 0;
		mat.SetTextureOffset (materialTextureName, offset);
	}
}
