/*
 * On click, opens the Tapjoy offer wall and requests tap points from Tapjoy.
 */
using UnityEngine;

public class TapjoyFreeCoins : MonoBehaviour
{
    void OnClick()
    {
        TapjoyHolder.ShowOffers();
        TapjoyPlugin.GetTapPoints();
    }
}
