/// <summary>
/// Tracks the player's selected skin and reads or adds skin-piece counts through InventoryManager.
/// Instance creates the object lazily and loads the saved id from KeychainPrefs. When that value is
/// zero or less, it falls back to Skin_1 and saves it. Setting CurrSelectSkin always writes through
/// to KeychainPrefs. SetPlayerSelectSkin accepts Skin_1 every time, even when it is already
/// selected. It accepts another skin when its piece count reaches thisSkinMaxNums (30 pieces
/// against 30 passes) and that skin isn't already selected. On success it raises
/// OnChangeSelectItemEvent and returns true. AddSkinData records each addition as a Skins
/// transaction.
/// </summary>
public class SkinDataManager {


    public delegate void OnChangeDataItem();

    // 委托方法
    public static event OnChangeDataItem OnChangeSelectItemEvent;

    private static SkinDataManager instance = null;

    // 当前默认选择Skin默认为躯干火焰
    private int currSelectSkin;
    
    /// <summary>
    /// 实例化皮肤数据管理类
    /// </summary>
    public static SkinDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SkinDataManager();
                instance.Init();
            }
            return instance;
        }
    }

    /// <summary>
    /// 初始化皮肤数据管理类
    /// </summary>
    private void Init()
    {
        //从本地获取SkinID
        // 获取本地记录的玩家得意选择的皮肤ID
        currSelectSkin = KeychainPrefs.GetInt("Player_SkinNumbers");
        if (currSelectSkin <= 0)
        {
            CurrSelectSkin = (int)GrenadeManager.GrenadeType.Skin_1;
        }
    }

    /// <summary>
    /// 获取或设置玩家当前选择的皮肤ID
    /// </summary>
    public int CurrSelectSkin
    {
        get { return currSelectSkin;  }
        set 
        { 
            currSelectSkin = value; 
            KeychainPrefs.SetInt("Player_SkinNumbers", currSelectSkin);
        }
    }

    /// <summary>
    /// 设置玩家皮肤类型
    /// </summary>
    /// <param name="type">选择的皮肤ID</param>
    /// <param name="thisSkinMaxNums">该皮肤集齐度</param>
    /// <returns></returns>
    public bool SetPlayerSelectSkin(GrenadeManager.GrenadeType type,int thisSkinMaxNums)
    {
        if (type == GrenadeManager.GrenadeType.Skin_1 ||
            ( GetSkinData(type) >= thisSkinMaxNums && (int)type != CurrSelectSkin))
        {
            CurrSelectSkin = (int)type;

            // 选择皮肤时，调用委托方法
            if (OnChangeSelectItemEvent != null)
            {
                OnChangeSelectItemEvent();
            }
            
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// 获取皮肤碎片数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetSkinData(GrenadeManager.GrenadeType type)
    {
        // 这个比较麻烦，通过数量来确定属性
        // 是InvenrotyManager中的方法
        return InventoryManager.GetConsumableCount(type); 
    }

    /// <summary>
    /// 增加皮肤碎片
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    /// <returns></returns>
    public void AddSkinData(GrenadeManager.GrenadeType type, int count,int vituralCurrency)
    {
        // 是InvenrotyManager中的方法
        InventoryManager.instance.AddItemCount(type, count, 
            InventoryManager.TransactionType.Skins, vituralCurrency);
    }

}
