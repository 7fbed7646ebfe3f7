// Stand-in for the Unity engine's UI (UnityEngine.UI): layout groups, CanvasScaler and ScrollRect (values only, no layout pass).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class ScrollRect : UIBehaviour
    {
        public float horizontalNormalizedPosition;
    }
}
