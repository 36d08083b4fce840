/*
 * Wraps PlayerPrefs so that each key is scoped to the current user. Every getter, setter, HasKey
 * and DeleteKey passes its key through GetKeyByUID, which puts the UID from SetUID in front of it.
 * The constants are shared key names; for example, InAppPurchaser reads and writes
 * "shop_errServer". Reset clears the UID, so later calls log errors until SetUID is called again.
 */
using UnityEngine;

namespace DorteRia
{
    public static class PlayerPrefsManager
    {
        public const string LOCAL_LANG              = "localLang";
        public const string PURCHASE_ERROR_MARKET   = "shop_errMarket";
        public const string PURCHASE_ERROR_SERVER   = "shop_errServer";

        public const string APP_VERSION = "appVersion";

        public const string LIFE = "life_count";

        /// <summary>
        /// Empty until SetUID; because the class is static, one value serves all calls.
        /// </summary>
        static string _strUID = string.Empty;

        public static void SetUID(string strUID_)
        {
            _strUID = strUID_;
        }

        public static void SetInt(string strKey_, int nValue_)
        {
            PlayerPrefs.SetInt(GetKeyByUID(strKey_), nValue_);
        }

        public static void SetFloat(string strKey_, float nValue_)
        {
            PlayerPrefs.SetFloat(GetKeyByUID(strKey_), nValue_);
        }

        public static void SetString(string strKey_, string strValue_)
        {
            PlayerPrefs.SetString(GetKeyByUID(strKey_), strValue_);
        }

        public static int GetInt(string strKey_)
        {
            // Without a default, a missing key yields PlayerPrefs' own default: 0, 0f or an empty
            // string.
            return PlayerPrefs.GetInt(GetKeyByUID(strKey_));
        }

        public static int GetInt(string strKey_, int nDefaultValue_)
        {
            return PlayerPrefs.GetInt(GetKeyByUID(strKey_), nDefaultValue_);
        }

        public static float GetFloat(string strKey_)
        {
            return PlayerPrefs.GetFloat(GetKeyByUID(strKey_));
        }

        public static float GetFloat(string strKey_, float nDefaultValue_)
        {
            return PlayerPrefs.GetFloat(GetKeyByUID(strKey_), nDefaultValue_);
        }

        public static bool HasKey(string strKey_)
        {
            return PlayerPrefs.HasKey(GetKeyByUID(strKey_));
        }

        public static void DeleteKey(string strKey_)
        {
            PlayerPrefs.DeleteKey(GetKeyByUID(strKey_));
        }

        public static string GetString(string strKey_)
        {
            return PlayerPrefs.GetString(GetKeyByUID(strKey_));
        }

        public static string GetString(string strKey_, string strDefaultValue_)
        {
            return PlayerPrefs.GetString(GetKeyByUID(strKey_), strDefaultValue_);
        }

        public static string GetKeyByUID(string strKey_)
        {
            if (string.IsNullOrEmpty(_strUID))
            {
                // This only logs and does not stop, so the key is still built from the empty UID.
                Debug.LogError("_strUID가 설정되지 않았습니다. SetUID()를 통해 uid를 설정한 후에 사용하세요.");
            }
            // The format joins UID and key with an underscore, so UID "42" with LIFE gives
            // "42_life_count".
            return Utility.UseStringBuilder("{0}_{1}", _strUID, strKey_);
        }
        
        public static void Reset()
        {
            _strUID = string.Empty;
        }
    }
}
