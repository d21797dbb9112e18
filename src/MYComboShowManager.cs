/*
 * Plays particle effects for combos, bullseye hits and boss throws through a static instance
 * returned by GetInstance. That instance is set in Start and cleared in OnDestroy, so GetInstance
 * returns null before Start has run and after destruction. Each Show method stops its effect if it
 * is still playing and then plays it again, so repeated events restart it from the beginning.
 */
using UnityEngine;

public class MYComboShowManager : MonoBehaviour
{
    static MYComboShowManager m_instance;

    //1连击
    public ParticleSystem combo1; 

    //2连击
    public ParticleSystem combo2;  

    //命中靶心
    public ParticleSystem combo3;

    //Boss 投弹combo
    public ParticleSystem bossThrowCombo;

    //1连击2连击的显示材质
    public ParticleSystem comboMaterial1;
    public ParticleSystem comboMaterial2;

    public Texture2D defaultTex;

    public static MYComboShowManager GetInstance()
    {
        return m_instance;
    }

    void Start()
    {
        m_instance = this;
    }

	// Update is called once per frame
	void Update () {
	
	}

    void OnDestroy()
    {
        m_instance = null;
    }

    public void ShowBossThrowBombo()
    {
        // Clears the grenade manager's TouchParSparkFag before the effect plays.
        GrenadeManager.instance.TouchParSparkFag = false;

        if (bossThrowCombo.isPlaying)
        {
            bossThrowCombo.Stop(true);
        }
        bossThrowCombo.Play(true);
    }

    //命中靶心
    public void ShowBullseye()
    { 
        if(combo3.isPlaying)
        {
            combo3.Stop(true);
        }
        combo3.Play(true);
    }

    //连击
    public void ShowCombo(int level)
    {

        // Combo levels of 3 and above also notify missions through OnLianSha and show spree-kill
        // object 3.
        if (level > 2)
        {
            MissionManager.Singleton.BroadcastMessage("OnLianSha", level, SendMessageOptions.DontRequireReceiver);
        }

        if(level >= 3)
        {
            UISpreeKillManager.Instance.ShowSpreeKillObj(3); 
        }


        // Levels 3 to 5 use combo1 and levels 6 to 10 use combo2, each showing the texture
        // Combos/Combo<level>, or defaultTex when that cannot be loaded. For example, level 7 puts
        // Combos/Combo7 on comboMaterial2. Levels below 3 or above 10 play no combo particle.
        if (2 < level && level < 6)
        {
            Texture2D texture = (Texture2D)Resources.Load("Combos/Combo" + level.ToString(), typeof(Texture2D));
            if (texture == null)
            {
                texture = defaultTex;
            }
            comboMaterial1.renderer.material.mainTexture = texture;


            if (combo1.isPlaying)
            {
                combo1.Stop(true);
            }
            combo1.Play(true); 
        }
        else if (5 < level && level < 11)
        {
            Texture2D texture = (Texture2D)Resources.Load("Combos/Combo" + level.ToString(), typeof(Texture2D));
            if (texture == null)
            {
                texture = defaultTex;
            }
            comboMaterial2.renderer.material.mainTexture = texture;

            if (combo2.isPlaying)
            {
                combo2.Stop(true);
            }
            combo2.Play(true);
            combo2.Play(true);
        }

    }
}
