/*
 * Schedules Android local notifications for future times, shifted out of night hours by
 * PushUtility.SetSilent.
 */
using System;

namespace GALMEZA.Services.Push.Behaviors {
  public sealed class AndroidPushService : IDisposable, ILocalPushService {
    public void CreatePush(string title, string message, DateTime fireTime) {

      // Times at or before the current UTC time are dropped without scheduling.
      if (fireTime.CompareTo(DateTime.UtcNow) <= 0)
        return ;

      PushUtility.SetSilent(ref fireTime);
      // The delay is in whole seconds; the cast truncates any fraction toward zero.
      int secondToFire = (int)(fireTime - DateTime.Now).TotalSeconds;
      AndroidNotificationManager.Instance.ScheduleLocalNotification(title, message, secondToFire);
    }

    public void CancelAllNotifications() {
      AndroidNotificationManager.Instance.CancelAllLocalNotifications();
    }

    public void Dispose() {
    }

  }
}
