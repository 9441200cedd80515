/*
 * Extends the tooth-knocking setup for the whale round. It makes the fourth card pickable once
 * mCurPlayIndex reaches 3, flags the round as a whale round, and plays the whale's one-shot Spine
 * animation followed by a looping stand animation, with a water sound half a second in.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using DG.Tweening;

namespace Jalnera.Game
{
    /// <summary>
    /// 鲸鱼游戏初始化阶段（继承KnockToothInitPhase）
    /// 职责：初始化鲸鱼动画、控制卡片解锁逻辑、播放提示音效
    /// 核心规则：第4张卡片默认解锁（mCurPlayIndex>=3时）
    /// </summary>
    public class WhaleInitPhase : KnockToothInitPhase
    {
        #region 核心字段
        // 鲸鱼Spine骨骼动画组件（控制鲸鱼动态表现）
        public SkeletonAnimation whaleAnim;
        // 第4张卡片（满足条件时解锁为可拾取）
        public CrabCard fourCard;
        #endregion

        /// <summary>
        /// 阶段开始回调（重写基类）
        /// 功能：第4张卡片解锁、标记鲸鱼游戏类型
        /// </summary>
        /// <param name="param">游戏阶段参数</param>
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            // Below 3 the flag is not touched here.
            if (mCurPlayIndex >= 3)
                fourCard.isPick = true;
            isWhale = true; // 标记鲸鱼游戏类型
        }

        /// <summary>
        /// 初始化鲸鱼动画（重写基类）
        /// 功能：播放张嘴动画、启动洋流音效协程
        /// </summary>
        protected override void InitAnim()
        {
            base.InitAnim();
            // The coroutine runs beside the animation, so the sound plays 0.5 s after it starts.
            StartCoroutine(WaterUpSound()); // 启动洋流音效协程
            // Slots return to the setup pose and all tracks are cleared, so no earlier animation
            // mixes into the new one.
            whaleAnim.skeleton.SetSlotsToSetupPose();
            whaleAnim.state.ClearTracks();
            // This plays once on track 0. Its completion calls WhaleIdle, which switches to the
            // looping stand1.
            whaleAnim.state.SetAnimation(0, "zhangzui", false).Complete += WhaleIdle;
        }

        /// <summary>
        /// 洋流音效协程
        /// 功能：延迟0.5秒播放洋流上升音效
        /// </summary>
        /// <returns>协程枚举器</returns>
        IEnumerator WaterUpSound()
        {
            yield return new WaitForSeconds(0.5f);
            Foundation.PlayGameAudio("new_game_whale_water_up");
        }
        public void WhaleIdle(Spine.TrackEntry trackEntry)
        {
            // 解绑完成事件
            whaleAnim.state.Complete -= WhaleIdle;
            whaleAnim.state.SetAnimation(0, "stand1", true);
        }
    }
}
