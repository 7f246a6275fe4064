/*
 * Contract for reporting a crash message, either alone or with a cause string such as a stack
 * trace.
 */
namespace GALMEZA.Services.FirebaseCrashLogger {
  public interface ICrashLogger {
    void LogCrash(string msg);
    void LogCrash(string msg, string cause);
  }
}
