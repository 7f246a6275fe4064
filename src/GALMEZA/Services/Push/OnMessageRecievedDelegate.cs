/*
 * The callback type that receives the RemoteData payload of a remote message.
 */
using GALMEZA.Services.Push.Data;

namespace GALMEZA.Services.Push {
  public delegate void OnMessageRecievedDelegate(RemoteData data);
}
