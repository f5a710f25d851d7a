/*
 * Holds the latest announcement and its duration in one shared instance and logs each one as it
 * arrives; each call overwrites the previous values.
 */
using UnityEngine;

// The HUD; the console is its screen.
public class UIManager
{
    public static UIManager Instance { get; } = new UIManager();

    public string Announcement { get; private set; }
    public float AnnouncementSeconds { get; private set; }

    public void SendAnnouncement(string announcement, float seconds)
    {
        Announcement = announcement;
        AnnouncementSeconds = seconds;
        Debug.Log($"Announcement \"{announcement}\" for {seconds} seconds");
    }
}
