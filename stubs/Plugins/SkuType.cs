// Stands in for the billing SDK's product kind (IAPScript.PurchaseById).
public enum SkuType
{
    Managed
}
