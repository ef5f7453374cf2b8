/*
 * Filters console output by the static logLvl threshold and joins the arguments with commas; Log
 * prints only at LVL_0, warnings also at LVL_1, errors also at LVL_2.
 */
using System;
using System.Text;
using UnityEngine;

public static class LogUtil
{
    public static LogLvl logLvl = LogLvl.LVL_0;

    public static void Log(params System.Object[] msg)
    {
        if (logLvl > LogLvl.LVL_0)
        {
            return;
        }
        Debug.Log(AppendMsg(msg));
    }

    public static void LogWarning(params System.Object[] msg)
    {
        if (logLvl > LogLvl.LVL_1)
        {
            return;
        }
        Debug.LogWarning(AppendMsg(msg));
    }

    public static void LogError(params System.Object[] msg)
    {
        if (logLvl > LogLvl.LVL_2)
        {
            return;
        }
        Debug.LogError(AppendMsg(msg));
    }

    static string AppendMsg(params System.Object[] msg)
    {
        StringBuilder sb = new StringBuilder();

        for (int i = 0; i < msg.Length; ++i)
        {
            // A null argument throws here, since ToString is called on each element; Log("a", 1)
            // prints "a,1".
            sb.Append(msg[i].ToString());
            if (i < msg.Length - 1)
            {
                sb.Append(",");
            }
        }

        return sb.ToString();
    }
}
