// Namespaces the game imports but uses nothing from (Mikan, FrameWork, Fenvilin.Paging): one internal type each
// so that they exist.
namespace Mikan
{
	internal static class MikanNamespace
	{
	}
}

namespace FrameWork
{
	internal static class FrameWorkNamespace
	{
	}
}

namespace Fenvilin.Paging
{
	internal static class PagingNamespace
	{
	}
}
