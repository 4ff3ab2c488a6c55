// Stands in for the Android local-notification plugin: how the Android alarm that fires a
// notification is set (None: a plain alarm).
namespace Android.LocalNotifications
{
    public enum ScheduleMode
    {
        None,
        Exact,
        AllowWhileIdle,
        ExactAllowWhileIdle
    }
}
