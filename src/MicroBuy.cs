using UnityEngine;

/// <summary>A product of the shop: listed in MicroInit.Items and sits on the product's button.</summary>
public class MicroBuy : MonoBehaviour
{
    public string SKU;
    public int Coins;
    public int Yangs;
    public string ItemSpecial;

    void OnClick()
    {
        MicroInit.Purchase(SKU);
    }
}
