/*
 * Exposes two calls that play a forward tween and a go-back tween, each on its own UIPlayTween.
 */
using UnityEngine;

public class MainMenuTween : MonoBehaviour {


    public UIPlayTween thisPlayTween;
    public UIPlayTween goBackTween;

    public void PlayeTween()
    {
        thisPlayTween.Play(true);
    }

    public void Playagin()
    {
        goBackTween.Play(true);
    }
}
