// Stands in for the Android native plug-in's in-app billing manager: there is no store here, so setup and
// product details succeed, the inventory owns nothing and every purchase or consume fails (unpaid).
// Each answer is dispatched at once to the listeners, but for a purchase, which the store answers a second later.
using System.Collections;
using UnityEngine;

public class AndroidInAppPurchaseManager : Singletone<AndroidInAppPurchaseManager>
{
    public const int Unpaid = 1;
    public const int NotOwned = 8;

    public readonly AndroidInventory inventory = new AndroidInventory();

    public void addProduct(string SKU)
    {
    }

    public void loadStore(string base64EncodedPublicKey)
    {
        dispatch("on_billing_setup_finished", new BillingResult(BillingResult.Ok, "Setup successful"));
    }

    public void retrieveProducDetails()
    {
        dispatch("on_retrieve_produc_finished", new BillingResult(BillingResult.Ok, "Products retrieved"));
    }

    public void purchase(string SKU)
    {
        StartCoroutine(AnswerLater("on_product_purchased", new BillingResult(Unpaid, "Not paid", new GooglePurchaseTemplate(SKU))));
    }

    IEnumerator AnswerLater(string eventName, BillingResult result)
    {
        yield return new WaitForSeconds(1f);
        dispatch(eventName, result);
    }

    public void consume(string SKU)
    {
        dispatch("on_product_consumed", new BillingResult(NotOwned, "Item not owned", new GooglePurchaseTemplate(SKU)));
    }
}

public class AndroidInventory
{
    public bool IsProductPurchased(string SKU)
    {
        return false;
    }
}
