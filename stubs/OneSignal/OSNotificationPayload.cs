// Stand-in for OneSignal's OSNotificationPayload: the game only holds a reference of this type.
public class OSNotificationPayload
{
}
