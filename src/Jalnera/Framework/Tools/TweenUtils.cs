/*
 * Extension and static helpers that turn a target value into a running Tween. Each helper takes a
 * pooled Tween through Tween.Create and captures any starting values it needs. It then builds a
 * closure that maps the eased progress t in [0,1] onto a property write, starts it with StartTween
 * and sets the ease, and sometimes a delay, on the returned TweenInfo. Most helpers interpolate
 * from values captured at call time. Others lerp from the property's current value on every tick,
 * which closes the gap faster than the chosen curve but still lands on the target when t reaches
 * 1. Several UI fades apply the value at once and return null when time is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 简单实用动画工具
    /// </summary>
    public static class TweenUtils
    {
        /// <summary>
        /// 定时调度器
        /// </summary>
        /// <param name="time"></param>
        /// <param name="callBack"></param>
        /// <returns></returns>
        public static Tween.TweenInfo Timer(float time, Action callBack)
        {
            // With no per-frame callback the tween only counts time and runs callBack once the
            // elapsed time reaches time; a time of zero or less completes on the first tick.
            return Tween.Create(null).StartTween(null, time).SetOnComplete(callBack);
        }

        /// <summary>
        ///  定时器调度
        /// </summary>
        /// <param name="time"> 倒计时时间</param>
        /// <param name="callBack"> 回调 </param>
        public static void TimeCounter(float time, Action callBack)
        {
            // A zero or negative time calls back at once within this call, and no tween is
            // created.
            if (time <= 0)
            {
                callBack?.Invoke();
                return;
            }

            var tween = Tween.Create(null);
            Action<float> action = t =>
            {
                // The callback fires from onUpdate on the tick where progress reaches 1; with the
                // default Linear ease, that is the same tick on which the tween completes and
                // returns to the pool.
                if (t >= 1f)
                {
                    callBack?.Invoke();
                }
            };

            // The returned TweenInfo is discarded, so the caller gets no handle to this timer.
            tween.StartTween(action, time);
        }
        /// <summary>
        /// 定时器调度
        /// </summary>
        /// <param name="time">定时器总长度</param>
        /// <param name="funCall">方法回调 回调值 time [0 - time]</param>
        /// <param name="isClockwise"> True: 0->time False :time->0 </param>
        public static Tween.TweenInfo Timer(float time, Action<float> funCall, bool isClockwise = true)
        {
            // Returns null without starting anything when time is zero or less.
            if (time <= 0f) { return null; }
            Tween ee = Tween.Create(null);
            Action<float> action = t =>
            {
                // Scales progress into seconds. With time 4 and t 0.25, the callback gets 1 when
                // counting up and 3 when counting down.
                funCall(Mathf.Lerp(0f, time, isClockwise ? t : 1 - t));
            };
            return ee.StartTween(action, time);
        }
        /// <summary>
        /// 补间器调度
        /// </summary>
        /// <param name="time"> 倒计时时间</param>
        /// <param name="funcCall"> 回调 [0 - 1]</param>
        /// <param name="type"> 动画曲线</param>
        public static Tween.TweenInfo TweenFloat(Action<float> funcCall, float time, Jalnera.Framework.Tools.EaseType type = Jalnera.Framework.Tools.EaseType.Linear)
        {
            Tween tween = Tween.Create(null);
            if (funcCall == null) { return null; }
            Action<float> action = t =>
            {
                // The eased progress is passed through unchanged.
                funcCall(t);
            };
            // SetEase on the returned info changes the curve ComputeNormalizedTime applies from
            // the next tick on.
            return tween.StartTween(action, time).SetEase(type);
        }
        /// <summary>
        /// 补间器调度 [start -- end]
        /// </summary>
        /// <param name="funcCall"> 回调 [start -- end]</param>
        /// <param name="start"> 起点 </param>
        /// <param name="end"> 终点 </param>
        /// <param name="time"> 倒计时时间</param>
        /// <param name="type"> 动画曲线</param>
        /// <returns></returns>
        public static Tween.TweenInfo TweenFloat(Action<float> funcCall,float start,float end, float time, Jalnera.Framework.Tools.EaseType type = Jalnera.Framework.Tools.EaseType.Linear)
        {
            Tween tween = Tween.Create(null);
            if (funcCall == null) { return null; }
            Action<float> action = t =>
            {
                // Maps progress onto start..end. With start 10, end 20 and EaseInQuad at half the
                // duration, t is 0.25 and the value is 12.5.
                funcCall(Mathf.Lerp(start, end, t));
            };
            return tween.StartTween(action, time).SetEase(type);
        }
        /// <summary>
        /// renderer的颜色渐变
        /// </summary>
        /// <param name="source">renderer</param>
        /// <param name="target">目标颜色</param>
        /// <param name="time">时间</param>
        /// <param name="type">动画曲线 </param>
        public static Tween.TweenInfo ColorTo(this MeshRenderer source, Color target,float time, EaseType type = EaseType.Linear)
        {
            // A null renderer returns null before a tween is taken from the pool.
            if (source == null) { return null; }
            var tween = Tween.Create(source);
            // Renderer.materials gives this renderer its own material instances, so other
            // renderers are not affected.
            var mats = source.materials;
            // Starting colours are captured once per material, so each material fades from its own
            // colour to the same target.
            var origines = new Color[mats.Length];
            for (var i = 0; i < mats.Length; i++)
            {
                origines[i] = mats[i].color;
            }
            Action<float> action = t =>
            {
                for (var i = 0; i < mats.Length; i++)
                {
                    mats[i].color = Color.Lerp(origines[i], target, t);
                }
            };
            // tween.Info is the same object StartTween just returned and configured.
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// UI渐变颜色
        /// </summary>
        public static Tween.TweenInfo ColorTo(this MaskableGraphic source, Color target, float time, EaseType type = EaseType.Linear)
        {
            if (source == null) { return null; }
            var tween = Tween.Create(source);
            // The start colour is captured once; all four channels, alpha included, move toward
            // target.
            var tmp = source.color;
            Action<float> action = t =>
            {
                source.color = Color.Lerp(tmp, target, t);
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// Alpha 渐变
        /// </summary>
        public static Tween.TweenInfo FadeTo(this SkeletonGraphic source, float target, float time, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            // Only alpha changes: the target keeps the starting RGB and its alpha is clamped to
            // [0,1], so a target of 1.5 becomes 1.
            var origin = source.color;
            var targetCol = origin;
            targetCol.a = Mathf.Clamp01(target);
            Action<float> action = t =>
            {
                // Unity's overloaded == reports a destroyed component as null, so ticks after
                // destruction write nothing while the tween runs on to completion.
                if (source == null) { return; }
                source.color = Color.Lerp(origin, targetCol, t);
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }

        /// <summary>
        /// Alpha 渐变
        /// </summary>
        public static Tween.TweenInfo FadeTo(this Renderer source, float target, float time, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            // Renderer.material gives this renderer its own material instance, and the closure
            // keeps that instance for every tick.
            var mat = source.material;
            var origin = mat.color;
            var targetCol = origin;
            targetCol.a = Mathf.Clamp01(target);
            Action<float> action = t =>
            {
                if (source == null) { return; }
                mat.color = Color.Lerp(origin, targetCol, t);
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }

        /// <summary>
        /// UI alpha渐变
        /// </summary>
        public static Tween.TweenInfo FadeTo(this MaskableGraphic source, float target, float time, EaseType type = EaseType.Linear)
        {
            if (source == null) { return null; }
            // tmp is copied once, so RGB stays at its starting value and only alpha is rewritten;
            // RGB changes made elsewhere during the fade are overwritten.
            var tmp = source.color;
            var origin = tmp.a;
            target = Mathf.Clamp01(target);
            Tween tween = Tween.Create(source);
            Action<float> action = t =>
            {
                tmp.a = Mathf.Lerp(origin, target, t);
                source.color = tmp;
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// UI alpha渐变
        /// </summary>
        public static Tween.TweenInfo FadesTo(this MaskableGraphic source, float target, float time = 0, EaseType type = EaseType.Linear)
        {
            if (source == null) { return null; }
            // GetComponentsInChildren includes the source's own graphic and, by default, only
            // active children; the set is fixed at call time.
            var graphics = source.GetComponentsInChildren<MaskableGraphic>();
            if (time <= 0)
            {
                // A zero or negative time sets alpha at once, without clamping, and returns null.
                for (var i = 0; i < graphics.Length; i++)
                {
                    Color graphicColor = graphics[i].color;
                    graphicColor.a = target;
                    graphics[i].color = graphicColor;
                }
                return null;
            }
            var tween = Tween.Create(source);
            Action<float> action = t =>
            {
                for (var i = 0; i < graphics.Length; i++)
                {
                    Color graphicColor = graphics[i].color;
                    // Each tick lerps from the graphic's current alpha rather than a captured
                    // start, so the fade moves fast early on. Fading from 1 toward 0, ticks at t
                    // 0.5 and then 0.6 give 0.5 and then 0.2; t of 1 still lands exactly on
                    // target.
                    graphicColor.a = Mathf.Lerp(graphicColor.a, target, t);
                    graphics[i].color = graphicColor;
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// UI alpha渐变
        /// </summary>
        public static Tween.TweenInfo FadeTo(this MaskableGraphic[] sources, float[] target, float time = 0, EaseType type = EaseType.Linear)
        {
            // Null or empty input, or arrays of different lengths, return null with nothing
            // changed; each target alpha pairs with the graphic at the same index.
            if (sources == null || sources.Length == 0||target.Length == 0) { return null; }
            if(sources.Length != target.Length)
            {
                return null;
            }
            if (time <= 0)
            {
                for (var i = 0; i < sources.Length; i++)
                {
                    Color graphicColor = sources[i].color;
                    graphicColor.a = target[i];
                    sources[i].color = graphicColor;
                }
                return null;
            }
            // The first graphic serves as the tween's target component.
            var tween = Tween.Create(sources[0]);
            Action<float> action = t =>
            {
                for (var i = 0; i < sources.Length; i++)
                {
                    var temp = target[i];
                    Color graphicColor = sources[i].color;
                    // Uses the same current-value lerp as FadesTo, applied per index.
                    graphicColor.a = Mathf.Lerp(graphicColor.a, temp, t);
                    sources[i].color = graphicColor;
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// UI alpha渐变
        public static Tween.TweenInfo FadeTo(this MaskableGraphic[] sources, float target, float time = 0, EaseType type = EaseType.Linear)
        {
            // A null or empty array returns null; otherwise every graphic moves toward the same
            // unclamped alpha.
            if (sources == null ||sources.Length == 0) {return null;}
            if (time <= 0)
            {
                for (var i = 0; i < sources.Length; i++)
                {
                    Color graphicColor = sources[i].color;
                    graphicColor.a = target;
                    sources[i].color = graphicColor;
                }
                return null;
            }
            var tween = Tween.Create(sources[0]);
            Action<float> action = t =>
            {
                for (var i = 0; i < sources.Length; i++)
                {
                    Color graphicColor = sources[i].color;
                    graphicColor.a = Mathf.Lerp(graphicColor.a, target, t);
                    sources[i].color = graphicColor;
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }

        ///<summary> SpriteRenderer 的 alpha 渐变
        /// </summary>
        public static Tween.TweenInfo FadeTo(this SpriteRenderer source, float target, float time,float delay =0, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var origin = source.color;
            var targetCol = origin;
            // As with the other colour-copy fades, RGB is fixed at its starting value and only the
            // clamped alpha is interpolated.
            targetCol.a = Mathf.Clamp01(target);
            Action<float> action = t =>
            {
                if (source == null) { return; }
                source.color = Color.Lerp(origin, targetCol, t);
            };
            // UpdateTween counts the delay down before any time elapses, so the fade begins after
            // delay seconds.
            tween.StartTween(action, time).SetEase(type).SetDelay(delay);
            return tween.Info;
        }
        /// <summary>
        /// 缩放
        /// </summary>
        public static Tween.TweenInfo ScaleTo(this Transform source, Vector3 target, float time, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            // The start scale is captured once, so the scale follows the eased curve from it to
            // target.
            var scale = source.localScale;
            Action<float> action = t =>
            {
                if (source == null) { return; }
                source.localScale = Vector3.Lerp(scale, target, t);
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缩放X轴
        /// </summary>
        public static Tween.TweenInfo ScaleXTo(this Transform source,float target, float time, EaseType type = EaseType.Linear)
        {
            var ee = Tween.Create(source);
            var origin = source.localScale.x;
            Action<float> action = t =>
            {
                if (source == null) { return; }
                // Y and Z are read afresh each tick, so changes other code makes to them during
                // the tween are kept.
                var scale = source.localScale;
                scale.x = Mathf.Lerp(origin, target, t);
                source.localScale = scale;
            };
            ee.StartTween(action, time).SetEase(type);
            return ee.Info;
        }
        /// <summary>
        /// 转变位置位置
        /// </summary>
        public static Tween.TweenInfo QuaternionTo(this Transform source, Vector3 pos, Vector3 angle, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            Action<float> action = t =>
            {
                // Position and Euler angles are lerped from the transform's current values each
                // tick, so the motion does not follow the ease curve itself. Euler components are
                // blended as plain numbers: going from 350 toward 10 passes through 180 rather
                // than across 0.
                if (isLocalSpace)
                {
                    source.localPosition = Vector3.Lerp(source.localPosition, pos, t);
                    source.localEulerAngles = Vector3.Lerp(source.localEulerAngles, angle, t);
                }
                else
                {
                    source.position = Vector3.Lerp(source.position, pos, t);
                    source.eulerAngles = Vector3.Lerp(source.eulerAngles, angle, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 转变位置位置
        /// </summary>
        public static Tween.TweenInfo QuaternionTo(this Transform source, Transform target, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            Action<float> action = t =>
            {
                // The target is read again every tick, so the transform follows a moving target.
                if (isLocalSpace)
                {
                    // In local space, the target's world position is converted into the parent's space.
                    source.localPosition = Vector3.Lerp(source.localPosition, source.parent != null ? source.parent.InverseTransformPoint(target.position) : target.position, t);
                    // The target's localEulerAngles are relative to the target's own parent, not
                    // to the source's parent.
                    source.localEulerAngles = Vector3.Lerp(source.localEulerAngles, target.localEulerAngles, t);
                }
                else
                {
                    source.position = Vector3.Lerp(source.position, target.position, t);
                    source.eulerAngles = Vector3.Lerp(source.eulerAngles, target.eulerAngles, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 转变位置位置
        /// </summary>
        public static Tween.TweenInfo PositionTo(this Transform source, Transform target, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var originLocal = source.localPosition;
            var originWorld = source.position;
            // Start positions are fixed and only the target's position is read each tick, so the
            // path bends if the target moves but still ends on it at t 1.
            Action<float> action = t =>
            {
                if (isLocalSpace)
                {
                    // In local mode, the target's world position is converted into the parent's
                    // space and interpolated into localPosition.
                    source.localPosition = Vector3.Lerp(originLocal, source.parent != null ? source.parent.InverseTransformPoint(target.position) : target.position, t);
                }
                else
                {
                    source.position = Vector3.Lerp(originWorld, target.position, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 转变位置位置
        /// </summary>
        public static Tween.TweenInfo PositionTo(this Transform source, Vector3 targetPosition, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var originLocal = source.localPosition;
            var originWorld = source.position;
            // Both start positions are captured, but only the one matching isLocalSpace is used.
            Action<float> action = t =>
            {
                if (isLocalSpace)
                {
                    source.localPosition = Vector3.Lerp(originLocal, targetPosition, t);
                }
                else
                {
                    source.position = Vector3.Lerp(originWorld, targetPosition, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }

        /// <summary>
        /// 转变位置位置 X
        /// </summary>
        public static Tween.TweenInfo PositionXTo(this Transform source,float targetX, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var originLocal = source.localPosition;
            var originWorld = source.position;
            var targetLocal = originLocal;
            var targetWorld = originWorld;
            // The chained assignment puts targetX into both targets, so Y and Z stay at their
            // starting values for the whole tween.
            targetLocal.x = targetWorld.x = targetX;
            Action<float> action = t =>
            {
                if (isLocalSpace)
                {
                    source.localPosition = Vector3.Lerp(originLocal, targetLocal, t);
                }
                else
                {
                    source.position = Vector3.Lerp(originWorld, targetWorld, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 转变位置位置 Y
        /// </summary>
        public static Tween.TweenInfo PositionYTo(this Transform source,float targetY, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var originLocal = source.localPosition;
            var originWorld = source.position;
            var targetLocal = originLocal;
            var targetWorld = originWorld;
            // Same scheme as PositionXTo, with only Y replaced.
            targetLocal.y = targetWorld.y = targetY;
            Action<float> action = t =>
            {
                if (isLocalSpace)
                {
                    source.localPosition = Vector3.Lerp(originLocal, targetLocal, t);
                }
                else
                {
                    source.position = Vector3.Lerp(originWorld, targetWorld, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 转变位置位置 Z
        /// </summary>
        public static Tween.TweenInfo PositionZTo(this Transform source,float targetZ, float time, bool isLocalSpace = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var originLocal = source.localPosition;
            var originWorld = source.position;
            var targetLocal = originLocal;
            var targetWorld = originWorld;
            // Same scheme as PositionXTo, with only Z replaced.
            targetLocal.z = targetWorld.z = targetZ;
            Action<float> action = t =>
            {
                if (isLocalSpace)
                {
                    source.localPosition = Vector3.Lerp(originLocal, targetLocal, t);
                }
                else
                {
                    source.position = Vector3.Lerp(originWorld, targetWorld, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动查看
        /// </summary>
        public static Tween.TweenInfo LookAtTo(this Transform source, Vector3 direction, Vector3 startdir, Vector3 axis, float time, EaseType type = EaseType.Linear)
        {
            // LookAt treats the lerped vector as a world-space point and uses axis as the up hint.
            var tween = Tween.Create(source);
            Action<float> action = t =>
            {
                // At t = 0 the transform looks at startdir and ends looking at direction.
                source.LookAt(Vector3.Lerp(startdir, direction, t), axis);
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动欧拉
        /// </summary>
        public static Tween.TweenInfo EulerTo(this Transform source, Transform target, float time, bool isLoaclRotate = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            // Start angles are captured once, but the target's angles are read every tick.
            var worldEuler = source.eulerAngles;
            var localEuler = source.localEulerAngles;
            Action<float> action = t =>
            {
                if (isLoaclRotate)
                {
                    source.localEulerAngles = Vector3.Lerp(localEuler, target.localEulerAngles, t);
                }
                else
                {
                    source.eulerAngles = Vector3.Lerp(worldEuler, target.eulerAngles, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动欧拉
        /// </summary>
        public static Tween.TweenInfo EulerTo(this Transform source, Vector3 targetEulerAngle, float time, bool isLoaclRotate = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            // Unity reports eulerAngles in [0,360), so from 350 a target of -10 is reached by a
            // numeric swing of 360 through 170 and then 0.
            var worldEuler = source.eulerAngles;
            var localEuler = source.localEulerAngles;
            Action<float> action = t =>
            {
                if (isLoaclRotate)
                {
                    source.localEulerAngles = Vector3.Lerp(localEuler, targetEulerAngle, t);
                }
                else
                {
                    source.eulerAngles = Vector3.Lerp(worldEuler, targetEulerAngle, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动欧拉 沿着X轴
        /// </summary>
        public static Tween.TweenInfo EulerXTo(this Transform source,float targetAngle, float time, bool isLoaclRotate = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var worldEuler = source.eulerAngles;
            var localEuler = source.localEulerAngles;
            var targetLocal = localEuler;
            var targetWorld = worldEuler;
            // Only X changes; the other two components stay at their starting angles.
            targetLocal.x = targetWorld.x = targetAngle;
            Action<float> action = t =>
            {
                if (isLoaclRotate)
                {
                    source.localEulerAngles = Vector3.Lerp(localEuler, targetLocal, t);
                }
                else
                {
                    source.eulerAngles = Vector3.Lerp(worldEuler, targetWorld, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动欧拉 沿着y轴
        /// </summary>
        public static Tween.TweenInfo EulerYTo(this Transform source,float targetAngle, float time, bool isLoaclRotate = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var worldEuler = source.eulerAngles;
            var localEuler = source.localEulerAngles;
            var targetLocal = localEuler;
            var targetWorld = worldEuler;
            targetLocal.y = targetWorld.y = targetAngle;
            Action<float> action = t =>
            {
                // Unity's null check skips writes once the transform is destroyed.
                if (source == null) { return; }
                if (isLoaclRotate)
                {
                    source.localEulerAngles = Vector3.Lerp(localEuler, targetLocal, t);
                }
                else
                {
                    source.eulerAngles = Vector3.Lerp(worldEuler, targetWorld, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动欧拉 沿着 z 轴
        /// </summary>
        public static Tween.TweenInfo EulerZTo(this Transform source,float targetAngle, float time, bool isLoaclRotate = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var worldEuler = source.eulerAngles;
            var localEuler = source.localEulerAngles;
            var targetLocal = localEuler;
            var targetWorld = worldEuler;
            // Same scheme as EulerXTo, with only Z replaced.
            targetLocal.z = targetWorld.z = targetAngle;
            Action<float> action = t =>
            {
                if (source == null) { return; }
                if (isLoaclRotate)
                {
                    source.localEulerAngles = Vector3.Lerp(localEuler, targetLocal, t);
                }
                else
                {
                    source.eulerAngles = Vector3.Lerp(worldEuler, targetWorld, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 转变角度
        /// </summary>
        public static Tween.TweenInfo RotateTo(this Transform source, Vector3 targetAngle, float time, bool isLoaclRotate = false, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            // The target rotation is built once. Each tick, Quaternion.Lerp moves from the current
            // rotation, so the gap closes faster early on and the rotation equals the target at t
            // 1.
            var rotation = Quaternion.Euler(targetAngle);
            Action<float> action = t =>
            {
                if (isLoaclRotate)
                {
                    source.localRotation = Quaternion.Lerp(source.localRotation, rotation, t);
                }
                else
                {
                    source.rotation = Quaternion.Lerp(source.rotation, rotation, t);
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 公转 自身 以 轴带动 
        /// </summary>
        public static Tween.TweenInfo TurnAroundPointTo(this Transform source, float angle, float time, Vector3 targetPoint, Vector3 axis, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var origin = source.position;
            Action<float> action = t =>
            {
                // Mathf.LerpAngle takes the shortest turn, so an angle of 270 is reached by
                // turning -90 degrees about axis.
                var rotation = Quaternion.AngleAxis(Mathf.LerpAngle(0f, angle, t), axis);
                // The captured world position is rotated about the world origin, offset by
                // targetPoint and written to localPosition. For example, an origin of (1,0,0)
                // turned 90 degrees about up gives (0,0,-1), and then targetPoint is added.
                source.localPosition = rotation * origin + targetPoint;
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动位置
        /// </summary>
        public static Tween.TweenInfo AnchoredTo(this RectTransform source, Vector2 target, float time, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var origin = source.anchoredPosition;
            Action<float> action = t =>
            {
                // The start is captured once; the null check below skips the write after the
                // RectTransform is destroyed.
                var temp = Vector2.Lerp(origin, target, t);
                if (source != null)
                {
                    source.anchoredPosition = temp;
                }
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动位置
        /// </summary>
        public static Tween.TweenInfo AnchoredYFromCurve(this RectTransform source, AnimationCurve curve,float target,float time, EaseType type = EaseType.Linear)
        {
            var tween = Tween.Create(source);
            var origin = source.anchoredPosition.y;
            // The curve output scales the distance: origin 100, target 300 and a curve value of
            // 0.5 give 200. Because t is already eased before Evaluate, the ease and the curve
            // stack.
            var offset = target - origin;
            Action<float> action = t =>
            {
                // X is read afresh each tick, so only Y is driven.
                var pos = source.anchoredPosition;
                pos.y = origin + offset * curve.Evaluate(t);
                source.anchoredPosition = pos;
            };
            tween.StartTween(action, time).SetEase(type);
            return tween.Info;
        }
        /// <summary>
        /// 缓动Y轴
        /// </summary>
        public static Tween.TweenInfo AnchoredYTo(this RectTransform source, float posy, float time, EaseType type = EaseType.Linear)
        {
            // Keeps the current x, replaces y and hands off to AnchoredTo, which captures the
            // start itself.
            var position = source.anchoredPosition;
            position.y = posy;
            return AnchoredTo(source, position, time, type);
        }
        /// <summary>
        /// 缓动x轴
        /// </summary>
        public static Tween.TweenInfo AnchoredXTo(this RectTransform source, float posx, float time, EaseType type = EaseType.Linear)
        {
            // Keeps the current y, replaces x and delegates to AnchoredTo.
            var position = source.anchoredPosition;
            position.x = posx;
            return AnchoredTo(source, position, time, type); ;
        }
        /// <summary>
        /// 渐变颜色透明度 带延时
        /// </summary>
        /// <param name="target"></param>
        /// <param name="targetAlpha"></param>
        /// <param name="time"></param>
        /// <param name="delay"></param>
        /// <param name="type"></param>
        public static Tween.TweenInfo FadeTo(this Button target, float targetAlpha, float time = 0f, float delay = 0f, EaseType type = EaseType.Linear)
        {
            if (target == null) { return null; }
            // Collects the button's own graphic and its child graphics. SetAlphaDirect applies a
            // zero or negative time at once, and null is then returned.
            var graphics = target.GetComponentsInChildren<MaskableGraphic>();
            if (SetAlphaDirect(time, targetAlpha, graphics)) { return null; }
            var tween = Tween.Create(target);
            Action<float> action = t =>
            {
                for (var i = 0; i < graphics.Length; i++)
                {
                    var tmp = graphics[i].color;
                    // Lerps from each graphic's current alpha, like FadesTo, after the delay has
                    // been counted down.
                    tmp.a = Mathf.Lerp(tmp.a, targetAlpha, t);
                    graphics[i].color = tmp;
                }
            };
            tween.StartTween(action, time).SetEase(type).SetDelay(delay);
            return tween.Info;
        }

        /// <summary>
        /// Returns true after writing alpha straight to every graphic when time is zero or less,
        /// telling the caller to skip the tween; otherwise it changes nothing and returns false.
        /// </summary>
        private static bool SetAlphaDirect(float time, float alpha, MaskableGraphic[] graphics)
        {
            if (time <= 0f)
            {
                for (var i = 0; i < graphics.Length; i++)
                {
                    var tmp = graphics[i].color;
                    tmp.a = alpha;
                    graphics[i].color = tmp;
                }
                return true;
            }
            return false;
        }
    }
}
