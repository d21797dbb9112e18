using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A weighted table of outcomes: Roll picks one with chance weight / total weight. The entries
/// added by the initialiser are defaults; the settings may replace them under the key with a list
/// of [weight, outcome] pairs. The last outcome is the table's last entry (the top prize).
/// </summary>
public class CloudDiceRoll<T> : IEnumerable
{
	string key;
	bool loaded;
	List<float> weights = new List<float>();
	List<T> outcomes = new List<T>();

	public CloudDiceRoll(string key)
	{
		this.key = key;
	}

	public List<T> Outcomes
	{
		get
		{
			Load();
			return outcomes;
		}
	}

	public void Add(float weight, T outcome)
	{
		weights.Add(weight);
		outcomes.Add(outcome);
	}

	public T Roll()
	{
		Load();
		float total = 0f;
		foreach (float w in weights)
		{
			total += w;
		}
		float pick = UnityEngine.Random.value * total;
		for (int i = 0; i < outcomes.Count; i++)
		{
			pick -= weights[i];
			if (pick < 0f)
			{
				return outcomes[i];
			}
		}
		return GetLastOutcome();
	}

	public T GetLastOutcome()
	{
		Load();
		return outcomes.Count > 0 ? outcomes[outcomes.Count - 1] : default(T);
	}

	public U GetLastOutcome<U>()
	{
		object value = NumberConverter.Convert(GetLastOutcome(), typeof(U));
		return value != null ? (U)value : default(U);
	}

	public IEnumerator GetEnumerator()
	{
		return Outcomes.GetEnumerator();
	}

	void Load()
	{
		if (loaded)
		{
			return;
		}
		loaded = true;
		List<object> table = FetchSettings.GetInstance.GetRawSetting(key, null) as List<object>;
		if (table == null)
		{
			return;
		}
		List<float> newWeights = new List<float>();
		List<T> newOutcomes = new List<T>();
		foreach (object entry in table)
		{
			List<object> pair = entry as List<object>;
			object weight = pair != null && pair.Count == 2 ? NumberConverter.Convert(pair[0], typeof(float)) : null;
			object outcome = weight != null ? NumberConverter.Convert(pair[1], typeof(T)) : null;
			if (outcome == null)
			{
				UtilScript.LogError("Setting " + key + " holds a bad entry; keeping the built-in table");
				return;
			}
			newWeights.Add((float)weight);
			newOutcomes.Add((T)outcome);
		}
		weights = newWeights;
		outcomes = newOutcomes;
	}
}
