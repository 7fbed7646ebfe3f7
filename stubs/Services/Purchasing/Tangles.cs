// Stand-in for the purchasing plugin's generated obfuscated-data classes: no data, nothing decoded.
namespace UnityEngine.Purchasing.Security
{
    public static class GooglePlayTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class AppleTangle
    {
        public static byte[] Data() => new byte[0];
    }

    public static class UnityChannelTangle
    {
        public static byte[] Data() => new byte[0];
    }
}
