// Stand-in for Unity's crash reporting plug-in (UnityEngine.CrashLog.CrashReporting): plain and silent.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string appId, string version, string deviceId) { }
    }
}
