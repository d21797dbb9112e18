/*
 * Maps a stored numeric setting onto a UISlider and back. Load, run from Awake, reads the value
 * from PlayerPrefs under prefPrefix plus settingName and sets the slider's 0-to-1 position.
 * OnSliderChange turns a position back into a value in the configured range and shows it in
 * valueLabel. Reset restores the defaults without saving, and ApplyChanges stores the current
 * value and writes it by reflection into the field named parameterName on the type named
 * className. useFloats picks the float or the int fields throughout.
 */
using UnityEngine;

public class SliderWidget : MonoBehaviour 
{
	// Unity Funcs
	void Awake()
	{
		Load();
	}


	// Methods
	void Load()
	{
		slider = GetComponent<UISlider>();
		
		if(useFloats)
		{
			currFloatValue = PlayerPrefs.GetFloat(prefPrefix + settingName, defaultFloat);
			// Normalises into 0 to 1: with minFloat 0, maxFloat 2 and a stored 0.5, the slider
			// sits at 0.25.
			slider.sliderValue = (currFloatValue - minFloat) / (maxFloat - minFloat);
		}
		else
		{
			currIntValue = PlayerPrefs.GetInt(prefPrefix + settingName, defaultInt);
			// The float casts keep the division from truncating: a stored 3 with range 0 to 10
			// gives 0.3, not 0.
			slider.sliderValue = (float)(currIntValue - minInt) / (float)(maxInt - minInt);
		}
		
		slider.ForceUpdate();
	}
	
	public void Reset()
	{
		slider = GetComponent<UISlider>();
		
		if(useFloats)
		{
			currFloatValue = defaultFloat;
			slider.sliderValue = (currFloatValue - minFloat) / (maxFloat - minFloat);
		}
		else
		{
			currIntValue = defaultInt;
			slider.sliderValue = (float)(currIntValue - minInt) / (float)(maxInt - minInt);
		}
		
		slider.ForceUpdate();
	}
	
	void OnSliderChange(float v)
	{		
		if(useFloats)
		{
			currFloatValue = ((maxFloat - minFloat) * v) + minFloat;
			valueLabel.text = currFloatValue.ToString("0.0");
		}
		else // use ints
		{
			// The cast truncates, so with range 0 to 10 a position of 0.37 gives 3.7 and keeps 3.
			currIntValue = (int)(((maxInt - minInt) * v) + minInt);
			valueLabel.text = currIntValue.ToString("0.0");
		}
	}
	
	public void ApplyChanges()
	{
		if(useFloats)
		{
			PlayerPrefs.SetFloat(prefPrefix + settingName, currFloatValue);
			
			System.Type type = System.Type.GetType(className);
			if(type != null)
			{
				System.Reflection.FieldInfo info = type.GetField(parameterName);
				
				if(info != null)
				{
					// The null target means the field is treated as a static one.
					info.SetValue(null, currFloatValue);
				}
				else
				{
					Debug.LogWarning("Couldn't find field for parameter " + parameterName + " on class " + className);
				}
			}
			else
			{
				Debug.LogWarning("Couldn't find type for class " + className);
			}
		}
		else
		{
			PlayerPrefs.SetInt(prefPrefix + settingName, currIntValue);
			
			System.Type type = System.Type.GetType(className);
			Debug.Log("Set field " + parameterName + " on class " + className);
			if(type != null)
			{
				System.Reflection.FieldInfo info = type.GetField(parameterName);
				if(info != null)
				{
					info.SetValue(null, currIntValue);
				}
				else
				{
					Debug.LogWarning("Couldn't find field for parameter " + parameterName + " on class " + className);
				}
			}
			else
			{
				Debug.LogWarning("Couldn't find type for class " + className);
			}
		}
	}
	
	public string settingName = "SettingNameNotSet";
	public string className;
	public string parameterName;
	
	public float minFloat;
	public float maxFloat = 1f;
	public float currFloatValue ;
	
	public int minInt;
	public int maxInt = 10;
	public int currIntValue;
	
	public bool useFloats;
	
	public float defaultFloat;
	public int defaultInt;
	
	UISlider slider;
	public UILabel valueLabel;
	
	string prefPrefix = "qx";
}
