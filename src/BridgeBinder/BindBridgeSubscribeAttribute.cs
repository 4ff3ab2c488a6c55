using System;

namespace BridgeBinder
{
    /// <summary>
    /// Marks a method taking the partner facade; the bridge calls it when the pair connects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = true, AllowMultiple = false)]
    public class BindBridgeSubscribeAttribute : Attribute
    {
    }
}
