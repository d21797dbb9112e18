/************************************************************
功能
	挂在GUI中boss技能控制，单例   click数字按钮
*************************************************************/


using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BossNumSkill : MonoBehaviour
{
	//-----------------public-----------------
	public delegate void OnGameResultDelegate(bool beWin, int left);
	public OnGameResultDelegate OnGameResult;
	public List<UISprite> m_sprites;//按钮前景
	public List<UILabel> m_contents;//答题内容
	public UILabel m_lblTime;//答题时间

	public GameObject m_skillPanel;//整个答题面板

	public TweenScale m_TweenScale ;//缩放移动

	const int m_ResultNumCount = 4;

	//-----------------private-----------------
	static BossNumSkill m_instance;

	List<int> m_numlst = new List<int>();
	string prefix = "number_";

	int m_currentIndex;//记录对比回答次数
	List<int> m_contentResult;//记录答题对比结果


	Dictionary<GameObject ,int> m_btnObjs = new Dictionary<GameObject, int>();//记录GameObject 和数字对应关系
	
	float m_overTime = -1f;//技能倒计时结束时间轴
	
	bool m_beOver;//是否结束
	
	bool m_beCanUpdate;//是否可以刷新技能时间

	float m_lableScale = 1f;//数字大小
	int  ShowOrHide = -1;//-1 null  1-show 2-hide
	//-----------------------------------------
	public static BossNumSkill GetInstance()
	{
		return m_instance;
	}

	/// <summary>
	/// Fills m_numlst with 1 to 9 and copies it into m_contentResult, so both lists are
	/// permutations of the same nine numbers; SortNum relies on this, because each shown target
	/// then matches exactly one button.
	/// </summary>
	public BossNumSkill()
	{
		m_numlst.Add(1);
		m_numlst.Add(2);
		m_numlst.Add(3);
		m_numlst.Add(4);
		m_numlst.Add(5);
		m_numlst.Add(6);
		m_numlst.Add(7);
		m_numlst.Add(8);
		m_numlst.Add(9);
		m_contentResult =  new List<int>(m_numlst);
	}

	void Awake ()
	{
		m_instance = this;
		NGUITools.SetActive(m_instance.gameObject,false);
		EventDelegate.Add(m_TweenScale.onFinished,TweenFinish);
	}

	void SortNum()
	{
		m_btnObjs.Clear();

		//运行次数：五十次
		for(int count = 0;count < 50; count++)
		{
			// Each of the 50 passes swaps one random pair in each list independently;
			// Random.Range(0,9) on ints yields indexes 0 to 8.
			int rand = Random.Range(0,9);
			int rand1 = Random.Range(0,9);
			int data = m_numlst[rand];
			m_numlst[rand] = m_numlst[rand1];
			m_numlst[rand1] = data;

			rand = Random.Range(0,9);
			rand1 = Random.Range(0,9);
			data = m_contentResult[rand];
			m_contentResult[rand] = m_contentResult[rand1];
			m_contentResult[rand1] = data;
		}

		for(int i = 0 ; i < 9; i++)
		{
			// Button i shows sprite "number_" plus m_numlst[i] and is mapped to that number in
			// m_btnObjs, which OnClickBtn reads back.
			m_sprites[i].spriteName = prefix + m_numlst[i];

			GameObject btn = m_sprites[i].transform.parent.gameObject;
			UIEventListener.Get(btn).onClick = OnClickBtn;
			m_btnObjs[btn] = m_numlst[i];
			NGUITools.SetActive(btn,true);


		}

		//随机显示数字控件
		for(int i = 0 ; i < m_ResultNumCount; i++){
			NGUITools.SetActive(m_contents[i].gameObject,true);
			// Only the first m_ResultNumCount values of m_contentResult are shown, 60 apart at x =
			// -90, -30, 30 and 90.
			m_contents[i].gameObject.transform.localPosition = new Vector3(i*60 - 90, 155, -2);
			m_contents[i].gameObject.transform.localScale = new Vector3(m_lableScale,m_lableScale ,1);
			m_contents[i].text = m_contentResult[i].ToString();
			m_contents[i].color = Color.white;
		}
	}

	void Update ()
	{
		// Stays off until the show tween finishes and TweenShowFinish runs, so the clock does not
		// run while the panel scales in.
		if(!m_beCanUpdate)
			return;
		//倒计时
		float leftTime = m_overTime - Time.time;
		if(leftTime <= 0f)
		{
			leftTime = 0f;
			// m_beOver makes the timeout fire once: each unanswered target plays NumAttack and the
			// remaining count goes to BossDemage, e.g. with one answer given three targets animate
			// and 3 is reported. The "失败" label is then rewritten every frame.
			if(!m_beOver)
			{
				m_beOver = true;
				for(int i = m_currentIndex; i < m_ResultNumCount; i++)
				{
					StartCoroutine(NumAttack(m_contents[i].gameObject));
				}
				StartCoroutine(BossDemage(m_ResultNumCount - m_currentIndex));
			}

			m_lblTime.text = "失败";
			return;
		}
		
		m_lblTime.text = leftTime.ToString("0.0") + "秒";
	}

	#region Number and Attack
	/// <summary>
	/// Doubles the label over 0.5 s, then shrinks it to 0.3 while dropping it to (0, -390) with
	/// EaseIn, removes both tween components and hides the object, about 1.2 s in all.
	/// </summary>
	IEnumerator NumAttack(GameObject go)
	{
		Debug.Log(go.name);
		float scale = m_lableScale*2f;
		float dissScale = m_lableScale*0.3f;
		TweenScale.Begin(go, 0.5f, new Vector3(scale,scale,1));
		yield return new WaitForSeconds(0.6f);
		TweenScale ts = TweenScale.Begin(go, 0.5f, new Vector3(dissScale,dissScale,1));
		TweenPosition t = TweenPosition.Begin(go,0.5f,new Vector3(0,-390,2));
		t.method = UITweener.Method.EaseIn;
		yield return new WaitForSeconds(0.6f);
		Destroy(ts);
		Destroy(t);
		NGUITools.SetActive(go,false);
	}

	IEnumerator BossDemage(int demage)
	{
		// Reports the loss through OnGameResult after 1.1 s, while the target animations are
		// finishing.
		yield return new WaitForSeconds(1.1f);
		if(OnGameResult != null)
			OnGameResult(false,demage);
	}

	#endregion

	/// <summary>
	/// Wrong or unknown buttons do nothing: an unmapped object gets -1, which matches no target. A
	/// right click hides the button, turns the current target green and moves on; after the fourth
	/// the win is reported with 0 left.
	/// </summary>
	void OnClickBtn(GameObject go)
	{
		if(m_beOver)
			return;
		int num = -1;
		if(m_btnObjs.ContainsKey(go))
		{
			num = m_btnObjs[go];
		}

		if(num == m_contentResult[m_currentIndex])
		{
			NGUITools.SetActive(go,false);
			m_contents[m_currentIndex].color = Color.green;
			m_currentIndex++;
			if(m_currentIndex >= m_ResultNumCount && !m_beOver)
			{
				m_beOver = true;
				OnGameResult(true,m_ResultNumCount - m_currentIndex);
			}
		}
		Debug.Log(num);
	}

	public void Show()
	{
		// Resets round state before the panel reappears; the label shows the full BossNumSkillTime
		// until TweenShowFinish sets m_overTime.
		m_beCanUpdate = false;
		m_beOver = false;
		NGUITools.SetActive(gameObject,true);
		m_lblTime.text = SYNONIAGameParameters.BossNumSkillTime.ToString("0.0") + "秒";
		m_currentIndex = 0;
		SortNum();
		//开始显示
		m_skillPanel.transform.localScale = new Vector3(0.2f,0.2f,1);
		TweenScale ts = TweenScale.Begin(m_skillPanel,1f,Vector3.one);
		ts.method = UITweener.Method.BounceIn;
		ShowOrHide = 1;
		// Bomb launching stays off while the panel is up; Hide turns it back on.
		LaunchBombs.instance.beCanLaunched = false;
	}

	void TweenShowFinish()
	{
		m_overTime = Time.time + SYNONIAGameParameters.BossNumSkillTime;
		m_beCanUpdate = true;
	}
	
	public void Hide()
	{
		//开始隐藏
		m_skillPanel.transform.localScale = new Vector3(1,1,1);
		TweenScale ts = TweenScale.Begin(m_skillPanel,0.2f,new Vector3(0.2f,0.2f,1));
		ts.method = UITweener.Method.Linear;
		ShowOrHide = 2;
		LaunchBombs.instance.beCanLaunched = true;
	}


	void TweenHideFinish()
	{
		NGUITools.SetActive(gameObject,false);
	}
	
	/// <summary>
	/// Runs when m_TweenScale reports finished; ShowOrHide tells whether that was the show or the
	/// hide tween, and resetting it to -1 makes any later finish do nothing.
	/// </summary>
	public void TweenFinish()
	{
		if (ShowOrHide == 1)
		{
			TweenShowFinish();
		}
		else if (ShowOrHide == 2)
		{
			TweenHideFinish();
		}
		ShowOrHide = -1;
	}
}
