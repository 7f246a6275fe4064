/*
 * A crash logger that ignores both message forms; FirebaseCrashLogger falls back to it on every
 * platform except Android.
 */
namespace GALMEZA.Services.FirebaseCrashLogger {
    public class DummyBehavior : ICrashLogger
    {
        public void LogCrash(string msg) {
            
        }

        public void LogCrash(string msg, string cause)
        {
            
        }
    }
}
