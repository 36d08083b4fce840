/*
 * Chooses one font at startup and applies it to every LocalizationText in the scene. Initialize
 * asks GetFont for a bound font, falls back to an operating-system font when GetFont returns null,
 * then SetFont stores the font in currentFont and assigns it to the labels.
 */
using UnityEngine;

namespace DorteRia
{
    public class FontManager : SingletonForGameObject<FontManager>
    {
        public Font[] arrFont;

        public Font currentFont { get; set; }

        public void Initialize()
        {
            Font font = this.GetFont();

            if (font == null)
            {
                font = this.GetSystemFont();
            }

            this.SetFont(font);
        }

        private void SetFont(Font font_)
        {
            currentFont = font_;

            // FindObjectsOfType returns only active loaded objects, so texts that are inactive or
            // created after this call keep their old font.
            LocalizationText[] labelArr = FindObjectsOfType<LocalizationText>();
            for(int i = 0; i < labelArr.Length; ++i)
            {
                labelArr[i].font = font_;
            }
        }

        private Font GetSystemFont()
        {
            string[] arrOsFonts = Font.GetOSInstalledFontNames();
            for (int i = 0; i < arrOsFonts.Length; ++i)
            {
                if (arrOsFonts[i].Equals("Arial"))
                {
                    // Arial is preferred at size 16; if it is not installed, the first installed
                    // font name is used at the same size.
                    return Font.CreateDynamicFontFromOSFont("Arial", 16);
                }
            }
            return Font.CreateDynamicFontFromOSFont(arrOsFonts[0], 16);
        }

        private Font GetFont()
        {
            if (0 == arrFont.Length)
            {
                Debug.LogError("arrFont에 폰트를 바인딩해주세요");
                return null;
            }

            // Every case returns arrFont[0], so the result is the same font for every language.
            switch (Singleton<LocalizationManager>.Instance.GetCurrentLanguage())
            {
                case SystemLanguage.Korean:     return arrFont[0];
                case SystemLanguage.English:    return arrFont[0];
                default:                        return arrFont[0];
            }
        }
    }
}
