/*
 * Each time the object is enabled, shows its sprite if its sale section has a sale, or if the
 * starter bundle flag is set and the bundle should display.
 */
using UnityEngine;

public class SaleIcon : MonoBehaviour {

	public string saleSectionName; // exposed field with the key
	public bool showOnStarterBundleAvailable;

	private UISprite saleSprite;

	void Awake() {
		saleSprite = this.GetComponent<UISprite> ();
	}

	/// <summary>
	/// OnEnable can turn the sprite on but never off. With no StoreManager instance, the sprite
	/// keeps its earlier state.
	/// </summary>
	void OnEnable(){

		if (saleSprite == null) {
			saleSprite = this.GetComponent<UISprite>();
		}

		if (StoreManager.instance != null) {
			saleSprite.enabled = FetchPrices.SectionHasSale(saleSectionName);
		}

		bool shouldShowStarterBundle = StarterBundleTimeTracker.ShouldDisplay();
		if (showOnStarterBundleAvailable && shouldShowStarterBundle) {
			saleSprite.enabled = true;
		}
	}
}
