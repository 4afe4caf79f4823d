// Stands in for the Android native plug-in's analytics tracker: prints each hit instead of sending it.
using System;

public class AndroidGoogleAnalytics : Singletone<AndroidGoogleAnalytics>
{
    public void StartTracking()
    {
        Console.WriteLine("[Analytics] start tracking");
    }

    public void SendView(string appScreen)
    {
        Console.WriteLine("[Analytics] view " + appScreen);
    }

    public void SendEvent(string category, string action, string label)
    {
        Console.WriteLine("[Analytics] event " + category + " / " + action + " / " + label);
    }

    public void SendEvent(string category, string action, string label, long value)
    {
        Console.WriteLine("[Analytics] event " + category + " / " + action + " / " + label + " / " + value);
    }

    public void SendTiming(string category, long intervalInMilliseconds, string name, string label)
    {
        Console.WriteLine("[Analytics] timing " + category + " / " + intervalInMilliseconds + " ms / " + name + " / " + label);
    }
}
