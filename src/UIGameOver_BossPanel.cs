/*
 * Shows the boss fight result. A loss shows only a failure caption. A win shows up to three drop
 * slots and then hands the drops to BossDataManager for the inventory. The caption is set and the
 * panel activated before the loss check, so both outcomes are displayed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIGameOver_BossPanel : MonoBehaviour {

	public GameObject Item1;
	public GameObject Item2;
	public GameObject Item3;

	public GameObject textObj;
	
	public void ShowThisPanel(bool win)
	{
		// Hidden first so that slots left active by an earlier showing do not linger; only the
		// branch matching the drop count turns any slot back on.
		Item1.SetActive(false);
		Item2.SetActive(false);
		Item3.SetActive(false);
		
		if (win)
			textObj.GetComponent<UILabel>().text = "BOSS掉落奖励：";
		else
			textObj.GetComponent<UILabel>().text = "挑战BOSS失败!";
		
		gameObject.SetActive(true);
		if (!win) 
			return;
		
		List<BossDrop> bossDrops = BossDataManager.Instance.GetBossDropItem();
		int DropRate = 1;//1：正常掉落，2：提高了掉落率
		// The labels show DropItemNums times DropRate, e.g. 5 shows as "10" when the stored flag
		// is 1; the list passed on below is the one read here, with no multiplier applied to it.
		if (KeychainPrefs.GetInt("SupperBossLevelBattle", 0) == 1)
			DropRate = 2;
		
		// One drop uses Item1, and two use Item2 and Item3 with Item1 hidden. Three drops use all
		// slots. Any other count, zero included, shows no slot but still reaches
		// SendBossDropItemToInventory.
		if (bossDrops.Count == 1) {
			Item1.SetActive(true);
			Item1.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[0].DropItemId);
			Item1.transform.FindChild("Text").GetComponent<UILabel>().text = (bossDrops[0].DropItemNums * DropRate).ToString();
		}
		else if (bossDrops.Count == 2) {
			Item2.SetActive(true);
			Item2.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[0].DropItemId);
			Item2.transform.FindChild("Text").GetComponent<UILabel>().text = (bossDrops[0].DropItemNums * DropRate).ToString();
			
			Item3.SetActive(true);
			Item3.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[1].DropItemId);
			Item3.transform.FindChild("Text").GetComponent<UILabel>().text = (bossDrops[1].DropItemNums * DropRate).ToString();
		}
		else if (bossDrops.Count == 3)
		{
			Item1.SetActive(true);
			Item1.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[0].DropItemId);
			Item1.transform.FindChild("Text").GetComponent<UILabel>().text = (bossDrops[0].DropItemNums * DropRate).ToString();
			
			Item2.SetActive(true);
			Item2.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[1].DropItemId);
			Item2.transform.FindChild("Text").GetComponent<UILabel>().text = (bossDrops[1].DropItemNums * DropRate).ToString();
			
			Item3.SetActive(true);
			Item3.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[2].DropItemId);
			Item3.transform.FindChild("Text").GetComponent<UILabel>().text = (bossDrops[2].DropItemNums * DropRate).ToString();
		}
		
		
		BossDataManager.Instance.SendBossDropItemToInventory (bossDrops);
	}
}
