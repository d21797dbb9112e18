/*
 * Builds one fixed table of every weapon's upgrade when the static instance is created, and hands
 * entries out by GrenadeType. Each level is worked out from kills saved in KeychainPrefs, so this
 * class keeps no level state; ResetAllUpgrades clears those saves.
 */
using System.Collections.Generic;

/// <summary>
/// The upgrade of every weapon, by GrenadeType; the levels themselves are saved by each
/// GrenadeUpgrade.
/// </summary>
public class GrenadeUpgradeManager
{
	/// <summary>
	/// Shared by the weapons that never level: with no entries GetLevel returns 0, IsMaxLevel is
	/// already true, and Increment does nothing.
	/// </summary>
	private static readonly int[] noLevels = new int[0];
	/// <summary>
	/// One factor per level 0 to 4, matching the four default killsPerLevel steps; a Wrench at
	/// level 2 hits with 1.3 times the power. Several upgrades hold this same array, so changing an
	/// element changes them all.
	/// </summary>
	private static readonly float[] raise = { 1f, 1.15f, 1.3f, 1.5f, 1.75f };

	// Declared after the tables above, which the constructor reads.
	public static GrenadeUpgradeManager instance = new GrenadeUpgradeManager();

	private Dictionary<GrenadeManager.GrenadeType, GrenadeUpgrade> upgrades = new Dictionary<GrenadeManager.GrenadeType, GrenadeUpgrade>();

	public GrenadeUpgradeManager()
	{
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Basketball, grenadeName = "篮球", grenadeDescription = "免费无限使用，砸中熊熊就能把它撞下摩托。", killsPerLevel = noLevels });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Wrench, grenadeName = "花盆", grenadeDescription = "沉甸甸的花盆，砸得又准又狠。升级提升威力。", powerMultipliers = raise });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Molotov, grenadeName = "BBQ燃烧瓶", grenadeDescription = "落地燃起一片火海。升级扩大火焰范围。", radiusMultipliers = raise });
		// At level 3, for example, the bomb splits into three more pieces than at level 0.
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Bombs, grenadeName = "铁皮炸弹", grenadeDescription = "在空中裂成几颗小炸弹。升级增加小炸弹的数量。", extraClusters = new int[] { 0, 1, 2, 3, 4 } });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.TNTs, grenadeName = "TNT炸弹", grenadeDescription = "威力巨大的炸药，一炸一大片。升级扩大爆炸范围。", radiusMultipliers = raise });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Grenades, grenadeName = "暴击电视", grenadeDescription = "炸飞熊熊时有机会暴击掉落更多金币。升级提高暴击几率。", critChances = new float[] { 0.1f, 0.15f, 0.2f, 0.25f, 0.3f } });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Nuke, grenadeName = "导弹", grenadeDescription = "从天而降，清空整条公路。升级提升威力和暴击几率。", powerMultipliers = raise, critChances = new float[] { 0f, 0.05f, 0.1f, 0.15f, 0.2f } });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Haybale, grenadeName = "保龄球", grenadeDescription = "沿着公路滚过去，撞飞一串熊熊。升级后能多撞几只。", powerMultipliers = raise });
		// KillsKey uses the Haybale key, so kills from either weapon count for both.
		// ResetAllUpgrades then deletes that key twice, which does no harm.
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.FlameBale, grenadeName = "火焰保龄球", grenadeDescription = "燃烧的保龄球，滚到哪里烧到哪里。与保龄球共用升级。", sharesLevelWith = GrenadeManager.GrenadeType.Haybale, powerMultipliers = raise });
		// Darts and Plunger are the only entries with an unlock price.
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Darts, grenadeName = "美梦针头", grenadeDescription = "一针让熊熊睡着。升级缩短装填时间。", unlockPrice = 30, reloadReductions = new float[] { 0f, 0.1f, 0.2f, 0.3f, 0.35f } });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Plunger, grenadeName = "马桶搋子", grenadeDescription = "吸在熊熊脸上，让它看不见路。升级提升威力。", unlockPrice = 30, powerMultipliers = raise });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.NinjaStar, grenadeName = "爆炸忍者镖", grenadeDescription = "命中后爆炸的飞镖。升级扩大爆炸范围。", radiusMultipliers = raise });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.Mallet, grenadeName = "咕叽玩具锤", grenadeDescription = "把敲熊的锤子换成超级大锤。", killsPerLevel = noLevels });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.RepairKit, grenadeName = "医疗箱", grenadeDescription = "立刻修好卡车。", killsPerLevel = noLevels });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.ElectFence, grenadeName = "电网防护", grenadeDescription = "卡车四周通上电网，靠近的熊熊都会被电飞。", killsPerLevel = noLevels });
		Add(new GrenadeUpgrade { grenadeType = GrenadeManager.GrenadeType.BossNuke, grenadeName = "核弹", grenadeDescription = "对首领造成毁灭性打击。", killsPerLevel = noLevels });
	}

	private void Add(GrenadeUpgrade upgrade)
	{
		// Dictionary.Add throws on a duplicate key, so each GrenadeType may be listed only once.
		upgrades.Add(upgrade.grenadeType, upgrade);
	}

	/// <summary>
	/// Null for a type that has no upgrade.
	/// </summary>
	public GrenadeUpgrade GetGrenadeUpgrade(GrenadeManager.GrenadeType grenadeType)
	{
		GrenadeUpgrade upgrade;
		// When the lookup fails, TryGetValue leaves upgrade null, and that is the value returned.
		upgrades.TryGetValue(grenadeType, out upgrade);
		return upgrade;
	}

	/// <summary>
	/// Puts every weapon back to level 0.
	/// </summary>
	public void ResetAllUpgrades()
	{
		foreach (GrenadeUpgrade upgrade in upgrades.Values)
		{
			upgrade.ResetLevel();
		}
		// ResetLevel only deletes keys, so this single Save writes all the deletions at once.
		KeychainPrefs.Save();
	}
}
