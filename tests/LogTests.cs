#define DORTERIA_MOBILE_DEV
using System.Reflection;

namespace DorteRiaTests
{
    public class LogTests : EngineTest
    {
        [Fact]
        public void LogErrorAndLogUnderItsSymbolWriteLinesToTheLogFileOfTheSaveFolder()
        {
            // a new session: the log file is opened again, under this save folder
            typeof(DorteRia.Debug).GetField("outputString", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DorteRia.Debug.LogError("no table");
            DorteRia.Debug.Log("level 3");

            string file = Directory.GetFiles(Path.Combine(save, "Log"), "*_DorteRia.txt")[0];
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            string[] lines = reader.ReadToEnd().Split("\r\n");
            Assert.EndsWith(",LogTests.LogErrorAndLogUnderItsSymbolWriteLinesToTheLogFileOfTheSaveFolder(),no table", lines[0]);
            Assert.EndsWith("(),level 3", lines[1]);
        }
    }
}
