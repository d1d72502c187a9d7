using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dialogue pack: its lines in order, each with the speaker's name key, the text key and the
/// speaker's portrait.
/// </summary>
public class SCRDialogueBase : ScriptableObject
{
    [Serializable]
    public class Phrase
    {
        public string speaker;
        public string text;
        public Texture2D avatar;
    }

    public List<Phrase> phrases = new List<Phrase>();
}
