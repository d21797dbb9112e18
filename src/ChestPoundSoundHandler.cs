/*
 * Plays one of three grunt sounds on idleAudioSource when the chest-pound animation event fires.
 */
using UnityEngine;

public class ChestPoundSoundHandler : MonoBehaviour {
    public AudioSource idleAudioSource;
    private string[] sound_bear_chest_pound = new string[] {
        "Sounds/Game/SndGame_bear_grunt1",
        "Sounds/Game/SndGame_bear_grunt2",
        "Sounds/Game/SndGame_bear_grunt3"
    };

    public void OnChestPoundAnimation() {
        SoundManager.instance.PlaySoundFromResources(sound_bear_chest_pound, idleAudioSource, true, 1.0f, true, true, 1.0f);
    }

    /// <summary>
    /// Returns a random element. An empty array throws, because Range(0, 0) gives index 0.
    /// </summary>
    private string Rnd(string[] arry) {
        return arry[Random.Range(0, arry.Length)];
    }
}
