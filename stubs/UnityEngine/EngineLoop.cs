/*
 * The frame loop of the engine stand-in, driven by the host (Unity's player loop is not there). Each
 * Step is one frame of FrameTime seconds of unscaled time: it advances Time and the pressed keys,
 * runs due Start calls, FixedUpdate (every fixedDeltaTime of game time), Update, Invokes, coroutines
 * and LateUpdate on active enabled behaviours, raises Frame (tweens and animations update there),
 * then does the Destroy calls of the frame. Nothing waits on the wall clock, so an hour of game time
 * runs fast.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal const double Epsilon = 1e-5;

        private class InvokeCall
        {
            public MonoBehaviour Target;
            public string Method;
            public double Due;
        }

        internal static double _time;
        internal static double _unscaledTime;
        private static double _fixedTime;
        private static int _deadObjects;
        private static readonly List<GameObject> _live = new List<GameObject>();
        private static List<MonoBehaviour> _pendingStart = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _looping = new List<MonoBehaviour>();
        private static readonly List<InvokeCall> _invokes = new List<InvokeCall>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<Object> _destroyQueue = new List<Object>();

        /// Seconds of unscaled time per frame.
        public static float FrameTime = 0.1f;

        /// Raised once a frame after the behaviours, coroutines and invokes ran.
        public static event Action Frame;

        /// Every live GameObject, in creation order.
        public static IEnumerable<GameObject> GameObjects
        {
            get { return Live.ToArray(); }
        }

        internal static IEnumerable<GameObject> Live
        {
            get { return _live.Where(go => !go._destroyed); }
        }

        public static void Step()
        {
            Time.FrameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            _time += Time.deltaTime;
            _unscaledTime += FrameTime;
            Input.NextFrame();
            RunStarts();
            _looping.RemoveAll(b => b._destroyed);
            var looping = _looping.ToArray();
            float deltaTime = Time.deltaTime;
            Time.deltaTime = Time.fixedDeltaTime;
            while (Time.fixedDeltaTime > 0 && _fixedTime + Time.fixedDeltaTime <= _time + Epsilon)
            {
                _fixedTime += Time.fixedDeltaTime;
                Loop(looping, b => b._fixedUpdate);
            }
            Time.deltaTime = deltaTime;
            Loop(looping, b => b._update);
            foreach (var call in _invokes.ToArray())
            {
                if (call.Target._destroyed)
                {
                    _invokes.Remove(call);
                }
                else if (_time + Epsilon >= call.Due)
                {
                    _invokes.Remove(call);
                    var method = MonoBehaviour.FindMethod(call.Target.GetType(), call.Method);
                    if (method == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + call.Target.GetType().Name + "." + call.Method + " couldn't be called.");
                    }
                    else
                    {
                        MonoBehaviour.Call(method, call.Target);
                    }
                }
            }
            foreach (var coroutine in _coroutines.ToArray())
            {
                if (coroutine._owner._destroyed)
                {
                    coroutine._done = true;
                }
                if (!coroutine._done && coroutine.Ready)
                {
                    coroutine.Advance();
                }
            }
            _coroutines.RemoveAll(c => c._done);
            Loop(looping, b => b._lateUpdate);
            foreach (var handler in Frame?.GetInvocationList() ?? new Delegate[0])
            {
                MonoBehaviour.Call((Action)handler);
            }
            var queue = _destroyQueue.ToArray();
            _destroyQueue.Clear();
            foreach (var obj in queue)
            {
                obj.DestroyNow();
            }
        }

        /// Destroys every object at once and clears the PlayerPrefs cache, the Resources registry,
        /// pressed keys and the time; FrameTime and the Frame subscribers are kept.
        public static void Reset()
        {
            foreach (var go in Live.Where(g => g.transform.parent == null).ToArray())
            {
                go.DestroyNow();
            }
            foreach (var go in Live.ToArray())
            {
                go.DestroyNow();
            }
            _live.Clear();
            _deadObjects = 0;
            _pendingStart.Clear();
            _looping.Clear();
            _invokes.Clear();
            _coroutines.Clear();
            _destroyQueue.Clear();
            PlayerPrefs.ClearCache();
            Resources.Clear();
            Input.Clear();
            _time = _unscaledTime = _fixedTime = 0;
            Time.FrameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1f;
        }

        internal static void Register(GameObject go)
        {
            if (_deadObjects > 64 && _deadObjects > _live.Count / 2)
            {
                _live.RemoveAll(g => g._destroyed);
                _deadObjects = 0;
            }
            _live.Add(go);
        }

        internal static void Unregister()
        {
            _deadObjects++;
        }

        internal static void Enabled(MonoBehaviour behaviour)
        {
            if (!behaviour._started)
            {
                _pendingStart.Add(behaviour);
            }
            if (!behaviour._looping)
            {
                behaviour._looping = true;
                behaviour._update = behaviour.MessageAction("Update");
                behaviour._fixedUpdate = behaviour.MessageAction("FixedUpdate");
                behaviour._lateUpdate = behaviour.MessageAction("LateUpdate");
                if (behaviour._update != null || behaviour._fixedUpdate != null || behaviour._lateUpdate != null)
                {
                    _looping.Add(behaviour);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            _invokes.Add(new InvokeCall { Target = target, Method = method, Due = _time + delay });
        }

        internal static void AddCoroutine(Coroutine coroutine)
        {
            _coroutines.Add(coroutine);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var coroutine in _coroutines)
            {
                if (coroutine._owner == owner)
                {
                    coroutine._done = true;
                }
            }
        }

        internal static void QueueDestroy(Object obj)
        {
            _destroyQueue.Add(obj);
        }

        /// Start runs once, before the first Update, on a behaviour that is active and enabled (one
        /// disabled meanwhile is queued again by its next OnEnable); behaviours enabled by a Start
        /// get theirs in the same frame.
        private static void RunStarts()
        {
            for (int pass = 0; pass < 16 && _pendingStart.Count > 0; pass++)
            {
                var batch = _pendingStart;
                _pendingStart = new List<MonoBehaviour>();
                bool ran = false;
                foreach (var b in batch)
                {
                    if (b._destroyed || b._started || !b._onEnabled)
                    {
                        continue;
                    }
                    b._started = true;
                    ran = true;
                    b.Send("Start");
                }
                if (!ran)
                {
                    break;
                }
            }
        }

        private static void Loop(MonoBehaviour[] behaviours, Func<MonoBehaviour, Action> message)
        {
            foreach (var b in behaviours)
            {
                var action = message(b);
                if (action != null && b._started && b._onEnabled && !b._destroyed)
                {
                    MonoBehaviour.Call(action);
                }
            }
        }
    }
}
