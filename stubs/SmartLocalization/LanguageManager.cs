// Stand-in for SmartLocalization (SmartLocalization): not the real localization plugin; it only keeps the language the game asks for.
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager instance;
        static LanguageManager() { Engine.OnReset += () => instance = null; }
        public static LanguageManager Instance => instance ??= new LanguageManager();

        // Stand-in only: the language code last passed to ChangeLanguage.
        public string language;
        public void ChangeLanguage(string languageCode) { language = languageCode; }
    }
}
