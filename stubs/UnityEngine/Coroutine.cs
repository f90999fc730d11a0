/*
 * Stands in for Unity's coroutine types: Coroutine (a running routine of a MonoBehaviour, resumed by
 * the frame loop once what it yielded is over), YieldInstruction, WaitForSeconds (game time),
 * CustomYieldInstruction and WaitForSecondsRealtime (unscaled time). A yielded null waits one frame,
 * a yielded IEnumerator runs as a nested coroutine, a yielded Coroutine is waited for.
 */
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        [NonSerialized] internal readonly MonoBehaviour _owner;
        [NonSerialized] internal readonly IEnumerator _routine;
        [NonSerialized] internal bool _done;
        private int _frame;
        private double _dueTime = double.NaN;
        private Coroutine _waitFor;
        private CustomYieldInstruction _custom;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        internal bool Ready
        {
            get
            {
                if (_waitFor != null)
                {
                    return _waitFor._done;
                }
                if (_custom != null)
                {
                    return !_custom.keepWaiting;
                }
                if (!double.IsNaN(_dueTime))
                {
                    return EngineLoop._time + EngineLoop.Epsilon >= _dueTime;
                }
                return Time.FrameCount > _frame;
            }
        }

        internal void Advance()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || _done)
            {
                _done = true;
                return;
            }
            _frame = Time.FrameCount;
            _dueTime = double.NaN;
            _waitFor = null;
            _custom = null;
            var current = _routine.Current;
            if (current is WaitForSeconds wait)
            {
                _dueTime = EngineLoop._time + wait._seconds;
            }
            else if (current is CustomYieldInstruction custom)
            {
                _custom = custom;
                _ = custom.keepWaiting;
            }
            else if (current is Coroutine coroutine)
            {
                _waitFor = coroutine;
            }
            else if (current is IEnumerator nested)
            {
                _waitFor = _owner.StartCoroutine(nested);
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>
    /// Unity's CustomYieldInstruction also implements IEnumerator, with MoveNext returning
    /// keepWaiting and Current null; this one has only keepWaiting, so Coroutine.Advance polls the
    /// property itself.
    /// </summary>
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _waitTime;
        private double _until = double.NaN;

        public WaitForSecondsRealtime(float time)
        {
            _waitTime = time;
        }

        public override bool keepWaiting
        {
            get
            {
                if (double.IsNaN(_until))
                {
                    _until = EngineLoop._unscaledTime + _waitTime;
                }
                bool wait = EngineLoop._unscaledTime + EngineLoop.Epsilon < _until;
                if (!wait)
                {
                    _until = double.NaN;
                }
                return wait;
            }
        }
    }
}
