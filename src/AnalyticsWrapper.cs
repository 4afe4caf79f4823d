/*
 * Static facade that routes views, events and timings to the Singletone<AndroidGoogleAnalytics>
 * instance. InitGA starts tracking and sets the Enabled flag, and CloseGA clears it. InitGA also
 * hooks Unity's log callback, so errors and exceptions become analytics events while Enabled is
 * true.
 */
using UnityEngine;

// Defender specific settings
public static class AnalyticsWrapper
{
	public static bool Enabled = false;

	public static void InitGA(string trackingId)
	{
		Singletone<AndroidGoogleAnalytics>.instance.StartTracking();
		// The threaded registration means GALogHandler may be invoked from threads other than the
		// main one.
		Application.RegisterLogCallbackThreaded(GALogHandler);
		Enabled = true;
	}

	public static void CloseGA()
	{
		Enabled = false;
	}

	public static void DispatchEvents()
	{
		if (!Enabled) return;
	}

	public static void SendView(string appScreen)
	{
		Singletone<AndroidGoogleAnalytics>.instance.SendView(appScreen);
	}

	public static void SendEvent(string category, string action, string label, long val)
	{
		Singletone<AndroidGoogleAnalytics>.instance.SendEvent(category, action, label, val);
	}

	public static void SendEvent(string category, string action, string label)
	{
		Singletone<AndroidGoogleAnalytics>.instance.SendEvent(category, action, label);
	}

	public static void SendTiming(string category, long intervalInMilliseconds, string name, string label)
	{
		Singletone<AndroidGoogleAnalytics>.instance.SendTiming(category, intervalInMilliseconds, name, label);
	}

	public static void SendCurrentScene()
	{
		Singletone<AndroidGoogleAnalytics>.instance.SendView(Application.loadedLevelName);
	}

	static void GALogHandler(string msg, string stackTrace, LogType type)
	{
		if (!Enabled) return;
		if (type == LogType.Error || type == LogType.Exception)
		{
			// The log type name becomes the category, the message becomes the action and the stack
			// trace becomes the label, with value 0.
			SendEvent(type.ToString(), msg, stackTrace, 0);
		}
	}
}
