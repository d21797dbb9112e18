/*
 * Pops up a boss skill name sprite: ShowSkillName restarts the Show coroutine, which picks the
 * sprite by boss type, scales it in with a bounce, holds it, scales it out and then hides the
 * sprite object.
 */
using UnityEngine;
using System.Collections;

class BossSkillNameShowManager : MonoBehaviour
{

	public UISprite sprite_SkillName;
	static BossSkillNameShowManager m_instance;

	public static BossSkillNameShowManager GetInstance()
	{
		return m_instance;
	}
	
	void Awake()
	{
		m_instance = this;
	}

	// Use this for initialization
	void Start () 
	{
	}

	public void ShowSkillName(BossType type) {
		// A new name cuts the showing one short, so its timer cannot hide the new name early.
		StopCoroutine("Show");
		StartCoroutine("Show", type);
	}

	IEnumerator Show(BossType type)
	{
		// The enum value picks the sprite; a type whose value is 3 uses "bossskill_3".
		string spriteName = "bossskill_" + (int)type;
		sprite_SkillName.spriteName = spriteName;
		sprite_SkillName.transform.localScale = new Vector3(0.1f,0.1f,1);
		NGUITools.SetActive(gameObject,true);

		TweenScale ts = TweenScale.Begin(sprite_SkillName.gameObject,0.4f,new Vector3(1f,1f,1));
		ts.method = UITweener.Method.BounceIn;
		// The 4 s wait starts with the 0.4 s pop-in, so the name stays at full size for about 3.6
		// s.
		yield return new WaitForSeconds(4f);
		ts =  TweenScale.Begin(sprite_SkillName.gameObject,0.2f,new Vector3(0.1f,0.1f,1));
		ts.method = UITweener.Method.Linear;
		yield return new WaitForSeconds(0.2f);
		NGUITools.SetActive(sprite_SkillName.gameObject,false);
	}
}
