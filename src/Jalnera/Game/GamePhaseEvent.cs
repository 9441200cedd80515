using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏阶段的开始、结束事件，参数为阶段参数（可为 null）
    /// </summary>
    [System.Serializable]
    public class GamePhaseEvent : UnityEvent<IGamePhaseParam>
    {
    }
}
