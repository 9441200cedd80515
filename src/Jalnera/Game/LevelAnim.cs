/*
 * Plays one stage of a chain of level animations. Init activates and starts every spine and
 * DOTween entry, and each spine loop or tween completion bumps a counter. When the counter reaches
 * the number of spine plus tween entries, the stage unhooks its spine handlers and either marks
 * itself done or starts the next stage. IsNext becomes true only after the following stage reports
 * done, when that stage requires completion, so the first stage's IsNext can track the whole
 * chain. Particles and otherAnim are started but not counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class LevelAnim : MonoBehaviour
    {
        [Tooltip("是否自动开始播放")]
        public bool isAutoPlay = true;
        [Tooltip("是开始动画还是过关动画")]
        public bool isStart = true;
        [Tooltip("初始时是否激活")]
        public bool isActive;
        [Tooltip("是否是所有动画完成后再往下运行")]
        public bool isCompleteNext = true;
        public List<InitSpineAnim> spineAnim = new List<InitSpineAnim>();
        public UnityEvent otherAnim;
        public List<ABSAnimationComponent> doTweenAnim = new List<ABSAnimationComponent>();
        public List<GameObject> particle = new List<GameObject>();
        public LevelAnim next;

        /// <summary>
        /// Set once this stage, and the chain after it where required, has finished; Init clears
        /// it.
        /// </summary>
        bool m_IsNext;

        int m_CurCompleteCount;
        //总共数量
        int m_AnimCount;

        private int spineCount;
        private int doTweenCount;
        private int particleCount;
        /// <summary>
        /// 初始化
        /// </summary>
        void Awake()
        {
            spineCount = spineAnim.Count;
            doTweenCount = doTweenAnim.Count;
            particleCount = particle.Count;

            // When not active at start, every animated object stays hidden until Init.
            if (!isActive)
            {
                for (int i = 0; i < spineCount; i++)
                {
                    spineAnim[i].spineAnim.gameObject.SetActive(false);
                }
                for (int i = 0; i < doTweenCount; i++)
                {
                    doTweenAnim[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < particleCount; i++)
                {
                    particle[i].gameObject.SetActive(false);
                }
            }

            m_CurCompleteCount = 0;
        }
        /// <summary>
        /// 恢复播放
        /// </summary>
        public void Init()
        {
            m_CurCompleteCount = 0;
            m_IsNext = false;
            spineCount = spineAnim.Count;
            doTweenCount = doTweenAnim.Count;
            particleCount = particle.Count;
            // Particles are excluded, so with 2 spine and 1 tween entries the stage completes
            // after 3 completions. With no spine or tween entries, nothing calls AddCompleteCount.
            m_AnimCount = spineCount + doTweenCount;
            for (int i = 0; i < spineCount; i++)
            {
                spineAnim[i].spineAnim.gameObject.SetActive(true);
                spineAnim[i].spineAnim.state.SetAnimation(0, spineAnim[i].defaultAnimName, spineAnim[i].isLoop);
                spineAnim[i].spineAnim.state.TimeScale = spineAnim[i].spineAnim.timeScale;
                // Complete fires on every loop of a looping animation, so looping entries can
                // count more than once.
                spineAnim[i].spineAnim.state.Complete += OnComplete;
            }
            for (int i = 0; i < doTweenCount; i++)
            {
                doTweenAnim[i].gameObject.SetActive(true);
                doTweenAnim[i].tween.Restart();
                // DOTween's OnComplete replaces the previous callback, so calling Init again does
                // not stack handlers.
                doTweenAnim[i].tween.OnComplete(AddCompleteCount);

            }
            for (int i = 0; i < particleCount; i++)
            {
                particle[i].gameObject.SetActive(true);
            }
            if (otherAnim != null)
            {
                otherAnim.Invoke();
            }
        }

        public void AddCompleteCount()
        {
            m_CurCompleteCount++;
            // The comparison is == so the stage advances only once, even if extra loop completions
            // push the count past the total.
            if (m_CurCompleteCount == m_AnimCount)
            {
                // Unhooking stops further loops from counting into a later run.
                InitSpine();
                if (next == null)
                {
                    m_IsNext = true;
                }
                else
                {
                    // The wait starts before next.Init and reports done only after next finishes,
                    // when next requires completion.
                    StartCoroutine(WaitNext());
                    next.Init();
                }
            }
        }
        /// <summary>
        /// 初始化Spine
        /// </summary>
        private void InitSpine()
        {
            for (int i = 0; i < spineCount; i++)
            {
                spineAnim[i].spineAnim.AnimationName = string.Empty;
                spineAnim[i].spineAnim.state.Complete -= this.OnComplete;
            }
        }

        private void OnComplete(TrackEntry trackEntry)
        {
            AddCompleteCount();
        }

        public bool IsNext
        {
            get { return m_IsNext; }
        }

        IEnumerator WaitNext()
        {
            // A next stage that does not require completion lets this one report done after one
            // frame.
            if (!next.isCompleteNext)
            {
                yield return null;
            }
            else
            {
                while (!next.IsNext)
                {
                    yield return null;
                }
            }

            m_IsNext = true;
        }
    }

    [Serializable]
    public class InitSpineAnim
    {
        public SkeletonAnimation spineAnim;
        public string defaultAnimName;
        public bool isLoop;
    }
}
