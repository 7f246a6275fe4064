/*
 * Reports crashes to Firebase through Unity's Java bridge. Each call gets the Java logging class
 * and wraps the message in a java.lang.Exception. It then passes that exception to the class's
 * static report method. The two-argument form first wraps the cause in a java.lang.Throwable and
 * gives it to the Exception constructor as its cause.
 */
using UnityEngine;

namespace GALMEZA.Services.FirebaseCrashLogger.Platforms {
  public class FBaseAndroidCrashLogger : ICrashLogger {
    private const string ANDROID_LOGGER_CLASS = "com.google.firebase.crash.FirebaseCrash";
    private const string JAVA_EXCEPTION_CLASS = "java.lang.Exception";
    private const string JAVA_THROWABLE_CLASS = "java.lang.Throwable";

    public void LogCrash(string msg) {
      AndroidJavaClass logger = GetLoggerClass();
      if (logger == null)
        return;

      logger.CallStatic("report", GetJavaExceptionObj(msg));
    }

    public void LogCrash(string msg, string cause) {
      AndroidJavaClass logger = GetLoggerClass();
      if (logger == null)
        return;

      logger.CallStatic("report", GetJavaExceptionObj(msg, GetJavaThrowableObj(cause)));
    }

    /// <summary>
    /// A new class handle is created on every call; nothing is cached between reports.
    /// </summary>
    private AndroidJavaClass GetLoggerClass() {
      return new AndroidJavaClass(ANDROID_LOGGER_CLASS);
    }

    private AndroidJavaObject GetJavaExceptionObj(string msg) {
      return new AndroidJavaObject(JAVA_EXCEPTION_CLASS, msg);
    }

    private AndroidJavaObject GetJavaExceptionObj(string msg, AndroidJavaObject throwable) {
      return new AndroidJavaObject(JAVA_EXCEPTION_CLASS, msg, throwable);
    }

    private AndroidJavaObject GetJavaThrowableObj(string cause) {
      return new AndroidJavaObject(JAVA_THROWABLE_CLASS, cause);
    }

  }
}
