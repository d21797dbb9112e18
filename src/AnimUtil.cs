/*
 * Static helpers that play, sample and stop clips on a legacy Animation component. Playback speed
 * is divided by GameController.timeScale. The play methods return the clip length so that the
 * Anim1ThenAnim2 coroutines can wait for the first clip before starting the second.
 */
using System;
using System.Collections;
using UnityEngine;

public class AnimUtil
{
    public static float PlayAnimation(Animation anim, string[] animNames, bool crossfade = true)
    {
        // Plays the single name that RandomUtil.Rnd returns from the array, at the default speed
        // of 1.
        return PlayAnimation(anim, RandomUtil.Rnd<string>(animNames), crossfade, 1f);
    }

    public static IEnumerator Anim1ThenAnim2(Animation anim, string animToPlay1, string animToPlay2, float waitBeforeIdle)
    {
        // The wait is the first clip's length plus waitBeforeIdle. For example, a 1.2 s clip with
        // 0.3 extra waits 1.5 s. A missing clip gives 0, so the second clip starts after only the
        // extra wait.
        yield return new WaitForSeconds(PlayAnimation(anim, animToPlay1, true) + waitBeforeIdle);
        PlayAnimation(anim, animToPlay2, true);
    }

    public static IEnumerator Anim1ThenAnim2(Animation anim, string[] animToPlay1, string[] animToPlay2, float waitBeforeIdle = 0f)
    {
        yield return new WaitForSeconds(PlayAnimation(anim, animToPlay1, true) + waitBeforeIdle);
        PlayAnimation(anim, animToPlay2, true);
    }

    public static float PlayAnimation(Animation anim, string animName, bool crossfade = true, float overrideSpeed = 1f)
    {
        if (anim == null)
        {
            Debug.LogError("Animation object is null, can't play animation");
            return 0f;
        }
        if ((anim != null) && (anim.GetClip(animName) != null))
        {
            // For example, overrideSpeed 1 with timeScale 2 gives a speed of 0.5.
            anim[animName].speed = overrideSpeed/GameController.timeScale;
            if (crossfade)
            {
                anim.CrossFade(animName);
            }
            else
            {
                anim.Play(animName);
            }
            // Returns the clip's own length, which is not adjusted by the speed set above.
            return anim.GetClip(animName).length;
        }
        return 0f;
    }

    public static void PlayAnimationAtRandomFrame(Animation anim, string animName)
    {
        if (anim == null)
        {
            Debug.LogError("Animation object is null, can't play animation");
        }
        else if ((anim != null) && (anim.GetClip(animName) != null))
        {
            anim[animName].speed = 1f/GameController.timeScale;
            anim.Play(animName);
            // Jumps to a random point within the clip so that several objects playing the same
            // clip fall out of step.
            anim[animName].time = UnityEngine.Random.Range(0f, anim[animName].length);
        }
        else if ((anim != null) && (anim.GetClip(animName) == null))
        {
            Debug.LogWarning(string.Concat(new object[] { "Could not find clip ", animName, " in animations on object ", anim.name }));
        }
    }

    public static float QueryAnimLength(Animation anim, string animName)
    {
        // Returns 0 for a null Animation or a missing clip, so callers can add the result without
        // checks.
        return ((((anim != null) && (anim.GetClip(animName) != null))) ? anim.GetClip(animName).length : 0f);
    }

    public static void StopAnimations(Animation anim)
    {
        // Stops all clips on the component, but only when something is playing.
        if ((anim != null) && anim.isPlaying)
        {
            anim.Stop();
        }
    }
}
