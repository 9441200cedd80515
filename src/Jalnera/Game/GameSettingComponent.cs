/*
 * Holds the client configuration as a cached setting component. InitGameSetting overlays values
 * from a JSON file in the local data path onto that configuration. It then forces isSimulateWord
 * off and starts debug data setup. That setup's callback unregisters itself, then resyncs and
 * resets the configuration.
 */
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

		/// <summary>
		/// 本地设置文件（JSON，放在 PathUtils.GetPath() 下），覆盖 clientConfig 里同名的值，如服务器地址
		/// </summary>
		public const string SETTING_FILE = "client_config.json";

		protected override void SetCacheName()
		{
			// The single enum member's negative value becomes this component's cache key.
			mCacheName = (int)SettingCategory.clientConfig;
		}

		public void InitGameSetting()
		{
			if (clientConfig != null)
			{
				string path = Jalnera.Framework.Tools.PathUtils.GetPath() + "/" + SETTING_FILE;
				if (System.IO.File.Exists(path))
				{
					// FromJsonOverwrite only replaces fields present in the JSON, so keys missing
					// from the file keep their serialized clientConfig values.
					JsonUtility.FromJsonOverwrite(System.IO.File.ReadAllText(path), clientConfig);
				}
				// This runs after the file overlay, so a value in the file cannot leave simulate
				// mode switched on.
				clientConfig.isSimulateWord = false;
				//调试才会用到的数据
				if (clientConfig.debug != null)
				{
					clientConfig.debug.InitDebugData(OnAfterDebugConfigInited);
				}
			}
		}

		/// <summary>
		/// The handler removes itself from NOTICE_SYNC_PLAYER_LOCAL_DATA_TO_CLIENT_CONF before
		/// resyncing, so it runs once per registration.
		/// </summary>
		private void OnAfterDebugConfigInited(ref INotice notice)
		{
			//注销监听
			NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_SYNC_PLAYER_LOCAL_DATA_TO_CLIENT_CONF, OnAfterDebugConfigInited);

			clientConfig.Resync();
			clientConfig.ResetValues();
		}
	}
}
