using Core.EventSystem;

namespace Logic.ResolveEvents.Events
{
    /// <summary>
    /// Sent when resources do not fit in the storage; showWarningFirst asks for the warning before
    /// the storage window.
    /// </summary>
    public class StorageIsFull : StaticEvent<StorageIsFull.Delegate, bool>
    {
        public new delegate void Delegate(bool showWarningFirst);
    }
}
