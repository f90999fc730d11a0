/*
 * Stands in for UnityEngine.Component (a part of a GameObject, with the component look-ups) and
 * UnityEngine.Behaviour (a component that can be enabled or disabled).
 */
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return _gameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return _gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        /// Destroys this component alone (Destroy of a component).
        internal void DestroyAlone()
        {
            if (this is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted; destroy the GameObject instead.");
                return;
            }
            if (this is MonoBehaviour behaviour)
            {
                behaviour.BecameInactive();
            }
            DestroyPart();
            _gameObject._components.Remove(this);
        }

        /// Destroys this component as part of its GameObject, after OnDisable ran.
        internal virtual void DestroyPart()
        {
            _destroyed = true;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                OnEnabledChanged();
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && _gameObject._activeInHierarchy; }
        }

        internal virtual void OnEnabledChanged()
        {
        }
    }
}
