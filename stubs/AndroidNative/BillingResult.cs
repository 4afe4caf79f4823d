// Stands in for the Android native plug-in's billing result and purchase record.
public class BillingResult
{
    public const int Ok = 0;

    public readonly int response;
    public readonly string message;
    public readonly GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess
    {
        get { return response == Ok; }
    }
}

/// <summary>
/// This stub holds only the SKU, while the plug-in's purchase record also carries order and token
/// details.
/// </summary>
public class GooglePurchaseTemplate
{
    public readonly string SKU;

    public GooglePurchaseTemplate(string SKU)
    {
        this.SKU = SKU;
    }
}
