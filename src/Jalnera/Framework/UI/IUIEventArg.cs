/*
 * Pooled UI event argument holding UIName, UINameOverride and UIABName strings and a
 * LoadedCallBack that receives an INotice.
 */
using System;

using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.UI
{
	/// <summary>
	/// UI对象事件参数基类（用户在视图使用UI对象触发由事件产生的最小数据参数包，依次事件携带参数直至逻辑层处理）
	/// </summary>
	public interface IUIEventArg : IPoolItem
	{
		string UINameOverride { get; set; }

		string UIName { get; set; }

		string UIABName { get; set; }

		void Clean();

		Action<INotice> LoadedCallBack { get; set; }
	}
}
