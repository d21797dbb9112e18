/*
 * Lifts the listed objects by 0.5 units when TurningManager starts an uphill curve and lowers them
 * again when the curve ends. The executed flag pairs each lowering with an earlier lift, so
 * objects are never lowered without having been raised first.
 */
using System;
using System.Collections;
using UnityEngine;

public class BendOffsetAdjustment : MonoBehaviour
{
    internal bool executed;
    public UnityEngine.GameObject[] objects;

    private void Awake()
    {
        // The events are reached through the TurningManager type, so OnDestroy must remove these
        // handlers. Removing a new delegate with the same target and method matches the one added
        // here.
        TurningManager.OnStartCurve += new TurningManager.GenericDelegate(this.OnStartCurve);
        TurningManager.OnEndCurve += new TurningManager.GenericDelegate(this.OnEndCurve);
    }

    private void OnDestroy()
    {
        TurningManager.OnStartCurve -= new TurningManager.GenericDelegate(this.OnStartCurve);
        TurningManager.OnEndCurve -= new TurningManager.GenericDelegate(this.OnEndCurve);
    }

    private System.Collections.IEnumerator OnCurveEnd()
    {
        // Waits one frame before checking the flag, then moves each object down 0.5 units over 0.5
        // s.
        yield return null;
        if (this.executed)
        {
            int i = 0;
            while (i < this.objects.Length)
            {
                iTween.MoveBy(this.objects[i], new Vector3(0f, -0.5f, 0f), 0.5f);
                i++;
            }
            this.executed = false;
        }
    }

    private System.Collections.IEnumerator OnCurveStart()
    {
        // Waits one frame, then reads TurningManager's action and sign. Only a Hill action with a
        // positive sign raises the objects.
        yield return null;
        if ((TurningManager.action == TurningManager.CurrentAction.Hill) && (TurningManager.sign > 0f))
        {
            int i = 0;
            while (i < this.objects.Length)
            {
                iTween.MoveBy(this.objects[i], new Vector3(0f, 0.5f, 0f), 0.5f);
                i++;
            }
            this.executed = true;
        }
    }

    public void OnEndCurve(object sender, EventArgs args)
    {
        // Any exception from starting the coroutine is swallowed.
        try
        {
            base.StartCoroutine(this.OnCurveEnd());
        }
        catch (Exception)
        {
        }
    }

    public void OnStartCurve(object sender, EventArgs args)
    {
        // Unity's overloaded equality makes this false once the component has been destroyed.
        if (this != null)
        {
            base.StartCoroutine(this.OnCurveStart());
        }
    }
}
