// Stand-in for Unity's engine: ParticleSystem as plain play/pause state; no particles exist.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct EmissionModule
        {
            internal ParticleSystem system;

            // A handle, as in Unity: setting it on a copy changes the system.
            public bool enabled { get { return system.emissionEnabled; } set { system.emissionEnabled = value; } }
        }

        public bool playOnAwake = true;
        public Color startColor = Color.white;
        private bool playing;
        private bool paused;
        internal bool emissionEnabled = true;

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }

        private void Awake()
        {
            if (playOnAwake) playing = true;
        }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { Each(withChildren, p => { p.playing = true; p.paused = false; }); }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Each(withChildren, p => { p.playing = false; p.paused = false; }); }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { Each(withChildren, p => { if (p.playing) p.paused = true; }); }
        /// <summary>
        /// Simulate changes no state here; in Unity it advances the system by t seconds and then
        /// pauses it.
        /// </summary>
        public void Simulate(float t, bool withChildren, bool restart) { }

        private void Each(bool withChildren, System.Action<ParticleSystem> action)
        {
            if (!withChildren)
            {
                action(this);
                return;
            }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) action(p);
        }
    }
}
