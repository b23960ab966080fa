// Stand-in for the plug-ins' shared SA.Common namespaces. The game names them in `using` lines and
// calls nothing in them (it uses its own Singleton<T>), so each only has to exist.
namespace SA.Common.Pattern
{
	internal static class NamespaceMarker
	{
	}
}

namespace SA.Common.Util
{
	internal static class NamespaceMarker
	{
	}
}
