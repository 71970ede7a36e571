using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Starts a helper program that ships beside the app, such as HouseBoxHelper or the updater.
/// </summary>
public static class ExecuteInternalMono
{
    public static void ProcessStart(string exeName, string args, bool showWindow)
    {
        ProcessStartInfo info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exeName), args);
        info.UseShellExecute = false;
        info.CreateNoWindow = !showWindow;
        Process.Start(info);
    }
}
