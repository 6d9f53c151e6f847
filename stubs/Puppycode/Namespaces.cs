// Stand-in for Puppycode, the game maker's utility library (a working replacement): namespaces the game imports
// but uses nothing from. A namespace only reaches another assembly through a type in it, hence the empty markers.
namespace Puppycode.Adapters
{
	internal static class NamespaceMarker
	{
	}
}

namespace Puppycode.Net
{
	internal static class NamespaceMarker
	{
	}
}
