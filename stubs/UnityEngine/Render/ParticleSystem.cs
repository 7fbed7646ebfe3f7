// Stand-in for the Unity engine: ParticleSystem (play state and main-module values, no particles).
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float _duration = 5f, _simulationSpeed = 1f;

        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;

        public MainModule main => new MainModule(this);

        // A handle like Unity's: setting a value changes the particle system itself.
        public struct MainModule
        {
            readonly ParticleSystem _ps;
            internal MainModule(ParticleSystem ps) { _ps = ps; }
            public float duration { get => _ps._duration; set => _ps._duration = value; }
            public float simulationSpeed { get => _ps._simulationSpeed; set => _ps._simulationSpeed = value; }
        }
    }
}
