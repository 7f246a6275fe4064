/*
 * Forwards events to the shared analytics client, and fills in 300 as the event value when the
 * caller gives none.
 */
using UnityEngine;
using SA.Analytics.Google;

public class GoogleAnalyticsService
{

    public GoogleAnalyticsService()
    {

    }

    public void SendEvent(string category, string action, string label)
    {
        Manager.Client.SendEventHit(category, action, label, 300, false);
    }

    public void SendEvent(string category, string action, string label, int value)
    {
        Manager.Client.SendEventHit(category, action, label, value, false);
    }
}
