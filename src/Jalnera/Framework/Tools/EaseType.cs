/*
 * Easing curve choices; Linear is zero, so it is the default.
 */
namespace Jalnera.Framework.Tools
{
    public enum EaseType
    {
        Linear,
        EaseInQuad,
        EaseOutQuad,
        EaseInExpo,
        EaseOutExpo
    }
}
