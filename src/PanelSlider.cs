using UnityEngine;

public class PanelSlider : MonoBehaviour {

    public UITweener slideInTween;

    public UITweener slideOutTween;

    public PanelSlider syncWith;

	[HideInInspector]
    public bool isIn;

    public bool shouldCheckAndroidBackButton;
	

	
	public void BringIn()
    {
        slideInTween.ResetToBeginning();
        slideInTween.Play(true);

		isIn = true;
    }

    public void BringOut()
    {
        slideOutTween.ResetToBeginning();
        slideOutTween.Play(true);

       isIn = false;
    }

    /// <summary>
    /// When synced, this panel moves opposite to the partner's current state rather than toggling
    /// its own.
    /// </summary>
    public void ToggleSlide()
    {
        bool desired = !isIn;
        if (syncWith != null)
            desired = !syncWith.isIn;

        if (desired)
            BringIn();
        else
            BringOut();
    }
    
	void FixedUpdate()
    {
        if (shouldCheckAndroidBackButton)
        {
            // Back acts on an unsynced panel that is in, or a synced panel that is out while its
            // partner is out too, which is when toggling moves it.
            if ((syncWith == null && isIn) ||
                (syncWith != null && !isIn && !syncWith.isIn))
            {
                if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape))
                {
					// Input.GetKey stays true while held, but a toggled panel no longer passes the
					// check above; the call also sets a short frame countdown in Menu.
					Menu.instance.JustClosedIAP();
                    ToggleSlide();
                }
            }
        }
    }
}
