using UnityEngine;

/// <summary>
/// A shop popup (stamina, coins or diamonds). Each of its goods is a button that buys a count of
/// one consumable, paid with another consumable or, for real-money packs, through PaymentHelper.
/// Short of the price it calls OnNotEnough; after every change it reports the changed types to
/// OnNumChange. Closing it restores the time scale that a pause on opening replaced.
/// </summary>
public class ShopPanel : MonoBehaviour
{
	[System.Serializable]
	public class Goods
	{
		public GameObject button;
		public InventoryManager.ComsumableType type;
		public int count;
		public InventoryManager.ComsumableType priceType = InventoryManager.ComsumableType.Bucks;
		public int price;
		/// <summary>
		/// Billing product id of a real-money pack; 0 for goods paid with priceType.
		/// </summary>
		public int payId;
	}

	public Goods[] goods = new Goods[0];
	public GameObject btnClose;

	public bool beOpen;
	public System.Action OnNotEnough;
	public System.Action<InventoryManager.ComsumableType> OnNumChange;

	float timeScaleBeforeOpen = 1f;

	void Awake()
	{
		foreach (Goods g in goods)
		{
			UIEventListener.Get(g.button).onClick = delegate(GameObject go) { Buy(g); };
		}
		if (btnClose != null)
		{
			UIEventListener.Get(btnClose).onClick = delegate(GameObject go) { Close(); };
		}
	}

	void OnEnable()
	{
		timeScaleBeforeOpen = Time.timeScale;
	}

	void OnDisable()
	{
		if (Time.timeScale == 0f)
		{
			Time.timeScale = timeScaleBeforeOpen;
		}
	}

	public void Close()
	{
		beOpen = false;
		gameObject.SetActive(false);
	}

	void Buy(Goods g)
	{
		if (g.payId > 0)
		{
			PaymentHelper.Instance.PayPostFunc(g.payId, delegate { Grant(g, InventoryManager.TransactionType.IAP, 0); });
			return;
		}
		if (InventoryManager.GetConsumableCount(g.priceType) < g.price)
		{
			if (OnNotEnough != null)
			{
				OnNotEnough();
			}
			return;
		}
		InventoryManager.instance.AddItemCount(g.priceType, -g.price, InventoryManager.TransactionType.Spent, 0, string.Empty);
		Report(g.priceType);
		Grant(g, InventoryManager.TransactionType.Spent, g.price);
	}

	void Grant(Goods g, InventoryManager.TransactionType transactionType, int paid)
	{
		InventoryManager.instance.AddItemCount(g.type, g.count, transactionType, paid, string.Empty);
		Report(g.type);
	}

	void Report(InventoryManager.ComsumableType type)
	{
		if (OnNumChange != null)
		{
			OnNumChange(type);
		}
	}
}
