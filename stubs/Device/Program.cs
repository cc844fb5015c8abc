// Stand-in of the host's part: the launcher and the person holding the phone. Usage:
//   dotnet run --project stubs/Device -- [--data DIR] [--extra KEY=VALUE ...] [--set SETTING=VALUE ...]
// reads commands from stdin line by line and prints the screen after each (see Driver.Help).
using System;
using System.Collections.Generic;

namespace Device
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            var extras = new Dictionary<string, string>();
            var settings = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--extra" && i + 1 < args.Length)
                {
                    var pair = args[++i];
                    int eq = pair.IndexOf('=');
                    if (eq < 0) { Console.Error.WriteLine("--extra needs KEY=VALUE: " + pair); return 2; }
                    extras[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                }
                else if (args[i] == "--set" && i + 1 < args.Length) settings.Add("set " + string.Join(" ", args[++i].Split('=', 2)));
                else { Console.Error.WriteLine("usage: Device [--data DIR] [--extra KEY=VALUE ...] [--set SETTING=VALUE ...]"); return 2; }
            }
            var driver = new Driver(data, extras);
            foreach (var setting in settings) Console.WriteLine(driver.Do(setting));
            Console.WriteLine(driver.Start());
            string line;
            while (!driver.Quit && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine("> " + line.Trim());
                Console.WriteLine(driver.Do(line));
            }
            return 0;
        }
    }
}
