/*
 * Per-slide data for OpeningAnimation: a showTime, 3 by default.
 */
using UnityEngine;

public class OpeningAnimationItem : MonoBehaviour
{
    public float showTime = 3;
}
