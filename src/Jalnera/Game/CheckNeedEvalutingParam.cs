using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 首页检查测评子状态的参数
    /// </summary>
    public class CheckNeedEvalutingParam : IStateParam
    {
        /// <summary>
        /// 要打开的引导类型（GuideNotice 的类型）；-2 表示测评结果框关闭
        /// </summary>
        public int TypeId;
    }
}
