// Stand-in for the Unity engine's UI event system (UnityEngine.EventSystems): UIBehaviour and EventSystem.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        // Host: whether the pointer (touch or mouse) is over a UI object this frame.
        public bool HostPointerOverGameObject;

        public bool IsPointerOverGameObject(int pointerId) { return HostPointerOverGameObject; }

        void OnEnable() { if (current == null) current = this; }
        void OnDisable() { if (current == this) current = null; }
    }
}
