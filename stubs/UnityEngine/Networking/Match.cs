// Stand-in for UnityEngine.Networking.Match (UNet's matchmaker). src imports the namespace and uses nothing from it;
// a namespace only exists in a compiled library through a type, hence this one, which nothing uses.
namespace UnityEngine.Networking.Match
{
    internal static class MatchNamespace
    {
    }
}
