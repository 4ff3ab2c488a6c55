/*
 * Represents a platform-neutral local notification with shared text and sound fields, plus a list
 * of per-platform extensions. One generic lookup fetches these extensions or creates them on
 * request. The Android manager reads the Android extension from it when scheduling.
 */
using System.Collections.Generic;
using UnifiedNotifications.Extensions;
using UnifiedNotifications.Extensions.Android;
using UnifiedNotifications.Extensions.iOS;
using UnifiedNotifications.Private.Extensions;

namespace UnifiedNotifications.Private
{
    public sealed class LocalNotification : ILocalNotification
    {
        public string title { get; set; }
        public string message { get; set; }
        public bool useSound { get; set; }
        public string customSoundName { get; set; }

        private List<INotificationExtension> extensions = new List<INotificationExtension>(4);

        public ExtensionT GetExtension<ExtensionT>(bool createIfNotExists) where ExtensionT : INotificationExtension
        {
            // Returns the first stored extension that is an instance of the requested type. Later
            // calls find it here, so a second instance of that type is not created.
            for (int i = 0; i < extensions.Count; i++)
            {
                if (extensions[i] is ExtensionT)
                    return (ExtensionT)extensions[i];
            }

            if (createIfNotExists)
            {
                // Creation only happens when the requested type is exactly one of these two
                // interfaces. Asking for a concrete class or another interface skips creation.
                if (typeof(ExtensionT) == typeof(INotificationExtensionAndroid))
                {
                    INotificationExtension newExtension = new NotificationExtensionAndroid();
                    extensions.Add(newExtension);
                    return (ExtensionT)newExtension;
                }
                else if (typeof(ExtensionT) == typeof(INotificationExtensionIOS))
                {
                    INotificationExtension newExtension = new NotificationExtensionIOS();
                    extensions.Add(newExtension);
                    return (ExtensionT)newExtension;
                }
            }

            // For the interface types this gives null, both when nothing matched and when creation
            // was not requested.
            return default(ExtensionT);
        }
    }
}
