/*
 * Inspector data only: a caption, a validStreaker string, and active and inactive collection
 * textures.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {
	
	public string caption;
	public string validStreaker;
	public Texture2D collectionTexture;
	public Texture2D inactiveCollectionTexture;
}
