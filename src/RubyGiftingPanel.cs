/*
 * Opens an options panel through the base OK dialog with a Close button and no handler; FbLogout
 * hides the logout button when one is assigned.
 */
using UnityEngine;

public class RubyGiftingPanel : Dialog {

    public GameObject fbLogoutButton;

    public void Show() {
        base.ShowOk("Options", string.Empty, "Close", null, false);

        RefreshFBLogout();
        
    }

    public void CloseOnBack() {
        base.OkClicked();
    }

    public void FbLogout() {
        if (this.fbLogoutButton != null) {
            NGUITools.SetActive(this.fbLogoutButton, false);
        }
    }

    private void RefreshFBLogout() {
    }
}
