//统计打点
public static class EventPush
{
    public static void LogEvent(string eventName, string value)
    {
        // All three methods route through the same LorbetraSdkUtil LogEvent call.
        LorbetraSdkUtil.GetInstance().LogEvent(eventName, value);
    }

    public static void PushEvent(string eventName)
    {
        LorbetraSdkUtil.GetInstance().LogEvent(eventName, "");
    }

    public static void PushEventAdjust(string token)
    {
        // The token is logged as an event name, just as PushEvent does.
        LorbetraSdkUtil.GetInstance().LogEvent(token, "");
    }
}
