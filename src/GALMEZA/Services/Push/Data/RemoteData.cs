/*
 * Holds one remote message: its id, title, body and payload dictionary, all set once in the
 * constructor.
 */
using System.Collections.Generic;

namespace GALMEZA.Services.Push.Data {
  public sealed class RemoteData {

    public RemoteData(string messageID, string title, string msg, Dictionary<string, string> recievedData) {
      this.recievedData = recievedData;
      this.Title = title; 
      this.Message = msg;
      this.MessageID = messageID;
    }

    /// <summary>
    /// Keeps the dictionary reference it was given rather than a copy; it can be null, which
    /// RemotePushListener checks for.
    /// </summary>
    public Dictionary<string, string> recievedData { get; private set; }
    public string Title { get; private set; }

    public string Message { get; private set; }

    public string MessageID { get; private set; }
  }
}
