/*
 * Hands out pooled AudioSources for sounds and keeps one looping source for the background music.
 * Every sound source's volume is its base volume times soundVolume, and the music is the clip
 * volume times musicVolume. Both are recomputed when either setting changes. Stop, Pause and
 * Resume act on the pooled sources and on outside sources joined through AudioSourceAdded, never
 * on the music, which has its own stop, pause and resume methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.Audio
{
    /// <summary>
    /// Plays sounds on pooled AudioSources and the background music on its own source, with one
    /// volume for sounds and one for music. Sources of other objects joined by AudioSourceAdded
    /// follow the sound volume, Pause, Resume and Stop too.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private static AudioManager _instance;

        public static AudioManager instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("_audioManager");
                    // Kept across scene loads, so pooled sources and music survive scene changes.
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AudioManager>();
                }
                return _instance;
            }
        }

        private float _soundVolume = 1f;
        private float _musicVolume = 1f;

        private AudioSource _music;
        private float _musicClipVolume = 1f;
        private bool _musicPaused;

        private readonly List<AudioSource> _pool = new List<AudioSource>();
        private readonly List<AudioSource> _added = new List<AudioSource>();
        private readonly List<AudioSource> _paused = new List<AudioSource>();
        // The volume each sound source has at full sound volume.
        private readonly Dictionary<AudioSource, float> _volumes = new Dictionary<AudioSource, float>();

        public float soundVolume
        {
            get { return _soundVolume; }
            set
            {
                _soundVolume = value;
                // Rescales every known source from its stored base volume. A base of 0.8 with
                // value 0.5 gives 0.4.
                foreach (var pair in _volumes)
                {
                    if (pair.Key != null)
                        pair.Key.volume = pair.Value * value;
                }
            }
        }

        public float musicVolume
        {
            get { return _musicVolume; }
            set
            {
                _musicVolume = value;
                // Reading Music creates the music source if there is none yet.
                Music.volume = _musicClipVolume * value;
            }
        }

        private AudioSource Music
        {
            get
            {
                if (_music == null)
                {
                    // The music source sits on the manager's own object, apart from the pooled
                    // "Sound" children.
                    _music = gameObject.AddComponent<AudioSource>();
                    _music.loop = true;
                    _music.playOnAwake = false;
                }
                return _music;
            }
        }

        /// <summary>
        /// Joins (added true) or leaves (false) a source of another object.
        /// </summary>
        public static void AudioSourceAdded(AudioSource source, bool added)
        {
            AudioManager manager = instance;
            if (added)
            {
                if (!manager._added.Contains(source))
                    manager._added.Add(source);
                // Stores the source's current volume as its base, then scales it down by the sound
                // volume.
                manager._volumes[source] = source.volume;
                source.volume *= manager._soundVolume;
            }
            else
            {
                manager._added.Remove(source);
                manager._paused.Remove(source);
                manager._volumes.Remove(source);
            }
        }

        public AudioSource Play(AudioClip clip, float volume, bool loop)
        {
            // A paused source reports isPlaying false, so paused sources are skipped to keep
            // Resume from bringing back a reused one.
            AudioSource source = _pool.Find(s => s != null && !s.isPlaying && !_paused.Contains(s));
            if (source == null)
            {
                var go = new GameObject("Sound");
                go.transform.SetParent(transform, false);
                source = go.AddComponent<AudioSource>();
                source.playOnAwake = false;
                _pool.Add(source);
            }
            source.clip = clip;
            source.loop = loop;
            // Resets position and 3D blend, which AudioAction's positional Play may have changed
            // on an earlier use.
            source.spatialBlend = 0f;
            source.transform.localPosition = Vector3.zero;
            // The unscaled volume is stored so that a later soundVolume change can rescale this
            // source.
            _volumes[source] = volume;
            source.volume = volume * _soundVolume;
            source.Play();
            return source;
        }

        /// <summary>
        /// Stops every sound; the music goes on.
        /// </summary>
        public void Stop()
        {
            foreach (AudioSource source in Sounds())
                source.Stop();
            // Stopped sources are no longer paused, so a later Resume will not restart them.
            _paused.Clear();
        }

        public void Pause()
        {
            foreach (AudioSource source in Sounds())
            {
                if (source.isPlaying)
                {
                    source.Pause();
                    _paused.Add(source);
                }
            }
        }

        public void Resume()
        {
            foreach (AudioSource source in _paused)
            {
                if (source != null)
                    source.UnPause();
            }
            _paused.Clear();
        }

        /// <summary>
        /// Plays the clip as the looping background music, in place of the one playing; the same
        /// clip already playing goes on.
        /// </summary>
        public AudioSource PlayBackgroundMusic(AudioClip clip, float volume)
        {
            AudioSource music = Music;
            _musicClipVolume = volume;
            music.volume = volume * _musicVolume;
            // The volume is updated even when the same clip keeps playing.
            if (music.clip != clip || !music.isPlaying)
            {
                music.clip = clip;
                music.Play();
            }
            _musicPaused = false;
            return music;
        }

        public bool isBackgroundMusicPlaying
        {
            get { return Music.isPlaying; }
        }

        public void StopBackgroundMusic()
        {
            Music.Stop();
            _musicPaused = false;
        }

        public void PauseBackgroundMusic()
        {
            if (Music.isPlaying)
            {
                Music.Pause();
                _musicPaused = true;
            }
        }

        public void ResumeBackgroundMusic()
        {
            // UnPause is called only when PauseBackgroundMusic actually paused the music.
            if (_musicPaused)
                Music.UnPause();
            _musicPaused = false;
        }

        /// <summary>
        /// A fresh list of pooled and joined sources, with destroyed ones left out. The music
        /// source is not in it.
        /// </summary>
        private List<AudioSource> Sounds()
        {
            var sounds = new List<AudioSource>();
            sounds.AddRange(_pool.FindAll(s => s != null));
            sounds.AddRange(_added.FindAll(s => s != null));
            return sounds;
        }
    }
}
