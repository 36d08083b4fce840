// The start program: boots the game headless and plays the device from standard input, one command a line
// (wait SECONDS, tap NAME, drag NAME1 NAME2, type NAME TEXT, key escape, screen, reconnect); the end of the input
// ends it.
//   dotnet run --project start -- [--save DIR] [--no-servers] [--size WxH] [--language NAME]
using System;
using System.IO;
using UnityEngine;

namespace DorteRiaStart
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string save = Path.Combine(".", "save");
            bool servers = true;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--save" when i + 1 < args.Length: save = args[++i]; break;
                    case "--no-servers": servers = false; break;
                    case "--size" when i + 1 < args.Length:
                        string[] wh = args[++i].Split('x');
                        EngineHost.screenWidth = int.Parse(wh[0]);
                        EngineHost.screenHeight = int.Parse(wh[1]);
                        break;
                    case "--language" when i + 1 < args.Length && Enum.TryParse(args[i + 1], out SystemLanguage language):
                        EngineHost.systemLanguage = language;
                        i++;
                        break;
                    default:
                        Console.Error.WriteLine("usage: Start [--save DIR] [--no-servers] [--size WxH] [--language NAME] < commands");
                        return 2;
                }
            }

            World.Boot(save, servers);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string cmd = line.Trim();
                if (cmd.Length == 0 || cmd.StartsWith("#")) continue;
                Console.WriteLine("> " + cmd);
                string result = World.Execute(cmd);
                if (result != null) Console.WriteLine(result);
            }
            World.Shutdown();
            return 0;
        }
    }
}
