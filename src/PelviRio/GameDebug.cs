/*
 * Forwards messages of any type to Unity's Debug log at info, warning or error level.
 */
using UnityEngine;

namespace PelviRio
{
    public static class GameDebug
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }

        public static void LogWarning(object message)
        {
            Debug.LogWarning(message);
        }

        public static void LogError(object message)
        {
            Debug.LogError(message);
        }
    }
}
