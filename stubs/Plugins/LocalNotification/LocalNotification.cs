// Stands in for the Android local-notification plug-in: keeps the scheduled notices in memory and shows nothing.
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    private static readonly Dictionary<int, string> m_Scheduled = new Dictionary<int, string>();

    public static void SendNotification(int id, long delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        lock (m_Scheduled) m_Scheduled[id] = message;
    }

    public static void SendRepeatingNotification(int id, long delay, long timeout, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "")
    {
        lock (m_Scheduled) m_Scheduled[id] = message;
    }

    public static void CancelNotification(int id)
    {
        lock (m_Scheduled) m_Scheduled.Remove(id);
    }
}
