/*
 * A panel opened by Show and closed by CloseClicked; OfferClicked frees memory by unloading sounds
 * and unused assets and forcing a garbage collection.
 */
using UnityEngine;
using System;

public class OfferwallDialog : MonoBehaviour
{
    public GameObject videoButton;
    public GameObject offerButton;

    bool vidClicked = false;
    bool offerClicked = false;

    public void Show()
    {
        NGUITools.SetActive(gameObject, true);
    }

    void OfferClicked()
    {
        SoundManager.instance.ExplicitUnload();
        Resources.UnloadUnusedAssets();
        GC.Collect();
    }

    void VideoClicked()
    {

    }

    void CloseClicked()
    {
        NGUITools.SetActive(gameObject, false);
    }
}
