using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 视频窗口动画配置数据类（可序列化类）
    /// 定义视频窗口切换动画的核心参数，支持编辑器自定义配置
    /// 封装动画速度、尺寸系数，适配不同分辨率/容器尺寸，减少硬编码
    /// </summary>
    [System.Serializable]
    public class VideoGameWindowScreenDef
    {
        // 视频窗口核心动画时长（秒），数值越大动画越慢
        public float windowSpeed = 0.2f;
        // 视频平面尺寸系数（x=相对容器高度的宽度比例，y=缩放比例）
        public Vector2 videoPlaneSizeDeltaComplete = new Vector2(2.17f, 0.88f);
    }
}
