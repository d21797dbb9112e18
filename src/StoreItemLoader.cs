/*
 * Loads every StoreItem asset from the Resources folders "Products" and "ProductBundles" into a
 * static list that GetStoreItems returns. The first instance to awake loads and sorts the list
 * once, and later instances destroy their GameObject before loading.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreItemLoader : MonoBehaviour
{
	public static StoreItemLoader instance;


	private static bool isDefaultBundleLoaded = false;

	/// <summary>
	/// 是否正在加载
	/// </summary>
	private static bool isLoading = false;

	private static List<StoreItem> storeItems = new List<StoreItem>();

	void Awake()
	{
		if (instance != null)
		{
            Destroy(gameObject);
            return;
		}
        DontDestroyOnLoad(this);
        instance = this;

		LoadFromResources();
	}

	public List<StoreItem> GetStoreItems()
	{
		// Returns null while a load is in progress, so callers must handle null.
		if (isLoading)
		{
			return null;
		}

		return storeItems;
	}

	void LoadFromResources()
	{
		isLoading = true;
		if (isDefaultBundleLoaded == false)
		{
			Object[] items = Resources.LoadAll("Products", typeof(StoreItem));
			foreach (Object item in items)
			{
				storeItems.Add((StoreItem)item);
			}
            //bundle

            Object[] bundles = Resources.LoadAll("ProductBundles", typeof(StoreItem));
            foreach (Object item in bundles)
            {
                storeItems.Add((StoreItem)item);
            }
			// List.Sort uses StoreItem's default comparer, which throws InvalidOperationException
			// unless StoreItem is comparable.
			storeItems.Sort();
			isDefaultBundleLoaded = true;
		}
		isLoading = false;
	}

	void OnDisable()
	{
		// Clears the loading flag so that GetStoreItems does not keep returning null after a
		// disable.
		isLoading = false;
	}
}
