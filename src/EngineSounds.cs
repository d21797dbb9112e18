using UnityEngine;

/// <summary>
/// Engine loops of an enemy vehicle; they are registered with the SoundManager while running so
/// that a pause mutes them.
/// </summary>
public class EngineSounds : MonoBehaviour
{
	public AudioSource[] engineSources = new AudioSource[0];

	public void Activate()
	{
		foreach (AudioSource source in engineSources)
		{
			if (source != null && !source.isPlaying)
			{
				source.loop = true;
				source.Play();
				SoundManager.instance.RegisterSourceForPause(source);
			}
		}
	}

	public void Deactivate()
	{
		foreach (AudioSource source in engineSources)
		{
			if (source != null)
			{
				source.Stop();
				SoundManager.instance.UnRegisterSourceForPause(source);
			}
		}
	}
}
