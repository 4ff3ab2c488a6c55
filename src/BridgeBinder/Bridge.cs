using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace BridgeBinder
{
    /// <summary>
    /// Binds logic facades to presentation facades. A facade registers as it wakes and
    /// unregisters as it goes. Two registered facades are partners when the type named by either
    /// one's [BindBridgeInterface] is the other's class or interface. When a pair connects, each
    /// side's [BindBridgeEvent("name")] methods are added to the partner's C# event of that name
    /// and each side's [BindBridgeSubscribe] methods get the partner; when one of them goes, the
    /// handlers are removed and each side's [BindBridgeUnsubscribe] methods get null.
    /// </summary>
    public static class Bridge
    {
        private const BindingFlags DeclaredMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private class Handler
        {
            public EventInfo eventInfo;
            public object source;
            public Delegate handler;
        }

        private class Link
        {
            public object first;
            public object second;
            public List<Handler> handlers = new List<Handler>();
        }

        private static readonly List<object> facades = new List<object>();
        private static readonly List<Link> links = new List<Link>();

        /// <summary>
        /// Adds the facade and connects it with every registered partner. Registering twice does
        /// nothing.
        /// </summary>
        public static void Register(object facade)
        {
            if (facade == null || IndexOf(facade) >= 0)
                return;

            facades.Add(facade);
            foreach (object other in facades.ToArray())
            {
                if (!ReferenceEquals(other, facade) && (Declares(facade, other) || Declares(other, facade)))
                    Connect(facade, other);
            }
        }

        /// <summary>
        /// Disconnects the facade from all its partners and removes it. An unknown facade is
        /// ignored.
        /// </summary>
        public static void Unregister(object facade)
        {
            int index = IndexOf(facade);
            if (index < 0)
                return;

            facades.RemoveAt(index);
            foreach (Link link in links.ToArray())
            {
                if (ReferenceEquals(link.first, facade) || ReferenceEquals(link.second, facade))
                {
                    links.Remove(link);
                    Disconnect(link);
                }
            }
        }

        private static int IndexOf(object facade)
        {
            return facades.FindIndex(f => ReferenceEquals(f, facade));
        }

        private static bool Declares(object facade, object partner)
        {
            var attribute = facade.GetType().GetCustomAttribute<BindBridgeInterfaceAttribute>(true);
            return attribute != null && attribute.interfaceType != null && attribute.interfaceType.IsInstanceOfType(partner);
        }

        private static void Connect(object first, object second)
        {
            var link = new Link { first = first, second = second };
            links.Add(link);

            AddHandlers(link, first, second);
            AddHandlers(link, second, first);

            Call<BindBridgeSubscribeAttribute>(first, second, second);
            Call<BindBridgeSubscribeAttribute>(second, first, first);
        }

        private static void Disconnect(Link link)
        {
            foreach (Handler handler in link.handlers)
                handler.eventInfo.GetRemoveMethod(true).Invoke(handler.source, new object[] { handler.handler });

            Call<BindBridgeUnsubscribeAttribute>(link.first, link.second, null);
            Call<BindBridgeUnsubscribeAttribute>(link.second, link.first, null);
        }

        /// <summary>
        /// Calls the target's methods marked with TAttribute whose one parameter takes the partner.
        /// </summary>
        private static void Call<TAttribute>(object target, object partner, object argument) where TAttribute : Attribute
        {
            foreach (MethodInfo method in Methods(target.GetType()))
            {
                if (!method.IsDefined(typeof(TAttribute), false))
                    continue;

                ParameterInfo[] parameters = method.GetParameters();
                if (parameters.Length == 1 && parameters[0].ParameterType.IsInstanceOfType(partner))
                    method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, new object[] { argument }, null);
            }
        }

        /// <summary>
        /// Adds the owner's [BindBridgeEvent] methods to the source's events of those names.
        /// </summary>
        private static void AddHandlers(Link link, object owner, object source)
        {
            foreach (MethodInfo method in Methods(owner.GetType()))
            {
                var attribute = method.GetCustomAttribute<BindBridgeEventAttribute>(false);
                if (attribute == null)
                    continue;

                EventInfo eventInfo = FindEvent(source.GetType(), attribute.eventName);
                if (eventInfo == null)
                {
                    Debug.LogWarningFormat("BridgeBinder: {0} has no event \"{1}\" for {2}.{3}",
                        source.GetType().Name, attribute.eventName, owner.GetType().Name, method.Name);
                    continue;
                }

                Delegate handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, owner, method, false);
                if (handler == null)
                {
                    Debug.LogErrorFormat("BridgeBinder: {0}.{1} does not match the event {2}.{3}",
                        owner.GetType().Name, method.Name, source.GetType().Name, attribute.eventName);
                    continue;
                }

                eventInfo.GetAddMethod(true).Invoke(source, new object[] { handler });
                link.handlers.Add(new Handler { eventInfo = eventInfo, source = source, handler = handler });
            }
        }

        private static IEnumerable<MethodInfo> Methods(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(DeclaredMembers))
                    yield return method;
            }
        }

        private static EventInfo FindEvent(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                EventInfo eventInfo = type.GetEvent(name, DeclaredMembers);
                if (eventInfo != null)
                    return eventInfo;
            }
            return null;
        }
    }
}
