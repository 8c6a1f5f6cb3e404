// Stand-in for the Unity engine's Debug: logs print to the console and go to
// Application.logMessageReceived (with the stack trace of an exception).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception);
        }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Exception e = message as Exception;
            Application.RaiseLog(e != null ? e.GetType().Name + ": " + e.Message : text, e?.StackTrace ?? "", type);
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }
}
