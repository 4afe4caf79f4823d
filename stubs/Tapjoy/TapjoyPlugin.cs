// Stands in for the Tapjoy ad SDK's plug-in class: it connects and serves banner and full-screen ads
// (printed, never shown); the offer wall opens and closes at once; no offer is completed here, so the
// points balance stays 0.
using System;
using System.Collections.Generic;

public static class TapjoyPlugin
{
    public static Action connectCallSucceeded;
    public static Action connectCallFailed;
    public static Action<int> getTapPointsSucceeded;
    public static Action getTapPointsFailed;
    public static Action<int> spendTapPointsSucceeded;
    public static Action spendTapPointsFailed;
    public static Action awardTapPointsSucceeded;
    public static Action awardTapPointsFailed;
    public static Action<int> tapPointsEarned;
    public static Action getFullScreenAdSucceeded;
    public static Action getFullScreenAdFailed;
    public static Action getDisplayAdSucceeded;
    public static Action getDisplayAdFailed;
    public static Action<TapjoyViewType> viewOpened;
    public static Action<TapjoyViewType> viewClosed;
    public static Action showOffersFailed;

    static int s_points;
    static TapjoyDisplayAdSize s_size;
    static int s_x;
    static int s_y;

    public static void EnableLogging(bool enable)
    {
    }

    /// <summary>
    /// The ID and key are ignored and connectCallSucceeded fires at once, inside this call. The
    /// real SDK sends them to Tapjoy's servers and reports success or failure later.
    /// </summary>
    public static void RequestTapjoyConnect(string appID, string secretKey)
    {
        connectCallSucceeded?.Invoke();
    }

    public static void RequestTapjoyConnect(string appID, string secretKey, Dictionary<string, string> flags)
    {
        RequestTapjoyConnect(appID, secretKey);
    }

    public static void SetDisplayAdSize(TapjoyDisplayAdSize size)
    {
        s_size = size;
    }

    public static void EnableDisplayAdAutoRefresh(bool enable)
    {
    }

    public static void GetDisplayAd()
    {
        getDisplayAdSucceeded?.Invoke();
    }

    public static void MoveDisplayAd(int x, int y)
    {
        s_x = x;
        s_y = y;
        Console.WriteLine("[Ad] banner " + s_size + " moved to " + x + ", " + y);
    }

    public static void ShowDisplayAd()
    {
        Console.WriteLine("[Ad] banner " + s_size + " shown at " + s_x + ", " + s_y);
    }

    public static void HideDisplayAd()
    {
        Console.WriteLine("[Ad] banner hidden");
    }

    public static void GetFullScreenAd()
    {
        getFullScreenAdSucceeded?.Invoke();
    }

    public static void ShowFullScreenAd()
    {
        Console.WriteLine("[Ad] full-screen ad shown and closed");
        viewOpened?.Invoke(TapjoyViewType.FullScreenAd);
        viewClosed?.Invoke(TapjoyViewType.FullScreenAd);
    }

    public static void ShowOffers()
    {
        Console.WriteLine("[Ad] offer wall shown and closed");
        viewOpened?.Invoke(TapjoyViewType.Offerwall);
        viewClosed?.Invoke(TapjoyViewType.Offerwall);
    }

    public static void GetTapPoints()
    {
        getTapPointsSucceeded?.Invoke(s_points);
    }

    public static int QueryTapPoints()
    {
        return s_points;
    }

    /// <summary>
    /// This deducts from a local balance that nothing here raises, so any positive amount fails.
    /// The real SDK settles spending with Tapjoy's servers.
    /// </summary>
    public static void SpendTapPoints(int points)
    {
        if (points > s_points)
        {
            spendTapPointsFailed?.Invoke();
            return;
        }
        s_points -= points;
        spendTapPointsSucceeded?.Invoke(s_points);
    }
}
