/*
 * Drives an on/off button for either music or sound effects, and shows the slash widget exactly
 * when that channel is off. Start and OnEnable read the current setting from SoundManager to set
 * the slash. OnClick flips the setting and the slash together, and for sound it also flips the
 * per-system sound switches.
 */
using UnityEngine;

public class ToggleMusic : MonoBehaviour {
    public enum ToggleType
    { 
        Music,
        Sounds
    }

    /// <summary>
    /// Enabled while the chosen channel is disabled, so it draws over the button as an off mark.
    /// </summary>
    public UIWidget  slash;

    public ToggleType myType;

	// Use this for initialization
	void Start () {
        InitButton();
	}

    /// <summary>
    /// Re-reads the setting each time the button reappears, because the setting may have changed
    /// while the button was hidden.
    /// </summary>
    void OnEnable()
    {
        InitButton();
    }

    /// <summary>
    /// Each button reads only its own setting, so a Music button never reflects the Sounds setting,
    /// and the reverse.
    /// </summary>
    void InitButton()
    {
        if (myType == ToggleType.Music)
        {
            if (SoundManager.instance.MusicEnabled()){
                slash.enabled = false;
            }
            else
            {
                slash.enabled = true;
            }
        }
        else
        { 
            if (SoundManager.instance.SoundEnabled()){
                slash.enabled = false;
            }else{
                slash.enabled = true;
            }
        }
    }

	/// <summary>
	/// The choice goes by the stored MusicEnabled or SoundEnabled setting, as the slash does.
	/// </summary>
	void OnClick () {
        if (myType == ToggleType.Music)
        {
            if (SoundManager.instance.MusicEnabled())
            {
                SoundManager.instance.SetMusicEnabled(false);
                slash.enabled = true;
				Debug.LogError("Turn music off!");
            }
            else
            {
                SoundManager.instance.SetMusicEnabled(true);
                slash.enabled = false;
				Debug.LogError("Turn music back on!");
            }
        }
        else
        {
            if (SoundManager.instance.SoundEnabled()){
                SoundManager.instance.SetSoundEnabled(false);
                slash.enabled = true;
					Debug.LogError("Turn sound off!");
                // Sound is also switched on the enemy, truck, grenade and electric fence
                // singletons, so storing the setting is not the whole effect; a null instance here
                // makes the click throw.
                EnemyManager.instance.EnableSounds(false);
                Truck.instance.EnableSounds(false);
                GrenadeManager.instance.EnableSounds(false);
                ElectricFence.instance.EnableSounds(false);
            }else{
                SoundManager.instance.SetSoundEnabled(true);
                slash.enabled = false;
					Debug.LogError("Turn sound back on!");
                EnemyManager.instance.EnableSounds(true);
                Truck.instance.EnableSounds(true);
                GrenadeManager.instance.EnableSounds(true);
                ElectricFence.instance.EnableSounds(true);
            }
        }
       
	}
}
