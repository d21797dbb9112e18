/*
 * Splits a 0..1 health fraction across heart sliders that each cover an equal share. Hearts below
 * the current one stay full, the current one fills in part, and those above are emptied.
 */
using UnityEngine;

public class HeartHealthMeter : MonoBehaviour {
	
	public UISlider[] heartContainers;
	
	void Start ()
	{
		ResetHearts();
	}
	
	public void ResetHearts()
	{
		foreach(UISlider heart in heartContainers)
		{
			heart.sliderValue = (1.0f);
		}
	}
	
	public void SetHealthPercent(float smallPercent)
	{
		ResetHearts();
		float percent = smallPercent * 100.0f;
		
		float valuePerHeartPercent = 100.0f / heartContainers.Length;
		
		// With 4 hearts and 0.6: 60 / 25 gives index 2, heart 3 empties, and heart 2 becomes (60 -
		// 50) / 25 = 0.4. At 1.0 the index equals the heart count, so every heart stays full.
		int heartIndex = (int) (percent / valuePerHeartPercent);
		
		//make sure I wasn't given a percentage that is too high
		if(heartIndex < heartContainers.Length)
		{
			for (int index = heartContainers.Length - 1; index > heartIndex; index--)
			{
				heartContainers[index].sliderValue = 0.0f;
			}
			
			heartContainers[heartIndex].sliderValue = ((percent - (heartIndex * valuePerHeartPercent) ) / valuePerHeartPercent);
		}
	}
}
