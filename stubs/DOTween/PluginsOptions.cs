// Stand-in for DOTween's DG.Tweening.Plugins.Options namespace, which WarningScreen imports and does not use.
namespace DG.Tweening.Plugins.Options
{
    internal struct NoOptions
    {
    }
}
