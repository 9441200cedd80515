/*
 * Data shape for one animation entry; its field names match the keys that AdmireModeShotAnimation
 * reads from the song config.
 */
namespace Jalnera.Game
{
    public class ChildrenSongAniInfo
    {
        public string id;//状态索引
        public bool is_close;//播放完成后是否销毁物体
        public int shot_num; //要创建的机器人数量
        public int clear_time;//自定义图片消失时间
        /// <summary>
        /// 1 loads a spine prefab, and -1 ends the sequence.
        /// </summary>
        public int animation_type;
        public float[] shots_time;//要播放的自定义小动画的等待时间
        public string[] shots_id;//要播放的自定义小动画的id
        public string[] skeleton_id;//与自定义小动画进行搭配的机器人的id
        public float spine_wait_time;//当前播放动画延时事件
        public float spine_speed;//播放速度
        public string spine_name;
        public string spine_path;
    }
}
