/*
 * Keeps a panel's GameObject active state matched to a stored visibility flag. Show and Hide set
 * the flag, toggle activation through NGUITools, then notify listeners, and OnEnable reapplies the
 * flag.
 */
using UnityEngine;

public class UIPanelHelper : MonoBehaviour
{
    /// <summary>
    /// Starts as a no-op so Show and Hide can invoke it without a null check.
    /// </summary>
    public System.Action<bool> visibilityChanged = visible => { };

    public bool panelVisible = true;

    public static UIPanelHelper FindMine(GameObject gameObject)
    {
        // Lets child objects find the enclosing panel by searching upward.
        return NGUITools.FindInParents<UIPanelHelper>(gameObject);
    }

    public virtual void Hide()
    {
        panelVisible = false;
        NGUITools.SetActive(gameObject, false);
        visibilityChanged(false);
    }

    public virtual void Show()
    {
        panelVisible = true;
        NGUITools.SetActive(gameObject, true);
        visibilityChanged(true);
    }

    public bool IsVisible {
        get {
            return panelVisible;
        }
    }
    
    protected virtual void OnEnable()
    {
        // If something enables a panel whose flag says hidden, this deactivates it again.
        if (!panelVisible)
        {
            NGUITools.SetActive(gameObject, false);
        } else {
            NGUITools.SetActive(gameObject, true);
        }
    }
}
