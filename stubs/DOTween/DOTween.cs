// Stand-in for DOTween's static DG.Tweening.DOTween (DOTween is not on this machine): generic tweens of a
// value through a getter and a setter, and new sequences.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweens.Float(getter, setter, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, NoOptions> To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return Tweens.Vector2(getter, setter, endValue, duration);
        }

        public static TweenerCore<Color, Color, NoOptions> To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Tweens.Color(getter, setter, endValue, duration);
        }

        /// <summary>Tweens only the alpha of a colour.</summary>
        public static TweenerCore<float, float, FloatOptions> ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Tweens.Float(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }
}
