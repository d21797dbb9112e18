using UnityEngine;

/*
 * Preview
 * ~Preview module which handles previewing items to the user, to ensure they like it.
 * */
public abstract class Preview : MonoBehaviour
{
	public StoreManager storeManager;	
	/// <summary>
	/// Called by StoreManager.PreviewItem on the Preview on the same GameObject.
	/// </summary>
	public abstract void ItemSelected(StoreItem item);
	
	public abstract void Clear();	
	public abstract void DestroyPreview();
}
