/*
 * Tracks which in-app products the player owns and starts purchases for them. GetIAPID maps four
 * keys to product ids, and ownership is a PlayerPrefs int stored under that id, so it survives
 * restarts. Each Buy method checks ownership first, then hands the id, a price and text to the
 * IAPScript held by PluginManager. The outcome arrives later through PluginManager events that
 * Awake subscribes to, and a success or restore writes the flag via SetBuy and notifies
 * onPurchaseItemsSuccess. allGoods lists items not yet granted for CheckRights and SetRights, and
 * prices caches store prices for GetIAPPrice.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// eAll is pinned to -1, so eAct is 0 and the later members follow in order.
/// </summary>
public enum ItemType{ eAll = -1,eAct , eTrain, eCombineItem ,eRocket};

/// <summary>
/// One entry of allGoods, pairing an item category and index with a product id. InitGoods creates
/// it with isBuy false, and SetRights removes it when it is granted.
/// </summary>
public class Goods
{
	public ItemType type;
	public int itemIdx = -1;
	public string iapId = string.Empty;
	public bool isBuy = false;

	public Goods(ItemType type, int itemIdx, string iapId, bool isBuy)
	{
		this.type = type;
		this.itemIdx = itemIdx;
		this.iapId = iapId;
		this.isBuy = isBuy;
	}
}

public class IapManager : MonoBehaviour {
	private static IapManager _inst = null;

	public static IapManager instance
	{
		get
		{
			// AddComponent runs Awake at once, and Awake stores the new component in _inst, so the
			// next read returns that same object.
			if(_inst == null)
			{
				GameObject o = new GameObject("[IapManager]");
				return o.AddComponent<IapManager>() as IapManager;
			}
			return _inst;
		}
		set
		{
			_inst = value;
		}
	}


	public const string IAPID_SEASIDE = "IAPID_SEASIDE";
	public const string IAPID_SNOW = "IAPID_SNOW";
	public const string IAPID_ALLTRAIN = "IAPID_ALLTRAIN";
	public const string IAPID_NOADS = "IAPID_NOADS";
	private List<Goods> allGoods = new List<Goods>();
    public UnityAction onPurchaseItemsSuccess;
	/// <summary>
	/// Filled by OnIAPInfoGeted, keyed by the id the plugin reports; the dictionary is created in
	/// Awake.
	/// </summary>
	Dictionary<string, string> prices;

	public bool CheckADRights() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		if( IsBuy(iapId) ) {
			return true;
		} 
        return false;
		
	}


	/// <summary>
	/// Returns false while allGoods still holds an entry of this type whose itemIdx equals idx + 1,
	/// and true otherwise, including when the list has been emptied after a purchase. Example: idx
	/// 2 is compared against itemIdx 3.
	/// </summary>
	public bool CheckRights(ItemType type, int idx = -1) 
	{

		foreach (Goods goods in allGoods) 
		{
			if(goods.type == type && goods.itemIdx == idx + 1)
			{
				return false;
			}
		}
		return true;
		

	}

	public bool SetRights(ItemType type, int idx = -1) 
	{

		foreach (Goods goods in allGoods) 
		{
			if(goods.type == type && goods.itemIdx == idx + 1)
			{
				// Returning right after Remove keeps the foreach from moving on over the changed
				// list, which would throw.
				allGoods.Remove(goods);
				// Saves the grant under "<type>_<itemIdx>", for example "eTrain_3".
				PlayerPrefs.SetInt(type.ToString()+"_" + goods.itemIdx.ToString(), 1 );

				Debug.Log("SetRights for " + type.ToString()+"_" + goods.itemIdx.ToString());
				return true;
			}
		}
		return false;
	}

	public string GetIAPPrice(string iapKey)
	{
		string iapId = GetIAPID(iapKey);
		// Returns an empty string until the plugin has reported a price for this id.
		if (prices.ContainsKey(iapId))
		{
			return prices[iapId];
		}
		return "";
	}

	public string GetIAPID(string key)
	{
		string iapId = string.Empty;
		// Keys other than the four constants yield string.Empty.
		switch (key)
		{
			case IAPID_SEASIDE:
				iapId = "1";
			break;
			case IAPID_SNOW:
				iapId = "2";
			break;
			case IAPID_ALLTRAIN:
				iapId = "3";
			break;
			case IAPID_NOADS:
				iapId = "4";
			break;
			
			default:
				break;
		}
		return iapId;
	}

	public void GetIAPInfo()
	{
		PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_SEASIDE));
		PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_SNOW));
		PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_ALLTRAIN));
		PluginManager.Instance.iapPlugin.GetIAPInfoById(GetIAPID(IAPID_NOADS));
	}

	/// <summary>
	/// 漏单检测
	/// </summary>
	public void CheckIAP()
	{
		PluginManager.Instance.iapPlugin.CheckIAP();
	}

	/// <summary>
	/// 兑换码
	/// </summary>
	public void UseRedemptionCode(string code)
	{
		PluginManager.Instance.iapPlugin.UseRedemptionCode(code);
	}

	/// <summary>
	/// 复制到剪切板
	/// </summary>
	public void CopyToClip(string msg)
	{
		PluginManager.Instance.iapPlugin.CopyToClip(msg);
	}

	/// <summary>
	/// IOS的SWITCH
	/// </summary>
	public bool SwitchState(string switchName)
	{
		return PluginManager.Instance.iapPlugin.SwitchState(switchName);
	}

	/// <summary>
	/// IOS打开微信
	/// </summary>
	public bool GoWechat()
	{
		return PluginManager.Instance.iapPlugin.GoWechat();
	}
	


	public void BuyAll() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		// The ownership check stops a second purchase of an owned product from being started.
		// Success is recorded later in OnPurchaseSuccess, not here.
		if(IsBuy(iapId)) 
		{
			return;
		}
		PluginManager.Instance.iapPlugin.PurchaseById(iapId, SkuType.Managed, 1, "", "");
	}

	public void BuyItems() 
	{
	}

	public void BuySeaside() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		if(IsBuy(iapId)) 
		{
			return;
		}
		PluginManager.Instance.iapPlugin.PurchaseById(iapId, SkuType.Managed, 3, "解锁海边小城", "解锁海边小城");
	}
	public bool isBuySeaside() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		return IsBuy(iapId); 
	}

	public void BuySnow() 
	{
		string iapId = GetIAPID(IAPID_SNOW);
		if(IsBuy(iapId)) 
		{
			return;
		}
		PluginManager.Instance.iapPlugin.PurchaseById(iapId, SkuType.Managed, 3, "解锁雪山", "解锁雪山");
	}

	public bool isBuySnow() 
	{
		string iapId = GetIAPID(IAPID_SNOW);
		return IsBuy(iapId); 
	}

	public void BuyAllTrain() 
	{
		string iapId = GetIAPID(IAPID_ALLTRAIN);
		if(IsBuy(iapId)) 
		{
			return;
		}
		PluginManager.Instance.iapPlugin.PurchaseById(iapId, SkuType.Managed, 3, "解锁所有火车", "解锁所有火车");
	
	}
	public bool isBuyAllTrain() 
	{
		string iapId = GetIAPID(IAPID_ALLTRAIN);
		return IsBuy(iapId); 
	}

	public void BuyTransport() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		if(IsBuy(iapId)) 
		{
			return;
		}
		PluginManager.Instance.iapPlugin.PurchaseById(iapId, SkuType.Managed, 3, "解锁交通工具", "解锁交通工具模块");
	}
	public bool isBuyTransport() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		return IsBuy(iapId); 
	}

	public void BuyNoads() 
	{
		string iapId = GetIAPID(IAPID_NOADS);
		if(IsBuy(iapId)) 
		{
			return;
		}
		PluginManager.Instance.iapPlugin.PurchaseById(iapId, SkuType.Managed, 6, "移除强制广告", "付费6元移除强制广告");
	}
	public bool isBuyNoads() 
	{
		string iapId = GetIAPID(IAPID_NOADS);
		return IsBuy(iapId); 
	}

	public void Restore() {
		PluginManager.Instance.iapPlugin.RestoreAllPurchases();
	}

	void Awake() {
		// Keeps a single IapManager across scenes. A later copy destroys its own GameObject before
		// subscribing, so plugin events are not handled twice.
		if(_inst) {
			GameObject.Destroy(this.gameObject);
			return;
		}
		_inst = this;
		GameObject.DontDestroyOnLoad(this.gameObject);

		InitGoods();
		InitIapCallback();
		prices = new Dictionary<string, string>();
	}

	void InitGoods() 
	{
		string iapId = GetIAPID(IAPID_SEASIDE);
		 //所有需要的物品
		allGoods.Clear();

		// allGoods holds at most this one eAll entry, and only while the seaside id is not owned.
		if( !IsBuy(iapId) )
		{
			Goods goods = new Goods(ItemType.eAll, -1, GetIAPID(IAPID_SEASIDE), false); 
			allGoods.Add(goods);
		} 
		
	}

	private void InitIapCallback(){
        // Reading PluginManager.Instance creates the plugin host if none exists yet, so
        // subscribing here also brings it into being.
        PluginManager.Instance.OnIAPInfoGetedEvent += OnIAPInfoGeted;
        PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
        PluginManager.Instance.OnPurchaseFailedEvent += OnPurchaseFailed;
        PluginManager.Instance.OnRestoreFailedEvent += OnRestoreFailed;
        PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
        PluginManager.Instance.OnRestoreSuccessEvent += OnRestoreSuccess;
        PluginManager.Instance.OnRestoreCancelledEvent += OnRestoreCancelled;
        PluginManager.Instance.OnNoRestoreEvent += OnNoRestore;
        PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
        PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
        PluginManager.Instance.OnProductsNotReadyEvent += OnProductsNotReady;
		
	}

	bool IsBuy(string iapId) 
	{
		bool isIap = false;
		// Any nonzero value counts as bought; a key never written reads as 0.
		if (PlayerPrefs.GetInt(iapId, 0) == 0) {
			isIap = false;
		} else {
			isIap = true;
		}
		return isIap;
	}
	void SetBuy(string iapId) 
	{
		PlayerPrefs.SetInt(iapId, 1);
		// Listeners hear about restored products as well as fresh purchases, because
		// OnRestoreQuerySuccess also goes through here.
		if(onPurchaseItemsSuccess!= null) {
			onPurchaseItemsSuccess();	
		}
	}

	private void OnIAPInfoGeted(string iapID,string price){
		Debug.Log("unity iap: " + iapID + ", price: " + price);
		prices.Add(iapID,price);
	}

	private void OnPurchaseSuccess(string iapId){
		// SetBuy must run first, because isBuyNoads reads the flag it has just written. That order
		// is what makes buying the no-ads product switch ads off at once.
		SetBuy(iapId);
		allGoods.Clear();
		if(isBuyNoads()){
			GameManager.instance.SetAdisshow(false);
		}
	}

	private void OnPurchaseFailed(string iapId){
	}

	private void OnPurchaseCancelled(string iapId){
	}

   private void OnRestoreFailed(string iapId){
    }

    /// <summary>
    /// 恢复购买成功
    /// </summary>
    /// <param name="iapIds">iapid数组.例如["i1","i2"]</param>
    private void OnRestoreQuerySuccess(string[] iapIds){
		Debug.Log("恢复购买成功");
        // A null or empty array marks nothing as bought, but allGoods is still cleared afterwards.
        if (iapIds != null && iapIds.Length > 0)
        {
            for (int i = 0; i < iapIds.Length; i++)
            {
                string iapId = iapIds[i];
                SetBuy(iapId);
            }
           
        }
        allGoods.Clear();
	}

    //只在android上回调,表示恢复继续购买商品
    private void OnRestoreSuccess(string iapId){
			// Only the no-ads flag is acted on here; ownership itself is written through SetBuy on
			// the purchase and query paths.
			if(isBuyNoads()){
				GameManager.instance.SetAdisshow(false);
			}
            Debug.Log("恢复购买成功！");
	}

	private void OnRestoreCancelled(string iapId){
	}

	private void OnNoRestore(){
	}

	private void OnProductRequestBegin(){
	}

	private void OnProductRequestEnd(){
	}

	private void OnProductsNotReady(){
	}
}
