// Stand-in for PuppyBackend, the game's server (a plain stand-in, kept in a file beside the player prefs):
// namespaces the game imports but uses nothing from. A namespace only reaches another assembly through a type
// in it, hence the empty markers.
namespace PuppyBackend.Matchmaking
{
	internal static class NamespaceMarker
	{
	}
}

namespace PuppyBackend.PuppyCloud
{
	internal static class NamespaceMarker
	{
	}
}
