using System;
using UnityEngine;

public class Logger
{
    public static string lastError = string.Empty;

    public static void Debug(string message)
    {
        #if UNITY_EDITOR
        UnityEngine.Debug.Log(message);
        #endif
    }

    public static void Info(string message, string textColor = "cyan")
    {

    }

    public static void Warning(string message)
    {
        UnityEngine.Debug.LogWarning(message);
    }

    public static void Error(string message)
    {
        lastError = message;
        UnityEngine.Debug.LogError(message);
    }

    public static void Exception(Exception e)
    {
        Error(e.Message);

        UnityEngine.Debug.LogException(e);
        lastError += "\n" + e.GetType() + "\n" + e.StackTrace;
    }
}
