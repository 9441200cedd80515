using System;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;

namespace Jalnera.Game
{
    /// <summary>
    /// Serialized so a list of these can be edited in the Unity inspector; each entry pairs an
    /// animation step with an optional sound.
    /// </summary>
    [System.Serializable]
    public class AnimationData
    {
        /// <summary>
        /// 动作名称
        /// </summary>
        public string name;

        /// <summary>
        /// 动作执行顺序
        /// </summary>
        public int index;

        [Header("动画")]
        /// <summary>
        /// 动作的名称
        /// </summary>
        public string animName;

        /// <summary>
        /// 动作对象
        /// </summary>
        public SkeletonAnimation animSpine;
        public DOTweenAnimation animTween;

        /// <summary>
        /// 动作结束进度
        /// </summary>
        public float timescale;

        /// <summary>
        /// 是否循环
        /// </summary>
        public bool isLoop;

        [Header("音频")]
        /// <summary>
        /// 音频名称
        /// </summary>
        [Space(10)]
        public string audioName;

        /// <summary>
        /// 是否循环
        /// </summary>
        public bool audioIsLoop;


        /// <summary>
        /// The Range attribute only clamps the inspector slider to 0..1; values set from code are
        /// not clamped.
        /// </summary>
        [Space(10)]
        [Range(0,1f)] //!!!范围标注 0-1
        public float nextProcess;
    }
}
