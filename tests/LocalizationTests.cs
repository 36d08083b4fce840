using DorteRia;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRiaTests
{
    public class LocalizationTests : EngineTest
    {
        // The prologue's OK button reads string-table row 1 in the language of the first start, in the current font.
        static void PrologueSays(string folder, string label)
        {
            World.Boot(folder, false);
            World.Wait(10);
            Assert.Equal(label, World.TextOf("confirmBtn/label"));
            Assert.Same(FontManager.Instance.currentFont, World.Find("confirmBtn/label").GetComponent<Text>().font);
        }

        [Fact]
        public void TheFirstStartKeepsTheSystemLanguageAndThePrologueButtonReadsItsRow()
        {
            try
            {
                EngineHost.systemLanguage = SystemLanguage.Korean;
                PrologueSays(save, "확인");
                EngineHost.systemLanguage = SystemLanguage.English;
                PrologueSays(save, "확인");                             // a later start keeps the first
                PrologueSays(Path.Combine(save, "new"), "OK");
            }
            finally { EngineHost.systemLanguage = SystemLanguage.English; }
        }
    }
}
