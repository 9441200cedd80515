/*
 * Drives a Spine SkeletonGraphic that plays its first animation once each time it is shown. Start
 * freezes it, marks it ready and hides the object. Each later activation runs a coroutine that
 * waits, unfreezes at Speed and starts the animation. The Complete callback then unhooks itself,
 * hides the object if asked, and sends the end notice.
 */
using System.Collections;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Managers;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 肖像背景动画播放：实例化后的第一帧冻结并隐藏自己，发出加载就绪通知；
    /// 再次显示时等待 WaitTime，以 Speed 播放一遍动画，播完发出结束通知，IsClose 时随即隐藏。
    /// </summary>
    [RequireComponent(typeof(SkeletonGraphic))]
    public class SkeletonGraphicPlay : MonoBehaviour
    {
        /// <summary>
        /// 显示后到开始播放的等待时间（秒）
        /// </summary>
        public float WaitTime;
        /// <summary>
        /// 播放结束后是否隐藏
        /// </summary>
        public bool IsClose;
        /// <summary>
        /// 播放速度
        /// </summary>
        public float Speed = 1f;

        private SkeletonGraphic mSkeleton;
        private bool mIsReady;

        private void Start()
        {
            mSkeleton = GetComponent<SkeletonGraphic>();
            // A time scale of 0 holds the skeleton on its first pose until WaitAndPlay applies
            // Speed; with Speed 2 the animation runs twice as fast.
            mSkeleton.timeScale = 0f;
            mIsReady = true;
            // Because mIsReady is set before hiding, the next outside SetActive(true) starts
            // playback through OnEnable.
            gameObject.SetActive(false);
            IOCManager.SendNotice(NoticeEnum.SHOT_LOAD_READY);
        }

        private void OnEnable()
        {
            // The first enable comes with the instantiation, before Start has made it ready.
            if (mIsReady)
            {
                StartCoroutine(WaitAndPlay());
            }
        }

        private IEnumerator WaitAndPlay()
        {
            // Deactivating the object during this wait stops the coroutine, so the animation does
            // not start.
            yield return new WaitForSeconds(WaitTime);
            mSkeleton.timeScale = Speed;
            // The first animation in the skeleton data is always used, whatever its name.
            string animationName = mSkeleton.Skeleton.Data.animations.Items[0].name;
            // Removing before adding keeps exactly one handler, even when the object is shown
            // again before an earlier play completed.
            mSkeleton.AnimationState.Complete -= OnPlayComplete;
            mSkeleton.AnimationState.Complete += OnPlayComplete;
            // Passing false for loop makes the track play once, so Complete fires a single time
            // per showing.
            mSkeleton.AnimationState.SetAnimation(0, animationName, false);
        }

        private void OnPlayComplete(TrackEntry trackEntry)
        {
            mSkeleton.AnimationState.Complete -= OnPlayComplete;
            if (IsClose)
            {
                gameObject.SetActive(false);
            }
            NoticeManager.Instance.SendNotice(NoticeEnum.SKELETON_PLAY_END);
        }
    }
}
