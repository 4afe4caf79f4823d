/*
 * Sells consumable in-app products through the Android billing manager and credits their rewards
 * to the player. The first MicroInit to wake persists across scenes. It registers every SKU in
 * Items, listens for billing events and loads the store. A purchase then runs Purchase, the
 * purchased event, Consume, the consumed event and finally ChangeScore, which adds yangs, coins
 * and any special perk, then saves. After billing setup succeeds, product details are fetched and
 * any SKU still owned in the inventory is consumed, so an unfinished earlier purchase is credited
 * on the next launch.
 */
using UnityEngine;
using System.Collections.Generic;

public class MicroInit : MonoBehaviour
{
    public MicroBuy[] Items;
    /// <summary>
    /// Set when billing setup reports failure; nothing here clears it.
    /// </summary>
    public static bool Failed;

    /// <summary>
    /// Per-SKU reward tables filled by Init from Items and read by ChangeScore.
    /// </summary>
    static Dictionary<string, int> Sku2Coins;
    static Dictionary<string, int> Sku2Yangs;
    static Dictionary<string, string> Sku2special;

    public static MicroInit Instance;
    /// <summary>
    /// Static guard so only the first instance survives scene loads; later copies destroy
    /// themselves in Awake.
    /// </summary>
    static bool m_exists;

    public static bool Connected = false;

    void Awake()
    {
        if(!m_exists)
        {
            Instance = this;
            Init(Items);
            DontDestroyOnLoad(gameObject);
            m_exists = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Each product is registered with the billing manager and added to the reward tables. The
    /// purchase, consume and setup listeners are then added before loadStore, so the setup event
    /// cannot arrive before its listener exists. Dictionary.Add throws on a repeated SKU, which
    /// stops the loop and leaves the listeners unregistered.
    /// </summary>
    public void Init(MicroBuy[] products)
	{
        Sku2Coins = new Dictionary<string, int>();
        Sku2Yangs = new Dictionary<string, int>();
        Sku2special = new Dictionary<string, string>();
        foreach(MicroBuy item in products)
        {
            Singletone<AndroidInAppPurchaseManager>.instance.addProduct(item.SKU);
            Sku2Coins.Add(item.SKU, item.Coins);
            Sku2Yangs.Add(item.SKU, item.Yangs);
            Sku2special.Add(item.SKU, item.ItemSpecial);
        }

		// All Events
		Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_purchased", OnProductPurchased);
		Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_product_consumed", OnProductConsumed);

		Singletone<AndroidInAppPurchaseManager>.instance.addEventListener ("on_billing_setup_finished", OnBillingConnected);

		// inititalize In-App Purchases
		Singletone<AndroidInAppPurchaseManager>.instance.loadStore(PublicKey.base64EncodedPublicKey);


	}

    /// <summary>
    /// Shows the waiting panel, which stays up until the purchase fails or the consumed event
    /// arrives.
    /// </summary>
    public static void Purchase(string SKU)
    {
        MenuGuiState.Instance.PanelWaitingIAB.SetActive(true);
        Singletone<AndroidInAppPurchaseManager>.instance.purchase(SKU);
    }

    public static void Consume(string SKU)
    {
        Singletone<AndroidInAppPurchaseManager>.instance.consume(SKU);
    }

    /// <summary>
    /// Credits both the running totals and the purchased totals. For example, a SKU set to 100
    /// yangs and 0 coins adds 100 to Yangs and to YangsPurchased and nothing to the coin fields. A
    /// SKU missing from the tables throws KeyNotFoundException.
    /// </summary>
    public void ChangeScore(string sku)
    {
        int yang = Sku2Yangs[sku];
        int coin = Sku2Coins[sku];

        PlayerState.Instance.YangsPurchased += yang;
        PlayerState.Instance.Yangs += yang;

        PlayerState.Instance.CoinsPurchased += coin;
        PlayerState.Instance.Coins += coin;

        string special = Sku2special[sku];

        if (!string.IsNullOrEmpty(special))
        {
            switch (special)
            {
                case "ads":
                    PlayerState.Instance.AdsFree = true;
                    ShopIconsBlocker.Instance.UpdateItems();
                    break;
                case "multi.x2":
                    PlayerState.Instance.BoughtMultiplierCoins = PlayerState.BoughtMultiplierValue;
                    PlayerState.Instance.BoughtMultiplierYangs = PlayerState.BoughtMultiplierValue;
                    break;
                // An unknown special is only logged; the yangs and coins above are still credited.
                default:
                    Debug.LogError("DEFENDER: Not implemented special product: " + special);
                    break;
            }

        }

        PlayerState.Instance.SaveScore(false, true);
        MenuGuiState.Instance.UpdateScore();
        ShopIconsBlocker.Instance.UpdateItems();

        AnalyticsWrapper.SendEvent("Shop", "Product Consumed", sku);
    }

    /// <summary>
    /// A successful purchase is not credited here. The SKU is consumed first, and the reward is
    /// given only when the consumed event confirms it.
    /// </summary>
    void ProcessPurchasedProduct(GooglePurchaseTemplate purchase)
    {
        Consume(purchase.SKU);
    }

    void ProcessConsumedProduct(GooglePurchaseTemplate purchase)
    {
        Instance.ChangeScore(purchase.SKU);
    }


    /// <summary>
    /// On failure or a non-BillingResult payload this hides the waiting panel; on success the panel
    /// stays up until the consume handler runs.
    /// </summary>
    void OnProductPurchased(CEvent e)
    {
        try
        {
            BillingResult result = e.data as BillingResult;

            if (result != null)
            {
                if (result.isSuccess)
                {
                    ProcessPurchasedProduct(result.purchase);
                }
                else
                {
                    Debug.LogError("DEFENDER-IAB: Product Purchase Failed: " + result.response.ToString() + " " + result.message);
                    MenuGuiState.Instance.PanelWaitingIAB.SetActive(false);
                }
            }
            else
            {
                MenuGuiState.Instance.PanelWaitingIAB.SetActive(false);
            }
        }
        catch (System.Exception ex)
        {
            this.HandleException(e, ex);
        }
    }

    void OnProductConsumed(CEvent e)
    {

        try
        {
            BillingResult result = e.data as BillingResult;

            if (result != null)
            {
                if (result.isSuccess)
                {
                    //Product was consumed.
                    ProcessConsumedProduct(result.purchase);
                }
                else
                {
                    Debug.LogError("DEFENDER-IAB: Product Cousume Failed: " + result.response.ToString() + " " + result.message);
                }
            }

            // Hides the panel whether consumption succeeded or failed, ending the wait begun in
            // Purchase.
            MenuGuiState.Instance.PanelWaitingIAB.SetActive(false);
        }
        catch (System.Exception ex)
        {
            this.HandleException(e, ex);
        }
    }

    /// <summary>
    /// Runs once because it removes its own listener. On success, the product-details listener is
    /// added before the request is made so the reply is not missed.
    /// </summary>
    void OnBillingConnected(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        // remove the event listener. We don't need it anymore because initializing is finished.
        Singletone<AndroidInAppPurchaseManager>.instance.removeEventListener(
            "on_billing_setup_finished", OnBillingConnected);

        if (result.isSuccess)
        {
            // Products are only retrieved after the store connection is set up.
            Singletone<AndroidInAppPurchaseManager>.instance.addEventListener(
                "on_retrieve_produc_finished", OnRetriveProductsFinished);

            Singletone<AndroidInAppPurchaseManager>.instance.retrieveProducDetails();
            MicroInit.Connected = true;
        }
        else
        {
            Debug.LogError("DEFENDER-IAB: Billing Connection Failed: " + result.response.ToString() + " " + result.message);
            MicroInit.Failed = true;
        }
    }

    void OnRetriveProductsFinished(CEvent e)
    {
        BillingResult result = e.data as BillingResult;

        // remove the event listener. We don't need it anymore because initializing is finished.
        Singletone<AndroidInAppPurchaseManager>.instance.removeEventListener(
            "on_retrieve_produc_finished", OnRetriveProductsFinished);


        if (result.isSuccess)
        {
            // Look if the local inventory contains this product, if yes, the product will be consumed.
            foreach (MicroBuy i in MicroInit.Instance.Items)
            {
                if (Singletone<AndroidInAppPurchaseManager>.instance.inventory.IsProductPurchased(i.SKU))
                {
                    MicroInit.Consume(i.SKU);
                }
            }
        }
        else
        {
            Debug.LogError("DEFENDER-IAB: Retrieve Products Failed: " + result.response.ToString() + " " + result.message);
        }
    }

    /// <summary>
    /// Builds a message naming which part of the event was missing, but returns before reporting
    /// when the payload is not a BillingResult. Only exceptions raised with a BillingResult payload
    /// are sent to analytics and close the waiting panel.
    /// </summary>
    private void HandleException(CEvent e, System.Exception ex)
    {
        string message = null;
        if (e == null || e.data == null || !(e.data is BillingResult))
        {
            string nulse = null;

            if (e == null)
            {
                nulse = "e == null";
            }
            else if (e.data == null)
            {
                nulse = "e.data == null";
            }
            else if (!(e.data is BillingResult))
            {
                nulse = "!( e.data is BillingResult )";
            }
            else
            {
                nulse = "err - ok";
            }
            message = string.Format("{0}\n{1}\n{2}", ex.Message, nulse, ex.StackTrace);
            return;
        }
        else
        {
            message = string.Format("{0}\n{1}", ex.Message, ex.StackTrace);
        }

        AnalyticsWrapper.SendEvent("Error", "OnProductPurchased", message);
        MenuGuiState.Instance.PanelWaitingIAB.SetActive(false);


    }
}
