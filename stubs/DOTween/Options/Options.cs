// Stand-in for DOTween's plug-in option types (DOTween is not on this machine): they only tag the kind of
// TweenerCore (FloatOptions for float tweens, NoOptions for the others); this stand-in has no options.
namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }

    public struct NoOptions { }
}
