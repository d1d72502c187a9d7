// Stand-in for the SmartLocalization SDK's LocalizedText: shows the word for localizedKey in the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    public class LocalizedText : MonoBehaviour
    {
        public string localizedKey = "INSERT_KEY_HERE";

        private LanguageManager manager;

        void Start()
        {
            manager = LanguageManager.Instance;
            manager.OnChangeLanguage += OnChangeLanguage;
            OnChangeLanguage(manager);
        }

        void OnDestroy()
        {
            if (manager != null)
                manager.OnChangeLanguage -= OnChangeLanguage;
        }

        void OnChangeLanguage(LanguageManager languageManager)
        {
            // A key without a word keeps the text the prefab holds.
            Text text = GetComponent<Text>();
            string word = languageManager.GetTextValue(localizedKey);
            if (text != null && word != null)
                text.text = word;
        }
    }
}
