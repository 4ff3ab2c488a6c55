using System;

namespace BridgeBinder
{
    /// <summary>
    /// Connects the marked method to the partner facade's C# event of the given name while the
    /// pair is connected.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class BindBridgeEventAttribute : Attribute
    {
        public string eventName { get; private set; }

        public BindBridgeEventAttribute(string eventName)
        {
            this.eventName = eventName;
        }
    }
}
