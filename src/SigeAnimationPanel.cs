using System.Collections;
using UnityEngine;

/// <summary>
/// Four-panel comic (sige) shown frame by frame when the panel opens; a tap moves on to the next
/// frame. IsPlaySigeAimation stays true until the last frame is done and the panel hides.
/// </summary>
public class SigeAnimationPanel : MonoBehaviour
{
	public GameObject[] frames;
	public float frameTime = 2f;

	bool playing;
	bool skip;

	public bool IsPlaySigeAimation
	{
		get { return playing; }
	}

	void Awake()
	{
		playing = frames != null && frames.Length > 0;
	}

	void OnEnable()
	{
		if (playing)
		{
			StartCoroutine(Play());
		}
	}

	IEnumerator Play()
	{
		foreach (GameObject frame in frames)
		{
			frame.SetActive(false);
		}
		foreach (GameObject frame in frames)
		{
			frame.SetActive(true);
			skip = false;
			float end = Time.time + frameTime;
			while (!skip && Time.time < end)
			{
				yield return null;
			}
		}
		playing = false;
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		skip = true;
	}
}
