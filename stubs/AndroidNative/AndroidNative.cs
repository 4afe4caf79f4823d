// Stands in for the Android native plug-in's dialog helper: prints the dialog.
using System;

public static class AndroidNative
{
    public static void showMessage(string title, string message)
    {
        Console.WriteLine("[Dialog] " + title + ": " + message);
    }
}
