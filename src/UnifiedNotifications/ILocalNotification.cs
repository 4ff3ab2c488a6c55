using UnifiedNotifications.Extensions;

namespace UnifiedNotifications
{
    /// <summary>
    /// A local notification for any platform; platform-only settings live in extensions got with
    /// GetExtension.
    /// </summary>
    public interface ILocalNotification
    {
        string title { get; set; }
        string message { get; set; }
        bool useSound { get; set; }
        string customSoundName { get; set; }

        ExtensionT GetExtension<ExtensionT>(bool createIfNotExists) where ExtensionT : INotificationExtension;
    }
}
