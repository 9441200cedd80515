/*
 * Holds the inspector-edited setup of a UI effect: a target transform, target images, an effect
 * type, start and complete events, and one settings object per effect kind.
 * SetEffectInfoByCreateType picks the settings object matching the type into ChoosenEffectInfo,
 * and InitWhenAwake applies settings flagged for awake initialization. CreateMainEffect builds the
 * creator object for the type, handing the image list to the alpha and color creators. The
 * EffectInfo subclasses carry per-kind timing, curve and start/end values; only the vector and
 * rect kinds write their start value onto the target transform. RectTransformInfo snapshots and
 * restores a RectTransform's size, scale and anchored position.
 */
using Jalnera.Applications.Data;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    #region 2021-4-19 UIEffect Refactoring
    /// <summary>
    /// 包含了UIEffect的底层数据包.
    /// TFTarget作为入口, 每种特效的后缀可以不同.
    /// 将所有UIEffect相关数据合并成这一个类, 目的是UI的立即监看.
    /// </summary>
    [Serializable]
    public class EffectCreaterInfo
    {
        public Transform TFTarget;
        public List<Image> targetImages;

        public EffectCreaterType effectType = EffectCreaterType.None;
        public EffectComponetStartEvent startEvent = new EffectComponetStartEvent();
        public EffectComponetCompleteEvent completeEvent = new EffectComponetCompleteEvent();

        [HideInInspector]
        public EffectInfo defaultEffectInfo;
        [HideInInspector]
        public VectorEffectInfo vectorEffectInfo;
        [HideInInspector]
        public DoTweenEffectInfo doTweenEffectInfo;
        [HideInInspector]
        public RectEffectInfo rectEffectInfo;
        [HideInInspector]
        public AlphaEffectInfo alphaEffectInfo;
        [HideInInspector]
        public ColorEffectInfo colorEffectInfo;

        public void Release()
        {
            //分别Clear
            startEvent.RemoveAllListeners();
            completeEvent.RemoveAllListeners();
            // Both events are null afterwards, so Release expects to run once per instance.
            startEvent = null;
            completeEvent = null;

            Utils.Reclaim(ref targetImages, true, false);
        }

        /// <summary>
        /// effectType在上层UI菜单中由用户在ispector修改，需要根据这个菜单属性选择相关的Info.
        /// </summary>
        private void SetChoosenEffectInfo(EffectInfo target)
        {
            ChoosenEffectInfo = target;
        }

        public void SetEffectInfoByCreateType()
        {
            // The three vector-based types share vectorEffectInfo and the two rect types share
            // rectEffectInfo; any other value, including None, falls back to defaultEffectInfo.
            switch (effectType)
            {
                case EffectCreaterType.Scale:
                case EffectCreaterType.Rotate:
                case EffectCreaterType.Position:
                    SetChoosenEffectInfo(vectorEffectInfo);
                    break;
                case EffectCreaterType.RectSize:
                case EffectCreaterType.RectPosition:
                    SetChoosenEffectInfo(rectEffectInfo);
                    break;
                case EffectCreaterType.DOTween:
                    SetChoosenEffectInfo(doTweenEffectInfo);
                    break;
                case EffectCreaterType.Alpha:
                    SetChoosenEffectInfo(alphaEffectInfo);
                    break;
                case EffectCreaterType.Color:
                    SetChoosenEffectInfo(colorEffectInfo);
                    break;
                default:
                    SetChoosenEffectInfo(defaultEffectInfo);
                    break;
            }

            // Settings with isInitInfoWhenAwake false are applied to TFTarget right here, while
            // those with it true wait for InitWhenAwake, so each chosen settings object is applied
            // by exactly one of the two methods.
            if (ChoosenEffectInfo != null && !ChoosenEffectInfo.isInitInfoWhenAwake)
                ChoosenEffectInfo.InitTargetTransformWhenAwake(ref TFTarget, effectType);
        }


        public EffectCreater CreateMainEffect()
        {
            EffectCreater creater;
            // Unlike the settings lookup, each vector and rect type gets its own creator class.
            // Only the Alpha and Color creators receive targetImages, and they share that list by
            // reference with this object.
            switch (effectType)
            {
                case EffectCreaterType.Scale:
                    creater = new UIEffectScaleCreater();
                    break;
                case EffectCreaterType.Rotate:
                    creater = new UIEffectRotateCreater();
                    break;
                case EffectCreaterType.RectSize:
                    creater = new UIEffectRectSizeCreater();
                    break;
                case EffectCreaterType.DOTween:
                    creater = new UIEffectDoTweenCreater();
                    break;
                case EffectCreaterType.Position:
                    creater = new UIEffectPositoinCreater();
                    break;
                case EffectCreaterType.RectPosition:
                    creater = new UIEffectRectPositoinCreater();
                    break;
                case EffectCreaterType.Alpha:
                    creater = new UIEffectAlphaCreater { AlphableImages = targetImages };
                    break;
                case EffectCreaterType.Color:
                    creater = new UIEffectColorCreater { TargetImages = targetImages };
                    break;
                default:
                    creater = new UIEffectDefaultCreater();
                    break;
            }
            return creater;
        }

        public EffectInfo ChoosenEffectInfo { get; set; }


        public void InitWhenAwake()
        {
            // Only meaningful after SetEffectInfoByCreateType has chosen settings; with none
            // chosen, or settings not flagged for awake initialization, it does nothing.
            if (ChoosenEffectInfo == null || !ChoosenEffectInfo.isInitInfoWhenAwake)
                return;
            ChoosenEffectInfo.InitTargetTransformWhenAwake(ref TFTarget, effectType);
        }


    }
    #endregion

    [Serializable]
    public abstract class EffectInfo
    {
        /// <summary>
        /// In the rotation and scale effects, type 0 blends as (end - start) * curve + start and
        /// type 1 uses Vector3.Lerp, which clamps its factor. For a curve value of 1.2 between 0
        /// and 10, type 0 gives 12 while type 1 gives 10.
        /// </summary>
        public const int UPDATE_TYPE_DEFAULT = 0;
        public const int UPDATER_TYPE_LERP = 1;

        [HideInInspector]
        public int updaterType;
        public bool effectValid;
        public bool isApplyDefaultFromInfo;
        public bool applyValueTargetToInfo;
        public bool isAutoReleaseEffect;
        public bool isDirectSet;

        /// <summary>
        /// The inspector slider limits totalTime to 0–5; the effects divide accumulated time by it
        /// to get their progress.
        /// </summary>
        [Range(0f, 5f)]
        public float totalTime;
        public float delayStartTime;

        public AnimationCurve effectCurve;
        /// <summary>
        /// Defaults to true, so by default the settings are applied in InitWhenAwake rather than in
        /// SetEffectInfoByCreateType.
        /// </summary>
        public bool isInitInfoWhenAwake = true;

        public abstract void InitTargetTransformWhenAwake(ref Transform target, EffectCreaterType effectCreaterType);
    }

    [Serializable]
    public class RectTransformInfo
    {
        public bool applyOffset;
        public Vector2 sizeDelta;
        public Vector2 anchoredPosition;

        public bool applyLocalScale;
        public Vector2 localScale;


        /// <summary>
        /// Snapshot created by InitRaw; until then ResetTFFromRaw does nothing.
        /// </summary>
        public RectTransformInfo RawTFInfo { get; private set; }

        public void ResetTFFromRaw(ref RectTransform target)
        {
            if (RawTFInfo == null)
                return;
            target.sizeDelta = RawTFInfo.sizeDelta;
            target.localScale = RawTFInfo.localScale;
            target.anchoredPosition = RawTFInfo.anchoredPosition;
        }

        /// <summary>
        /// Writes into RawTFInfo without a null check, so it is reached only through InitRaw, right
        /// after the snapshot is created.
        /// </summary>
        private void CacheRaw(ref RectTransform target)
        {
            RawTFInfo.sizeDelta = target.sizeDelta;
            RawTFInfo.localScale = target.localScale;
            RawTFInfo.anchoredPosition = target.anchoredPosition;
        }

        public void InitRaw(ref RectTransform target)
        {
            RawTFInfo = new RectTransformInfo();
            CacheRaw(ref target);
        }

        /// <summary>
        /// Size and anchored position are applied together behind one flag; scale has its own flag
        /// in CheckRectScale.
        /// </summary>
        public void CheckRectOffset(ref RectTransform rectTransform)
        {
            if (applyOffset)
            {
                rectTransform.sizeDelta = sizeDelta;
                rectTransform.anchoredPosition = anchoredPosition;
            }
        }

        public void CheckRectScale(ref RectTransform rectTransform)
        {
            if (applyLocalScale)
                rectTransform.localScale = localScale;
        }
    }

    public class UIThemeDef
    {
        public string themeName;
        public AssetDef assetDef;
    }

    [Serializable]
    public class VectorEffectInfo : EffectInfo
    {
        public Vector3 start;
        public Vector3 end;
        public bool isLocal = true;

        public override void InitTargetTransformWhenAwake(ref Transform target, EffectCreaterType effectCreaterType)
        {
            // Nothing happens unless isApplyDefaultFromInfo is set and a target exists. Scale is
            // always written locally, while rotation and position follow isLocal; for example,
            // Position with isLocal false sets target.position to start.
            if (isApplyDefaultFromInfo && target != null)
                switch (effectCreaterType)
                {
                    case EffectCreaterType.Scale:
                        target.localScale = start;
                        break;
                    case EffectCreaterType.Rotate:
                        if (isLocal)
                            target.localEulerAngles = start;
                        else
                            target.eulerAngles = start;
                        break;
                    case EffectCreaterType.Position:
                        if (isLocal)
                            target.localPosition = start;
                        else
                            target.position = start;
                        break;
                    default:
                        break;
                }
        }
    }

    [Serializable]
    public class RectEffectInfo : EffectInfo
    {
        public Vector2 start;
        public Vector2 end;

        public override void InitTargetTransformWhenAwake(ref Transform target, EffectCreaterType effectCreaterType)
        {
            if (isApplyDefaultFromInfo)
            {
                // The as-cast result is used unchecked, so callers must pass a RectTransform
                // whenever isApplyDefaultFromInfo is set.
                var rectTransform = target as RectTransform;
                switch (effectCreaterType)
                {
                    case EffectCreaterType.RectSize:
                        rectTransform.sizeDelta = start;
                        break;
                    case EffectCreaterType.RectPosition:
                        rectTransform.anchoredPosition = start;
                        break;
                    default:
                        break;
                }
            }
        }
    }



    [Serializable]
    public class DoTweenEffectInfo : EffectInfo
    {
        public bool isCustomEaseCurve;
        public DG.Tweening.DOTweenAnimation DOTweenAniComp;

        /// <summary>
        /// DOTween, alpha and color settings write nothing to the transform at awake.
        /// </summary>
        public override void InitTargetTransformWhenAwake(ref Transform target, EffectCreaterType effectCreaterType)
        {
        }
    }

    [Serializable]
    public class AlphaEffectInfo : EffectInfo
    {
        public float alphaBegin;
        public float alphaEnd;

        public override void InitTargetTransformWhenAwake(ref Transform target, EffectCreaterType effectCreaterType)
        {

        }
    }

    [Serializable]
    public class ColorEffectInfo : EffectInfo
    {
        public Color colorBegin;
        public Color colorEnd;

        public override void InitTargetTransformWhenAwake(ref Transform target, EffectCreaterType effectCreaterType)
        {
        }
    }
}
