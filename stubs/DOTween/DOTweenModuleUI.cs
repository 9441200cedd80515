// Stand-in for DOTween's UI module DG.Tweening.DOTweenModuleUI (DOTween is not on this machine): the
// DOxxx tweens of UI graphics, canvas groups, images, rect transforms and layout elements that src/ calls.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Tweens.Float(() => target.alpha, a => target.alpha = a, endValue, duration, target);
        }

        /// <summary>Tweens the alpha of an Image, Text, RawImage or other graphic.</summary>
        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            return Tweens.Alpha(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static TweenerCore<Color, Color, NoOptions> DOColor(this Graphic target, Color endValue, float duration)
        {
            return Tweens.Color(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFillAmount(this Image target, float endValue, float duration)
        {
            return Tweens.Float(() => target.fillAmount, v => target.fillAmount = v, Mathf.Clamp01(endValue), duration, target);
        }

        /// <summary>
        /// Here x alone is tweened as a float, read and written each step, so this and DOAnchorPosY
        /// return float tweeners; DOTween's own versions tween the whole anchored position held to
        /// one axis and return Vector2 tweeners.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(() => target.anchoredPosition.x, x => { var p = target.anchoredPosition; p.x = snapping ? Mathf.Round(x) : x; target.anchoredPosition = p; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(() => target.anchoredPosition.y, y => { var p = target.anchoredPosition; p.y = snapping ? Mathf.Round(y) : y; target.anchoredPosition = p; }, endValue, duration, target);
        }

        /// <summary>
        /// Vector2 tweens carry NoOptions here, where DOTween gives them VectorOptions.
        /// </summary>
        public static TweenerCore<Vector2, Vector2, NoOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector2(() => target.sizeDelta, v => target.sizeDelta = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v, endValue, duration, target);
        }

        public static TweenerCore<Vector2, Vector2, NoOptions> DOPreferredSize(this LayoutElement target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector2(() => new Vector2(target.preferredWidth, target.preferredHeight), v =>
            {
                target.preferredWidth = snapping ? Mathf.Round(v.x) : v.x;
                target.preferredHeight = snapping ? Mathf.Round(v.y) : v.y;
            }, endValue, duration, target);
        }
    }
}
