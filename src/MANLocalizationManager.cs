namespace SmartLocalization
{
    /// <summary>
    /// The game's access to the words: reads them from LanguageManager and switches its language.
    /// </summary>
    public class MANLocalizationManager
    {
        private static MANLocalizationManager _instance;

        public static MANLocalizationManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new MANLocalizationManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Raised after the language has changed; the handlers are kept by LanguageManager.
        /// </summary>
        public event ChangeLanguageEventHandler OnChangeLanguage
        {
            add { LanguageManager.Instance.OnChangeLanguage += value; }
            remove { LanguageManager.Instance.OnChangeLanguage -= value; }
        }

        /// <summary>
        /// The word for the key in the current language, or "" when there is none.
        /// </summary>
        public string GetWord(string key)
        {
            return LanguageManager.Instance.GetTextValue(key) ?? string.Empty;
        }

        /// <summary>
        /// Switches to the language if there are words for it; LanguageManager remembers it for
        /// the next start. An unknown language leaves the current one.
        /// </summary>
        public void SaveNextAvailableLanguage(string language)
        {
            LanguageManager.Instance.ChangeLanguage(language);
        }
    }
}
