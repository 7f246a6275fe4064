/*
 * A contract to schedule a titled local push for a given time and to cancel all notifications.
 */
using System;

namespace GALMEZA.Services.Push {
  public interface ILocalPushService {
    void CreatePush(string title, string message, DateTime fireTime);
    void CancelAllNotifications();
  }
}
