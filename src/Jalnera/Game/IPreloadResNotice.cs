/*
 * Pooled notice and command parameter holding a PreloadItem array; GetPreloadRes takes a callback
 * that receives the SimpleLoader of the first loaded resource.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using System;

namespace Jalnera.Game
{
	/// <summary>
	/// 预加载资源通知
	/// </summary>
	public interface IPreloadResNotice : INotice, IValueHolder<PreloadItem[]>, ICommandParam, IPoolItem
	{
		/// <summary>
		/// 第一个资源已经下载好的回调
		/// </summary>
		Action<SimpleLoader> OnFirstResLoadCompleted { get; set; }

		void GetPreloadRes(Action<SimpleLoader> OnFirstResLoadCompleted);
	}
}
