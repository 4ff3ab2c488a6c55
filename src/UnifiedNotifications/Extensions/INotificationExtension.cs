namespace UnifiedNotifications.Extensions
{
    /// <summary>
    /// Platform-only settings attached to a local notification.
    /// </summary>
    public interface INotificationExtension
    {
    }
}
