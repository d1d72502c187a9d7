// Stand-in for Unity's engine: audio as plain state. A source plays for its clip's length of
// unscaled game time (forever when looping); nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A placeholder clip (the sound itself is not here) lasts one second.
        public float length { get; internal set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float minDistance = 1f;
        public float maxDistance = 500f;

        private bool playing;
        private bool paused;
        private float startTime;
        private float pausedAt;

        private float Elapsed { get { return paused ? pausedAt : Time.unscaledTime - startTime; } }

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && (loop || Elapsed < clip.length); }
        }

        private void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        private void OnDisable() { Stop(); }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay)
        {
            playing = true;
            paused = false;
            startTime = Time.unscaledTime + delay;
        }
        public void Stop() { playing = false; paused = false; }
        public void Pause()
        {
            if (!playing || paused) return;
            pausedAt = Elapsed;
            paused = true;
        }
        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime = Time.unscaledTime - pausedAt;
        }
    }
}
