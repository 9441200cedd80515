/*
 * Network state callbacker that can also reset its error listener.
 */
namespace Jalnera.Game
{
    public interface INetStateCustomized : INetStateCallbacker
    {
        /// <summary>
        /// 重置网络错误监听
        /// </summary>
        void ResetNetErrorListener();
    }
}
