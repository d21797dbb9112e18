/*
 * Plays one hammer swing at a world point, then hides itself and goes back to MalletManagerFix's
 * pool. Start sets and stores a rest pose of −30° about z and hides the mallet unless
 * leaveActiveOnStart is set. TurnOn shows it, and SwingMallet places it and runs the timed
 * StartSwing coroutine. The Default and Big types differ in when the hit sound and particles fire,
 * and Big also shakes the truck.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Ixlalio.Analytics;

public class Mallet : MonoBehaviour
{

    public Renderer myRenderer;
    public enum MalletType
    {
        Default, Big
    }
    private Quaternion initialRotation;
    private Vector3 initialPosition;
    private Vector3 initalRotEulers;
    private float timeDown;
    private float timeUp;

    public MalletType myType;

    Animation anim;
    public bool leaveActiveOnStart;
    public ParticleHelper hitParticlesHelper;
    public ParticleSystem hitParticles;

    /// <summary>
    /// Resource paths that SoundManager plays for the swing and the impact.
    /// </summary>
    public string[] sound_swings = new string[] { "Sounds/Game/SndGame_mallet_swing1", "Sounds/Game/SndGame_mallet_swing2" };
    public string[] sound_mallet_hit = new string[] { "Sounds/Game/SndGame_mallet_hit1" };

    private string animEquip = "Equip";

    private string animIdle = "idle";
    private string animHit = "hit";

    // Use this for initialization
    private void Start()
    {
        anim = GetComponentInChildren<Animation>();
        // The rest pose is forced to −30° about z before it is stored, so every reset returns to
        // that tilt whatever the prefab held.
        Quaternion qt = Quaternion.identity;
        qt.eulerAngles = new Vector3(0, 0, -30f);
        transform.localRotation = qt;
        initialRotation = transform.localRotation;
        initialPosition = transform.localPosition;
        initalRotEulers = new Vector3(initialRotation.eulerAngles.x, initialRotation.eulerAngles.y, initialRotation.eulerAngles.z);
        if (!leaveActiveOnStart)
        {
            ResetMallet();
        }
    }

    public void TurnOn()
    {
        myRenderer.enabled = true;
    }

    /// <summary>
    /// Restores the rest pose and hides the renderer. With putBACKinPool, the manager adds the
    /// mallet back to its free list, but only if the mallet's type matches the type in use.
    /// </summary>
    private void ResetMallet(bool putBACKinPool = false)
    {
        transform.localRotation = initialRotation;
        transform.localPosition = initialPosition;
        myRenderer.enabled = false;// make invisible
        if (putBACKinPool)
        {
            MalletManagerFix.instance.PutBackInPool(this); // return to the pool of available mallets
        }
    }

    public void SwingMallet(Vector3 target, float swingDowntime, float swingUptime)
    {
        timeDown = swingDowntime;
        timeUp = swingUptime;
        // Placement is in world space, but the rotation reset is local, relative to the manager
        // that parents each mallet.
        transform.position = target;
        transform.localRotation = initialRotation;
        StartCoroutine(StartSwing());
    }

    private IEnumerator StartSwing()
    {
        // hitting animation + explosion
        SoundManager.instance.PlaySoundFromResources(sound_swings, false, 1f, true);

        // Stopping and rewinding lets a reused mallet play the hit clip from its first frame.
        if (anim != null)
        {
            anim.Stop();
            anim.Rewind();
        }

       float   dur = AnimUtil.PlayAnimation(anim, animHit, true);
        // Events fall at fractions of the clip length dur: the shake and hit sound at 0.5, Big
        // particles at 0.7, and the return to the pool at 1.1. For example, a 0.6 s clip resets
        // after 0.66 s.
        yield return new WaitForSeconds(dur / 2f);
        if (myType == MalletType.Big && Truck.instance != null)
        {
            Truck.instance.QuickShake(.4f);
        }


        // ---------------------------------------------
        // ATTACK ACTION (when mallet hits the enemy)
        if (myType == MalletType.Default)
        {
            SoundManager.instance.PlaySoundFromResources(sound_mallet_hit);

            if (hitParticlesHelper != null)
            {
                hitParticlesHelper.ActivateAndPlay();
            }
            if (hitParticles != null)
            {
                hitParticles.Play();
            }
        }
        // ---------------------------------------------

        if (myType == MalletType.Big)
        {
            SoundManager.instance.PlaySoundFromResources(sound_mallet_hit);
        }
        yield return new WaitForSeconds(dur * .2f);    // wait for the rest of the swing down to finish

        // ---------------------------------------------
        // ATTACK ACTION (when mallet hits the enemy)
        if (myType == MalletType.Big)
        {
            if (hitParticlesHelper != null)
            {
                hitParticlesHelper.ActivateAndPlay();
            }
            if (hitParticles != null)
            {
                hitParticles.Play();
            }
        }
        // ---------------------------------------------
        yield return new WaitForSeconds(dur * .4f);    // wait for the rest of the swing down to finish


        ResetMallet(true);
    }

    private IEnumerator RecoilMallet()
    {
        Go.to(transform, timeUp, new TweenConfig().localRotation(initalRotEulers, false));
        yield return new WaitForSeconds(timeUp);
        ResetMallet(true);
        yield return null;
    }
}
