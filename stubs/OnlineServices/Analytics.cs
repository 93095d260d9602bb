// Stand-in for the online analytics service: each event is logged.
namespace OnlineServices
{
    public static class Analytics
    {
        public static void LogEvent(string name, string parameter, string value)
        {
            UnityEngine.Debug.Log("Analytics: " + name + " " + parameter + "=" + value);
        }
    }
}
