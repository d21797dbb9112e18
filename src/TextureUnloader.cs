/*
 * Loads a Texture2D from the Resources path texturePath into the UITexture on the same object when
 * asked, and later unloads it to release the asset.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class TextureUnloader : MonoBehaviour
{
	public static TextureUnloader instance;
	public string texturePath;

	private UITexture uiTexture;
	
	void Awake ()
	{
		instance = this;
		
		uiTexture = GetComponent<UITexture>();
	}
	
	public void LoadTexture ()
	{
		if (uiTexture != null)
		{
			uiTexture.mainTexture = Resources.Load(texturePath,typeof(Texture2D)) as Texture2D;
		}else{
			Debug.LogWarning("No UITexture component found for TextureUnloader to use");
		}
	}
	
	/// <summary>
	/// The widget's reference is cleared before UnloadAsset so the widget no longer holds the
	/// unloaded texture; with no UITexture, nothing happens.
	/// </summary>
	public void UnloadTexture ()
	{
		if(uiTexture != null)
		{
			Texture t = uiTexture.mainTexture;
			uiTexture.mainTexture = null;
			Resources.UnloadAsset(t);
		}
	}
}
