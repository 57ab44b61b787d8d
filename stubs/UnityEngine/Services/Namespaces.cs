// Stand-in of the UnityEngine.U2D and UnityEngine.Networking namespaces: the game only imports
// them (it uses WWW for HTTP), so each holds one internal marker type.
namespace UnityEngine.U2D
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Networking
{
	internal static class NamespaceMarker { }
}
