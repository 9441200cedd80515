// Stand-in for DOTween's sprite and audio modules DG.Tweening.DOTweenModuleSprite / DOTweenModuleAudio
// (DOTween is not on this machine): the DOxxx tweens of sprite renderers and audio sources that src/ calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweens.Alpha(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static TweenerCore<Color, Color, NoOptions> DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweens.Color(() => target.color, c => target.color = c, endValue, duration, target);
        }
    }

    public static class DOTweenModuleAudio
    {
        /// <summary>Tweens the volume (0..1).</summary>
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            return Tweens.Float(() => target.volume, v => target.volume = v, Mathf.Clamp01(endValue), duration, target);
        }
    }
}
