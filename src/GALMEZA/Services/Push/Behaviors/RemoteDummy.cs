/*
 * A remote push service that never yields messages; loading and disposing do nothing.
 */
using System;

namespace GALMEZA.Services.Push.Behaviors {
  public sealed class RemoteDummy : IDisposable, IRemotePushService {
    public void Dispose() {
    }

    public void LoadMessage() {
    }
  }
}
