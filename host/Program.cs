using System;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace GaldaRix.Host
{
    /// <summary>
    /// dotnet run --project host [-- --data DIR] [--language LANG] [--server URL] [--network none|mobile|lan]
    /// then commands on standard input, one a line (see Commands).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            var options = new HostOptions();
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
                        options.Network = args[i + 1] == "none" ? NetworkReachability.NotReachable : args[i + 1] == "mobile" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.ReachableViaLocalAreaNetwork;
                        break;
                    default:
                        Console.Error.WriteLine("unknown option {0}", args[i]);
                        return 2;
                }
            }
            GameHost.Start(options);
            string line;
            while ((line = Console.ReadLine()) != null && Commands.Execute(line, Console.Out))
            {
            }
            if (Runtime.QuitRequested)
            {
                Console.WriteLine("the game quit");
            }
            Runtime.Shutdown();
            return 0;
        }
    }
}
