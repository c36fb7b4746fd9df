// Stand-in for DOTween (namespace DG.Tweening). TestScene and TestSceneBatch import the namespace and call
// nothing from it, so this file only makes the namespace exist.
namespace DG.Tweening
{
	internal static class DOTween
	{
	}
}
