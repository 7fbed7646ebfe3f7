// Stand-in for DOTween (DG.Tweening): TweenSettingsExtensions and TweenExtensions (ease, delay, loops, callbacks, sequence building, kill, wait).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static Sequence Append(this Sequence s, Tween t) { s.Insert(s.duration, t); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) DOTween.Kill(t, complete); } // a null tween is ignored, as the library does
        /// <summary>
        /// Returns a CustomYieldInstruction, unlike DOTween, whose WaitForCompletion returns a
        /// YieldInstruction from a coroutine that DOTween starts.
        /// </summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) { return new Completion(t); }
    }
}
