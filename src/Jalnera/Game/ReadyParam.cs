namespace Jalnera.Game
{
    /// <summary>
    /// 准备阶段发出的参数：第几次进入准备阶段，以及本关的关卡组件
    /// </summary>
    public class ReadyParam : IGamePhaseParam
    {
        /// <summary>
        /// 第几次进入准备阶段（从 1 开始；设回 1 表示重新开始）
        /// </summary>
        public int curCount;

        /// <summary>
        /// 当前关卡（开场、通过动画和答案）
        /// </summary>
        public LevelComponent levelParam;
    }
}
