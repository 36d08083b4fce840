using DorteRia;
using UnityEngine;

namespace DorteRiaTests
{
    public class LocalizationTests : EngineTest
    {
        [Fact]
        public void TheFirstStartKeepsTheSystemLanguageAndTextsShowTheirRowInItsFont()
        {
            try
            {
                EngineHost.systemLanguage = SystemLanguage.Korean;
                Singleton<LocalizationManager>.Instance.Initialize();
                EngineHost.systemLanguage = SystemLanguage.English;
                Singleton<LocalizationManager>.Instance.Initialize();      // a later start keeps the first
            }
            finally { EngineHost.systemLanguage = SystemLanguage.English; }
            AssetBundleManager.Instance.Initialize(null);
            TableManager.Instance.LoadAllData(() => { });

            var go = new GameObject("ok");
            go.SetActive(false);
            LocalizationText text = go.AddComponent<LocalizationText>();
            text.stringTableID = Table_stringtableRow.OK;
            go.SetActive(true);
            Assert.Equal("확인", text.text);

            var fonts = new GameObject("FontManager");
            fonts.SetActive(false);
            var font = new Font("Nanum");
            fonts.AddComponent<FontManager>().arrFont = new[] { font };
            fonts.SetActive(true);
            FontManager.Instance.Initialize();
            Assert.Same(font, text.font);
        }
    }
}
