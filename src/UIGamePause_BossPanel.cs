/*
 * Fills the pause-time boss preview with the boss skill text and the full drop list from
 * GetAllBossDropItem. It shows raw counts with no multiplier and grants nothing. The panel is
 * activated last, whether or not any slot was filled.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIGamePause_BossPanel : MonoBehaviour {

	public GameObject Item1;
	public GameObject Item2;
	public GameObject Item3;
	public UILabel BossSkillDes;
	

	public void ShowThisPanel()
	{
		BossSkillDes.text = BossDataManager.Instance.GetBossSkillDes ();
		
		// Hiding every slot first means a shorter list than last time leaves no stale entry; each
		// slot needs children named Icon and Text.
		Item1.SetActive(false);
		Item2.SetActive(false);
		Item3.SetActive(false);
		
		List<BossDrop> bossDrops = BossDataManager.Instance.GetAllBossDropItem();
		// When the list is null or holds more than three entries, all slots stay hidden; otherwise
		// each drop fills the next slot.
		if (bossDrops != null && bossDrops.Count <= 3) {
			if (bossDrops.Count > 0) {
				Item1.SetActive(true);
				Item1.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[0].DropItemId);
				Item1.transform.FindChild("Text").GetComponent<UILabel>().text = bossDrops[0].DropItemNums.ToString();
			}
			
			if (bossDrops.Count > 1) {
				Item2.SetActive(true);
				Item2.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[1].DropItemId);
				Item2.transform.FindChild("Text").GetComponent<UILabel>().text = bossDrops[1].DropItemNums.ToString();
			}
			
			if (bossDrops.Count > 2) {
				Item3.SetActive(true);
				Item3.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = SpriteNameHelper.GetSpriteName(bossDrops[2].DropItemId);
				Item3.transform.FindChild("Text").GetComponent<UILabel>().text = bossDrops[2].DropItemNums.ToString();
			}
		}

		gameObject.SetActive(true);
	}
}
