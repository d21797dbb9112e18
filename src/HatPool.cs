using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the riders' accessories and the extra bears that stack on bikes. Its children are the
/// pool: accessories are named after their HatType, extra bears carry EnemyExtraBikeBear. Anything
/// handed out is reparented by its user and comes back under this object when returned.
/// </summary>
public class HatPool : MonoBehaviour
{
	public enum HatType
	{
		None,
		Anubis,
		BikerShades,
		BlackSwanMask,
		CheerleaderBraceletL,
		CheerleaderBraceletR,
		CheerleaderHair,
		CowboyHat,
		Feather,
		GangsterHat,
		Hook,
		LumberJack,
		Mobster,
		Mohawk,
		OutbackHat,
		PandaHat,
		PandaNecklace,
		Pharaoh,
		RoadWarriorShoulderL,
		RoadWarriorShoulderR,
	}

	public static HatPool instance;

	private Dictionary<HatType, List<Transform>> freeHats = new Dictionary<HatType, List<Transform>>();
	private Dictionary<HatType, Transform> hatTemplates = new Dictionary<HatType, Transform>();
	private Dictionary<Transform, HatType> hatTypes = new Dictionary<Transform, HatType>();
	private List<EnemyExtraBikeBear> extraBears = new List<EnemyExtraBikeBear>();

	void Awake()
	{
		instance = this;
		foreach (Transform child in transform)
		{
			EnemyExtraBikeBear bear = child.GetComponent<EnemyExtraBikeBear>();
			if (bear != null)
			{
				extraBears.Add(bear);
				continue;
			}
			string typeName = child.name.Replace("(Clone)", string.Empty).Trim();
			if (System.Enum.IsDefined(typeof(HatType), typeName))
			{
				HatType type = (HatType)System.Enum.Parse(typeof(HatType), typeName);
				if (!hatTemplates.ContainsKey(type))
				{
					hatTemplates.Add(type, child);
				}
				ReturnHat(child, type);
			}
		}
	}

	/// <summary>
	/// Hands out a free accessory of the type, copying one when all are in use; null for None or an
	/// accessory the pool does not hold.
	/// </summary>
	public Transform GetSpecificHat(HatType headAccessory)
	{
		List<Transform> free;
		Transform hat = null;
		if (freeHats.TryGetValue(headAccessory, out free) && free.Count > 0)
		{
			hat = free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		else if (hatTemplates.ContainsKey(headAccessory))
		{
			hat = ((GameObject)Instantiate(hatTemplates[headAccessory].gameObject)).transform;
			hat.parent = transform;
			hatTypes[hat] = headAccessory;
		}
		if (hat != null)
		{
			hat.gameObject.SetActive(true);
		}
		return hat;
	}

	/// <summary>
	/// Takes an accessory back and hides it until it is handed out again.
	/// </summary>
	public void ReturnHat(Transform myHat)
	{
		HatType type;
		if (myHat != null && hatTypes.TryGetValue(myHat, out type))
		{
			ReturnHat(myHat, type);
		}
	}

	/// <summary>
	/// An extra bear that is parked here and not riding a bike, or null when all are out.
	/// </summary>
	public EnemyExtraBikeBear GetExtraBear()
	{
		foreach (EnemyExtraBikeBear bear in extraBears)
		{
			if (bear != null && bear.transform.parent == transform)
			{
				bear.gameObject.SetActive(true);
				return bear;
			}
		}
		return null;
	}

	private void ReturnHat(Transform hat, HatType type)
	{
		hatTypes[hat] = type;
		if (!freeHats.ContainsKey(type))
		{
			freeHats.Add(type, new List<Transform>());
		}
		if (!freeHats[type].Contains(hat))
		{
			freeHats[type].Add(hat);
		}
		hat.gameObject.SetActive(false);
	}
}
