/*
 * Moves the video plane from its windowed layout to full screen in two chained stages, reading
 * every object from the manager definition bound through SetVideoGameFullScreenDef. PlayViewEffect
 * fades the border out and enlarges the plane. When that tween completes it runs
 * FullScreenComplete, which hands playback to the full-screen player, snaps the plane to a wide
 * start size, and tweens pivot, anchors and offsets toward a vertically stretched layout. The one
 * stored completion handler fires only when the last of those tweens ends.
 */
using UnityEngine.Events;
namespace Jalnera.Game
{
    using UnityEngine;
    using UnityEngine.UI;
    using Jalnera.Applications.View;
    using DG.Tweening;

    /// <summary>
    /// 视频全屏播放视图效果组件
    /// 基于DOTween实现视频窗口全屏交互动画，继承自ViewEffectComponent，实现IVideoGameViewEffect接口
    /// 主要用于视频播放时无缝切换小窗口/全屏状态，包含平滑动画、状态切换、完成回调等核心逻辑
    /// </summary>
    public class VideoGameFullScreenViewEffect : ViewEffectComponent, IVideoGameViewEffect
    {
        // 全屏动画相关配置数据（定义动画速度、尺寸、锚点等参数）
        [SerializeField]
        private VideoGameFullScreenDef m_VideoGameFullScreenDef;
        
        // 视频平面状态切换完成后的自定义回调事件
        private UnityAction videoPlaneChangeComplete = null;
        
        // 视频游戏管理器定义（存储视频组件、UI组件等核心数据）
        private VideoGameManagerDef mFieldsOwner;

        /// <summary>
        /// 重写视图效果播放方法，播放视频全屏动画
        /// 动画流程：隐藏遮罩 → 放大视频窗口适配全屏 → 切换播放器 → 变更窗口锚点/尺寸到全屏状态
        /// </summary>
        public override void PlayViewEffect()
        {
            base.PlayViewEffect();
            Image mVideoBorder = mFieldsOwner.videoBorder;
            RectTransform mVideoPlane = mFieldsOwner.videoPlane;
            Vector2 sizeDelta = mVideoPlane.sizeDelta;
            // Example: a 400×300 plane with the default factor 1.13 grows toward 452×339. The
            // tween drives the local copy, and OnUpdate writes it back to the plane.
            Vector2 sizeDeltaTarget = mVideoPlane.sizeDelta * m_VideoGameFullScreenDef.sizeDeltaRatioOffset;
            // 第一步：淡出视频遮罩边框，同时放大视频画面
            mVideoBorder.DOFade(0, m_VideoGameFullScreenDef.fullScreenSpeed);
            // Only this tween has a completion hook. The border fade beside it has the same
            // duration and no hook.
            DOTween.To(() => sizeDelta, x => sizeDelta = x, sizeDeltaTarget, m_VideoGameFullScreenDef.fullScreenSpeed)
                   .OnUpdate(() => mVideoPlane.sizeDelta = sizeDelta)
                   .SetEase(Ease.OutCubic).OnComplete(FullScreenComplete);
        }
        
        /// <summary>
        /// 全屏动画完成后的核心回调
        /// 处理：切换视频播放器源 → 更新视频窗口锚点/尺寸到全屏适配值
        /// </summary>
        private void FullScreenComplete()
        {
            // Playback changes hands here. The windowed player stops and its UGUI display is
            // hidden, then the full-screen display is shown and its player started.
            mFieldsOwner.avproWin.StopVideo();
            mFieldsOwner.avproFull.m_DisplayUGUI.enabled = true;
            mFieldsOwner.avproWin.m_DisplayUGUI.enabled = false;
            mFieldsOwner.avproFull.PlayVideo();
            
            // 获取全屏游戏容器的尺寸数据
            Vector2 fullSize = mFieldsOwner.fullSize;
            
            // 全屏适配的偏移尺寸（横纵比例）
            Vector2 mVideoGameFullScreenSize = m_VideoGameFullScreenDef.videoPlaneSizeDeltaComplete;
            
            // 全屏状态的视频窗口锚点信息
            Vector2 mTargetPivot = m_VideoGameFullScreenDef.videoPlanePivotComplete;
            Vector2 mTargetAnchorMin = m_VideoGameFullScreenDef.videoPlaneAnchorMinComplete;
            Vector2 mTargetAnchorMax = m_VideoGameFullScreenDef.videoPlaneAnchorMaxComplete;
            
            Mask _videoMask = mFieldsOwner.videoMask;
            Transform _videoTF = mFieldsOwner.videoTF;
            
            RectTransform mVideoPlane = mFieldsOwner.videoPlane;
            // Start size: width = container height × x ratio × y ratio, height = container height
            // × y ratio. With fullSize 1920×1080 and the defaults 2.17 and 0.88, this gives about
            // 2062.4×950.4.
            mVideoPlane.sizeDelta = new Vector2(fullSize.y * mVideoGameFullScreenSize.x * mVideoGameFullScreenSize.y, fullSize.y * mVideoGameFullScreenSize.y);
            // The x position shifts by half of the amount by which a width of height × x ratio
            // exceeds the container: (1080 × 2.17 − 1920) / 2 = 211.8 in the example. The y
            // position is kept.
            mVideoPlane.anchoredPosition = new Vector2((fullSize.y * mVideoGameFullScreenSize.x - fullSize.x) / 2, mVideoPlane.anchoredPosition.y);
            var speed = m_VideoGameFullScreenDef.fullScreenSpeed;
            var pivot = mVideoPlane.pivot;
            // The five tweens below start together with the same duration and InCubic easing. Each
            // one animates a local copy and writes it back in OnUpdate.
            DOTween.To(() => pivot, x => pivot = x, mTargetPivot, speed)
                       .OnUpdate(() => mVideoPlane.pivot = pivot).SetEase(Ease.InCubic);

            var anchorMin = mVideoPlane.anchorMin;
            DOTween.To(() => anchorMin, x => anchorMin = x, mTargetAnchorMin, speed)
                       .OnUpdate(() => mVideoPlane.anchorMin = anchorMin).SetEase(Ease.InCubic);

            var anchorMax = mVideoPlane.anchorMax;
            DOTween.To(() => anchorMax, x => anchorMax = x, mTargetAnchorMax, speed)
                       .OnUpdate(() => mVideoPlane.anchorMax = anchorMax).SetEase(Ease.InCubic);
            
            var offsetMin = mVideoPlane.offsetMin;
            // Once the anchors reach (0.5,0) and (0.5,1), zero offsets make the plane span the
            // full height of its parent.
            DOTween.To(() => offsetMin, x => offsetMin = x, Vector2.zero, speed)
                       .OnUpdate(() => mVideoPlane.offsetMin = offsetMin).SetEase(Ease.InCubic);
            
            var offsetMax = mVideoPlane.offsetMax;
            // 执行视频窗口核心参数动画：偏移量重置为0（适配全屏满屏）
            DOTween.To(() => offsetMax, x => offsetMax = x, Vector2.zero, speed)
                       .OnUpdate(() =>
                       {
                           // On every update after offsetMax is written, x is forced back to 0 and
                           // the width is recomputed from the current rect height. The width
                           // therefore follows the height at the x ratio, so a rect 1080 high ends
                           // up 2343.6 wide.
                           mVideoPlane.offsetMax = offsetMax;
                           // 重置视频窗口到水平中心位置
                           mVideoPlane.anchoredPosition = new Vector2(0, mVideoPlane.anchoredPosition.y);
                           // 强制设置视频窗口尺寸，保证宽高比
                           mVideoPlane.sizeDelta = new Vector2(mVideoPlane.rect.height * mVideoGameFullScreenSize.x, mVideoPlane.sizeDelta.y);
                       }).SetEase(Ease.InCubic).OnComplete(() =>
                       {
                           // 触发自定义平面变更完成回调
                           if(videoPlaneChangeComplete != null)
                               videoPlaneChangeComplete();
                       });
            
            // This runs at once, not after the tweens. The video transform becomes the plane's
            // first child, which UGUI draws behind later siblings, and the mask it sat under is
            // switched off.
            _videoTF.parent = mVideoPlane.transform;
            _videoTF.SetSiblingIndex(0);
            _videoMask.gameObject.SetActive(false);
            mFieldsOwner.curVideoPlaneType = VideoPlaneType.FullScreen;
        }
        /// <summary>
        /// 实现：添加视频平面状态切换完成的自定义回调
        /// </summary>
        /// <param name="handler">自定义回调事件</param>
        public void AddCompleteEvent(UnityAction handler)
        {
            // Only one handler is kept, so a later call replaces it. The handler stays after it
            // fires until ResetVideoPlaneChangeCompleteEvent clears it.
            videoPlaneChangeComplete = handler;
        }
        /// <summary>
        /// 实现：重置视频平面状态切换完成的自定义回调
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
            // Must be called before PlayViewEffect, because every step reads the border, plane and
            // players through this definition.
            mFieldsOwner = target;
        }

        /// <summary>
        /// 重写EffectComponent方法：本类无需返回特殊效果组件，返回null
        /// </summary>
        /// <returns>固定返回null</returns>
        public override Component EffectComponent()
        {
            return null;
        }
    }
}
