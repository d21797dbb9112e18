/*
 * Handles footstep animation events. Each call plays a footstep sound and starts a dust puff at
 * the foot given by its argument. Each foot alternates between two particle helpers so a new puff
 * doesn't cut off the last one.
 */
using UnityEngine;

public class BossSounds : MonoBehaviour {
    public AudioSource idleAudioSource;

    public ParticleHelper dustPoofParticlesLeft;
    public ParticleHelper dustPoofParticlesLeft2;
    public ParticleHelper dustPoofParticlesRight;
    public ParticleHelper dustPoofParticlesRight2;
    public ParticleSystem particlePrefab;

    public Transform bossBearObject;

    private bool r2;
    private bool l2;

    private string[] sound_footstep = new string[] {
        "Sounds/Game/SndGame_bear_boss_footstep1",
    };

    private Vector3 localPosRightFoot = new Vector3(1.2f, -2.0f, 1.72f);
    private Vector3 localPosLeftFoot = new Vector3(-1.2f, -2.0f, 1.72f);
    /// <summary>
    /// An argument of 0 means the left foot and anything else the right. Starting with l2 false,
    /// left steps go Left, Left2, Left and so on, and the right foot works the same way with r2.
    /// Reset restarts each helper before it plays.
    /// </summary>
    public void OnFootstep(int zeroMeansLeft)
    {
        SoundManager.instance.PlaySoundFromResources(sound_footstep, idleAudioSource, true, 1.0f, true, false, 1.0f);

        if (zeroMeansLeft == 0)
        {
            if (l2)
            {
                l2 = false;
                dustPoofParticlesLeft2.Reset();
                dustPoofParticlesLeft2.ActivateAndPlay();
            }
            else
            {
                l2 = true;
                dustPoofParticlesLeft.Reset();
                dustPoofParticlesLeft.ActivateAndPlay();
            }
        }
        else
        {
            if (r2)
            {
                r2 = false;
                dustPoofParticlesRight2.Reset();
                dustPoofParticlesRight2.ActivateAndPlay();
            }
            else
            {
                r2 = true;
                dustPoofParticlesRight.Reset();
                dustPoofParticlesRight.ActivateAndPlay();
            }
        }
    }
}
