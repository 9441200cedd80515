namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 下载器的标记，下载完成或失败的回调以它传回下载器本身。
    /// </summary>
    public interface ILoader
    {
    }
}
