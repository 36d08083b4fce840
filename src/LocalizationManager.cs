/*
 * Keeps the current language in memory and in PlayerPrefs under "localLang", stored as the enum's
 * int value, with -999 meaning none is saved. It uses PlayerPrefs directly rather than
 * PlayerPrefsManager, so the key has no UID prefix and every user on the device shares the
 * language.
 */
using UnityEngine;

namespace DorteRia
{
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        SystemLanguage _systemLanguage = SystemLanguage.Unknown;

        public void Initialize()
        {
            int nLangIndex = PlayerPrefs.GetInt(PlayerPrefsManager.LOCAL_LANG, -999);
            if (PlayerPrefs.GetInt(PlayerPrefsManager.LOCAL_LANG, -999) == -999)
            {
                // With nothing saved, the device language is adopted and saved.
                SetCurrentLanguage(Application.systemLanguage);
                return;
            }

            _systemLanguage = (SystemLanguage)nLangIndex;
        }

        public void SetCurrentLanguage(SystemLanguage language_)
        {
            _systemLanguage = language_;
            PlayerPrefs.SetInt(PlayerPrefsManager.LOCAL_LANG, (int)language_);
        }

        public SystemLanguage GetCurrentLanguage()
        {
            // If Initialize has not run, a saved value is returned without being cached; if none
            // is saved, English is set and saved.
            if (_systemLanguage == SystemLanguage.Unknown)
            {
                int nLangIndex = PlayerPrefs.GetInt(PlayerPrefsManager.LOCAL_LANG, -999);
                if (nLangIndex == -999)
                {
                    SetCurrentLanguage(SystemLanguage.English);
                    return _systemLanguage;
                }
                else
                {
                    return (SystemLanguage)nLangIndex;
                }
            }

            return _systemLanguage;
        }
    }
}
