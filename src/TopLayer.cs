/*
 * Keeps two shop panels, shopZuanshi and shopJinBi. Opening either one hides the other if it was
 * open, sets its own beOpen flag and pauses the game's time scale. Awake hides both panels and
 * wires their callbacks, so a shortfall that shopJinBi reports switches to shopZuanshi.
 */
using UnityEngine;

public class TopLayer : MonoBehaviour {

    public ShopPanel shopZuanshi;
    public ShopPanel shopJinBi;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null before the layer wakes and after it is
	/// destroyed.
	/// </summary>
	public static TopLayer instance;
	void Awake () {
        NGUITools.SetActive(shopJinBi.gameObject, false);
        NGUITools.SetActive(shopZuanshi.gameObject, false);
        shopJinBi.OnNumChange = OnNumChange;
        shopJinBi.OnNotEnough = OnNotEnough;
        shopZuanshi.OnNumChange = OnNumChange;
		instance=this;
	}

    void OnNotEnough()
    {
        OnClickZuanshi();
    }

    void OnNumChange(InventoryManager.ComsumableType type)
    {
        int tili =InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Tili);
    }

    public void OnClickZuanshi()
    {
        if (shopJinBi.beOpen)
        {
            NGUITools.SetActive(shopJinBi.gameObject, false);
            shopJinBi.beOpen = false;
        }

        shopZuanshi.beOpen = true;
        NGUITools.SetActive(shopZuanshi.gameObject, true);
        GameController.PauseTimeScale();
    }

    public void OnClickJinBi()
    {
        if (shopZuanshi.beOpen)
        {
            NGUITools.SetActive(shopZuanshi.gameObject, false);
            shopZuanshi.beOpen = false;
        }
        shopJinBi.beOpen = true;
        NGUITools.SetActive(shopJinBi.gameObject, true);
        GameController.PauseTimeScale();
    }

	
	void Update () {
	
	}

	void OnDestroy()
	{
		instance = null;
	}
}
