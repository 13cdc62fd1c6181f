/// <summary>
/// Static entry points named for clearing and cancelling iOS local notifications, all with empty
/// bodies.
/// </summary>
public class IOSExternal
{
    public static void ClearLocalNotificationsIOS()
    {
    }

    public static void CancelLocalNotificationsIOS()
    {
    }

    public static void CancelLocalNotificationsByBodyIOS(string notificationBody)
    {
    }
}
