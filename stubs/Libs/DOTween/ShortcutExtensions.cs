// Stand-in for DOTween (DG.Tweening): DO* shortcuts on Transform, RectTransform, Camera, Material, Graphic and CanvasGroup, and DOKill.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener F(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return new Tweener(target, duration, () => { float a = get(); return p => set(a + (end - a) * p); });
        }

        static Tweener V(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return new Tweener(target, duration, () => { Vector3 a = get(); return p => set(Vector3.LerpUnclamped(a, end, p)); });
        }

        static Tweener C(object target, float duration, Func<Color> get, Action<Color> set, Color end)
        {
            return new Tweener(target, duration, () => { Color a = get(); return p => set(Color.LerpUnclamped(a, end, p)); });
        }

        static Tweener Wave(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset)
        {
            return new Tweener(target, duration, () => { Vector3 a = get(); return p => set(p >= 1f ? a : a + offset(p)); });
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other DO*Move shortcuts. DOTween rounds
        /// the values to whole numbers when snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V(t, duration, () => t.position, v => t.position = v, endValue);
        }

        public static Tweener DOMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.position.x, x => { Vector3 v = t.position; v.x = x; t.position = v; }, endValue);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.position.y, y => { Vector3 v = t.position; v.y = y; t.position = v; }, endValue);
        }

        public static Tweener DOMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.position.z, z => { Vector3 v = t.position; v.z = z; t.position = v; }, endValue);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return V(t, duration, () => t.localPosition, v => t.localPosition = v, endValue);
        }

        public static Tweener DOBlendableMoveBy(this Transform t, Vector3 byValue, float duration, bool snapping = false)
        {
            return new Tweener(t, duration, () =>
            {
                Vector3 done = Vector3.zero;
                return p => { Vector3 v = byValue * p; t.position += v - done; done = v; };
            });
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return V(t, duration, () => t.localScale, v => t.localScale = v, endValue);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return F(t, duration, () => t.localScale.x, x => { Vector3 v = t.localScale; v.x = x; t.localScale = v; }, endValue);
        }

        public static Tweener DOScaleY(this Transform t, float endValue, float duration)
        {
            return F(t, duration, () => t.localScale.y, y => { Vector3 v = t.localScale; v.y = y; t.localScale = v; }, endValue);
        }

        /// <summary>
        /// elasticity is ignored. The offset is a sine with vibrato half-waves that fades linearly
        /// to zero, so with vibrato 10 it peaks at p 0.05 at 0.95 of punch. DOTween shapes punches
        /// with its own vibration and elasticity steps.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Wave(t, duration, () => t.localScale, v => t.localScale = v, p => punch * (float)(Math.Sin(p * Math.PI * Math.Max(vibrato, 1)) * (1f - p)));
        }

        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Wave(t, duration, () => t.localEulerAngles, v => t.localEulerAngles = v, p => punch * (float)(Math.Sin(p * Math.PI * Math.Max(vibrato, 1)) * (1f - p)));
        }

        /// <summary>
        /// randomness is ignored. Each axis follows the same fixed sine, offset by 2.1 radians on y
        /// and 4.2 on z, where DOTween shakes randomly.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            return Wave(t, duration, () => t.localScale, v => t.localScale = v, p =>
            {
                double w = p * Math.PI * Math.Max(vibrato, 1);
                float k = strength * (fadeOut ? 1f - p : 1f);
                return new Vector3((float)Math.Sin(w), (float)Math.Sin(w + 2.1), (float)Math.Sin(w + 4.2)) * k;
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform t, float endValue, float duration, bool snapping = false)
        {
            return F(t, duration, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), endValue);
        }

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration)
        {
            return F(c, duration, () => c.orthographicSize, v => c.orthographicSize = v, endValue);
        }

        public static Tweener DOFloat(this Material m, float endValue, string property, float duration)
        {
            return F(m, duration, () => m.GetFloat(property), v => m.SetFloat(property, v), endValue);
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            return C(g, duration, () => g.color, c => g.color = c, endValue);
        }

        public static Tweener DOFade(this Graphic g, float endValue, float duration)
        {
            return F(g, duration, () => g.color.a, a => { Color c = g.color; c.a = a; g.color = c; }, endValue);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            return F(g, duration, () => g.alpha, a => g.alpha = a, endValue);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillTarget(target, complete);
        }
    }
}
