// Stand-in for Master Audio (DarkTonic.MasterAudio): src/ only imports the namespace and calls none of its members.
namespace DarkTonic.MasterAudio
{
    internal static class NamespaceMarker { }
}
