/*
 * Shows a fill sprite that drains over a cooldown period and sets isCoolingDown while it runs. A
 * timeOfLast of 0 means no cooldown has started, and the sprite stays hidden.
 */
using UnityEngine;

public class CooldownProgressBar : IgnoreTimeScale {
    [HideInInspector]
    public float timeOfLast;
    [HideInInspector]
    public float cooldownPeriod;
    private UISprite cooldownProgressBar;
    public bool isCoolingDown = false;

    void Awake() {
        cooldownProgressBar = GetComponent<UISprite>();
    }

    // Update is called once per frame
    void Update() {
        if (GrenadeManager.instance != null && timeOfLast > 0 && Time.time - timeOfLast < cooldownPeriod) {
            if (! cooldownProgressBar.enabled) {
                cooldownProgressBar.enabled = true;
            }
            // The fill is the remaining fraction, so 1 second into a 4-second cooldown gives 0.75.
            cooldownProgressBar.fillAmount = 1f - (Time.time - timeOfLast) / cooldownPeriod;
            isCoolingDown = true;
        } else {
            if (cooldownProgressBar.enabled) {
                cooldownProgressBar.enabled = false;
            }
            isCoolingDown = false;
        }
    }
}
