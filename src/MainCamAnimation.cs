/*
 * Yaws the camera slightly when a turn starts and eases it back to zero when the turn ends, using
 * iTween tweens of 1.5 seconds.
 */
using UnityEngine;

public class MainCamAnimation : MonoBehaviour
{
    private int action;

    public void Start()
    {
    }

    public void OnTurnStart(object sender, System.EventArgs args)
    {
        // The sender carries the direction as a boxed int, and any other type makes the cast
        // throw; RotateBy amounts are fractions of a full turn, so 0.03 is 10.8 degrees, negative
        // for direction 1 and positive otherwise.
        int turnDirection = (int)sender;
        if (turnDirection == 1)
            iTween.RotateBy(base.gameObject, new Vector3(0f, -0.03f, 0f), 1.5f);
        else
            iTween.RotateBy(base.gameObject, new Vector3(0f, 0.03f, 0f), 1.5f);
    }

    public void OnTurnEnd(object sender, System.EventArgs args)
    {
        // Resets to zero rotation whatever the direction, so an end without a matching start still
        // straightens the camera.
        iTween.RotateTo(base.gameObject, new Vector3(0f, 0f, 0f), 1.5f);
    }
}
