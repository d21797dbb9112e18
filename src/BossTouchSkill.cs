/************************************************************
功能
	挂在GUI中boss技能控制，单例   触控上下左右
*************************************************************/


using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BossTouchSkill : MonoBehaviour
{
	const int m_lableScale = 1;//item的大小
	const int m_ResultNumCount = 4;

	public delegate void OnTouchSkillResultDelegate(bool beWin, int left);
	public OnTouchSkillResultDelegate OnGameResult;


	static BossTouchSkill m_instance;

	/// <summary>
	/// Holds one swipe direction code (0 to 3) per arrow for the round, in the order the arrows
	/// must be answered.
	/// </summary>
	List<int> m_lstResult = new List<int>();//记录答题
	int m_currentIndex;//记录stap

	public List<UISprite> lstSprite;
	List<UITweener> lstTween = new List<UITweener>();

	//touch
	Vector2 formerTouchPosition;
	/// <summary>
	/// -1 means no gesture is being tracked; any other value means a start position is stored in
	/// formerTouchPosition.
	/// </summary>
	int figureId;

	//------------game list---------
	public GameObject m_skillPanel;//整个答题面板

	public UILabel m_lblTime;

	bool m_beCanUpdate;//是否可以刷新技能时间

	float m_overTime;//技能倒计时结束时间轴

	bool m_beOver;//是否结束
	//----------------

	public TweenScale mTweenScale ;//for 缩放

	int ShowOrHidden = -1;

	public static BossTouchSkill GetInstance()
	{
		return m_instance;
	}

	void Awake()
	{
		m_instance = this;
		EventDelegate.Add(mTweenScale.onFinished,TweenFinish);
		NGUITools.SetActive(gameObject,false);

	}
	
	// Update is called once per frame
	void Update ()
	{

		// Countdown and input both wait until the show tween finishes and TweenShowFinish sets
		// m_overTime.
		if(!m_beCanUpdate)
			return;
		//倒计时
		float leftTime = m_overTime - Time.time;
		if(leftTime <= 0f)
		{
			leftTime = 0f;
			// The timeout fires once: arrows not yet swiped play NumAttack and the count left,
			// e.g. 4 - 1 = 3 after one right swipe, goes to BossDemage.
			if(!m_beOver)
			{
				m_beOver = true;
				for(int i = m_currentIndex; i < m_ResultNumCount; i++)
				{
					StartCoroutine(NumAttack(lstSprite[i].gameObject));
				}
				StartCoroutine(BossDemage(m_ResultNumCount - m_currentIndex));
			}
			
			m_lblTime.text = "0秒";
			return;
		}
		
		m_lblTime.text = leftTime.ToString("0.0") + "秒";

		// After a win or loss input is ignored, though the time label keeps updating.
		if(m_beOver)
			return;

		#region iOS or Android  can touch win
		//判断平台
		if(!Application.isEditor && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
		{
			// On device builds the first touch is tracked: its start is stored when it appears,
			// and when it ends or is canceled the offset from that start is judged as one swipe.
			// In the editor and on other platforms the mouse does the same from button down to
			// button up.
			if(figureId == -1 && Input.touchCount > 0)
			{
				figureId = Input.touches[0].fingerId;
				formerTouchPosition = Input.touches[0].position;
			}
			else if(figureId != -1 && Input.touchCount <= 0)
			{
				figureId = -1;
			}
			else if(figureId != -1 && Input.touchCount > 0)
			{
				if(Input.touches[0].phase == TouchPhase.Ended || Input.touches[0].phase == TouchPhase.Canceled)
				{
					figureId = -1;
					
					//判断
					Vector2 off = Input.touches[0].position - formerTouchPosition;
					

					DealTouchMove(off);
					
					
					
				}
			}
		}
		else
		{
			if(Input.GetMouseButtonDown(0))
			{
				figureId = 1;
				formerTouchPosition = Input.mousePosition;
			}
			else if(figureId != -1 && Input.GetMouseButtonUp(0))
			{
				figureId = -1;

				//判断
				Vector2 off = new Vector2(Input.mousePosition.x,Input.mousePosition.y) - formerTouchPosition;
				DealTouchMove(off);
			}
		}
		#endregion
	}

	#region show result and attak monster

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
		yield return new WaitForSeconds(1.1f);
		if(OnGameResult != null)
			OnGameResult(false,demage);
	}
	#endregion

	/// <summary>
	/// A swipe that does not match the current arrow is ignored with no penalty; a match fades the
	/// arrow and advances, and reaching four reports a win with 0 left.
	/// </summary>
	void DealTouchMove(Vector2 off)
	{
		int result = m_lstResult[m_currentIndex];

		//判断是否点对
		if (result == GetDic(off))
        {
            DispearItem(lstSprite[m_currentIndex].gameObject);
			m_currentIndex ++;
			Debug.Log("Success");
			
			//if win
			if(m_currentIndex >=  m_ResultNumCount && !m_beOver)
			{
				m_beOver = true;
				if(OnGameResult != null) OnGameResult(true,m_ResultNumCount - m_currentIndex);
			}
		}
	}

	/// <summary>
	/// The larger axis decides, ties go to the vertical branch, and the move must exceed 50 pixels
	/// on it: right 3, left 2, up 0, down 1, otherwise -1, which matches no arrow. For example
	/// (120, 30) gives 3, while (30, 40) gives -1.
	/// </summary>
	int GetDic(Vector2 off)
	{

		//判断上下
		if(Mathf.Abs(off.x) > Mathf.Abs(off.y))
		{
			if(off.x > 50)
			{
				return 3;
			}
			else if(off.x < -50)
			{
				return 2;
			}
		}
		else
		{
			if(off.y > 50)
			{
				return 0;
			}
			else if(off.y < -50)
			{
				return 1;
			}
		}

		return -1;
	}

	#region show item with ani and Demage

	public void DispearItem(GameObject go)
	{
		// Fades the sprite to alpha 0 over 0.5 s; the tween is kept so ShowSkill can destroy it
		// next round.
		TweenAlpha ta = TweenAlpha.Begin(go,0.5f,0);
		lstTween.Add(ta);

	}
	#endregion

	public void ShowSkill()
	{
		m_beCanUpdate = false;
		m_beOver = false;
		NGUITools.SetActive(gameObject,true);
		LaunchBombs.instance.beCanLaunched = false;

		m_lblTime.text = SYNONIAGameParameters.BossTouchSkillTime.ToString("0.0") + "秒";
		m_currentIndex = 0;
		figureId = -1;
		RerSetSprites();
		//开始显示
		m_skillPanel.transform.localScale = new Vector3(0.2f,0.2f,1);
		TweenScale ts = TweenScale.Begin(m_skillPanel,1f,Vector3.one);
		ts.method = UITweener.Method.BounceIn;
		ShowOrHidden = 1;

		// Old fade tweens are destroyed after RerSetSprites restores alpha 1, so none of them
		// keeps working on the reused sprites.
		foreach(UITweener item in lstTween)
			Destroy(item);
		lstTween.Clear();
		// TouchParSparkFag is raised while the skill runs and cleared again in Hide.
		GrenadeManager.instance.TouchParSparkFag = true;
	}
	
	public void Hide()
	{
		//开始隐藏
		m_skillPanel.transform.localScale = new Vector3(1,1,1);
		TweenScale ts = TweenScale.Begin(m_skillPanel,0.2f,new Vector3(0.2f,0.2f,1));
		ts.method = UITweener.Method.Linear;
		ShowOrHidden = 2;

		LaunchBombs.instance.beCanLaunched = true;
		GrenadeManager.instance.TouchParSparkFag = false;
	}
	
	void TweenHideFinish()
	{
		NGUITools.SetActive(gameObject,false);
	}

	void TweenShowFinish()
	{
		m_overTime = Time.time + SYNONIAGameParameters.BossTouchSkillTime;
		m_beCanUpdate = true;
	}
	
	void RerSetSprites()
	{
		m_lstResult.Clear();
		for(int i = 0 ; i < m_ResultNumCount; i++)
		{
			// Random.Range(0,4) on ints gives 0 to 3; the arrows sit 90 apart at x = -132, -42, 48
			// and 138.
			int type = Random.Range(0,4);
			m_lstResult.Add(type);
			lstSprite[i].alpha = 1f;
			//scale
			lstSprite[i].gameObject.transform.localScale = new Vector3(m_lableScale,m_lableScale,1);
			//pos
			lstSprite[i].gameObject.transform.localPosition = new Vector3(-132 + i * 90, 155, -1);
			//roation
			SetRoation(lstSprite[i].gameObject, type);
			lstSprite[i].gameObject.SetActive(true);

		}
	}

	/// <summary>
	/// Code 0 turns the arrow 180°, 1 leaves it at 0°, 2 turns it 270° and 3 turns it 90°; any
	/// other value leaves the rotation at zero.
	/// </summary>
	void SetRoation(GameObject go ,int dic)
	{
		Vector3 rot = Vector3.zero;
		//0 / 90 / 180 / 270
		switch(dic)
		{
		case 0: rot.z = 180; break;
		case 1: rot.z = 0; break;
		case 2: rot.z = 270; break;
		case 3: rot.z = 90; break;
		}
		go.transform.localRotation = Quaternion.Euler(rot);

	}
	
	/// <summary>
	/// Runs when mTweenScale finishes; ShowOrHidden says whether the show or the hide tween ended,
	/// and -1 afterwards makes stray finishes do nothing.
	/// </summary>
	public void TweenFinish()
	{
		if (ShowOrHidden == 1)
		{
			TweenShowFinish();
		}
		else if (ShowOrHidden == 2)
		{
			TweenHideFinish();
		}
		ShowOrHidden = -1;
	}
}
