/*
 * Serialized settings for the full-screen transition: a tween duration in seconds, a growth factor
 * for the first zoom, and the size ratios, pivot and anchors that the video plane moves to at the
 * end.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 视频全屏动画相关数据配置类（可序列化类）
    /// 按需挂载至视频控制对象，自定义全屏动画的尺寸、速度、锚点等核心参数
    /// </summary>
    [System.Serializable]
    public class VideoGameFullScreenDef
    {
        public float fullScreenSpeed = 0.12f; // 全屏核心动画时长（秒）
        public float sizeDeltaRatioOffset = 1.13f; // 视频平面放大尺寸系数（1.13倍）
        // 全屏动画完成后，视频平面的横纵尺寸（相对于父容器的比例：x=横向比例，y=纵向比例）
        public Vector2 videoPlaneSizeDeltaComplete = new Vector2(2.17f, 0.88f);

        // 全屏动画完成后，视频平面的轴心位置（归一化坐标：0-1）
        public Vector2 videoPlanePivotComplete = new Vector2(0.5f, 0.5f);

        // 全屏动画完成后，视频平面的最小锚点（左下角对齐基准）
        public Vector2 videoPlaneAnchorMinComplete = new Vector2(0.5f, 0f);

        // 全屏动画完成后，视频平面的最大锚点（右上角对齐基准）
        public Vector2 videoPlaneAnchorMaxComplete = new Vector2(0.5f, 1f);
    }
}
