namespace Jalnera.Game
{
    /// <summary>
    /// 游戏阶段之间传递的参数（阶段结束时交给下一个阶段）
    /// </summary>
    public interface IGamePhaseParam
    {
    }
}
