/*
 * Stands in for UnityEngine.GameObject: a named object with components, active or not. Every object
 * here carries a RectTransform (UI and world objects alike). Becoming active in the hierarchy runs
 * Awake and OnEnable of its behaviours, becoming inactive runs OnDisable and stops their coroutines.
 * AddComponent fills the component's inspector references with placeholder children (see Fill).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _activeSelf = true;
        [NonSerialized] internal bool _activeInHierarchy = true;
        [NonSerialized] private readonly Transform _transform;

        private static readonly HashSet<Type> _filling = new HashSet<Type>();

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where a GameObject made with
            // new has a plain Transform, so a look-up for RectTransform also succeeds on world
            // objects.
            _transform = new RectTransform();
            _transform._gameObject = this;
            _components.Add(_transform);
            EngineLoop.Register(this);
        }

        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws when the tag is not defined
        /// in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores SetActive here, while Unity throws
            // MissingReferenceException on use of a destroyed GameObject.
            if (_destroyed || _activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            UpdateActiveState();
        }

        /// <summary>
        /// Only an exact name match is found here; Unity's Find also takes a path containing '/'
        /// and walks the hierarchy along it.
        /// </summary>
        public static GameObject Find(string name)
        {
            return EngineLoop.Live.FirstOrDefault(go => go._activeInHierarchy && go.name == name);
        }

        /// <summary>
        /// A tag that is not defined just gives null here, while Unity throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            return EngineLoop.Live.FirstOrDefault(go => go._activeInHierarchy && go.tag == tag);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return _transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component._gameObject = this;
            _components.Add(component);
            // Unity leaves a new component's unassigned reference fields null; this stub fills
            // them with new child objects, so a null check on such a field fails here and the
            // object gains extra children.
            Fill(component);
            if (_activeInHierarchy && component is MonoBehaviour behaviour)
            {
                behaviour.BecameActive();
            }
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return _components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive, true);
            return found.FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive, false);
            return found.ToArray();
        }

        private bool Collect<T>(List<T> found, bool includeInactive, bool firstOnly)
        {
            if (!includeInactive && !_activeInHierarchy)
            {
                return false;
            }
            found.AddRange(_components.OfType<T>());
            if (firstOnly && found.Count > 0)
            {
                return true;
            }
            foreach (var child in _transform._children)
            {
                if (child._gameObject.Collect(found, includeInactive, firstOnly) && firstOnly)
                {
                    return true;
                }
            }
            return found.Count > 0;
        }

        internal void UpdateActiveState()
        {
            var parent = _transform._parent;
            bool now = _activeSelf && (parent == null || parent._gameObject._activeInHierarchy);
            if (now && !_activeInHierarchy)
            {
                ActivateWalk();
            }
            else if (!now && _activeInHierarchy)
            {
                DeactivateWalk();
            }
        }

        private void ActivateWalk()
        {
            _activeInHierarchy = true;
            foreach (var c in _components.ToArray())
            {
                if (!_activeInHierarchy || _destroyed)
                {
                    return;
                }
                if (c is MonoBehaviour behaviour && !behaviour._destroyed)
                {
                    behaviour.BecameActive();
                }
            }
            foreach (var child in _transform._children.ToArray())
            {
                if (!_activeInHierarchy || _destroyed)
                {
                    return;
                }
                var go = child._gameObject;
                if (go._activeSelf && !go._activeInHierarchy && !go._destroyed && child._parent == _transform)
                {
                    go.ActivateWalk();
                }
            }
        }

        private void DeactivateWalk()
        {
            _activeInHierarchy = false;
            foreach (var c in _components.ToArray())
            {
                if (c is MonoBehaviour behaviour)
                {
                    behaviour.BecameInactive();
                }
            }
            foreach (var child in _transform._children.ToArray())
            {
                if (child._gameObject._activeInHierarchy)
                {
                    child._gameObject.DeactivateWalk();
                }
            }
        }

        /// Copies this tree without running any callback: the copy is inactive until attached.
        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, _activeSelf = _activeSelf, _activeInHierarchy = false };
            map[this] = copy;
            map[_transform] = copy._transform;
            foreach (var c in _components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc._gameObject = copy;
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in _transform._children)
            {
                child._gameObject.CloneTree(map)._transform.Attach(copy._transform);
            }
            return copy;
        }

        internal void DestroyTree()
        {
            if (_activeInHierarchy)
            {
                DeactivateWalk();
            }
            DestroyInner();
        }

        private void DestroyInner()
        {
            if (_destroyed)
            {
                return;
            }
            foreach (var child in _transform._children.ToArray())
            {
                child._gameObject.DestroyInner();
            }
            foreach (var c in _components.ToArray())
            {
                c.DestroyPart();
            }
            _transform.Attach(null);
            _destroyed = true;
            EngineLoop.Unregister();
        }

        /// Inspector placeholders: each null public or [SerializeField] field of a GameObject or
        /// Component type (not a list, not named "...Prefab") gets a new child named after the field
        /// carrying that component, filled the same way; a type already being filled up the chain
        /// is skipped.
        private static void Fill(Component component)
        {
            var type = component.GetType();
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine"))
            {
                return;
            }
            _filling.Add(type);
            try
            {
                foreach (var f in SerializedFields(type))
                {
                    var ft = f.FieldType;
                    bool reference = ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft);
                    if (!reference || ft.IsAbstract || f.Name.EndsWith("Prefab") || _filling.Contains(ft)
                        || f.DeclaringType.Namespace?.StartsWith("UnityEngine") == true || f.GetValue(component) != null)
                    {
                        continue;
                    }
                    var child = new GameObject(f.Name);
                    child._transform.SetParent(component.transform, false);
                    object value = child;
                    if (ft != typeof(GameObject))
                    {
                        value = typeof(Transform).IsAssignableFrom(ft) ? child._transform : child.AddComponent(ft);
                    }
                    f.SetValue(component, value);
                }
            }
            finally
            {
                _filling.Remove(type);
            }
        }
    }
}
