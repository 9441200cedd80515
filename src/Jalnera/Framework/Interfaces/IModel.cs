namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 数据模型。
    /// </summary>
    public interface IModel : IDispose
    {
    }
}
