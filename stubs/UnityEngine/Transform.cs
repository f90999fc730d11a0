/*
 * Stands in for UnityEngine.Transform and RectTransform: the hierarchy (parent, ordered children)
 * and positions. World position is the parent's position plus the local position scaled by the
 * parents' scales (rotation plays no part here); a RectTransform's anchoredPosition is its local x
 * and y, and its size is sizeDelta.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Quaternion _localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.LossyScale(), _localPosition); }
            set { _localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.LossyScale()); }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// With worldPositionStays the world position and scale are kept, else the local ones.
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            for (var t = parent; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: a transform cannot become a child of itself or of its children.");
                    return;
                }
            }
            var worldPosition = position;
            var worldScale = LossyScale();
            Attach(parent);
            if (worldPositionStays)
            {
                position = worldPosition;
                _localScale = parent == null ? worldScale : Divide(worldScale, parent.LossyScale());
            }
            _gameObject.UpdateActiveState();
        }

        /// Finds a direct child by name, or a descendant by a path such as "a/b".
        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                current = current._children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            // SetSiblingIndex on a transform with no parent does nothing in this stub; Unity
            // reorders root transforms in the scene hierarchy.
            if (_parent == null)
            {
                return;
            }
            var siblings = _parent._children;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return _children.ToArray().GetEnumerator();
        }

        /// Moves this transform under the parent without any callback.
        internal void Attach(Transform parent)
        {
            if (_parent != null)
            {
                _parent._children.Remove(this);
            }
            _parent = parent;
            if (parent != null)
            {
                parent._children.Add(this);
            }
        }

        private Vector3 LossyScale()
        {
            return _parent == null ? _localScale : Vector3.Scale(_parent.LossyScale(), _localScale);
        }

        private static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
    }

    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100f, 100f);
        /// <summary>
        /// Anchors are not modelled and the pivot is always the centre, so offsetMin and offsetMax
        /// behave as Unity's do only when both anchors sit at one point and the pivot is centred.
        /// For example, with sizeDelta 100x100 at anchoredPosition (0,0), offsetMin is (-50,-50);
        /// setting it to (-60,-50) gives size 110x100 and moves anchoredPosition to (-5,0), so
        /// offsetMax stays (50,50).
        /// </summary>
        private readonly Vector2 _pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(_sizeDelta, _pivot); }
            set
            {
                var d = value - offsetMin;
                _sizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - _pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot); }
            set
            {
                var d = value - offsetMax;
                _sizeDelta += d;
                anchoredPosition += Vector2.Scale(d, _pivot);
            }
        }
    }
}
