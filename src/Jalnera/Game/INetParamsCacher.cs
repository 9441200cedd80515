using System;

namespace Jalnera.Game
{
    /// <summary>
    /// Caches the net parameters that go with each request token.
    /// </summary>
    public interface INetParamsCacher
    {
        /// <summary>
        /// 清空
        /// </summary>
        void Clean();

        /// <summary>
        /// 刷新参数
        /// </summary>
        void RefreshParam(GameHTTPToken requester);

        /// <summary>
        /// 刷新监听
        /// </summary>
        Action<GameHTTPToken> OnRefresh { get; set; }
    }
}
