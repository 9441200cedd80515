/*
 * Plain data holding the motion parameters for an instrument pointer: note spacing, group size,
 * several speeds and two flags.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 乐器指针物理运动参数配置表
    /// </summary>
    public class InstrumentsParameterInfo
    {
        public int m_num;            // 每段音符的时间间隔
        public int max_num;          // 每节音符组合的最大数量
        public float speed;
        public float up_speed;
        public float fast_speed;
        public bool is_flat;
        public bool is_prolonged;
    }
}
