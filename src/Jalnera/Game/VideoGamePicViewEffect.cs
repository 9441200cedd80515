/*
 * Moves the video plane from the full-screen layout into a fixed-size picture-book box.
 * PlayViewEffect pins the pivot and anchors to the top-right corner, fades the border in, sets a
 * wide size derived from the container height, and shrinks it. The tween's completion runs
 * WindowsComplete, which hands playback to the windowed player, places a slightly enlarged box,
 * and eases it down to 475×480. It also returns the video under the mask and fires the stored
 * completion handler when that last tween ends.
 */
using UnityEngine.Events;
namespace Jalnera.Game
{
    using UnityEngine;
    using UnityEngine.UI;
    using Jalnera.Applications.View;
    using DG.Tweening;

    /// <summary>
    /// 视频绘本窗口视图效果组件
    /// 基于DOTween实现视频窗口切换到绘本窗口的交互动画，继承自ViewEffectComponent
    /// 核心功能：平滑缩放视频窗口、固定右上角锚点，响应式适配父容器尺寸，动画完成触发完成回调
    /// 支持自定义动画速度、目标尺寸系数等参数，支持完成回调复用
    /// </summary>
    public class VideoGamePicViewEffect : ViewEffectComponent, IVideoGameViewEffect
    {
        // 窗口放大预览相关动画配置数据（速度、尺寸系数等参数可自定义）
        [SerializeField]
        private VideoGameWindowScreenDef m_VideoGameFullScreenDef;
        
        // 视频平面状态切换完成后的自定义回调事件（可复用销毁UI、显示菜单等逻辑）
        private UnityAction videoPlaneChangeComplete = null;
        
        // 视频游戏管理器定义（存储视频组件、UI组件等核心数据）
        private VideoGameManagerDef mFieldsOwner;

        /// <summary>
        /// 重写视图效果播放方法，执行视频窗口缩放动画
        /// 动画核心流程：1. 淡入视频遮罩边框 2. 平滑缩放视频窗口 锁定右上角锚点
        /// </summary>
        public override void PlayViewEffect()
        {
            base.PlayViewEffect();
            Image mVideoBorder = mFieldsOwner.videoBorder;
            RectTransform mVideoPlane = mFieldsOwner.videoPlane;
            
            // With the pivot and both anchors at (1,1), position and size are measured from the
            // parent's top-right corner.
            mVideoPlane.pivot = Vector2.one;
            mVideoPlane.anchorMin = Vector2.one;
            mVideoPlane.anchorMax = Vector2.one;

            // 第一步：淡入视频遮罩边框，动画速度复用配置值
            mVideoBorder.DOFade(1, m_VideoGameFullScreenDef.windowSpeed);
            
            
            Vector2 fullWindowDesign = mFieldsOwner.fullSize;
            Vector2 fullWindowDef = m_VideoGameFullScreenDef.videoPlaneSizeDeltaComplete;
            // Start size: width = container height × x ratio, height = container height, so a
            // height of 1080 with ratio 2.17 gives 2343.6×1080. The tween below scales both by the
            // y ratio, to about 2062.4×950.4.
            Vector2 sizeDelta = new Vector2(fullWindowDesign.y * fullWindowDef.x, fullWindowDesign.y);
            
            // 完成尺寸适配与锚点初始化
            mVideoPlane.sizeDelta = sizeDelta;
            // With the top-right pivot, x = (2343.6 − 1920) / 2 = 211.8 for a 1920-wide container.
            // That pushes the right edge 211.8 past the corner, so the plane overhangs equally on
            // both sides.
            mVideoPlane.anchoredPosition = new Vector2((fullWindowDesign.y * fullWindowDef.x - fullWindowDesign.x) / 2, 0);
            
            // 第三步：计算视频窗口最终目标尺寸（保证缩放后比例不失调）
            Vector2 mVideoGameFullScreenSize = new Vector2(fullWindowDesign.y * fullWindowDef.x * fullWindowDef.y, fullWindowDesign.y * fullWindowDef.y);
            
            // 第四步：执行视频窗口缩放补间动画（核心动画）
            DOTween.To(() => sizeDelta, x => sizeDelta = x, mVideoGameFullScreenSize, m_VideoGameFullScreenDef.windowSpeed)
                .OnUpdate(() => mVideoPlane.sizeDelta = sizeDelta)
                .SetEase(Ease.InCubic) // 缓动曲线
                .OnComplete(WindowsComplete); // 动画完成触发回调
        }
        
        /// <summary>
        /// 视频窗口缩放动画完成后的核心回调逻辑
        /// 处理：切换视频播放器源，适配绘本窗口状态，触发完成回调
        /// </summary>
        private void WindowsComplete()
        {
            // The full-screen player stops first, the two UGUI displays swap visibility, and then
            // the windowed player starts.
            mFieldsOwner.avproFull.StopVideo();
            mFieldsOwner.avproWin.m_DisplayUGUI.enabled = true;
            mFieldsOwner.avproFull.m_DisplayUGUI.enabled = false;
            mFieldsOwner.avproWin.PlayVideo();

            // The box size is fixed here at 475 wide by 480 high. It is not taken from the
            // definition or from the container.
            float videoGameFullScreenHeight = 480f;
            float videoGameFullScreenWidth = 475f;

            Mask _videoMask = mFieldsOwner.videoMask;
            RectTransform _videoTF = mFieldsOwner.videoTF;
            
            RectTransform mVideoPlane = mFieldsOwner.videoPlane;
            // The box sits 30 units below the top-right corner set in PlayViewEffect.
            mVideoPlane.anchoredPosition = new Vector2(0, -30);
            // The box starts 14% larger, about 541.5×547.2, and eases out to 475×480.
            mVideoPlane.sizeDelta = new Vector2(videoGameFullScreenWidth, videoGameFullScreenHeight) * 1.14f;
            var speed = m_VideoGameFullScreenDef.windowSpeed;
            
            Vector2 sizeDelta = mVideoPlane.sizeDelta;
            
            
            // The stored completion handler fires only when this shrink ends.
            DOTween.To(() => sizeDelta, x => sizeDelta = x, new Vector2(videoGameFullScreenWidth, videoGameFullScreenHeight), speed)
                       .OnUpdate(() => mVideoPlane.sizeDelta = sizeDelta).SetEase(Ease.OutCubic).OnComplete(() =>
                       {
                           // 触发自定义平面变更完成回调
                           if(videoPlaneChangeComplete != null)
                               videoPlaneChangeComplete();
                       });
            // The mask is turned back on and the video reparented under it at once, while the
            // shrink is still running. No sibling index is set here.
            _videoMask.gameObject.SetActive(true);
            _videoTF.parent = _videoMask.transform;
            mFieldsOwner.curVideoPlaneType = VideoPlaneType.PictureBook;
        }
        
        /// <summary>
        /// 实现：添加视频平面状态切换完成的自定义回调事件
        /// 可复用回调方法，解耦动画逻辑与业务逻辑
        /// </summary>
        /// <param name="handler">自定义回调事件</param>
        public void AddCompleteEvent(UnityAction handler)
        {
            // Only one handler is kept, so a later call replaces it.
            videoPlaneChangeComplete = handler;
        }
        
        /// <summary>
        /// 实现：重置视频平面状态切换完成的自定义回调事件
        /// </summary>
        public void ResetVideoPlaneChangeCompleteEvent()
        {
            videoPlaneChangeComplete = null;
        }
        
        /// <summary>
        /// 实现：绑定视频游戏核心数据（管理器列表、视频组件、UI组件等）
        /// </summary>
        /// <param name="target">视频游戏管理器定义（引用传递）</param>
        public void SetVideoGameFullScreenDef(ref VideoGameManagerDef target)
        {
            // Must be called before PlayViewEffect, whose first reads go through this definition.
            mFieldsOwner = target;
        }

        /// <summary>
        /// 重写EffectComponent方法：本类无需返回特殊效果组件
        /// </summary>
        /// <returns>固定返回null</returns>
        public override Component EffectComponent()
        {
            return null;
        }
    }
}
