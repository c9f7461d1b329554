// Stands in for the native billing bridge IapAdapter. It answers unpaid, through SendMessage to the
// game object named by setGameObjectName, as the native SDK does: a purchase fails (OnPurchaseFailed),
// a restore or a query finds nothing (OnNoRestore), a redemption code is refused. Nothing is ever bought.
using UnityEngine;

public class IapAdapter
{
    private static IapAdapter _instance = new IapAdapter();
    private string gameObjectName;

    public static IapAdapter getInstance()
    {
        return _instance;
    }

    public void setGameObjectName(string name)
    {
        gameObjectName = name;
    }

    // Looks for purchases paid but not yet delivered: there are none.
    public void checkIAP()
    {
    }

    public void UseRedemptionCode(string code)
    {
        Engine.Log("iap redeem " + code + " refused");
    }

    public void CopyToClip(string msg)
    {
        Engine.Log("iap copy " + msg);
    }

    public bool SwitchState(string switchName)
    {
        return false;
    }

    public bool GoWechat()
    {
        return false;
    }

    public void purchase(string productId, string type, int price, string productName, string productDesc)
    {
        Engine.Log("iap purchase " + productId);
        GameObject.Find(gameObjectName).SendMessage("OnPurchaseFailed", "{\"product_id\":\"" + productId + "\"}");
    }

    public void restore()
    {
        Engine.Log("iap restore");
        GameObject.Find(gameObjectName).SendMessage("OnNoRestore", "");
    }

    public void query()
    {
        Engine.Log("iap query");
        GameObject.Find(gameObjectName).SendMessage("OnNoRestore", "");
    }
}
