/// <summary>
/// Static hooks for vibration, game-center login and ranking, iCloud save and read, notifications
/// and review requests. Every void method has an empty body, so calling one has no effect, while
/// ReadiCloud and HasNotificationByID return fixed values without doing any other work.
/// </summary>
public class PlatformFunction
{
   public static void Vibrate(string msg)
    {

    }

    public static void GameCenterLogin()
    {

    }

    public static void SendScore(int score, string rankName)
    {

    }

    public static void ShowRank(string rankName)
    {
        
    }

    public static void SaveiCloud(string data, string key)
    {

    }

    public static string ReadiCloud(string key)
    {
        return "";
    }

    public static void SetLocalNotification(string notification_id, string title, string body, string fireDate, int repeatUnit)
    {

    }

    public static bool HasNotificationByID(string notificationId)
    {
        return false;
    }

    public static void CancelNotification(string notificationId)
    {

    }

    public static void CancelAllNotification()
    {

    }

    public static void RegisterRemoteNotification()
    {

    }

    public static void RequestReview()
    {

    }
}
