/*
 * Pooled notices that carry one typed value, so a sender and its handler share one object instead
 * of needing a notice type for each value.
 */
namespace Jalnera.Framework.Cores.Notices
{
    using Interfaces;

    /// <summary>
    /// 携带一个值的池化通知。
    /// </summary>
    public interface IValueHolder<T> : INotice, IPoolItem
    {
        T GetValue();

        void SetValue(T value);

        /// <summary>
        /// 设置值后以noticeName发送
        /// </summary>
        void SetValueAndSend(int noticeName, T value, bool isSendToIOC = true);
    }

    /// <summary>
    /// 携带一个值，并由处理者写回一个结果的池化通知。
    /// </summary>
    public interface IValueHolder<T, R> : IValueHolder<T>
    {
        R Result { get; set; }
    }
}
