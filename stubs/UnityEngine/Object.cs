/*
 * Stands in for UnityEngine.Object, the base of every engine object. A destroyed object compares
 * equal to null (Unity's rule). Instantiate deep-copies a GameObject with its children and
 * components: serialized fields (engine state, public or [SerializeField] fields) are copied, and
 * references to objects inside the copied tree, also inside lists and arrays, point into the copy.
 * Destroy takes effect at the end of the frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        [NonSerialized] internal bool _destroyQueued;
        [NonSerialized] private string _name;

        private static readonly Dictionary<Type, FieldInfo[]> _serializedFields = new Dictionary<Type, FieldInfo[]>();

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x._destroyed;
            bool yNull = (object)y == null || y._destroyed;
            if (xNull || yNull)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Only GameObjects and Components can be cloned in this stub; Unity's Instantiate
                // also copies other Objects, such as a ScriptableObject.
                throw new NotImplementedException("Instantiate of " + original.GetType().Name);
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            copy.transform.Attach(parent);
            copy.UpdateActiveState();
            return (T)map[original];
        }

        /// Destroys the object (a GameObject with its children) at the end of the frame.
        public static void Destroy(Object obj)
        {
            if (obj == null || obj._destroyQueued)
            {
                return;
            }
            obj._destroyQueued = true;
            EngineLoop.QueueDestroy(obj);
        }

        internal void DestroyNow()
        {
            if (_destroyed)
            {
                return;
            }
            if (this is GameObject go)
            {
                go.DestroyTree();
            }
            else if (this is Component component)
            {
                component.DestroyAlone();
            }
            else
            {
                _destroyed = true;
            }
        }

        /// The fields Unity would serialize: every field of an engine type (bar [NonSerialized]),
        /// public or [SerializeField] fields of other types; only values, strings, engine objects,
        /// lists and arrays.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (_serializedFields.TryGetValue(type, out fields))
            {
                return fields;
            }
            var chain = new List<Type>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            var list = new List<FieldInfo>();
            foreach (var t in chain)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var ft = f.FieldType;
                    // A field holding an instance of a plain class, even one marked
                    // [Serializable], is left out of the list, so CopyFields never writes that
                    // field of the copy; Unity deep-copies such fields.
                    bool copyable = ft.IsValueType || ft == typeof(string) || typeof(Object).IsAssignableFrom(ft) || ft.IsArray
                        || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>));
                    if (copyable && !f.IsInitOnly && !f.IsNotSerialized
                        && (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            _serializedFields[type] = fields;
            return fields;
        }

        private static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(source.GetType()))
            {
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            }
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object obj)
            {
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            // Elements of a plain class type are added by reference, so the original and the copy
            // share them; Unity gives the copy its own instances of serializable class elements.
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
