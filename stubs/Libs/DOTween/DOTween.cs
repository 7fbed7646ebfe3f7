// Stand-in for DOTween (DG.Tweening): DOTween static (settings, To, Sequence) and the host-driven update of active tweens.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> _active = new List<Tween>();
        public static float timeScale = 1f;
        public static Ease defaultEaseType = Ease.OutQuad;

        /// <summary>
        /// Does nothing in this stub. DOTween sets up its own updater here.
        /// </summary>
        public static void Init() { }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new Tweener(null, duration, () => { float a = getter(); return p => setter(a + (endValue - a) * p); });
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return new Tweener(null, duration, () => { Color a = getter(); return p => setter(Color.LerpUnclamped(a, endValue, p)); });
        }

        public static Sequence Sequence() { return new Sequence(); }

        internal static void Add(Tween t) { _active.Add(t); }
        internal static void Remove(Tween t) { _active.Remove(t); }

        internal static void Kill(Tween t, bool complete)
        {
            if (!t.active) return;
            if (complete) t.Goto(t.FullDuration);
            t.active = false;
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (Tween t in _active.ToArray())
            {
                if (!t.active || !ReferenceEquals(t.target, target)) continue;
                Kill(t, complete);
                n++;
            }
            return n;
        }

        /// <summary>
        /// Tweens advance only when the host calls this once per frame with the frame time. DOTween
        /// updates its tweens by itself.
        /// </summary>
        public static void HostUpdate(float deltaTime)
        {
            foreach (Tween t in _active.ToArray())
            {
                if (!t.active) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; continue; }
                try
                {
                    if (t.Step(deltaTime * timeScale)) t.active = false;
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogWarning("DOTween: an error inside a tween was taken care of: " + e);
                }
            }
            _active.RemoveAll(t => !t.active);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            float u = 1f - t;
            switch (ease)
            {
                case Ease.Linear: case Ease.Flash: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - u * u * u;
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - 4f * u * u * u;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: return 1f - u * u * u * u * u;
                case Ease.InExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: return (float)Math.Sqrt(1f - u * u);
                case Ease.InOutCirc: return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f : ((float)Math.Sqrt(1f - 4f * u * u) + 1f) / 2f;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: return 1f - u * u * ((s + 1f) * u - s);
                // Every ease without its own case falls back to OutQuad here, such as the Quart,
                // InOutQuint, InOutExpo, InOutBack, Elastic, Bounce and InFlash eases, and Flash
                // runs linear. DOTween computes each of them.
                default: return 1f - u * u;
            }
        }
    }
}
