// Stand-in for the Unity engine: UnityEngine.Events (UnityAction delegates and UnityEvent).
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> _calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { _calls.Add(call); }
        public void RemoveAllListeners() { _calls.Clear(); }
        // Like the engine, a failing listener is logged and the others still run.
        public void Invoke() { foreach (UnityAction c in _calls.ToArray()) try { c(); } catch (System.Exception e) { Debug.LogException(e); } }
    }
}
