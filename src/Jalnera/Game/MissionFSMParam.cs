using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 任务状态机各状态参数的基类；可回收到池，Revert 清掉上一次的内容
    /// </summary>
    public class MissionFSMParam : IStateParam, IPoolItem
    {
        /// <summary>
        /// 回收前清空；基类没有字段，子类清自己的字段后调用它
        /// </summary>
        public virtual void Revert()
        {
        }
    }
}
