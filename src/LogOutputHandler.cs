/*
 * Forwards selected Unity log messages to a remote log store over HTTP. While the component is
 * enabled, each log message reaches HandleLog, which keeps only those starting with "Statistics_"
 * and sends them as a GET query string from a coroutine.
 */
using System.Collections;
using UnityEngine;
using Galrinex.VrPlayer;
using Galrinex.VrPlayer.Device;
using Galrinex.VrPlayer.Internal;

public class LogOutputHandler : MonoBehaviour
{
    private string project = "galrinex-unity";
    private string logstore = "other-log";
    private string serviceAddr = "cn-beijing.log.aliyuncs.com";

    public void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable ties message handling to the component
        // being enabled.
        Application.logMessageReceived += HandleLog;
    }
    public  void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    public void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Only messages starting with "Statistics_" are sent.
        if (!logString.StartsWith("Statistics_", System.StringComparison.Ordinal))
        {
            return;
        }
        string dataStr = string.Empty;
        // Each value is URL-escaped so an & or = inside the message or stack trace cannot split
        // the query into extra fields.
        dataStr += "Level=" + WWW.EscapeURL(type.ToString());
        dataStr += "&";
        dataStr += "Message=" + WWW.EscapeURL(logString);
        dataStr += "&";
        dataStr += "Stack_Trace=" + WWW.EscapeURL(stackTrace);
        dataStr += "&";
        dataStr += "Device_Model=" + WWW.EscapeURL(SystemInfo.deviceModel);


        string url = "http://" + project + "." + serviceAddr + "/logstores/" + logstore + "/track?APIVersion=0.6.0&" + dataStr;
        StartCoroutine(SendData(url));

    }

    public IEnumerator SendData(string url)
    {
        var sendLog = new WWW(url);
        yield return sendLog;
    }
}
