// Stand-in for DOTween's DG.Tweening.ShortcutExtensions (DOTween is not on this machine): the DOxxx
// tweens of transforms and materials that src/ calls, and DOKill. Each tween's target is the object it
// was made on, so DOKill finds it.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snapping) { return snapping ? Mathf.Round(v) : v; }
        static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; }

        // ---- Transform: position ----

        public static TweenerCore<Vector3, Vector3, NoOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector3(() => target.position, v => target.position = Snap(v, snapping), endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(() => target.position.x, x => { var p = target.position; p.x = Snap(x, snapping); target.position = p; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(() => target.position.y, y => { var p = target.position; p.y = Snap(y, snapping); target.position = p; }, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector3(() => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(() => target.localPosition.x, x => { var p = target.localPosition; p.x = Snap(x, snapping); target.localPosition = p; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.Float(() => target.localPosition.y, y => { var p = target.localPosition; p.y = Snap(y, snapping); target.localPosition = p; }, endValue, duration, target);
        }

        // ---- Transform: scale ----

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector3(() => target.localScale, v => target.localScale = v, endValue, duration, target);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweens.Float(() => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, target);
        }

        /// <summary>Shakes the scale around its value and settles back on it (vibrato: shakes a second,
        /// randomness: degrees the shake direction may turn from the given strength).</summary>
        public static TweenerCore<float, float, FloatOptions> DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 origin = Vector3.zero, dir = Vector3.zero;
            var t = Tweens.Float(() =>
            {
                origin = target.localScale;
                // In this stub, one random direction, turned only about the z axis, is used for
                // the whole shake, unlike DOTween, which picks a new random direction for each
                // shake.
                dir = Quaternion.Euler(0f, 0f, Random.Range(-randomness, randomness)) * new Vector3(strength, strength, strength);
                return 0f;
            }, p =>
            {
                if (p >= 1f) { target.localScale = origin; return; }
                float wave = Mathf.Sin(p * duration * vibrato * 2f * Mathf.PI) * (fadeOut ? 1f - p : 1f);
                target.localScale = origin + dir * wave;
            }, 1f, duration, target);
            return t.SetEase(Ease.Linear);
        }

        // ---- Transform: rotation ----

        /// <summary>Fast: the short way to the angles; FastBeyond360: through every degree between the
        /// current and the given angles; LocalAxisAdd: turns by the angles about the local axes.</summary>
        public static TweenerCore<Vector3, Vector3, NoOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static TweenerCore<Vector3, Vector3, NoOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        static TweenerCore<Vector3, Vector3, NoOptions> Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            DOGetter<Quaternion> get = () => local ? target.localRotation : target.rotation;
            DOSetter<Quaternion> set = q => { if (local) target.localRotation = q; else target.rotation = q; };
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return Tweens.Vector3(() => { start = get(); return Vector3.zero; }, v => set(start * Quaternion.Euler(v)), endValue, duration, target);
            }
            if (mode == RotateMode.FastBeyond360)
            {
                return Tweens.Vector3(() => get().eulerAngles, v => set(Quaternion.Euler(v)), endValue, duration, target);
            }
            // Fast: starts from the angles that lie within 180 degrees of the end on each axis.
            return Tweens.Vector3(() =>
            {
                Vector3 e = get().eulerAngles;
                return new Vector3(endValue.x - Mathf.DeltaAngle(e.x, endValue.x), endValue.y - Mathf.DeltaAngle(e.y, endValue.y), endValue.z - Mathf.DeltaAngle(e.z, endValue.z));
            }, v => set(Quaternion.Euler(v)), endValue, duration, target);
        }

        // ---- Material ----

        public static TweenerCore<float, float, FloatOptions> DOFade(this Material target, float endValue, float duration)
        {
            return Tweens.Alpha(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static TweenerCore<float, float, FloatOptions> DOFloat(this Material target, float endValue, string property, float duration)
        {
            return Tweens.Float(() => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration, target);
        }

        // ---- kill ----

        /// <summary>Kills the tweens made on this component (complete: jumps them to their end first).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.KillBy(target, complete);
        }
    }
}
