using UnityEngine;

/// <summary>
/// "Not enough diamonds" popup; its buy button opens the diamond shop, its close button hides it.
/// </summary>
public class UINoMoneyPanel : MonoBehaviour
{
	public static UINoMoneyPanel Instance;

	public GameObject btnBuy;
	public GameObject btnClose;
	public ShopPanel zuanShiShop;

	void Awake()
	{
		Instance = this;
		if (btnBuy != null)
		{
			UIEventListener.Get(btnBuy).onClick = OnClickBuy;
		}
		if (btnClose != null)
		{
			UIEventListener.Get(btnClose).onClick = delegate { Show(false); };
		}
		gameObject.SetActive(false);
	}

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	void OnClickBuy(GameObject go)
	{
		Show(false);
		if (zuanShiShop != null)
		{
			zuanShiShop.beOpen = true;
			zuanShiShop.gameObject.SetActive(true);
		}
	}
}
