// Stand-in for DOTween's enums and callback delegates (DOTween is not on this machine): the eases,
// loop types and rotate modes that src/ uses.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine, OutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart,
        InQuint, OutQuint,
        OutExpo,
        InCirc,
        InBack, OutBack
    }

    /// <summary>Restart: every loop runs start to end; Yoyo: every second loop runs back.</summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>Fast/FastBeyond360 go to the given angles; LocalAxisAdd turns by them about the local axes.</summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
}
