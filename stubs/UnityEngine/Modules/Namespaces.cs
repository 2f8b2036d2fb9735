// Stand-in for Unity namespaces that src only imports (not the engine): one marker type each.
namespace UnityEngine.Rendering.VirtualTexturing
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Experimental.Rendering
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.U2D
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.TextCore
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal static class NamespaceMarker { }
}
