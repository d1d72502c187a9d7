// Stand-in for the SmartLocalization SDK: loads Resources/Localization/<code> key=value files, switches and remembers the language.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class SmartCultureInfo
    {
        public string languageCode;
    }

    public class LanguageManager : MonoBehaviour
    {
        private const string DefaultLanguage = "en";
        private const string LanguageKey = "SmartLocalization.Language";

        private static LanguageManager _instance;
        private readonly Dictionary<string, string> words = new Dictionary<string, string>();

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public SmartCultureInfo CurrentlyLoadedCulture { get; private set; }

        public static LanguageManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<LanguageManager>();
                    string code = PlayerPrefs.GetString(LanguageKey, DefaultLanguage);
                    if (!_instance.Load(code))
                        _instance.Load(DefaultLanguage);
                }
                return _instance;
            }
        }

        /// <summary>
        /// Loads the language, remembers it for the next start and tells the listeners.
        /// </summary>
        public void ChangeLanguage(string languageCode)
        {
            if (!Load(languageCode))
                return;
            PlayerPrefs.SetString(LanguageKey, languageCode);
            PlayerPrefs.Save();
            if (OnChangeLanguage != null)
                OnChangeLanguage(this);
        }

        /// <summary>
        /// The word for the key in the loaded language, or null when the key is missing.
        /// </summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && words.TryGetValue(key, out value) ? value : null;
        }

        public List<string> GetAllKeys()
        {
            return new List<string>(words.Keys);
        }

        private bool Load(string languageCode)
        {
            TextAsset file = Resources.Load<TextAsset>("Localization/" + languageCode);
            if (file == null)
            {
                Debug.LogWarning("SmartLocalization: no words for language " + languageCode);
                return false;
            }
            words.Clear();
            foreach (string raw in file.text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq <= 0)
                    continue;
                words[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n");
            }
            CurrentlyLoadedCulture = new SmartCultureInfo { languageCode = languageCode };
            return true;
        }
    }
}
