using System;

namespace BridgeBinder
{
    /// <summary>
    /// Marks a method taking the partner facade; the bridge calls it with null when the pair
    /// disconnects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class BindBridgeUnsubscribeAttribute : Attribute
    {
    }
}
