/*
 * Stands in for DOTween's Tweener: moves a value (a few floats read and written through its target)
 * from its start to its end over its duration of game time, or of unscaled time after
 * SetUpdate(true), then calls OnComplete. Eases are ignored (linear). A tween whose target was
 * destroyed is killed.
 */
using System;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        private readonly UnityEngine.Object _target;
        private readonly Func<float[]> _getter;
        private readonly Action<float[]> _setter;
        private readonly float _duration;
        private float[] _start;
        private float[] _end;
        private float _delay;
        private float _elapsed;
        private bool _unscaled;
        private bool _complete;
        private bool _killed;
        private Action _onComplete;

        internal Tweener(UnityEngine.Object target, Func<float[]> getter, Action<float[]> setter, float[] end, float duration)
        {
            _target = target;
            _getter = getter;
            _setter = setter;
            _end = end;
            _duration = duration;
            DOTween.Add(this);
        }

        internal bool IsOver
        {
            get { return _complete || _killed; }
        }

        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        public Tweener SetEase(Ease ease, float overshoot)
        {
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            _delay = delay;
            return this;
        }

        /// With true the tween runs on unscaled time, so also while Time.timeScale is 0.
        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            _unscaled = isIndependentUpdate;
            return this;
        }

        /// Jumps to the end value (relative: the current value plus it) and tweens back to the current value.
        public Tweener From(bool isRelative)
        {
            var current = _getter();
            var from = isRelative ? current.Select((v, i) => v + _end[i]).ToArray() : _end;
            _end = current;
            _setter(from);
            return this;
        }

        public Tweener OnComplete(Action action)
        {
            _onComplete = action;
            return this;
        }

        public bool IsComplete()
        {
            return _complete;
        }

        public void Kill()
        {
            _killed = true;
        }

        public void Complete()
        {
            if (!IsOver && !TargetDestroyed())
            {
                Finish();
            }
        }

        internal void Step()
        {
            if (IsOver)
            {
                return;
            }
            if (TargetDestroyed())
            {
                _killed = true;
                return;
            }
            float deltaTime = _unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (_delay > 0f)
            {
                _delay -= deltaTime;
                if (_delay > 0f)
                {
                    return;
                }
                deltaTime = -_delay;
            }
            _elapsed += deltaTime;
            if (_elapsed >= _duration)
            {
                Finish();
                return;
            }
            Apply(_elapsed / _duration);
        }

        private bool TargetDestroyed()
        {
            return !ReferenceEquals(_target, null) && _target == null;
        }

        private void Finish()
        {
            Apply(1f);
            _complete = true;
            _onComplete?.Invoke();
        }

        /// The start value is read at the first step that moves the tween (after its delay).
        private void Apply(float progress)
        {
            if (_start == null)
            {
                _start = _getter();
            }
            _setter(_start.Select((v, i) => v + (_end[i] - v) * progress).ToArray());
        }
    }
}
