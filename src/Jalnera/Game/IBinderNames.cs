namespace Jalnera.Game
{
    /// <summary>
    /// 数据代理的绑定名列表：DataChanged 按位置把值和这些名字配对后发出通知
    /// </summary>
    public interface IBinderNames
    {
        /// <summary>
        /// 绑定名
        /// </summary>
        string[] BinderNames { get; }
    }
}
