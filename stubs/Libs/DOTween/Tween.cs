// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence with real timing (delay, loops, ease, callbacks).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = DOTween.defaultEaseType;
        internal bool active = true, started, completed;
        internal TweenCallback onComplete;

        internal virtual void Startup() { }
        internal abstract void Apply(float t);

        internal float FullDuration { get { return delay + duration * Math.Max(loops, 1); } }

        internal void Render(float pos)
        {
            if (duration <= 0f) { Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f); return; }
            int loop = (int)(pos / duration);
            float t = pos / duration - loop;
            if (loop > 0 && t == 0f) { loop--; t = 1f; }
            // Incremental loops replay like Restart here. DOTween adds the full change again on
            // each Incremental loop.
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(t);
        }

        // Moves to the given time counted from creation (delay included); returns true once complete.
        internal bool Goto(float time)
        {
            if (time < delay && !started) return false;
            if (!started) { started = true; Startup(); }
            bool done = loops >= 0 && time >= FullDuration;
            Render(done ? duration * loops : Math.Max(time - delay, 0f));
            if (done && !completed) { completed = true; onComplete?.Invoke(); }
            else if (!done) completed = false;
            return done;
        }

        internal bool Step(float dt)
        {
            elapsed += dt;
            return Goto(elapsed);
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> _setup;
        Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> setup)
        {
            this.target = target;
            this.duration = duration;
            _setup = setup;
            DOTween.Add(this);
        }

        internal override void Startup() { _apply = _setup(); }
        internal override void Apply(float t) { _apply(DOTween.Evaluate(ease, t)); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> _children = new List<KeyValuePair<float, Tween>>();
        int _lastLoop;

        internal Sequence() { ease = Ease.Linear; DOTween.Add(this); }

        internal void Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            _children.Add(new KeyValuePair<float, Tween>(at, t));
            duration = Math.Max(duration, at + t.FullDuration);
        }

        /// <summary>
        /// The sequence's own ease is never applied, since t arrives here unchanged from Render.
        /// DOTween eases the whole sequence when an ease is set on it.
        /// </summary>
        internal override void Apply(float t)
        {
            int loop = duration > 0f ? (int)((elapsed - delay) / duration) : 0;
            if (loop > _lastLoop) { _lastLoop = loop; Children(duration); }
            Children(t * duration);
        }

        void Children(float time)
        {
            foreach (KeyValuePair<float, Tween> c in _children) c.Value.Goto(time - c.Key);
        }
    }

    sealed class Completion : CustomYieldInstruction
    {
        readonly Tween _t;
        internal Completion(Tween t) { _t = t; }
        public override bool keepWaiting { get { return _t.active && !_t.completed; } }
    }
}
