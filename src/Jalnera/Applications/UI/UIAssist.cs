/*
 * Animates UI elements over time: Image colors, world or local positions, RectTransform anchored
 * positions and sizes, plus a wrapper that plays a DOTween animation. Each effect owns a
 * TransformEffectProcessor wired to itself, its callbacks and its Release. Apply hands the
 * processor the tick delta, and the curve-based EffectUpdater methods sample EffectCurve at
 * elapsed over total time, write the result, and clear Vaild once time is up. SetInfo has to run
 * before updates, since it supplies the curve and the end values. UIEffectComponent, a
 * MonoBehaviour, creates one such effect from serialized create info. It can run child components
 * one after another or all at once, starting its own effect when they finish and then firing its
 * completeEvent.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Managers;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Jalnera.Framework.Tools;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// Fades the colors of a list of Images from ColorBegin to ColorEnd along EffectCurve; the
    /// processor holds timing, the stop flag and auto-release, and reports back through
    /// EffectCallbacks.
    /// </summary>
    public class UIEffectColor : PartsUI<Transform>, IPartsEffect
    {
        private float mVal = 0f;
        /// <summary>
        /// Scratch reference filled by SetImageColor; UpdateImagesColor nulls it after each pass so
        /// no Image stays referenced between calls.
        /// </summary>
        private Image mImageItem = null;

        private TransformEffectProcessor mEffectFields;


        public UIEffectColor(Transform ui) : base(ui, "UIEffectColor")
        {

            mEffectFields = new TransformEffectProcessor();
            mEffectFields.isLocal = true;

            EffectCallbacks = new TransformEffectCallbacks();

            // The processor gets this effect as sender, shares the same callbacks object and uses
            // Release as its auto-release hook, so completion and release both go through this
            // instance.
            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;

        }

        protected override void Purge()
        {
            base.Purge();

            // The image list is dropped before the processor is cleaned and the callbacks
            // disposed, and the part is released last.
            TargetImages = null;

            mEffectFields.Clean();
            EffectCallbacks.Dispose();

            Release();
        }

        public void UpdateImagesColor(Color value)
        {
            // A null TargetImages counts as empty, so painting does nothing instead of throwing.
            int count = TargetImages != null ? TargetImages.Count : 0;
            for (int i = 0; i < count; i++)
            {
                SetImageColor(i, value);
            }
            mImageItem = null;
        }

        private void SetImageColor(int index, Color color)
        {
            // Unlike UpdateImagesColor, this indexes TargetImages directly and expects index to be
            // below its Count.
            mImageItem = TargetImages[index];
            mImageItem.color = color;
        }

        public override string EntitasComponentName { get { return "UIEffects"; } }

        public bool ApplyFromCurrent { get; set; }

        public Color ColorBegin { get; set; }

        public Color ColorEnd { get; set; }

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public List<Image> TargetImages { get; set; }

        public void SetInfo(EffectInfo info)
        {
            // The cast yields null for any other EffectInfo type, and the reads below then throw,
            // so callers must pass a ColorEffectInfo.
            ColorEffectInfo imageInfo = info as ColorEffectInfo;

            mEffectFields.SetInfo(imageInfo);

            // With isApplyDefaultFromInfo the images are painted with colorBegin at once;
            // otherwise applyValueTargetToInfo decides whether later ticks blend from each image's
            // current color. In the first branch ApplyFromCurrent keeps its earlier value.
            if (imageInfo.isApplyDefaultFromInfo)
            {
                UpdateImagesColor(imageInfo.colorBegin);
            }
            else
            {
                ApplyFromCurrent = imageInfo.applyValueTargetToInfo;
            }

            EffectCurve = imageInfo.effectCurve;
            ColorEnd = imageInfo.colorEnd;
            ColorBegin = imageInfo.colorBegin;
        }

        public void ResetEffect()
        {
            UpdateImagesColor(ColorBegin);
        }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void EffectUpdater(int time)
        {
            // Progress is elapsed over total time clamped to 0..1, then mapped through the curve;
            // 250 of 1000 gives 0.25, which a linear curve returns unchanged.
            mVal = EffectCurve.Evaluate(Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime));

            Color color;
            switch (mEffectFields.updateType)
            {
                // Color.Lerp clamps mVal to 0..1 while the default branch applies it raw, so a
                // curve that overshoots past 1 only overshoots the color there.
                case (int)EffectUpdateType.Lerp:
                    // Blending from the current color means each tick starts from the previous
                    // tick's result: with mVal 0.5, a channel going from 1 to 0 reads 0.5, then
                    // 0.25 if the next tick also has 0.5.
                    if (ApplyFromCurrent)
                    {
                        int count = TargetImages.Count;
                        for (int i = 0; i < count; i++)
                        {
                            color = EffectUpdaterByLerp(TargetImages[i].color);
                            SetImageColor(i, color);
                        }
                    }
                    else
                    {
                        // From ColorBegin the result depends only on mVal, and the same color is
                        // written to every image.
                        color = EffectUpdaterByLerp(ColorBegin);
                        UpdateImagesColor(color);
                    }
                    break;
                default:
                    if (ApplyFromCurrent)
                    {
                        int count = TargetImages.Count;
                        for (int i = 0; i < count; i++)
                        {
                            color = EffectUpdaterByDefault(TargetImages[i].color);
                            SetImageColor(i, color);
                        }
                    }
                    else
                    {
                        color = EffectUpdaterByDefault(ColorBegin);
                        UpdateImagesColor(color);
                    }
                    break;
            }

            // The effect stays valid until its total time has passed, whatever values the curve
            // takes along the way.
            Vaild = mEffectFields.timeAddUp < mEffectFields.totalTime;

        }

        private Color EffectUpdaterByLerp(Color begin)
        {
            return Color.Lerp(begin, ColorEnd, mVal);
        }

        private Color EffectUpdaterByDefault(Color begin)
        {
            // Unclamped linear blend: with begin 0, end 1 and mVal 1.2, a channel becomes 1.2.
            return (ColorEnd - begin) * mVal + begin;
        }

        public void Apply(int time)
        {
            // The delta is stored first so that the processor update that follows has this tick's
            // time.
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        public void DirectSet()
        {
            // Skips the curve, paints the end color and marks the effect as no longer valid
            // without waiting for the timer.
            UpdateImagesColor(ColorEnd);
            Vaild = false;
        }


        public void Stop()
        {
            // Stop and Proceed only flip the processor's stop flag and touch no color or time
            // value here.
            mEffectFields.isStop = true;
        }

        public void Proceed()
        {
            mEffectFields.isStop = false;
        }
    }





    /// <summary>
    /// Scene component that builds one effect from its serialized create info and can chain child
    /// UIEffectComponents. Children run one after another or all at once; with children, its own
    /// effect is started again after them and the create info's completeEvent reports the end.
    /// </summary>
    public class UIEffectComponent : MonoBehaviour
    {
        [SerializeField]
        [HideInInspector]
        private bool m_IsSequence = true;

        [SerializeField]
        private EffectCreaterInfo m_EffectCreateInfo;

        [SerializeField]
        private List<UIEffectComponent> m_SubEffects;


        /// <summary>
        /// Maps started child effects to their owning component. StartNextEvent uses it to accept
        /// only effects it started and to find whose completion event to fire, and OnDestroy uses
        /// it to unhook and release them.
        /// </summary>
        private KeyValueList<IPartsEffect, UIEffectComponent> mSubEffectCache = new KeyValueList<IPartsEffect, UIEffectComponent>();
        /// <summary>
        /// In sequence mode this is the index of the next child to start. In meanwhile mode it
        /// counts finished children and is pushed one past the child count once the own effect
        /// starts.
        /// </summary>
        private int mCurrentSubEffectIndex = 0;
        /// <summary>
        /// Keeps OnSingleEffectComplete from being added twice while a run is still pending.
        /// </summary>
        private bool mHasListenMainCompleteHandler = false;

        private EffectCreater mEffectCreater;


        private void Start()
        {
            // Nothing is prepared unless the application is playing, and a component with no
            // create info stays inert.
            if (!Application.isPlaying) return;
            if (m_EffectCreateInfo == null) return;
            // An effect info is picked from the create type only when none was chosen, and the
            // create info is initialized after that.
            if (m_EffectCreateInfo.ChoosenEffectInfo == null)
            {
                SetEffectInfoByCreateType();
            }
            m_EffectCreateInfo.InitWhenAwake();
        }


        private void OnDestroy()
        {
            if (!Application.isPlaying) return;
            // The creater is released first, then every child effect still held is unhooked and
            // released, and this component's own effect is released last.
            ReleaseEffectAndCreater();
            CleanSubEffectEvents();
            ReleaseMainEffect();
        }

        private void ReleaseEffectAndCreater()
        {
            if (mEffectCreater != null)
            {
                mEffectCreater.Release();
            }
            mEffectCreater = null;
            m_EffectCreateInfo.Release();
        }

        private void ReleaseMainEffect()
        {
            // Only a top-level component releases its own effect. A child's effect is released by
            // its parent's CleanSubEffectEvents, so a child here only drops the reference.
            if (!IsSubEffect)
            {
                if (Effect != null)
                {
                    TransformEffectCallbacks effectCallbacks = Effect.EffectCallbacks;
                    if (effectCallbacks != null)
                    {
                        effectCallbacks.onComplete?.RemoveAllListeners();
                    }
                    Effect.Release();
                }
            }
            Effect = null;
        }

        private void CleanSubEffectEvents()
        {
            IPartsEffect subEffect;

            //残留的特效缓存在这里
            int count = m_SubEffects.Count;
            for (int i = 0; i < count; i++)
            {
                // Children started in meanwhile mode are never cached, so they are collected here
                // from m_SubEffects; the key check avoids adding one twice.
                subEffect = m_SubEffects[i].Effect;

                if (subEffect != null && !mSubEffectCache.IsContainsKey(subEffect))
                {
                    mSubEffectCache[subEffect] = m_SubEffects[i];
                }
            }

            //马上要移除，移除所有事件
            count = mSubEffectCache.Keys.Count;
            for (int i = 0; i < count; i++)
            {
                subEffect = mSubEffectCache.Keys[i];
                // The handlers are removed before Release so StartNextEvent or AddUpEffectCount is
                // no longer called on this component.
                subEffect.EffectCallbacks.onComplete?.RemoveAllListeners();
                subEffect.Release();
            }

            mSubEffectCache.Clear(false);
            mSubEffectCache = null;
        }


        public void SetSequencable(bool value)
        {
            m_IsSequence = value;
        }

        /// <summary>
        /// Builds the creater ahead of StartEffect; otherwise StartMainEffect creates it lazily.
        /// </summary>
        public void CreateEffect()
        {
            mEffectCreater = m_EffectCreateInfo.CreateMainEffect();
            CreateSubEffect();
        }

        private void CreateSubEffect()
        {
            if (!HasSubEffect) return;

            int count = 0;
            for (int i = 0; i < count; i++)
            {
                m_SubEffects[i].CreateEffect();
            }
        }

        private void StartNextEvent(IPartsEffect target)
        {
            // Ignores completions from effects this component did not start in sequence mode.
            if (!mSubEffectCache.IsContainsKey(target)) return;

            // The handler removes itself first, so a child that completes again does not advance
            // the sequence a second time.
            target.EffectCallbacks.onComplete.RemoveListener(StartNextEvent);
            mSubEffectCache.GetValue(target, true).GetEffectCompletionEvent()?.Invoke();

            // With three children, completions of child 0 and child 1 start the next child, moving
            // the index from 1 to 2 to 3. The completion of child 2 finds 3 >= 3, fires
            // completeEvent and starts the own effect.
            if (mCurrentSubEffectIndex >= m_SubEffects.Count)
            {
                m_EffectCreateInfo.completeEvent?.Invoke();
                StartMainEffect();
                return;
            }
            else
            {
                UIEffectComponent comp = null;
                SubEffectsSequenceMode(ref comp);
            }

        }

        private void SubEffectsSequenceMode(ref UIEffectComponent subEffectComp)
        {
            // Starts the child at the current index, caches it for StartNextEvent and hooks that
            // handler, then advances the index; the ref parameter hands the started child back.
            StartSubEffect(ref subEffectComp, mCurrentSubEffectIndex);
            var subEffect = subEffectComp.Effect;
            CacheStartedEffect(subEffect, subEffectComp);

            AddSubEffectEvents(ref subEffect, StartNextEvent);
            //序列模式下,AddUpEffectCount方法不会执行; 子特效一定是按顺序执行的

            mCurrentSubEffectIndex++;
        }

        public void CacheStartedEffect(IPartsEffect target, UIEffectComponent comp)
        {
            // The first component recorded for an effect is kept, and later calls for the same
            // effect are ignored.
            if (mSubEffectCache.IsContainsKey(target)) return;
            mSubEffectCache[target] = comp;
        }

        private void SubEffectsMeanwhileMode(ref UIEffectComponent subEffectComp)
        {
            // Every child starts in this one loop and none is cached; each completion lands in
            // AddUpEffectCount.
            int count = m_SubEffects.Count;
            for (int i = 0; i < count; i++)
            {
                StartSubEffect(ref subEffectComp, i);
                var subEffect = subEffectComp.Effect;

                //非序列模式下,AddUpEffectCount方法会被调用;
                AddSubEffectEvents(ref subEffect, AddUpEffectCount);
            }
        }

        public void StartEffect()
        {
            // IsStarting is cleared at the end of this method, so it only blocks a call that
            // re-enters StartEffect while it is still running, such as one from a handler invoked
            // below.
            if (IsStarting) return;

            IsStarting = true;
            //有些特效完成需要依赖于它的子特效时这么做
            StartMainEffect();

            // The own effect was already set up above, and with children it is marked not valid;
            // these branches then run the children.
            if (HasSubEffect)
            {
                m_EffectCreateInfo.startEvent?.Invoke();
                //主特效没有子特效的时候,就不需要添加事件，

                UIEffectComponent subEffectComp = null;

                // Reset so each run starts at the first child in sequence mode and at zero
                // finished children in meanwhile mode.
                mCurrentSubEffectIndex = 0;

                if (m_IsSequence)
                {
                    SubEffectsSequenceMode(ref subEffectComp);
                }
                else
                {
                    SubEffectsMeanwhileMode(ref subEffectComp);
                }


            }
            IsStarting = false;
        }

        public void ResetEffect()
        {
            // When no effect exists yet there is nothing to reset, and IsStarting keeps its value.
            if (Effect != null)
            {
                IsStarting = false;
                Effect.ResetEffect();
            }
        }

        private void StartSubEffect(ref UIEffectComponent subEffectComp, int index)
        {
            subEffectComp = m_SubEffects[index];
            // Marking the child as a sub-effect keeps its OnDestroy from releasing an effect that
            // this parent releases.
            subEffectComp.IsSubEffect = true;
            subEffectComp.StartEffect();
        }

        private void AddSubEffectEvents(ref IPartsEffect effect, params UnityAction<IPartsEffect>[] events)
        {
            var reference = effect.EffectCallbacks.onComplete;
            int count = events.Length;
            for (int i = 0; i < count; i++)
            {
                // Null handlers in the params array are skipped.
                if (events[i] == null) continue;
                reference.AddListener(events[i]);
            }
        }

        public void AddUpEffectCount(IPartsEffect target)
        {
            // The handler removes itself, so each child counts at most once per hookup.
            target.EffectCallbacks.onComplete.RemoveListener(AddUpEffectCount);
            // With two children, the first completion moves the count from 0 to 1. The second
            // moves it to 2, which equals the child count, so the own effect starts and the count
            // goes to 3. After that CanAddUpEffectCount is false, and any later call only unhooks
            // itself.
            if (CanAddUpEffectCount)
            {
                mCurrentSubEffectIndex++;
                if (CanStartMeanwhileModeMainEffect)
                {
                    StartMainEffect();

                    if (Effect != null)
                    {
                        Effect.EffectCallbacks.onComplete.AddListener(StartMainEffectWhenSubEffectsComplete);
                    }

                    mCurrentSubEffectIndex++;
                }
            }
        }

        private void StartMainEffectWhenSubEffectsComplete(IPartsEffect target)
        {
            // The count only exceeds the child count after AddUpEffectCount has started the own
            // effect, so completion is reported only for a meanwhile run whose children all
            // finished.
            if (mCurrentSubEffectIndex > m_SubEffects.Count)
            {
                Effect.EffectCallbacks.onComplete.RemoveListener(AddUpEffectCount);
                m_EffectCreateInfo.completeEvent.Invoke();
            }
        }

        private void StartMainEffect()
        {
            //我有没有子特效, 有的话就用自己最开始的位置作为Effect的默认Target
            //Effect.Target是创建Effect的位置
            if (HasSubEffect)
            {
                m_EffectCreateInfo.TFTarget = transform;
            }
            else if (m_EffectCreateInfo.TFTarget == null)
            {
                // With no children and no target set through SetEffectTransformTarget or the
                // create info, nothing starts and Effect keeps its previous value.
                return;
            }

            // The creater and the info are prepared first because SetEffectValue needs both.
            ReadyEffectCreaterAndInfo();

            // Sets up the effect, fires startEvent and adds the completion listener, in that
            // order. After that, the effect of a component with children is marked not valid.
            ReadyEffectAfterCreated(m_EffectCreateInfo.TFTarget);

            //只有主特效才需要可见
            Effect.Vaild = !HasSubEffect;
        }

        private void ReadyEffectCreaterAndInfo()
        {
            if (mEffectCreater == null)
            {
                mEffectCreater = m_EffectCreateInfo.CreateMainEffect();
            }

            if (m_EffectCreateInfo.ChoosenEffectInfo == null)
            {
                SetEffectInfoByCreateType();
            }
        }

        private void ReadyEffectAfterCreated(Transform target)
        {
            SetEffectValue(ref target);
            m_EffectCreateInfo.startEvent?.Invoke();
            AddMainEffectCompleteListener();
        }

        private void SetEffectValue(ref Transform target)
        {
            // The effect is fetched from the creater only once per component and reused on later
            // starts, while SetInfo is applied again each time.
            if (Effect == null)
            {
                Effect = mEffectCreater.GetEffect(target);
            }
            Effect.SetInfo(m_EffectCreateInfo.ChoosenEffectInfo);
            Effect.EffectCallbacks.onStart?.Invoke(Effect);
        }

        private void AddMainEffectCompleteListener()
        {
            //反正是只有主特效才会有, 加个判断也没有用. 加个判断是怕特效被多次开启
            //当前特效完成的时候, 执行创建信息的完成时间;
            if (mHasListenMainCompleteHandler) return;
            // The flag keeps a second start before completion from adding the handler again.
            mHasListenMainCompleteHandler = true;
            Effect.EffectCallbacks.onComplete.AddListener(OnSingleEffectComplete);
        }

        private void OnSingleEffectComplete(IPartsEffect arg0)
        {
            // Clearing the flag lets the next start add this handler again.
            mHasListenMainCompleteHandler = false;
            m_EffectCreateInfo.completeEvent.Invoke();
        }

        public void SetEffectTransformTarget(Transform target)
        {
            m_EffectCreateInfo.TFTarget = target;
        }

        public EffectComponetCompleteEvent GetEffectCompletionEvent()
        {
            return m_EffectCreateInfo.completeEvent;
        }

        public void SetEffectInfoByCreateType()
        {
            // Does nothing when there is no create info.
            m_EffectCreateInfo?.SetEffectInfoByCreateType();
        }

        public void AddCompletionEvent(UnityAction handler)
        {
            m_EffectCreateInfo?.completeEvent.AddListener(handler);
        }

        public void RemoveCompletionEvent(UnityAction handler)
        {
            m_EffectCreateInfo?.completeEvent.RemoveListener(handler);
        }

        public Transform EffectTransform()
        {
            return m_EffectCreateInfo.TFTarget;
        }

        public RectTransform EffectRectTransform()
        {
            // Returns null when the target is not a RectTransform.
            return m_EffectCreateInfo.TFTarget as RectTransform;
        }

        public bool CanStartMeanwhileModeMainEffect
        {
            get
            {
                // True exactly when the finished-children count equals the child count, for
                // example 2 of 2.
                return mCurrentSubEffectIndex == m_SubEffects.Count;
            }
        }

        public bool CanAddUpEffectCount
        {
            get
            {
                // Stays true up to the child count, and turns false once AddUpEffectCount pushes
                // the count past it.
                return mCurrentSubEffectIndex <= m_SubEffects.Count;
            }
        }

        public bool HasSubEffect
        {
            get
            {
                // A null list counts as having no children.
                return m_SubEffects != null && m_SubEffects.Count > 0;
            }
        }

        public EffectCreaterType EffectCreaterType
        {
            get
            {
                return m_EffectCreateInfo.effectType;
            }
            set
            { 
                m_EffectCreateInfo.effectType = value; 
            }
        }

        public EffectInfo ChoosenEffectInfo => m_EffectCreateInfo.ChoosenEffectInfo;

        public EffectCreaterInfo EffectCreaterInfo => m_EffectCreateInfo;

        public bool IsSequence { get { return m_IsSequence; } }

        public bool IsStarting { get; set; }

        public bool IsSubEffect { get; set; }

        public IPartsEffect Effect { get; private set; }
    }


    /// <summary>
    /// Drives a DOTweenAnimation taken from the info instead of sampling a curve itself; completion
    /// of the tween ends the effect and raises onComplete.
    /// </summary>
    public class UIEffectDotween : PartsUI<Transform>, IPartsEffect
    {
        private DG.Tweening.DOTweenAnimation mDOTweenAniComp;

        private TransformEffectProcessor mEffectFields;

        public UIEffectDotween(Transform ui) : base(ui, "UIEffectDOTweenShell")
        {
            mEffectFields = new TransformEffectProcessor();
            mEffectFields.isLocal = true;

            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();

            mEffectFields.Reset(Release);

            EffectCallbacks.Dispose();
        }

        public void SetInfo(EffectInfo info)
        {
            DoTweenEffectInfo dotweenInfo = info as DoTweenEffectInfo;

            mEffectFields.SetInfo(dotweenInfo);

            mDOTweenAniComp = dotweenInfo.DOTweenAniComp;

            // The tween runs as a from-tween only when the info does not apply its defaults but
            // asks to start from the current value; any other combination plays it forward.
            mDOTweenAniComp.isFrom = !dotweenInfo.isApplyDefaultFromInfo && dotweenInfo.applyValueTargetToInfo;

            mDOTweenAniComp.tween.OnComplete(OnDOTweenAniComplete);

            // The custom curve replaces the component's ease curve only when the info asks for it;
            // otherwise EffectCurve is null and the component's curve stays as it was.
            EffectCurve = dotweenInfo.isCustomEaseCurve ? dotweenInfo.effectCurve : null;

            if (EffectCurve != null)
            {
                mDOTweenAniComp.easeCurve = EffectCurve;
            }
        }

        public void ResetEffect()
        {
        }

        public override string EntitasComponentName { get { return "UIEffects"; } }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void EffectUpdater(int time)
        {
            // Each tick plays the tween if it exists and is not already playing.
            if (mDOTweenAniComp != null && mDOTweenAniComp.tween != null && !mDOTweenAniComp.tween.IsPlaying())
            {
                mDOTweenAniComp.DOPlay();
            }

        }


        public void Apply(int time)
        {
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }



        public void DirectSet()
        {

        }

        private void OnDOTweenAniComplete()
        {
            // The effect is marked not valid and the processor is reset with Release as its hook;
            // then onComplete receives this effect.
            Vaild = false;
            if (!Vaild)
            {
                mEffectFields.Reset(Release);
                EffectCallbacks.onComplete?.Invoke(this);
            }
        }

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public void Stop()
        {
            mEffectFields.isStop = true;
        }

        public void Proceed()
        {
            mEffectFields.isStop = false;
        }
    }

    /// <summary>
    /// Moves a transform between StartPosition and TargetPosition in local or world space. The
    /// space is chosen by isLocal in the constructor and replaced by the info's isLocal in SetInfo.
    /// </summary>
    public class UIEffectPosition : PartsUI<Transform>, IPartsEffect
    {
        private Vector3 mStartPosition;
        private Vector3 mTargetPosition;

        private float mVal = 0f;

        private TransformEffectProcessor mEffectFields;

        public UIEffectPosition(Transform ui, bool isLocal = true) : base(ui, "UIEffectPosition")
        {
            mEffectFields = new TransformEffectProcessor();
            mEffectFields.isLocal = isLocal;

            // StartPosition defaults to the current position, so a ResetEffect before any SetInfo
            // restores where the transform was at construction.
            StartPosition = mEffectFields.isLocal ? ui.localPosition : ui.position;
            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();

            // Here the processor is reset with no release hook, unlike the other effects.
            mEffectFields.Reset(null);
            EffectCallbacks.Dispose();
        }
        public void SetInfo(EffectInfo info)
        {
            VectorEffectInfo vectorInfo = info as VectorEffectInfo;

            mEffectFields.SetInfo(vectorInfo);
            // The info's space is applied before the branches below, so they read and write
            // positions in that space.
            mEffectFields.isLocal = vectorInfo.isLocal;

            // Applying the default moves the target to info.start now. Otherwise
            // applyValueTargetToInfo writes the current position into info.start, so StartPosition
            // below becomes where the target is. The info is a reference type (it is cast with
            // as), so this overwrite stays in the info passed in.
            if (vectorInfo.isApplyDefaultFromInfo)
            {
                ApplyDefaultFromInfo(ref vectorInfo);
            }
            else if (vectorInfo.applyValueTargetToInfo)
            {
                ApplyValueTargetToInfo(ref vectorInfo);
            }

            EffectCurve = vectorInfo.effectCurve;
            StartPosition = vectorInfo.start;
            TargetPosition = vectorInfo.end;
        }

        private void ApplyValueTargetToInfo(ref VectorEffectInfo effectInfo)
        {
            if (mEffectFields.isLocal)
            {
                effectInfo.start = Target.localPosition;
            }
            else
            {
                effectInfo.start = Target.position;
            }
        }

        private void ApplyDefaultFromInfo(ref VectorEffectInfo effectInfo)
        {
            if (mEffectFields.isLocal)
            {
                Target.localPosition = effectInfo.start;
            }
            else
            {
                Target.position = effectInfo.start;
            }
        }

        public void ResetEffect()
        {
            if (Target == null) return;

            if (mEffectFields.isLocal)
            {
                Target.localPosition = StartPosition;
            }
            else
            {
                Target.position = StartPosition;
            }
        }

        public void EffectUpdater(int time)
        {
            mVal = EffectCurve.Evaluate(Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime));


            Vector3 resolvedPosition;

            switch (mEffectFields.updateType)
            {
                // Vector3.Lerp clamps mVal to 0..1 but the default branch does not. With
                // StartPosition (0,0,0), TargetPosition (100,0,0) and mVal 1.2, Lerp gives x 100
                // and the default gives x 120.
                case (int)EffectUpdateType.Lerp:
                    resolvedPosition = Vector3.Lerp(StartPosition, TargetPosition, mVal);
                    break;
                default:
                    resolvedPosition = (TargetPosition - StartPosition) * mVal + StartPosition;
                    break;
            }

            if (mEffectFields.isLocal)
            {
                Target.localPosition = resolvedPosition;
            }
            else
            {
                Target.position = resolvedPosition;
            }

            Vaild = mEffectFields.timeAddUp < mEffectFields.totalTime;
        }

        public void Apply(int time)
        {
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        /// <summary>
        /// Jumps to TargetPosition in the current space and ends the effect.
        /// </summary>
        public void DirectSet()
        {
            if (mEffectFields.isLocal)
            {
                Target.localPosition = TargetPosition;
            }
            else
            {
                Target.position = TargetPosition;
            }

            Vaild = false;
        }


        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public override string EntitasComponentName { get { return "UIEffects"; } }

        public Vector3 StartPosition { get; set; }

        public Vector3 TargetPosition { get; set; }

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public void Stop()
        {
            mEffectFields.isStop = true;
        }

        public void Proceed()
        {
            mEffectFields.isStop = false;
        }

    }

    /// <summary>
    /// Animates a RectTransform's anchoredPosition. Built on any other Transform, it leaves the
    /// processor and callbacks unset, and SetInfo and EffectUpdater then return at once.
    /// </summary>
    public class UIEffectRectPosition : PartsUI<Transform>, IPartsEffect
    {
        private float mVal = 0f;

        private RectTransform mRectTF;


        private TransformEffectProcessor mEffectFields;


        public UIEffectRectPosition(Transform ui) : base(ui, "UIEffectRectPosition")
        {
            mRectTF = ui as RectTransform;

            // For a non-RectTransform the constructor stops here, so mEffectFields and
            // EffectCallbacks stay null.
            if (!IsRectTF) return;

            mEffectFields = new TransformEffectProcessor();
            mEffectFields.isLocal = true;

            StartAnchoredPosition = mRectTF.anchoredPosition;
            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();

            mEffectFields.Reset(Release);
            EffectCallbacks.Dispose();
        }
        public void SetInfo(EffectInfo info)
        {
            if (!IsRectTF) return;
            RectEffectInfo rectInfo = info as RectEffectInfo;

            mEffectFields.SetInfo(rectInfo);

            // Same rule as for positions: applying the default moves the rect to info.start now;
            // otherwise applyValueTargetToInfo copies the current anchored position into the
            // shared info.
            if (rectInfo.isApplyDefaultFromInfo)
            {
                mRectTF.anchoredPosition = rectInfo.start;
            }
            else if (rectInfo.applyValueTargetToInfo)
            {
                rectInfo.start = mRectTF.anchoredPosition;
            }

            EffectCurve = rectInfo.effectCurve;
            StartAnchoredPosition = rectInfo.start;
            TargetAnchoredPosition = rectInfo.end;


        }

        public void ResetEffect()
        {
            if (mRectTF != null)
            {
                mRectTF.anchoredPosition = StartAnchoredPosition;
            }
        }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void EffectUpdater(int time)
        {
            if (!IsRectTF) return;

            // With timeAddUp 500 of totalTime 1000 the coefficient is 0.5, and it reaches 1 once
            // time has run out.
            float totalCoefficient = Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime);
            mVal = EffectCurve.Evaluate(totalCoefficient);

            Vector3 final;

            switch (mEffectFields.updateType)
            {
                case (int)EffectUpdateType.Lerp:
                    final = Vector3.Lerp(StartAnchoredPosition, TargetAnchoredPosition, mVal);
                    break;
                default:
                    final = (TargetAnchoredPosition - StartAnchoredPosition) * mVal + StartAnchoredPosition;
                    break;
            }

            // The z of the Vector3 result is dropped when it is stored as the 2D anchored
            // position.
            mRectTF.anchoredPosition = final;

            // It ends on elapsed time rather than curve output, so a curve not reaching 1 still
            // finishes.
            Vaild = totalCoefficient < 1;
        }

        public void Apply(int time)
        {
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        public void DirectSet()
        {
            mRectTF.anchoredPosition = TargetAnchoredPosition;
            Vaild = false;
        }

        public override string EntitasComponentName { get { return "UIEffects"; } }

        public bool IsRectTF => mRectTF != null;

        public Vector3 StartAnchoredPosition { get; set; }

        public Vector3 TargetAnchoredPosition { get; set; }

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public void Stop()
        {
            mEffectFields.isStop = true;
        }

        public void Proceed()
        {
            mEffectFields.isStop = false;
        }
    }


    /// <summary>
    /// Animates a RectTransform's sizeDelta by the same rules UIEffectRectPosition uses for the
    /// anchored position.
    /// </summary>
    public class UIEffectRectSize : PartsUI<Transform>, IPartsEffect
    {
        private float mVal = 0f;

        private RectTransform mRectTF;

        private TransformEffectProcessor mEffectFields;

        public UIEffectRectSize(Transform ui) : base(ui, "UIEffectRectSize")
        {
            mRectTF = ui as RectTransform;

            if (!IsRectTF) return;

            mEffectFields = new TransformEffectProcessor();
            mEffectFields.isLocal = true;

            StartSize = mRectTF.sizeDelta;
            EffectCallbacks = new TransformEffectCallbacks();

            mEffectFields.Sender = this;
            mEffectFields.EffectCallbacks = EffectCallbacks;
            mEffectFields.OnCheckAutoRelease = Release;
        }

        protected override void Purge()
        {
            base.Purge();

            mEffectFields.Reset(Release);
            EffectCallbacks.Dispose();
        }
        public void SetInfo(EffectInfo info)
        {
            if (!IsRectTF) return;

            RectEffectInfo rectInfo = info as RectEffectInfo;

            mEffectFields.SetInfo(rectInfo);

            if (rectInfo.isApplyDefaultFromInfo)
            {
                mRectTF.sizeDelta = rectInfo.start;
            }
            else if (rectInfo.applyValueTargetToInfo)
            {
                // Copies the current size into the shared info, so StartSize below becomes the
                // present size.
                rectInfo.start = mRectTF.sizeDelta;
            }

            EffectCurve = rectInfo.effectCurve;
            StartSize = rectInfo.start;
            TargetSize = rectInfo.end;
        }

        public void ResetEffect()
        {
            if (mRectTF != null)
            {
                mRectTF.sizeDelta = StartSize;
            }
        }

        public void SetAutoRelease(bool value)
        {
            mEffectFields.isAutoRelease = value;
        }

        public void EffectUpdater(int time)
        {
            if (!IsRectTF) return;

            mVal = EffectCurve.Evaluate(Mathf.Clamp01(mEffectFields.timeAddUp / mEffectFields.totalTime));

            Vector2 final;

            switch (mEffectFields.updateType)
            {
                case (int)EffectUpdateType.Lerp:
                    // Both branches compute in Vector3 from the Vector3 properties and lose z on
                    // conversion to Vector2; the default branch also skips the 0..1 clamp that
                    // Lerp applies.
                    final = Vector3.Lerp(StartSize, TargetSize, mVal);
                    break;
                default:
                    final = (TargetSize - StartSize) * mVal + StartSize;
                    break;
            }

            mRectTF.sizeDelta = final;

            Vaild = mEffectFields.timeAddUp < mEffectFields.totalTime;
        }

        public void Apply(int time)
        {
            mEffectFields.deltaTime = time;
            mEffectFields.TransformEffectUpdate();
        }

        public void DirectSet()
        {
            // Snaps to TargetSize without the curve and ends the effect.
            mRectTF.sizeDelta = TargetSize;
            Vaild = false;
        }


        public override string EntitasComponentName { get { return "UIEffects"; } }

        public bool IsRectTF => mRectTF != null;

        /// <summary>
        /// Held as a Vector3 though sizeDelta is 2D; z is 0 when captured from sizeDelta and is
        /// ignored when written back.
        /// </summary>
        public Vector3 StartSize { get; set; }

        public Vector3 TargetSize { get; set; }

        public AnimationCurve EffectCurve { get; set; }

        public TransformEffectCallbacks EffectCallbacks { get; private set; }

        public void Stop()
        {
            mEffectFields.isStop = true;
        }

        public void Proceed()
        {
            mEffectFields.isStop = false;
        }
    }
}
