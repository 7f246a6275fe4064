namespace GALMEZA.Services.Push {
  /// <summary>
  /// A remote push source polled by PushController; a message found is passed to its callback.
  /// </summary>
  public interface IRemotePushService {
    void LoadMessage();
  }
}
