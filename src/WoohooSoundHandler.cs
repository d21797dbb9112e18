/*
 * Plays a bear "woohoo" sound when OnWoohooAnimation is called, passing both clip paths and
 * idleAudioSource to SoundManager.PlaySoundFromResources.
 */
using UnityEngine;

public class WoohooSoundHandler : MonoBehaviour
{
	// --- Inspector Variables -----------------------------------------------

	public AudioSource idleAudioSource;

	// --- Sounds -----------------
	private string[] sound_bear_woohoo    = new string[]
    {
        "Sounds/Game/SndGame_bear_woohoo1",
		"Sounds/Game/SndGame_bear_woohoo2",
    };


	void Start ()
	{
	}

    public void OnWoohooAnimation()
    {
        SoundManager.instance.PlaySoundFromResources( sound_bear_woohoo, idleAudioSource );
    }

	private string Rnd(string[] arry)
	{
		return arry[Random.Range(0, arry.Length)];
	}

}
