using System;

namespace BridgeBinder
{
    /// <summary>
    /// Names the partner of a facade: the bridge pairs this facade with every registered facade
    /// that is an instance of the given type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class BindBridgeInterfaceAttribute : Attribute
    {
        public Type interfaceType { get; private set; }

        public BindBridgeInterfaceAttribute(Type interfaceType)
        {
            this.interfaceType = interfaceType;
        }
    }
}
