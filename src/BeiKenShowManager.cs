/*
 * Keeps a static reference to the last instance that ran Awake, returned by GetInstance, and hides
 * beiKenNode on wake; ShowBeiKenAction does nothing and GetActionName returns "xiuxian" for every
 * type.
 */
using UnityEngine;
public class BeiKenShowManager : MonoBehaviour
{
    private static BeiKenShowManager m_instance;
	private GameObject beiKenNode;
	private Animation beiKenAnimation;
	public bool		 beStartShow = false;
	public bool baShowed = false;
	private ParticleSystem bgPartic;
	public static BeiKenShowManager GetInstance()
	{
		return m_instance;
	}
	// Use this for initialization
	void Awake () {
		m_instance = this;
		NGUITools.SetActive(beiKenNode,false);
		
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShowBeiKenAction(BeiKenActionType type)
	{
	}
	
	private string GetActionName(BeiKenActionType type)
	{
		return "xiuxian";
	}
	
}
