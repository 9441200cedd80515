using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// Loads server JSON and announces the result through notices.
    /// </summary>
    public interface IGameServerResult 
    {
        /// <summary>
        /// Loads the data.
        /// </summary>
        /// <param name="jsonData">Json data.</param>
        void LoadData( string jsonData);

        /// <summary>
        /// 服务器数据更新,此方法独立于任何游戏
        /// </summary>
        /// <param name="proxy"></param>
        /// <typeparam name="T"></typeparam>
        void UpdateData<T> (ref T proxy, int notifyNoticeName = int.MaxValue) where T : IProxy;

        /// <summary>
        /// Tells subject observers about a net result under the given notice name; it defaults to
        /// success.
        /// </summary>
        void NotifyNetResultNotice(ISubject subject, int notifyNoticeName, bool isSuccess = true);
    }
}
