/*
 * Stands in for UnityEngine.Resources. There are no asset files: Load returns what the host (or
 * another stand-in) registered under the path, else a blank placeholder named after the path for
 * art (sprites), else null.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> _registry = new Dictionary<string, Object>();

        public static void Register(string path, Object obj)
        {
            _registry[path] = obj;
        }

        public static Object Load(string path)
        {
            Object obj;
            return _registry.TryGetValue(path, out obj) && obj != null ? obj : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (Load(path) is T found)
            {
                return found;
            }
            if (typeof(T) != typeof(Sprite))
            {
                return null;
            }
            var placeholder = (T)Activator.CreateInstance(typeof(T), true);
            placeholder.name = Path.GetFileName(path);
            _registry[path] = placeholder;
            return placeholder;
        }

        public static void UnloadUnusedAssets()
        {
        }

        internal static void Clear()
        {
            _registry.Clear();
        }
    }
}
