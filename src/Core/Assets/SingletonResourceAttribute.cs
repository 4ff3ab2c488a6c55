using System;

namespace Core.Assets
{
    /// <summary>
    /// The resource path a SingletonResource class is loaded from.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
    public class SingletonResourceAttribute : Attribute
    {
        public string resourcePath { get; private set; }

        public SingletonResourceAttribute(string resourcePath)
        {
            this.resourcePath = resourcePath;
        }
    }
}
