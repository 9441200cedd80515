namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// 进入状态时传入的参数。
    /// </summary>
    public interface IStateParam
    {
    }
}
