/*
 * Runs the world select panel for a default and an Egypt scene. Show loads the two button textures
 * and sends BringIn; Hide sends BringOut. UpdateButtons, run on enable, on show and after a
 * purchase, swaps the unlock price for play icons once the Egypt key exists, and marks the current
 * scene as selected. Choosing Egypt without the key asks to buy it with Bucks; a purchase deducts
 * the price, then sets and saves the key. SetScene fades to black and rebuilds road, enemies,
 * truck and fog for a new scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WorldSelectPanel : MonoBehaviour
{
	/// <summary>
	/// The key's presence, not its value, marks Egypt as bought; UpdateButtons and SelectEgypt test
	/// only HasKey.
	/// </summary>
	static public string EGYPT_BOUGHT_PARAM = "BGHT_EGYPT";
	public TweenColor fadeToBlack;
	public UILabel loadingText;
	
	public UISprite unlockSprite;
	public UISprite unlockSprite2;
	public UILabel unlockPrice;
	
	public UITexture buttonDefault;
	public UITexture buttonEgypt;
	
	public UISprite playSprite1;
	public UISprite playSprite2;
	
	public UISprite egyptSelectedSprite;
	public UISprite defaultSelectedSprite;
	
	private void Awake()
	{
		// The fade overlay's collider stays off until SetScene enables it during a scene change.
		fadeToBlack.collider.enabled = false;
		loadingText.text = string.Empty;
	}
	
	void Start()
	{
		// The price is truncated to an int for display, the same value PurchaseEgyptNow charges.
		unlockPrice.text = ( (int)GameParameters.egyptPrice ).ToString();
	}
	
	public void Show()
	{
		LoadButtonTextures();
		
		// DontRequireReceiver lets the panel run even with no component handling BringIn.
		gameObject.SendMessage("BringIn", gameObject, SendMessageOptions.DontRequireReceiver);
		UpdateButtons();
	}
	
	public void Hide()
	{
		UnloadButtonTextures();
		
		gameObject.SendMessage("BringOut", gameObject, SendMessageOptions.DontRequireReceiver);
	}
	
	void OnEnable()
	{
		UpdateButtons();
	}
	
	private void UpdateButtons()
	{
		// The bought state hides all price elements and shows the play icons.
		if (unlockSprite != null && KeychainPrefs.HasKey(EGYPT_BOUGHT_PARAM))
		{
			unlockSprite.enabled = false;
			unlockSprite2.enabled = false;
			unlockPrice.enabled = false;
			if (playSprite1) playSprite1.enabled = true;
			if (playSprite2) playSprite2.enabled = true;
		}
		else
		{
			if (playSprite1) playSprite1.enabled = false;
			if (playSprite2) playSprite2.enabled = false;
		}
		
		// Any scene other than default, or no road manager at all, marks Egypt as selected.
		if (RoadTileManager.instance != null && RoadTileManager.instance.currentScene == "default")
		{
			defaultSelectedSprite.enabled = true;
			egyptSelectedSprite.enabled = false;
		}
		else
		{
			defaultSelectedSprite.enabled = false;
			egyptSelectedSprite.enabled = true;
		}
	}

    private void LoadButtonTextures()
    {
        if (buttonDefault != null)
		{
			buttonDefault.mainTexture = (Texture)Resources.Load("Textures/LevelSelect/LevelSelect_default", typeof(Texture));
		}
		
		if (buttonEgypt != null)
		{
			buttonEgypt.mainTexture = (Texture)Resources.Load("Textures/LevelSelect/LevelSelect_egypt", typeof(Texture));
		}
		
		// Refreshes the panel so the newly assigned textures are drawn.
		buttonDefault.panel.Refresh();
    }

    private void UnloadButtonTextures()
    {
    }

    private IEnumerator UnloadTexDelay()
    {
        yield return new WaitForSeconds(2);

        Texture tmpTex = null;

        if (buttonDefault != null)
        {
            tmpTex = buttonDefault.mainTexture;
            buttonDefault.mainTexture = null;

            Resources.UnloadAsset(tmpTex);
        }

        if (buttonEgypt != null)
        {
            tmpTex = buttonEgypt.mainTexture;
            buttonEgypt.mainTexture = null;

            Resources.UnloadAsset(tmpTex);
        }
    }
	
	private void SelectDefault()
	{
		Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_LevelSelect);
	}
	
	private void SelectEgypt()
	{
		if (KeychainPrefs.HasKey(EGYPT_BOUGHT_PARAM))
		{
			Singleton<SceneManager>.GetInstance.LoadToScene(SceneType.SceneType_LevelSelect);
		}
		else
		{
			// Yes runs the purchase; No has no callback.
			Dialog.Instance.ShowYesNo("Unlock Egypt", "Unlock Egypt Scene now for " + ( (int)GameParameters.egyptPrice ).ToString() + " rubies?", "Yes", "No", new System.Action(PurchaseEgyptNow), null, false);	
		}
	}
	
	private void PurchaseEgyptNow()
	{
		// Returns without charging when Bucks are short; a price of 50 with 40 Bucks buys nothing.
		if ((int)GameParameters.egyptPrice > InventoryManager.GetConsumableCount(InventoryManager.ComsumableType.Bucks))
			return;
		
		InventoryManager.instance.AddItemCount(InventoryManager.ComsumableType.Bucks, -(int)GameParameters.egyptPrice, InventoryManager.TransactionType.None, 0, string.Empty);
		KeychainPrefs.SetInt(EGYPT_BOUGHT_PARAM, 1);
		// Saving at once keeps the unlock even if the app stops before the next save.
		KeychainPrefs.Save();
		StatsTracking.logEvent("BoughtEgypt");
		
		UpdateButtons();
	}
	
	private IEnumerator SetScene(string sceneName)
	{
		// The same scene skips the fade and rebuild, yet still resumes play after a game over.
		if (RoadTileManager.instance.currentScene != sceneName)
		{
			fadeToBlack.collider.enabled = true;
			fadeToBlack.Play(true);
			
			PanelSlider slider = GetComponent<PanelSlider>();
			if (slider)
			{
				slider.BringOut();
			}
			
			// Waits out the fade so the rebuild happens behind a black screen.
			yield return new WaitForSeconds(fadeToBlack.duration);
			loadingText.text = "Travelling...";
			
			// The road scene is set first, then enemies, stats, truck, skybox and fog follow for
			// the new scene.
			RoadTileManager.instance.SetScene(sceneName);
			EnemyManager.instance.LoadBearsByWorld(sceneName);
			GameController.instance.ResetGameStats();
			Truck.instance.Reset();
			
			Truck.instance.SetupTruckModel();
			Truck.instance.SetupSkybox();
			
			RenderSettings.fogColor = RoadTileManager.instance.GetCurrentSceneInfo().fogColor;
			RhinoManager.instance.UpdateArmoredTruck();
			// Collecting and unloading unused assets frees what the previous scene left behind.
			GC.Collect();
			Resources.UnloadUnusedAssets();
			
			// A fixed two-second hold keeps the travelling text up before the fade back in.
			yield return new WaitForSeconds(2);
			
			loadingText.text = string.Empty;
			
			fadeToBlack.Play(false);
			fadeToBlack.collider.enabled = false;
		}
		
		if (Menu.instance != null && GameController.instance.isGameOverState )
		{
			Menu.instance.DoPlay();
		}
		
		UnloadButtonTextures();
	}
}
