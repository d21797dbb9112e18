/*
 * A Dialog subclass: Show opens an OK-only Options dialog, the back action closes it as OK, and
 * Logout shows a button-less notice before starting a brief logging coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class OptionsPanel : Dialog
{
    public GameObject fbLogoutButton;

    public void Show()
    {
        ShowOk("Options", string.Empty, "Close", null, false);
    }

    public void CloseOnBack()
    {
        OkClicked();
    }


    public void Logout()
    {
        UtilScript.Log("FBGiftingPanel.Logout()");
        Dialog.Instance.ShowNoButtons("Logging out", "Logging out...", true);

        base.StartCoroutine(OnLogout());
    }

    IEnumerator OnLogout()
    {
        UtilScript.Log("FBGiftingPanel.OnLogout()");
        yield return 1;
    }
}
