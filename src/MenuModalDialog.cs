/*
 * Base for modal NGUI dialogs. They stay hidden until Show, can stop time, and on Dismiss restore
 * the time scale and UI focus captured at Show.
 */
using UnityEngine;

public abstract class MenuModalDialog : MonoBehaviour
{
    private float originalTimeScale;
    private bool showing;
    protected GameObject focusHistory;

    protected virtual void Awake()
    {
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Any activation not made through Show is undone at once.
    /// </summary>
    protected virtual void OnEnable()
    {
        if(!showing)
        {
            NGUITools.SetActive(gameObject, false);
        }
    }


    public virtual void Show(bool pause = true)
    {
        showing = true;
        // Captured before pausing, so that Dismiss can put it back.
        originalTimeScale = Time.timeScale;

        if(pause)
        {
            GameController.PauseTimeScale();
        }

        NGUITools.SetActive(gameObject, true);

        focusHistory = UICamera.selectedObject;
    }

    public virtual void Dismiss()
    {
        if(IsShowing())
        {
            NGUITools.SetActive(gameObject, false);

            showing = false;

            Time.timeScale = originalTimeScale;

            if(focusHistory != null)
            {
                UICamera.selectedObject = focusHistory;
            }
        }
    }

    public bool IsShowing()
    {
        return showing;
    }
}
