/*
 * Thin wrapper that forwards IAP, redemption, clipboard and switch calls to the native IapAdapter,
 * but only when running on iPhone or Android. In the editor and on desktop the calls do nothing,
 * and the two bool queries return false. Purchases and restores return nothing here; their outcome
 * is reported to the GameObject whose name was registered through SetGameObjectNameForIAP.
 * PluginManager creates the wrapper and registers its own name straight away.
 */
using UnityEngine;

public class IAPScript{
	/// <summary>
    /// 设置IAP回调的GameObject名称
    /// </summary>
    /// <param name="gameObjectName">Game object name.</param>
    public void SetGameObjectNameForIAP(string gameObjectName)
    {
        // Must be called before any purchase or restore, so the native side knows which GameObject
        // receives results.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().setGameObjectName(gameObjectName);
        }
    }

    /// <summary>
    /// 获取商品信息
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    public void GetIAPInfoById(string productId)
    {
    }

    /// <summary>
    /// 漏单检测
    /// </summary>
    public void CheckIAP()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().checkIAP();
        }
    }

    /// <summary>
    /// 使用兑换码
    /// </summary>
    public void UseRedemptionCode(string code)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().UseRedemptionCode(code);
        }
    }

    /// <summary>
    /// 复制到剪切板
    /// </summary>
    public void CopyToClip(string msg)
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().CopyToClip(msg);
        }
    }

    /// <summary>
    /// SWITCH开关
    /// </summary>
    /// <param name="switchName">开关名称  A B</param>
    /// <returns>true为开启  false为关闭</returns>
    public bool SwitchState(string switchName)
    {
        // Off-device every switch reads as closed (false), whatever name is passed.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return IapAdapter.getInstance().SwitchState(switchName);
        }
        return false;
    }

    /// <summary>
    /// IOS打开微信
    /// </summary>
    public bool GoWechat()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            return IapAdapter.getInstance().GoWechat();
        }
        return false;
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    /// <param name="skuType">Sku type.</param>
    public void PurchaseById(string productId, SkuType skuType, int price = 1,string productName = "", string productDesc = "")
    {
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
			// Only SkuType.Managed maps to "Managed"; every other value is sent as "Unmanaged".
			// The price and the two text fields are passed through unchanged.
			string type = (skuType == SkuType.Managed) ? "Managed" : "Unmanaged";
			IapAdapter.getInstance ().purchase(productId, type, price, productName, productDesc);
		}
    }

    /// <summary>
    /// 恢复内购
    /// </summary>
    /// <param name="productId">Product identifier.</param>
    public void RestorePurchaseById(string productId)
    {
        // productId is not forwarded; this starts the same restore() call as RestoreAllPurchases.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().restore();
        }
    }

    /// <summary>
    /// 恢复所有购买  - android 不可用  该接口修改为跳转到免费IAP查询界面
    /// </summary>
    public void RestoreAllPurchases()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().restore();
        }
    }

    /// <summary>
    /// 查询所有已购商品  -  android 需要在查询免费商品的时候回调
    /// </summary>
    public void query()
    {
        // On Android the result comes back through the restore-query callback rather than a return
        // value.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            IapAdapter.getInstance().query();
        }
    }

}
