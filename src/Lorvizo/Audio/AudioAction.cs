/*
 * Keeps track of the AudioSources that the action's clips were last played on, so that isPlaying
 * and Stop can reach them. AudioManager pools and reuses those sources, so Prune drops the ones
 * that no longer belong to this action before each use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lorvizo.Audio
{
    /// <summary>
    /// One sound action: its clips, whether it is background music, and the sources it plays on.
    /// </summary>
    [Serializable]
    public class AudioAction
    {
        [Serializable]
        public class Clip
        {
            public AudioClip clip;
            public float volume = 1f;
        }

        public Audio.Action action;
        public bool music;
        public Clip[] clips;

        /// <summary>
        /// The sources that played this action's clips, with no duplicates. Some may since have
        /// been reused by another action.
        /// </summary>
        private readonly List<AudioSource> _sources = new List<AudioSource>();

        public bool isPlaying
        {
            get
            {
                // A pooled source may now be playing another action's clip, so pruning first keeps
                // that sound from counting as this action's.
                Prune();
                return _sources.Exists(s => s.isPlaying);
            }
        }

        public void Stop()
        {
            Prune();
            for (int i = 0; i < _sources.Count; i++)
                _sources[i].Stop();
            _sources.Clear();
        }

        internal void Play(bool loop)
        {
            // Picks one clip at random. With three clips, Range(0, 3) returns 0, 1 or 2.
            Clip item = clips[UnityEngine.Random.Range(0, clips.Length)];
            AudioSource source = music
                ? AudioManager.instance.PlayBackgroundMusic(item.clip, item.volume)
                : AudioManager.instance.Play(item.clip, item.volume, loop);
            Add(source);
        }

        internal void Play(Vector3 position, float minDistance, float maxDistance)
        {
            Clip item = clips[UnityEngine.Random.Range(0, clips.Length)];
            AudioSource source = AudioManager.instance.Play(item.clip, item.volume, false);
            // Makes the sound fully 3D at the given point. AudioManager.Play resets spatialBlend
            // to 0 each time it hands out a source.
            source.transform.position = position;
            source.spatialBlend = 1f;
            source.minDistance = minDistance;
            source.maxDistance = maxDistance;
            Add(source);
        }

        private void Add(AudioSource source)
        {
            // The pool hands back the same source for later plays, so it is listed once.
            if (!_sources.Contains(source))
                _sources.Add(source);
        }

        /// <summary>
        /// Forgets the sources that were destroyed or now play another action's clip.
        /// </summary>
        private void Prune()
        {
            // A source still counts only while its clip is one of this action's clips.
            _sources.RemoveAll(s => s == null || Array.FindIndex(clips, c => c.clip == s.clip) < 0);
        }
    }
}
