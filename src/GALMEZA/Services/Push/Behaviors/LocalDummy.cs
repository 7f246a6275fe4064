/*
 * A local push service that schedules and cancels nothing and accepts any title, message and time.
 */
using System;

namespace GALMEZA.Services.Push.Behaviors {
  public sealed class LocalDummy : IDisposable, ILocalPushService {
    public void CreatePush(string title, string message, DateTime fireTime) {
    }

    public void CancelAllNotifications() {
    }

    public void Dispose() {
    }
  }
}
