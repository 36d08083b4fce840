/*
 * Checks that Debug writes one comma-separated line per call to a *_DorteRia.txt file in the Log
 * folder of the save folder, ending with the calling method and the message, and checks how an
 * object argument is dumped.
 */
#define DORTERIA_MOBILE_DEV
using System.Reflection;

namespace DorteRiaTests
{
    public class LogTests : EngineTest
    {
        class Saved { int coins = 5; string name = "Ann"; Saved next; int[] marks; Dictionary<int, int> stars; List<string> rooms = new() { "hall" }; string[] pets = { null, "cat" }; }

        [Fact]
        public void LogErrorAndLogUnderItsSymbolWriteLinesToTheLogFileOfTheSaveFolder()
        {
            // a new session: the log file is opened again, under this save folder
            typeof(DorteRia.Debug).GetField("outputString", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            DorteRia.Debug.LogError("no table");
            DorteRia.Debug.Log("level 3");
            // In the dump, a null field of a class prints empty, null arrays and dictionaries are
            // left out, and a list shows its Count.
            DorteRia.Debug.Log("saved", new Saved());
            DorteRia.Debug.LogException(new System.InvalidOperationException("no save"));

            string file = Directory.GetFiles(Path.Combine(save, "Log"), "*_DorteRia.txt")[0];
            // FileShare.ReadWrite allows reading while the logger still holds the file open.
            using var reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            // Splitting on CRLF only keeps each multi-line dump in one entry, because its inner
            // breaks are bare LF.
            string[] lines = reader.ReadToEnd().Split("\r\n");
            Assert.EndsWith(",LogTests.LogErrorAndLogUnderItsSymbolWriteLinesToTheLogFileOfTheSaveFolder(),no table", lines[0]);
            Assert.EndsWith("(),level 3", lines[1]);
            Assert.EndsWith("(),,\"String=saved\nSaved\n{\n    (Int32)coins=5\n    (String)name=Ann\n    (Saved)next=\n    (List`1)rooms (Count:1)\n    {\n"
                + "        (String)[0]=hall\n    }\n    (String[])pets\n    {\n        (Object)[0]=\n        (String)[1]=cat\n    }\n}\n\"", lines[2]);
            Assert.EndsWith("(),,\"String=System.InvalidOperationException: no save\n\"", lines[3]);
        }
    }
}
