using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using UnityEngine;
using Jalnera.Framework.Components.Cores;

namespace Jalnera.Game
{
	public class GameSettingComponent : SettingComponent
	{
		/// <summary>
		/// 设置组件的缓存名（ComponentSingletons.Get 用）
		/// </summary>
		public enum SettingCategory
		{
			clientConfig = -5003,
		}

		public ClientConfig clientConfig;

		protected override void SetCacheName()
		{
			mCacheName = (int)SettingCategory.clientConfig;
		}

		/// <summary>
		/// Always resets isSimulateWord to false before any debug data loads; SuccessAnim reads
		/// this flag to pick the target score.
		/// </summary>
		public void InitGameSetting()
		{
			if (clientConfig != null)
			{
				clientConfig.isSimulateWord = false;
				//调试才会用到的数据
				if (clientConfig.debug != null)
				{
					clientConfig.debug.InitDebugData(OnAfterDebugConfigInited);
				}
			}
		}

		/// <summary>
		/// Unsubscribes first so resync and reset run once for notice 2044.
		/// </summary>
		private void OnAfterDebugConfigInited(ref INotice notice)
		{
			//注销监听
			NoticeManagerExtensions.RemoveNotice(2044, OnAfterDebugConfigInited);

			clientConfig.Resync();
			clientConfig.ResetValues();
		}
	}
}
