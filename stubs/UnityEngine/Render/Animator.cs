// Stand-in for the Unity engine: Animator and RuntimeAnimatorController (state names kept, nothing animated).
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        internal string CurrentState;

        public void Play(string stateName) => CurrentState = stateName;
    }
}
