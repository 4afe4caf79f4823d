using UnityEngine;

/// <summary>
/// Open external service in browser
/// used with button: "More Games"
/// </summary>
public class OpenExternalService : MonoBehaviour
{
    // Public fields
    public string URL;
    public string EventLabel; // For analytics

    // OpenType (mutually exlucsive) - setting this bool will open the open different URL (Facebook, Twitter)
    public bool Rate;
    public bool Facebook;
    public bool Twitter;
    public bool Google;
    public bool Click;

    // Functions
    public void OnClick()
    {
        if (Click) // Click is connected with NGUI's button
            FakeClick();
    }

    public void FakeClick()
    {
        if (!this.enabled)
            return;

        int coins = 0;
        int yangs = 0;
        string key = null;

        if (Rate)
        {
            yangs = 50;
            key = Popups.RateOpenedKey;
            URL = OpenLinkOnClick.GetMarketURL(CurrentBundleVersion.bundleIdentifier);
            OpenLink(EventLabel, URL, Popups.RateOpenedKey);
        }

        if (Facebook)
        {
            coins = 5000;
            key = Popups.FacebookOpenedKey;
            URL = "https://www.facebook.com/ExampleStudioGame";
            OpenLink(EventLabel, URL, Popups.FacebookOpenedKey);
        }

        if (Twitter)
        {
            coins = 5000;
            key = Popups.TwitterOpenedKey;
            URL = "https://twitter.com/ExampleStudio";
            OpenLink(EventLabel, URL, Popups.TwitterOpenedKey);
        }

        if (Google)
        {
            coins = 5000;
            key = Popups.GoogleOpenedKey;
            URL = "https://plus.google.com/+ExampleStudio/posts";
            OpenLink(EventLabel, URL, Popups.GoogleOpenedKey);
        }

        // Grant the bonus once the player returns from the external service
        WaitingForExternalService.Spawn(EventLabel, key, yangs, coins);
    }

    public static void OpenLink(string eventLabel, string url = null, string key = null)
    {
        if (key != null && PlayerPrefsAdv.GetBool(key, false))
        {
            Debug.LogError("DEFENDER: already earned: " + eventLabel);
            return;
        }

        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("DEFENDER: Empty url in popup: " + eventLabel);
            return;
        }

        AnalyticsWrapper.SendEvent("Social", "External Service Opened", eventLabel);
        Application.OpenURL(url);
    }
}
