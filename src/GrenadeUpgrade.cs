using UnityEngine;

/// <summary>
/// One weapon's upgrade: its store name and description, and a level bought with rubies. The weapon
/// picker takes the price and then counts the kills of that level in (Increment) until the next level
/// is reached. The kills are kept in KeychainPrefs; each multiplier table is read at the current
/// level, and a table left null leaves that stat alone.
/// </summary>
public class GrenadeUpgrade
{
	public GrenadeManager.GrenadeType grenadeType;
	public string grenadeName;
	public string grenadeDescription;
	/// <summary>
	/// Above zero the weapon is sold only once "Unlock" + grenadeType is saved.
	/// </summary>
	public int unlockPrice;
	/// <summary>
	/// Weapon whose saved kills this one shares; None uses its own.
	/// </summary>
	public GrenadeManager.GrenadeType sharesLevelWith = GrenadeManager.GrenadeType.None;

	/// <summary>
	/// Kills from each level to the next; its length is the top level.
	/// </summary>
	public int[] killsPerLevel = { 50, 100, 200, 300 };
	/// <summary>
	/// Rubies to buy the next level, by current level.
	/// </summary>
	public int[] upgradePrices = { 10, 20, 35, 50 };

	public float[] powerMultipliers;
	public float[] radiusMultipliers;
	/// <summary>
	/// Explosion size; null follows radiusMultipliers.
	/// </summary>
	public float[] visualRadiusMultipliers;
	public float[] critChances;
	/// <summary>
	/// Seconds taken off the reload time.
	/// </summary>
	public float[] reloadReductions;
	public int[] extraClusters;

	private string KillsKey
	{
		get { return "UpgradeKills" + (sharesLevelWith == GrenadeManager.GrenadeType.None ? grenadeType : sharesLevelWith); }
	}

	/// <summary>
	/// The level reached and the kills counted into it.
	/// </summary>
	private int GetLevel(out int killsIntoLevel)
	{
		killsIntoLevel = KeychainPrefs.GetInt(KillsKey, 0);
		int level = 0;
		while (level < killsPerLevel.Length && killsIntoLevel >= killsPerLevel[level])
		{
			killsIntoLevel -= killsPerLevel[level];
			level++;
		}
		return level;
	}

	public int GetCurrentLevel()
	{
		int kills;
		return GetLevel(out kills);
	}

	public bool IsMaxLevel()
	{
		return GetCurrentLevel() >= killsPerLevel.Length;
	}

	/// <summary>
	/// Kills still missing to the next level; 0 at the top level.
	/// </summary>
	public int KillsNeededToLevel()
	{
		int kills;
		int level = GetLevel(out kills);
		return level < killsPerLevel.Length ? killsPerLevel[level] - kills : 0;
	}

	/// <summary>
	/// How far the kills are into the current level, 0..1; 1 at the top level.
	/// </summary>
	public float GetLevelProgress()
	{
		int kills;
		int level = GetLevel(out kills);
		return level < killsPerLevel.Length ? (float)kills / killsPerLevel[level] : 1f;
	}

	public int GetUpgradePrice()
	{
		int level = GetCurrentLevel();
		return level < killsPerLevel.Length ? upgradePrices[Mathf.Min(level, upgradePrices.Length - 1)] : 0;
	}

	/// <summary>
	/// Adds one kill; a level reached is saved at once. Does nothing at the top level.
	/// </summary>
	public void Increment()
	{
		int kills;
		int level = GetLevel(out kills);
		if (level >= killsPerLevel.Length)
		{
			return;
		}
		KeychainPrefs.SetInt(KillsKey, KeychainPrefs.GetInt(KillsKey, 0) + 1);
		if (kills + 1 >= killsPerLevel[level])
		{
			KeychainPrefs.Save();
		}
	}

	public void ResetLevel()
	{
		KeychainPrefs.DeleteKey(KillsKey);
	}

	private T AtLevel<T>(T[] values, T none)
	{
		return values == null || values.Length == 0 ? none : values[Mathf.Min(GetCurrentLevel(), values.Length - 1)];
	}

	public float GetPowerMultiplier()
	{
		return AtLevel(powerMultipliers, 1f);
	}

	public float GetRadiusMultiplier()
	{
		return AtLevel(radiusMultipliers, 1f);
	}

	public float GetVisualRadiusMultiplier()
	{
		return AtLevel(visualRadiusMultipliers ?? radiusMultipliers, 1f);
	}

	public float GetCritChance()
	{
		return AtLevel(critChances, 0f);
	}

	public float GetReduceReloadTimeBy()
	{
		return AtLevel(reloadReductions, 0f);
	}

	public int GetExtraClusters()
	{
		return AtLevel(extraClusters, 0);
	}
}
