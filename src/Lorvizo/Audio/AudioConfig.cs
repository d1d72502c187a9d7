using UnityEngine;

namespace Lorvizo.Audio
{
    /// <summary>
    /// Every sound action with its clips.
    /// </summary>
    public class AudioConfig : ScriptableObject
    {
        public AudioAction[] actions;
    }
}
