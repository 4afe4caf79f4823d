/*
 * Opens a link when clicked and sends an analytics event first; if no URL is set, Start builds a
 * market URI from Bundle instead.
 */
using UnityEngine;

public class OpenLinkOnClick : MonoBehaviour
{
	public string URL;
    public string Bundle;
    public string EventLabel;

    public static string GetMarketURL(string bundle) {
        if (!string.IsNullOrEmpty(bundle))
            return string.Format("market://details?id={0}", bundle);
        Debug.LogError("DEFENDER: Empty Bundle Id");
        // Callers get null for an empty bundle id after the error is logged.
        return null;
    }

    void Start() {
        if (string.IsNullOrEmpty(URL))
            URL = GetMarketURL(Bundle);
    }

	void OnClick(){
        if (!enabled) return;

        AnalyticsWrapper.SendEvent("Web Link", "Clicked", EventLabel);
        Application.OpenURL(URL);
	}
}
