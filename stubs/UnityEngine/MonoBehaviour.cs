/*
 * Stands in for UnityEngine.MonoBehaviour: the life-cycle messages (Awake, OnEnable, Start, Update,
 * FixedUpdate, LateUpdate, OnDisable, OnDestroy, found by name, private ones included, and cached per
 * type), Invoke by method name and coroutines. An exception thrown by a message is logged, as Unity
 * does, and the frame goes on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _onEnabled;
        [NonSerialized] internal bool _started;
        [NonSerialized] internal bool _looping;
        [NonSerialized] internal Action _update;
        [NonSerialized] internal Action _fixedUpdate;
        [NonSerialized] internal Action _lateUpdate;

        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        public void Invoke(string methodName, float time)
        {
            EngineLoop.AddInvoke(this, methodName, time);
        }

        /// Runs the routine up to its first yield now and the rest in later frames.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject._activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineLoop.AddCoroutine(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this);
        }

        internal void BecameActive()
        {
            if (!_awoken)
            {
                _awoken = true;
                Send("Awake");
            }
            if (enabled && !_onEnabled && !_destroyed && _gameObject._activeInHierarchy)
            {
                _onEnabled = true;
                EngineLoop.Enabled(this);
                Send("OnEnable");
            }
        }

        internal void BecameInactive()
        {
            StopAllCoroutines();
            if (_onEnabled)
            {
                _onEnabled = false;
                Send("OnDisable");
            }
        }

        internal override void OnEnabledChanged()
        {
            if (enabled && _gameObject._activeInHierarchy)
            {
                BecameActive();
            }
            else if (!enabled && _onEnabled)
            {
                _onEnabled = false;
                Send("OnDisable");
            }
        }

        internal override void DestroyPart()
        {
            StopAllCoroutines();
            if (_awoken && !_destroyed)
            {
                Send("OnDestroy");
            }
            base.DestroyPart();
        }

        internal void Send(string message)
        {
            // A message method that returns IEnumerator is called here and its result dropped, so
            // none of its body runs; Unity runs an IEnumerator Start as a coroutine.
            var method = FindMethod(GetType(), message);
            if (method != null)
            {
                Call(method, this);
            }
        }

        internal Action MessageAction(string message)
        {
            var method = FindMethod(GetType(), message);
            return method == null ? null : (Action)method.CreateDelegate(typeof(Action), this);
        }

        /// The parameterless method of that name on the type or its bases below MonoBehaviour.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (_methods.TryGetValue((type, name), out method))
            {
                return method;
            }
            for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            _methods[(type, name)] = method;
            return method;
        }

        internal static void Call(MethodInfo method, object target)
        {
            try
            {
                method.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
