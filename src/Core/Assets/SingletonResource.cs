using System.Reflection;
using UnityEngine;

namespace Core.Assets
{
    /// <summary>
    /// A shared asset of type T, loaded from the path in T's [SingletonResource] on first use and
    /// kept from then on.
    /// </summary>
    public class SingletonResource<T> : ScriptableObject where T : SingletonResource<T>
    {
        private static T instance_;

        public static T instance
        {
            get
            {
                if (instance_ == null)
                {
                    var attribute = typeof(T).GetCustomAttribute<SingletonResourceAttribute>();
                    string path = attribute != null ? attribute.resourcePath : typeof(T).Name;
                    instance_ = Resources.Load<T>(path);
                    if (instance_ == null)
                        Debug.LogErrorFormat("SingletonResource: no {0} at resource path \"{1}\"", typeof(T).Name, path);
                }
                return instance_;
            }
        }
    }
}
