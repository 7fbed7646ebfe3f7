// Stand-in for service host knobs: settings the host program uses to drive the service stand-ins.
using System.Collections.Generic;

namespace Stubs
{
    public enum RewardedAdOutcome { Complete, Skip, Fail }

    public static class ServiceHost
    {
        public static RewardedAdOutcome RewardedAdOutcome = RewardedAdOutcome.Complete;
        public static Dictionary<string, object> RemoteConfigValues = new Dictionary<string, object>();
        public static List<string> Log = new List<string>();

        public static void Record(string line)
        {
            Log.Add(line);
            System.Console.WriteLine("[service] " + line);
        }
    }
}
