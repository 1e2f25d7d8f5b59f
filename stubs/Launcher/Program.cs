// The launcher's entry point: starts the app on the Screen and reads commands from standard input,
// one a line (a file of commands can be piped in), printing the screen after each.
//   dotnet run --project stubs/Launcher [-- --server http://127.0.0.1:5080/]
using System;

namespace BrinoRen.Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--server" && i + 1 < args.Length)
                {
                    GlobalSetting.Instance.BookingBaseAddress = args[++i];
                    GlobalSetting.Instance.GpsBaseAddress = args[i];
                }
                else
                {
                    Console.WriteLine("usage: BrinoRen.Launcher [--server http://127.0.0.1:5080/] < commands\n" + Screen.Usage);
                    return args[i] == "--help" ? 0 : 2;
                }
            }

            var stdout = Console.Out;
            if (!Console.IsInputRedirected) stdout.WriteLine(Screen.Usage + "\n");
            var screen = Screen.Start();
            stdout.Write(screen.Show());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                stdout.WriteLine("> " + line);
                if (line == "quit") break;
                stdout.Write(line == "help" ? Screen.Usage + "\n" : screen.Run(line));
            }
            return 0;
        }
    }
}
