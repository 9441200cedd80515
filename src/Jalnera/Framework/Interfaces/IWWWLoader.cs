using UnityEngine;
using Jalnera.Framework.Loaders;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// WWW下载器接口
    /// </summary>
    public interface IWWWLoader : IDispose, IQueueExecuter, IPoolItem, ILoader
    {
        /// <summary>
        /// 下载一个链接的资源
        /// </summary>
        /// <param name="url"></param>
        void Load(string url = null);

        /// <summary>
        /// 停止加载
        /// </summary>
        void Stop();

        /// <summary>
        /// 用于更新下载进度
        /// </summary>
        /// <param name="dTime"></param>
        void OnUpdate(int dTime);

        /// <summary>
        /// 是否已经下载完成
        /// </summary>
        bool IsLoaded { get; }

        /// <summary>
        /// 是否下载出现错误
        /// </summary>
        bool IsError { get; }

        /// <summary>
        /// Puts the loader back to a reusable state, as it is also a pool item; do this before a
        /// pooled loader loads again.
        /// </summary>
        void ResetLoader();

        /// <summary>
        /// 下载错误信息
        /// </summary>
        string Error { get; }

        /// <summary>
        /// 远程连接
        /// </summary>
        string URL { get; set; }

        /// <summary>
        /// 已经下载好的Unity3D的资源，一般为热更新的AssetBundle包
        /// </summary>
        UnityEngine.WWW LoaderData { get; }

        /// <summary>
        /// 当需要返回下载进度时，设置此事件
        /// </summary>
        WWWLoaderProgress OnProgress { get; set; }

        /// <summary>
        /// 当资源下载完成时，设置此事件
        /// </summary>
        WWWLoaderDone OnComplete { get; set; }

        /// <summary>
        /// 当资源下载失败时，设置此事件
        /// </summary>
        WWWLoaderDone OnErrored { get; set; }
    }
}
