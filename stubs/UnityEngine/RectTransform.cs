// Stand-in for the Unity engine: RectTransform (anchors, pivot, sizeDelta; anchoredPosition kept like Unity).
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 _anchorMin = new Vector2(0.5f, 0.5f), _anchorMax = new Vector2(0.5f, 0.5f), _pivot = new Vector2(0.5f, 0.5f);
        Vector2 _sizeDelta = new Vector2(100f, 100f);
        Vector2 _anchoredPosition;
        float _z;

        public Vector2 anchorMin { get { return _anchorMin; } set { _anchorMin = value; } }
        public Vector2 anchorMax { get { return _anchorMax; } set { _anchorMax = value; } }
        public Vector2 pivot { get { return _pivot; } set { _pivot = value; } }
        public Vector2 sizeDelta { get { return _sizeDelta; } set { _sizeDelta = value; } }
        /// <summary>
        /// Unlike Unity, this stub has no offsetMin, offsetMax or anchoredPosition3D.
        /// </summary>
        public Vector2 anchoredPosition { get { return _anchoredPosition; } set { _anchoredPosition = value; } }

        Vector2 ParentSize()
        {
            return _parent is RectTransform p ? p.rect.size : Vector2.zero;
        }

        // Point of the parent rect the anchoredPosition is measured from.
        Vector2 AnchorReference()
        {
            if (!(_parent is RectTransform p)) return Vector2.zero;
            Rect r = p.rect;
            return new Vector2(r.x + r.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                               r.y + r.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
        }

        public override Vector3 localPosition
        {
            get { Vector2 a = AnchorReference(); return new Vector3(a.x + _anchoredPosition.x, a.y + _anchoredPosition.y, _z); }
            set { Vector2 a = AnchorReference(); _anchoredPosition = new Vector2(value.x - a.x, value.y - a.y); _z = value.z; }
        }

        public Rect rect
        {
            get
            {
                Vector2 ps = ParentSize();
                float w = _sizeDelta.x + ps.x * (_anchorMax.x - _anchorMin.x);
                float h = _sizeDelta.y + ps.y * (_anchorMax.y - _anchorMin.y);
                return new Rect(-_pivot.x * w, -_pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            if (axis == Axis.Horizontal) _sizeDelta.x = size - ps.x * (_anchorMax.x - _anchorMin.x);
            else _sizeDelta.y = size - ps.y * (_anchorMax.y - _anchorMin.y);
        }
    }
}
