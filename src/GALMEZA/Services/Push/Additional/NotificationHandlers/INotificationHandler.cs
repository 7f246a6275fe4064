using GALMEZA.Services.Push.Data;

namespace GALMEZA.Services.Push.Additional.NotificationHandlers {
  /// <summary>
  /// Handles the payload of a remote message; true when it found something to act on.
  /// </summary>
  public interface INotificationHandler {
    bool HandleNotification(RemoteData data);
  }
}
