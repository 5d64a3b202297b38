// Stand-in for DOTween: the game only imports the namespace, so it holds one internal type to exist.
namespace DG.Tweening
{
	internal static class DOTweenNamespace
	{
	}
}
