/*
 * After a Yes on the confirmation dialog, resets every weapon upgrade through
 * GrenadeUpgradeManager; No does nothing.
 */
using UnityEngine;

public class ResetUpgradesButton : MonoBehaviour {

    void OnClick() {
        Dialog.Instance.ShowYesNo("Reset Upgrades?", "Do you wish to reset all your weapon upgrades?", "Yes", "No", delegate() {
            GrenadeUpgradeManager.instance.ResetAllUpgrades();
        }, delegate() { }, true);
    }

}
