/*
 * Stands in for the maker's framework service container: one instance per type, looked up by type.
 */
using System;
using System.Collections.Generic;

namespace Melsatra
{
    public static class SC
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public static void RegisterSingleton<T>(T service)
        {
            _services[typeof(T)] = service;
        }

        /// Null when nothing of that type is registered.
        public static T Resolve<T>()
        {
            TryResolve(out T service);
            return service;
        }

        public static bool TryResolve<T>(out T service)
        {
            if (_services.TryGetValue(typeof(T), out var found))
            {
                service = (T)found;
                return true;
            }
            service = default(T);
            return false;
        }

        public static void Clear()
        {
            _services.Clear();
        }
    }
}
