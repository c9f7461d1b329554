/*
 * Persistent singleton that hosts the native plugin wrappers and turns their string callbacks into
 * C# events. The IAP and share wrappers and the permission helper are created on first access, and
 * each is told this GameObject's name. The handler methods take JSON text, pull product_id or
 * product_ids out with SimpleJSON and raise the matching event, which IapManager subscribes to. It
 * also keeps the saved ad-removed flag, tracks whether a store request is running with a
 * one-second delayed reset, reports network state, drives the native icon ad through ADManager and
 * shows toasts on mobile.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class PluginManager : MonoBehaviour
{
    /// <summary>
    /// Loaded from PlayerPrefs in Awake and written back only through the IsAdRemovedByIAP setter.
    /// </summary>
    private bool m_isAdRemovedByIAP;
	private string keyForAdRemovedByIAP = "IsAdRemovedByIAP";


    ShareControllerScript m_sharePlugin = null;

    #region Fields

    static private PluginManager m_instance;

    public static PluginManager Instance
    {
        get
        {
            // AddComponent runs Awake immediately, which sets m_instance, so later reads return
            // this same component.
            if (m_instance == null)
            {
                GameObject o = new GameObject("[PluginManager]");
                return o.AddComponent<PluginManager>();
            }
            return m_instance;
        }
    }

    #endregion
    #region IAP plugin

    /// <summary>
    /// iap插件是否正在购买
    /// </summary>
    [Obsolete("判断Iap插件是否在购买过程中，为了兼容已经使用的游戏工程暂保留")]
    public bool isIap
    {
        get { return m_isIap; }
    }
    /// <summary>
    /// True from a product-request begin message until one second after the matching end message.
    /// </summary>
    bool m_isIap = false;

    /// <summary>
    /// 获取Iap插件
    /// </summary>
    public IAPScript iapPlugin
    {
        get
        {
            // Created on first use and given this object's name right away, before any purchase
            // call can reach the native side.
            if (this.m_iapPlugin == null)
            {
                this.m_iapPlugin = new IAPScript();
                this.m_iapPlugin.SetGameObjectNameForIAP(this.gameObject.name);
            }
            return this.m_iapPlugin;
        }
    }
    IAPScript m_iapPlugin = null;


    /// <summary>
    /// 商品信息获取并解析完毕
    /// </summary>
    public event Action<string,string> OnIAPInfoGetedEvent;
    /// <summary>
    /// 恢复购买查询到的购买信息 android在ON_PRODUCT_IN_CACHE事件中返回
    /// </summary>
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    /// <summary>
    /// 恢复购买成功,android平台中->ON_PRODUCT_IN_CACHE      IOS平台中-onRestoreSuccess
    /// </summary>
    /// <remarks>android平台中，此事件在registerRestore之后，onRestoreFinished之前被回调</remarks>
    public event Action<string> OnRestoreSuccessEvent;
    /// <summary>
    /// 恢复购买被取消 android->RESTORE_CANCELED  IOS->onRestoreCancelled
    /// </summary>
    public event Action<string> OnRestoreCancelledEvent;
    /// <summary>
    /// 恢复购买失败-》google免费IAP查询失败
    /// </summary>
    public event Action<string> OnRestoreFailedEvent;
    /// <summary>
    /// 购买被取消  android-》QUERY_PURCHASE_CANCELED  IOS->onPurchaseCancelled
    /// </summary>
    public event Action<string> OnPurchaseCancelledEvent;
    /// <summary>
    /// 购买成功
    /// </summary>
    public event Action<string> OnPurchaseSuccessEvent;
    /// <summary>
    /// 购买失败
    /// </summary>
    public event Action<string> OnPurchaseFailedEvent;

    /// <summary>
    /// 没有恢复到购买信息，恢复结果为空
    /// </summary>
    public event Action OnNoRestoreEvent;
    /// <summary>
    /// IAP开始回调
    /// </summary>
    public event Action OnStartIapEvent;
    /// <summary>
    /// IAP结束回调
    /// </summary>
    public event Action OnEndIapEvent;
    /// <summary>
    /// productlist为空，处理IAP读取商品是被回调，在android上暂时没有实现。
    /// </summary>
    public event Action OnProductsNotReadyEvent;


    //商品信息
    void OnIAPInfoGeted(string message)
    {
        Debug.Log("OnIAPInfoGeted.message: " + message);
        // The message is parsed once per field, reading product_id and product_price, and both
        // values are passed on as strings.
        string iapID = JSON.Parse(message).AsObject["product_id"].ToString();
        string price = JSON.Parse(message).AsObject["product_price"].ToString();
        if (OnIAPInfoGetedEvent != null)
        {
            OnIAPInfoGetedEvent(iapID,price);
        }
    }


    //购买成功
    void OnPurchaseSuccess(string message)
    {
        string iapId = JSON.Parse(message).AsObject["product_id"].ToString();
        Debug.Log("OnPurchaseSuccess: " + iapId);
        Debug.Log("OnPurchaseSuccessEvent: " + OnPurchaseSuccessEvent);
        if (OnPurchaseSuccessEvent != null)
        {
            OnPurchaseSuccessEvent(iapId);
        }
    }

    //购买失败
    void OnPurchaseFailed(string message)
    {
        string iapId = JSON.Parse(message).AsObject["product_id"].ToString();
        if (OnPurchaseFailedEvent != null)
        {
            OnPurchaseFailedEvent(iapId);
        }
    }

    //玩家取消购买
    void OnPurchaseCancelled(string message)
    {
        string iapId = JSON.Parse(message).AsObject["product_id"].ToString();
        if (OnPurchaseCancelledEvent != null)
        {
            OnPurchaseCancelledEvent(iapId);
        }
    }

    //恢复购买失败
    void OnRestoreFailed(string message)
    {
        string iapId = JSON.Parse(message).AsObject["product_id"].ToString();
        if (OnRestoreFailedEvent != null)
        {
            OnRestoreFailedEvent(iapId);
        }
    }

    /// <summary>
    /// 恢复购买成功
    /// </summary>
    /// <param name="message">Json格式的iapid数组.例如["i1","i2"]</param>
    void OnRestoreQuerySuccess(string message)
    {
        // An empty message is passed on as null, so IapManager marks nothing as bought. Otherwise
        // product_ids is copied into a string array; for example {"product_ids":["1","3"]} becomes
        // ["1","3"].
        if (string.IsNullOrEmpty(message))
        {
            if (OnRestoreQuerySuccessEvent != null)
            {
                OnRestoreQuerySuccessEvent(null);
            }
        }
        else
        {
            var json = JSON.Parse(message);

            var _array = json.AsObject["product_ids"].AsArray;
            var _outArray = new string[_array.Count];
            for (int i = 0; i < _array.Count; i++)
            {
                _outArray[i] = (string)_array[i];
            }

            if (OnRestoreQuerySuccessEvent != null)
            {
                OnRestoreQuerySuccessEvent(_outArray);
            }
        }
    }

    //android:恢复购买成功 restoreProducts->ON_PRODUCT_IN_CACHE
    //给予购买成功的奖励，如果ON_RESTORE_RESULT_SUCCESS,说明过来取消购买商品。
    void OnRestoreSuccess(string message)
    {
        string iapId = JSON.Parse(message).AsObject["product_id"].ToString();
        if (OnRestoreSuccessEvent != null)
        {
            OnRestoreSuccessEvent(iapId);
        }
    }

    //android:玩家未购买就回退到游戏->RESTORE_CANCELED
    void OnRestoreCancelled(string message)
    {
        string iapId = JSON.Parse(message).AsObject["product_id"].ToString();
        if (OnRestoreCancelledEvent != null)
        {
            OnRestoreCancelledEvent(iapId);
        }
    }

    //没有恢复购买
    void OnNoRestore(string message)
    {
        if (OnNoRestoreEvent != null)
        {
            OnNoRestoreEvent();
        }
    }

    //有商品请求开始
    void OnProductRequestBegin(string message)
    {
        if (OnStartIapEvent != null)
        {
            OnStartIapEvent();
        }
        //取消StopIap的调用
        CancelInvoke("StopIap");
        m_isIap = true;
    }

    //有商品请求结束
    void OnProductRequestEnd(string message)
    {
        if (OnEndIapEvent != null)
        {
            OnEndIapEvent();
        }
        // The reset is delayed by one second rather than done at once, so a new begin inside that
        // window can cancel it.
        Invoke("StopIap", 1);
    }

    void StopIap()
    {
        //StopIap函数会被取消
        m_isIap = false;
    }


    //productlist为空，如果该结果为空: 
    //IOS:整个游戏没有请求的商品信息、它有某个商品信息无效。
    //也有可能是网络不通，或者配置文件不正确 
    //android:获取商品回调为空。可能是没有免费获取到。没有读到config文件等
    void OnProductsNotReady(string message)
    {
        if (OnProductsNotReadyEvent != null)
        {
            OnProductsNotReadyEvent();
        }
    }

    #endregion

    #region run time permission

    RuntimePermissionScript m_permissiom = null;
    public RuntimePermissionScript permissiom
    {
        get
        {
            if (m_permissiom == null)
            {
                m_permissiom = new RuntimePermissionScript();
                Debug.Log("permissiom: " + this.gameObject.name);
                m_permissiom.setGameObjectName(this.gameObject.name);
            }
            return m_permissiom;
        }
    }
    /// <summary>
    /// 动态申请读取SD卡权限，android版本大于4.4的手机需要，其他版本需要清单文件写入权限，IOS不用申请
    /// </summary>
    public void RequestPermission()
    {
        // The outcome comes back through onPermissionGranted or onPermissionDenied. Those pass
        // true or false to OnPermissionAction and ignore the request code.
        permissiom.requestRuntimePermissions(100, 8388608L);
    }

    //运行时申请权限的回调
    void onPermissionGranted(string requestCode)
    {
        if (OnPermissionAction != null) OnPermissionAction(true);
    }

    void onPermissionDenied(string requestCode)
    {
        if (OnPermissionAction != null) OnPermissionAction(false);
    }

    public Action<bool> OnPermissionAction;

    #endregion


    #region Exit - Android Only

    /// <summary>
    /// Quits the game on android.
    /// </summary>
    public void QuitGame()
    {
        // There is no platform check here, so callers must only use this on Android.
        AndroidHelper.getObj().Call("quitGame");
    }

    #endregion


    #region Rateus

    /// <summary>
    /// 给好评成功回调
    /// </summary>
    public event Action OnRateusSuccedEvent;
    public void OnRateusSucced()
    {
        if (OnRateusSuccedEvent != null)
        {
            OnRateusSuccedEvent();
        }
    }

    #endregion

    #region sns share
    /// <summary>
    /// 分享插件
    /// </summary>
    public ShareControllerScript sharePlugin
    {
        get
        {
            if (this.m_sharePlugin == null)
            {
                this.m_sharePlugin = new ShareControllerScript();
                this.m_sharePlugin.SetGameObjectNameForShare(this.gameObject.name);
            }

            return this.m_sharePlugin;
        }
    }
    #endregion

    #region extent
    /// <summary>
    /// 延长
    /// </summary>
    void Awake()
    {
        // A duplicate destroys its own GameObject and returns before touching m_instance, so the
        // first PluginManager and its event subscribers stay in place across scene loads.
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }
        m_instance = this;
        DontDestroyOnLoad(gameObject);
        // Any stored value above 0 means ads were removed by a purchase.
        m_isAdRemovedByIAP = PlayerPrefs.GetInt(keyForAdRemovedByIAP, 0) > 0;
        if (!IsAdRemovedByIAP)
        {
            StartCoroutine("CheckIfBannerCanShow");
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            AnalyAdapter.getInstance().setGameObjectName(this.gameObject.name);
        }
        
    }

    IEnumerator CheckIfBannerCanShow()
    {
        if (IsAdRemovedByIAP)
        {
            yield return null;
        }
        while (SceneManager.GetActiveScene().buildIndex == 0) yield return new WaitForSeconds(1f);
    }

    public bool IsAdRemovedByIAP
	{
		get { return m_isAdRemovedByIAP; }
		set
		{
			// Only true is stored and saved. Assigning false leaves both the field and PlayerPrefs
			// unchanged, so the removal cannot be undone through this property.
			if (value)
			{
				m_isAdRemovedByIAP = value;
				PlayerPrefs.SetInt(keyForAdRemovedByIAP, 1);
				PlayerPrefs.Save();
			}
		}
	}

    /// <summary>
    /// 网络状态是否可用
    /// </summary>
    public static bool netAvailable
    {
        get
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
    /// <summary>
    /// 是否wifi连接
    /// </summary>
    public static bool isWifi
    {
        get
        {
            // Only LAN reachability counts as Wi-Fi; a carrier data connection gives false here
            // even though netAvailable is true.
            return Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
    #endregion

    #region native icon 

    /// <summary>
    /// Screen area for the icon ad: x 30, y 200, 150 wide and 150 high.
    /// </summary>
    private Rect rect = new Rect(30, 200, 150, 150);
    private bool showIconAd = true;
    public void ShowNativeIconAd()
    {
        // The scheduled callback checks showIconAd when it runs, so ShowNativeIconAd(false) stops
        // further displays without removing the schedule.
        ScheduleManager.Schedule(() => {

            if (showIconAd)
            {
                ADManager.instance.ShowNativeIconAD(rect);
            }
        }, 0, true, 30);

    }

    public void ShowNativeIconAd(bool show)
    {
        if (show)
        {
            showIconAd = true;
            ADManager.instance.ShowNativeIconAD(rect);
        }
        else
        {
            showIconAd = false;
            ADManager.instance.HideNativeIconAD();
        }
    }

    #endregion

    public void ShowHint(string msg)
    {
        // Toasts appear only on iPhone and Android; on other platforms the message is dropped.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
        {
            InternalAdapter.getInstance().makeToast(msg);
        }
    }
}
