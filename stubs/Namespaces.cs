// Stand-in for outside libraries that src only imports (Ixlalio, Prime31, DOTween): each namespace holds one placeholder type so its using compiles.
namespace Ixlalio.Analytics
{
    internal static class NamespaceMarker
    {
    }
}

namespace Ixlalio.Util
{
    internal static class NamespaceMarker
    {
    }
}

namespace Ixlalio.GameEngine
{
    internal static class NamespaceMarker
    {
    }
}

namespace Prime31
{
    internal static class NamespaceMarker
    {
    }
}

namespace DG.Tweening
{
    internal static class NamespaceMarker
    {
    }
}
