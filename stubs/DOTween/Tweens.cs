// Part of the DOTween stand-in (DOTween is not on this machine): makes the tweeners of each value type
// (how to blend, add and measure it), used by DOTween.To and the shortcut extensions.
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Builds TweenerCore tweeners for each value type, passing unclamped lerp, addition and
    /// distance functions; Alpha wraps Float and rereads the colour on each write, so only its
    /// alpha changes.
    /// </summary>
    internal static class Tweens
    {
        public static TweenerCore<float, float, FloatOptions> Float(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration, object target = null)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration,
                Mathf.LerpUnclamped, (a, b) => a + b, (a, b) => Mathf.Abs(b - a)) { target = target };
        }

        public static TweenerCore<Vector2, Vector2, NoOptions> Vector2(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration, object target = null)
        {
            return new TweenerCore<Vector2, Vector2, NoOptions>(getter, setter, endValue, duration,
                UnityEngine.Vector2.LerpUnclamped, (a, b) => a + b, UnityEngine.Vector2.Distance) { target = target };
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> Vector3(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, object target = null)
        {
            return new TweenerCore<Vector3, Vector3, NoOptions>(getter, setter, endValue, duration,
                UnityEngine.Vector3.LerpUnclamped, (a, b) => a + b, UnityEngine.Vector3.Distance) { target = target };
        }

        public static TweenerCore<Color, Color, NoOptions> Color(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration, object target = null)
        {
            return new TweenerCore<Color, Color, NoOptions>(getter, setter, endValue, duration,
                UnityEngine.Color.LerpUnclamped, (a, b) => a + b, (a, b) => Mathf.Sqrt((b.r - a.r) * (b.r - a.r) + (b.g - a.g) * (b.g - a.g) + (b.b - a.b) * (b.b - a.b) + (b.a - a.a) * (b.a - a.a))) { target = target };
        }

        /// <summary>Tweens the alpha of a colour property.</summary>
        public static TweenerCore<float, float, FloatOptions> Alpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration, object target = null)
        {
            return Float(() => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration, target);
        }
    }
}
