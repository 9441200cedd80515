using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;

namespace Jalnera.Game
{
	public class ResVersionComparer
	{

		public const string DEFAULT_VERSION_CODE = "0";

		private IPrefabData mLocalData;
		private IResVersionsHolder mVersionsHolder;
		private ResVersion mCurrentCheckVersion;
		private string[] mSplitsForFixDynLoadName;
		private KeyValueList<string, IResVersionInfo> mDynUpdateInfos;
		private List<IResVersionInfo> mWillDynUpdateInfos;



		/// <summary>
		/// Construct
		/// </summary>
		/// <param name="holder">Bind holder.</param>
		/// <param name="prefabData">Bind prefab data.</param>
		public ResVersionComparer(IResVersionsHolder holder, IPrefabData prefabData)
		{
			this.mLocalData = prefabData;
			this.mVersionsHolder = holder;
			this.mDynUpdateInfos = new KeyValueList<string, IResVersionInfo>();
		}

		/// <summary>
		/// Sets the dynamic update loader item.
		/// </summary>
		/// <param name="resName">Res name for fixing.</param>
		/// <param name="item">Res loader item.</param>
		public void SetDynamicUpdateLoaderItem(ref string resName, ref SimpleLoaderResItem item)
		{
			resName = item.DynamicLoadName;
			resName = FixDynamicLoadName(ref resName);
			mCurrentCheckVersion = null;
			this.mVersionsHolder.ClientResVersion.RefVersionInfo(ref resName, out mCurrentCheckVersion);
			Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, mCurrentCheckVersion == null,
				"warning: current check version is null abName is ".Append(resName));
			if (mCurrentCheckVersion == null)
			{
				return;
			}
			resName = mCurrentCheckVersion.resource_name;
			var resVersInfo = mDynUpdateInfos[resName];
			this.CheckDynamicUpdateRes(ref resVersInfo, this.mCurrentCheckVersion.version_code);
		}


		/// <summary>
		/// Checks and cache dynamic
		/// </summary>
		/// <returns>The and cache dynamic update res.</returns>
		/// <param name="resVersInfo">Res version info.</param>
		public bool CheckAndCacheDynamicUpdateRes(ref IResVersionInfo resVersInfo)
		{
			bool isAutoUpdate = resVersInfo.IsAutoUpdate || mCurrentCheckVersion.isAutoLoadUpdate;
			if (!isAutoUpdate || mCurrentCheckVersion.isAutoLoadUpdate)
			{
				string resName = resVersInfo.ResourceName;
				if (!mDynUpdateInfos.IsContainsKey(resName))
				{
#if G_LOG
					Singletons<Tester>.Instance.Log(-1, false, "Res is dynamic res: ".Append(resName));
#endif
					mDynUpdateInfos[resName] = resVersInfo;
				}
			}
			return isAutoUpdate;
		}

		/// <summary>
		/// Res is different Version
		/// </summary>
		/// <returns><c>true</c>, if different version was ised, <c>false</c> otherwise.</returns>
		/// <param name="curVersion">Current version.</param>
		/// <param name="resVersInfo">Res version info.</param>
		/// <param name="waitingForUpdates">Waiting for update versions.</param>
		public bool IsDifferentVersion(string curVersion, ref IResVersionInfo resVersInfo,
			ref List<IResVersionInfo> waitingForUpdates)
		{
			bool isRetuning = false;
			int oriCode = int.Parse(StringExtensions.IsNullOrEmpty(curVersion) ? DEFAULT_VERSION_CODE : curVersion);
			int csCode = int.Parse(resVersInfo.VersionCode);
			if (oriCode < csCode)
			{
#if G_LOG
				Singletons<Tester>.Instance.Log(-1, "log: Local versoin is less than server.");
#endif
				waitingForUpdates.Add(resVersInfo);
				isRetuning = true;
			}
			return isRetuning;
		}

		/// <summary>
		/// Checks and fill new res version.
		/// </summary>
		/// <param name="resVersInfo">Res version info.</param>
		public void CheckAndFillNewResVersion(ref IResVersionInfo resVersInfo, out int result)
		{
			string resName = resVersInfo.ResourceName;
			this.mCurrentCheckVersion = null;
			this.mVersionsHolder.ClientResVersion.RefVersionInfo(ref resName, out mCurrentCheckVersion);
			bool isNewVer = this.mCurrentCheckVersion == null;
			if (isNewVer)
			{
				ResVersionConfig clientResVersion = mVersionsHolder.ClientResVersion;
				mCurrentCheckVersion = ResVersion.GetNewResVersion(ref resVersInfo, ref clientResVersion);
			}
			string curDir = resVersInfo.ResourceDir;
			mCurrentCheckVersion.localKey = curDir;
			if (isNewVer || ResVersionConfig.IsVideoFile(ref mCurrentCheckVersion.dir))
			{
				mLocalData.AddResToPriv(ref curDir);
			}
			Singletons<Tester>.Instance.Log(-1, this.mCurrentCheckVersion.isDelete, "warning: res version is deleted in CheckAndFillNewResVersion");
			result = mCurrentCheckVersion.isDelete ? 1 : 0;
		}

		/// <summary>
		/// Checks and exists get local version
		/// </summary>
		/// <returns>The and exists get local version.</returns>
		/// <param name="resVersInfo">Res version info.</param>
		/// <param name="errorResult">Error result.</param>
		/// <param name="errorValue">Error value.</param>
		/// <param name="defaultVersion">Default version.</param>
		public string CheckExistsAndGetLocalVer(ref IResVersionInfo resVersInfo, out int errorResult, int errorValue = 1,
			string defaultVersion = "")
		{
			errorResult = 0;
			string version = string.Empty;
			if (resVersInfo.ResourceName == "ui_fonts.ab")
			{
				version = resVersInfo.VersionCode;
				return version;
			}
			bool isIgnoreVersionEdit = false;
			Singletons<TesterApp>.Instance.CheckWillIgnoreVersoinForEditor(ref version, ref resVersInfo,
				ref mCurrentCheckVersion, ref isIgnoreVersionEdit);
			if (isIgnoreVersionEdit)
			{
				return DEFAULT_VERSION_CODE;
			}
			if (mCurrentCheckVersion.isDelete)
			{
				errorResult = errorValue;
			}
			Singletons<Tester>.Instance.Log(-1, mCurrentCheckVersion.isDelete, "warning: res version is deleted in CheckExistsAndGetLocal");
			version = mVersionsHolder.GetResLocalVersion(ref resVersInfo, ref mCurrentCheckVersion, out int getResult, 
				defaultVersion);
			if (getResult == 0) // Check Or Fix Result
			{
				mLocalData.RemovePrivRes(mCurrentCheckVersion.localKey);
			}
			return version;
		}

		/// <summary>
		/// Dynamic Checks the update res.
		/// </summary>
		/// <param name="resVersInfo">Res version info.</param>
		public void CheckDynamicUpdateRes(ref IResVersionInfo resVersInfo, string defaultVersion = "")
		{
			Singletons<Tester>.Instance.ExpressionTestValue(resVersInfo, Singletons<TesterAssets>.Instance.OnTestCheckDynamicRes);

			string version = CheckExistsAndGetLocalVer(ref resVersInfo, out int result, 1, defaultVersion);
			if (result != 0) // Check Or Fix Result
			{
				return;
			}

			if (IsDifferentVersion(version, ref resVersInfo, ref mWillDynUpdateInfos))
			{
				resVersInfo.IsNeedDynamicUpdate = true;
			}
			else
			{
				resVersInfo.IsNeedDynamicUpdate = false;
				mVersionsHolder.FileExistsOrResetDynamic(ref resVersInfo, ref mCurrentCheckVersion);
			}
			if (!mWillDynUpdateInfos.Contains(resVersInfo))
			{
				mWillDynUpdateInfos.Add(resVersInfo);
			}

			if (resVersInfo.IsNeedDynamicUpdate)
			{
				string curDir = resVersInfo.ResourceDir;
				mLocalData.AddResToPriv(ref curDir);
			}
		}

		public string GetManifestResVersion()
		{
			string resName = "res";
			mVersionsHolder.ClientResVersion.RefVersionInfo(ref resName, out mCurrentCheckVersion);
			return mCurrentCheckVersion.version_code;
		}

		public void ShouldRealignVersion(ref IResVersionInfo info)
		{
			if (info.ResourceName == "ui_fonts.ab") return;
			string fixResName = info.ResourceName;
			mVersionsHolder.ClientResVersion.RefVersionInfo(ref fixResName, out mCurrentCheckVersion);
			if (mCurrentCheckVersion != null)
			{
				string dir = mCurrentCheckVersion.dir;
				string appVer = mLocalData.GetAppVersionForRes(dir, out int result);
				bool isAppNew = result == 0;
				string curAppVer = isAppNew ? appVer : mCurrentCheckVersion.appVersionCode;
				if (mCurrentCheckVersion != null && info.AppVersion != curAppVer)
				{
					if (isAppNew && int.Parse(info.AppVersion) > int.Parse(appVer))
					{
						string ver = (int.Parse(info.VersionCode) - 1).ToString();
						UnityEngine.Debug.Log($"{result}Res info app version is diff form cached res, app version cached = {appVer}, info app version = {info.AppVersion}");
						ResourceInfoNotice resNote = Pooling<ResourceInfoNotice>.From();
						resNote.appVersion = info.AppVersion;
						resNote.SetVersionToLocal(ref dir, ref ver, ref fixResName);
					}
				}
			}
		}

		public void ResAutoUpdateOrResetVersion(ref List<IResVersionInfo> versoins, ref string manifestVersion)
		{
			int max = versoins.Count;
			for (int i = 0; i < max; ++i)
			{
				var info = versoins[i];
				string resName = info.ResourceName;
				this.mVersionsHolder.ClientResVersion.RefVersionInfo(ref resName, out mCurrentCheckVersion);
				// Fixing bug: Get Res Int version failed in dynamic loader next.
				manifestVersion = this.mCurrentCheckVersion != null ? this.mCurrentCheckVersion.version_code : string.Empty;
				this.mVersionsHolder.CheckAutoUpdateVersion(ref info, manifestVersion);
			}
		}

		public string FixDynamicLoadName(ref string resName)
		{
			if (resName.Contains("/"))
			{
				this.mSplitsForFixDynLoadName = resName.Split('/');
				return this.mSplitsForFixDynLoadName[this.mSplitsForFixDynLoadName.Length - 1];
			}
			return resName;
		}

		public void InitWillDynUpdateList(int max = 0)
		{
			if (this.mWillDynUpdateInfos != null && this.mWillDynUpdateInfos.Count > 0)
			{
				Utils.Reclaim(ref this.mWillDynUpdateInfos, false, false);
			}
			this.mWillDynUpdateInfos = max == 0 ? new List<IResVersionInfo>() : new List<IResVersionInfo>(max);

		}

		public List<IResVersionInfo> WillDynUpdateInfos => this.mWillDynUpdateInfos;
	}
}
