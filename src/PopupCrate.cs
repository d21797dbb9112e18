/*
 * Shows a crate as one plain renderer, then swaps it for an exploding model with a smash sound and
 * a delayed award sound. Awake sets the static instance and hides the crate, and Start rebuilds
 * the exploder so Explode can run.
 */
using UnityEngine;

public class PopupCrate : MonoBehaviour 
{
	public ModelExploder exploder;
	public Renderer nonExplodeRenderer;
	
	public static PopupCrate instance;
	
	private void Awake()
	{
		instance = this;
		
		nonExplodeRenderer.enabled = false;
	}
	
	private void Start()
	{
		exploder.Reconstruct();
	}
	
	public void Show()
	{
		nonExplodeRenderer.enabled = true;
	}
	
	public void Explode()
	{
		nonExplodeRenderer.enabled = false;
		
		exploder.Explode();
		
		SoundManager.instance.PlaySoundFromResources("Sounds/Game/SndGame_crate_smash1", audio, true, 1f, true);
		SoundManager.instance.PlaySoundFromResourcesDelayed("Sounds/GUI/SndGUI_crate_award", null, 0.5f);
	}
}
