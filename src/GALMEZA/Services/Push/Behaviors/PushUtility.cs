using System;
using UnityEngine;

namespace GALMEZA.Services.Push.Behaviors {
  public static class PushUtility {
    /// <summary>
    /// Moves a UTC time out of the local window after 23:00 and before 10:00 of its day. For example,
    /// 23:30 today becomes 10:00 tomorrow, and 08:00 today becomes 10:00 today.
    /// </summary>
    public static void SetSilent(ref DateTime fireTime) {
      DateTime sleepTimeEnd;
      DateTime sleepTimeBegin;
      DateTime dataMsgSleepTimeEnd;
      DateTime dataMsgToSend;

      dataMsgToSend = fireTime.ToLocalTime();
      sleepTimeBegin = dataMsgToSend.Date.AddHours(23);
      sleepTimeEnd = dataMsgToSend.Date.AddHours(10);
      dataMsgSleepTimeEnd = sleepTimeEnd.AddDays(1);

      if (dataMsgToSend.CompareTo(sleepTimeBegin) > 0 && dataMsgToSend.CompareTo(dataMsgSleepTimeEnd) < 0) {
        dataMsgToSend = dataMsgSleepTimeEnd;
      }

      if (dataMsgToSend.CompareTo(sleepTimeEnd) < 0) {
        dataMsgToSend = sleepTimeEnd;
      }

      fireTime = dataMsgToSend.ToUniversalTime();
    }
  }
}
