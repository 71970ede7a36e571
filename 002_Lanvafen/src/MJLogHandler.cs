using Lanvafen.MelvoVio;
using UnityEngine;

/// <summary>
/// Reports the errors and exceptions the app logs to the server.
/// </summary>
public class MJLogHandler : MonoBehaviour
{
    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
            APIHelper.ReportLog(condition, stackTrace, ConfigHelper.Version, ConfigHelper.Platform, null);
    }
}
