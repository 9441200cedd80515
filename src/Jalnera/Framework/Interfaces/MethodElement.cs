/*
 * Pairs a delegate with its argument array so a queue can call it later through DynamicInvoke,
 * with Args as the parameters in order.
 */
namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 一个待执行的方法和它的参数，供队列单元在执行时调用。
    /// </summary>
    public class MethodElement
    {
        public System.Delegate Method { get; set; }

        public object[] Args { get; set; }

        /// <summary>
        /// 没有方法时什么也不做，返回null
        /// </summary>
        public object Invoke()
        {
            return Method != null ? Method.DynamicInvoke(Args) : null;
        }
    }
}
