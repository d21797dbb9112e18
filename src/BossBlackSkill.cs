/*
 * Fades a black UI sprite in and back out for a boss skill, reached through a static instance that
 * each Awake overwrites.
 */
using UnityEngine;
using System.Collections;

public class BossBlackSkill : MonoBehaviour {
	public UISprite spriteBlack;
	static BossBlackSkill m_instance=null;

	public static BossBlackSkill GetInstance(){
		return m_instance;
	}
	// Use this for initialization
	void Awake () {
		m_instance = this;
	}
	
	public IEnumerator ShowSkill(){

		TweenAlpha.Begin(spriteBlack.gameObject,0.5f,1);

		// The 0.5 s fade-in ends within this 3.5 s wait, leaving the sprite fully opaque for about
		// 3 s before it fades out.
		yield return new WaitForSeconds(3.5f);

		TweenAlpha.Begin(spriteBlack.gameObject,0.5f,0);

	}

	public void HideThis(){
		this.gameObject.SetActive(false);
	}
}
