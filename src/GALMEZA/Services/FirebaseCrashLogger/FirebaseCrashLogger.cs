/*
 * Forwards Unity errors and exceptions to a crash logger that is chosen once per platform. While
 * the component is enabled, it listens to Application.logMessageReceived. Each Error or Exception
 * entry passes its message and stack trace to the two-argument LogCrash. The logger is created
 * lazily on the first such entry and then kept: the Android logger on Android, otherwise the no-op
 * one.
 */
using GALMEZA.Services.FirebaseCrashLogger.Platforms;
using UnityEngine;

namespace GALMEZA.Services.FirebaseCrashLogger
{
    public class FirebaseCrashLogger : SingletonMonoBehaviour<FirebaseCrashLogger> {
        private ICrashLogger _behavior;

        private void OnEnable()
        {
            Application.logMessageReceived += Application_logMessageReceived;
        }

        private void OnDisable()
        {
            // Pairs with the subscription in OnEnable, so a disabled component stops receiving log
            // entries.
            Application.logMessageReceived -= Application_logMessageReceived;
        }

        private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Warnings, asserts and plain logs are dropped here.
            if (type == LogType.Error || type == LogType.Exception)
                GetPlatformBehavior().LogCrash(condition, stackTrace);
        }

        private ICrashLogger GetPlatformBehavior()
        {
            if (_behavior != null)
                return _behavior;

            if (Application.platform == RuntimePlatform.Android)
            {
                _behavior = new FBaseAndroidCrashLogger();
            }

            if (_behavior == null)
                _behavior = new DummyBehavior();

            return _behavior;

        }
    }
}
