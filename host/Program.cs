/*
 * Starts the host. Option pairs from the command line fill a HostOptions, and GameHost.Start
 * launches the game with them. Then each line of standard input goes to Commands.Execute until
 * input ends, the quit command arrives or the game itself quits. Finally the runtime is shut down.
 * The exit code is 2 for an unknown option and 0 otherwise.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace GaldaRix.Host
{
    /// <summary>
    /// dotnet run --project host [-- --data DIR] [--language LANG] [--server URL] [--network none|mobile|lan]
    /// [--screen WxH] [--debug on]
    /// then commands on standard input, one a line (see Commands).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // UTF-8 with no byte-order mark, so output carries no extra bytes before the first
            // line.
            Console.OutputEncoding = new UTF8Encoding(false);
            var options = new HostOptions();
            // Options are read as name/value pairs; a trailing name with no value is ignored.
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data":
                        options.DataPath = args[i + 1];
                        break;
                    case "--language":
                        options.Language = args[i + 1];
                        break;
                    case "--server":
                        options.AssetsBaseUrl = args[i + 1];
                        break;
                    case "--network":
                        // Any value but "none" or "mobile", a typo included, means the local-area
                        // network.
                        options.Network = args[i + 1] == "none" ? NetworkReachability.NotReachable : args[i + 1] == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
                        break;
                    case "--screen":
                        // "800x600" gives 800 by 600; a value without an x or with non-digits
                        // makes int.Parse or the indexing throw.
                        var size = args[i + 1].Split('x');
                        options.ScreenWidth = int.Parse(size[0]);
                        options.ScreenHeight = int.Parse(size[1]);
                        break;
                    case "--debug":
                        options.Debug = args[i + 1] == "on";
                        break;
                    default:
                        Console.Error.WriteLine("unknown option {0}", args[i]);
                        return 2;
                }
            }
            GameHost.Start(options);
            string line;
            // The loop body is empty because the condition does all the work.
            while ((line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
            {
            }
            // Tells the game's own quit apart from the quit command or end of input.
            if (Runtime.QuitRequested)
            {
                Console.WriteLine("the game quit");
            }
            Runtime.Shutdown();
            return 0;
        }
    }
}
