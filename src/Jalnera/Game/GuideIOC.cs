using DG.Tweening;
using Jalnera.Applications;
using Jalnera.Applications.Data;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class GuideIOC : AppointerIOC.IOC.ContainerIOC
	{
		const int GUIDE_END_1 = 2022;
		const int GUIDE_END_2 = 2021;
		const int UI_LEARN_OVER_WINDOW = 2023;
		const int GUIDE_END_4 = 2024;
		const int GUIDE_END_5 = 2025;
		private int noticeName = 0;
		private bool mIsGuideStart = false;
		private string mGuideAB = null;
		private IStateParam mGuideFSMParam = null;
		private string mNewPagePath = string.Empty;
		private string mNewPageName = string.Empty;

		private NoticeManager mNoticeManager = null;
		private GuideComponent mGuideComp = null;
		private GuidesStateMachine mGuideFSM = null;
		private KeyValueList<string, GuideStepComponent> mAllGuideSteps = null;
		private bool isOpenNewPage = false;
		private ProxyEnGuides mProxyGuides;

		public override void Start()
		{
			base.Start();
			mNoticeManager = Jalnera.Framework.Tools.Singletons<NoticeManager>.Instance;
			Register<CommonValueNotice<GuideComponent>, IValueHolder<GuideComponent>>("GetGuideCompNotice",
				Pooling<CommonValueNotice<GuideComponent>>.Instance);
			Register<CommonValueNotice<GuideStepComponent>, IValueHolder<GuideStepComponent>>("GetGuideStepCompNotice",
				Pooling<CommonValueNotice<GuideStepComponent>>.Instance);
		}

		public override void Finish()
		{
			base.Finish();
			this.SetAppoint<IValueHolder<bool>>(this, OpenGuide, "", "", false);
			this.SetAppoint<IValueHolder<bool>>(this, SetGuideStart, "", "", false);
			this.SetAppoint<IValueHolder<GuideComponent>>(this, SetGuideComponent, "", "", false);
			this.SetAppoint<IValueHolder<GuideComponent>>(this, GetGuideComponent, "", "", false);
			this.SetAppoint<IValueHolder<string>>(this, SetGuideTargetByName, "", "", false);
			this.SetAppoint<IValueHolder<GuideStepComponent>>(this, AddGuideStepTarget, "", "", false);
			this.SetAppoint<IValueHolder<int>>(this, ChangeGuideFSM, "", "", false);
			this.SetAppoint<IValueHolder<IStateParam>>(this, SetGuideFSMParam, "", "", false);
			this.SetAppoint<IValueHolder<AssetDef>>(this, SetGuideStartUp, "", "", false);
			this.SetAppoint<IValueHolder<int, bool>>(this, SetGuideAssetReady, "", "", false);
			this.SetAppoint<IValueHolder<int, bool>>(this, IsGuideAssetReady, "", "", false);
			this.SetAppoint<IValueHolder<bool>>(this, SetGuideDialogVisible, "", "", false);
			this.SetAppoint<IValueHolder<string>>(this, SetGuideDialogContent, "", "", false);
			this.SetAppoint<IValueHolder<int>>(this, SetGuideTriggerNotice, "", "", false);
			this.SetAppoint<IValueHolder<bool>>(this, SetGuideNextBtnVisible, "", "", false);
			this.SetAppoint<IValueHolder<bool>>(this, SetGuideWindowBtnVisible, "", "", false);
			this.SetAppoint<IValueHolder<bool>>(this, SetIsOpenNewPage, "", "", false);
			this.SetAppoint<IValueHolder<string>>(this, SetOpenNewPagePath, "", "", false);
			this.SetAppoint<IValueHolder<string>>(this, SetOpenNewPageName, "", "", false);

		}
		void SetGuideNextBtnVisible<T>(ref T target) {
			IValueHolder<bool> temp = target as IValueHolder<bool>;
			mGuideComp.NextGuideVisible = temp.GetValue();
		}
		void SetIsOpenNewPage<T>(ref T target)
		{
			IValueHolder<bool> temp = target as IValueHolder<bool>;
			isOpenNewPage = temp.GetValue();
		}
		void SetOpenNewPagePath<T> (ref T target){ 
			IValueHolder<string> temp = target as IValueHolder<string>;
			mNewPagePath = temp.GetValue();
		}
		void SetOpenNewPageName<T>(ref T target)
		{
			IValueHolder<string> temp = target as IValueHolder<string>;
			mNewPageName = temp.GetValue();
		}
		void SetGuideWindowBtnVisible<T>(ref T target) {
			IValueHolder<bool> temp = target as IValueHolder<bool>;
			mGuideComp.WindowBtnVisible = temp.GetValue();
		}
		void SetGuideTriggerNotice<T>(ref T target) {
			IValueHolder<int> temp = target as IValueHolder<int>;
			noticeName = temp.GetValue();
		}
		void OnNextGuideFromNotice(ref INotice param) {
			mNoticeManager.Unregister(param.Name, OnNextGuideFromNotice);
			(mGuideFSM.Current as GuideNormalState).NextGuide();
		}
		void SetGuideDialogContent<T>(ref T target) {
			string content = (target as IValueHolder<string>).GetValue();
			content = content == string.Empty ? string.Empty :
			 Jalnera.Framework.Tools.Singletons<LocalsManager>.Instance.Language(content);
			mGuideComp.SetDialog(content);
		}
		void SetGuideDialogVisible<T>(ref T target) {
			IValueHolder<bool> temp = target as IValueHolder<bool>;
			mGuideComp.SetDialogVisible(temp.GetValue());
		}
		public void SetGuideAssetReady<T>(ref T target) {
			IValueHolder<int, bool> temp = target as IValueHolder<int, bool>;
			temp.Result = mGuideFSM != null;
			if (temp.Result)
			{
				int guideID = temp.GetValue();
				mGuideFSM.ProxyGuides.SetGuideAssetReady(guideID);
			}
		}
		public void IsGuideAssetReady<I>(ref I target) {
			IValueHolder<int, bool> temp = target as IValueHolder<int, bool>;
			temp.Result = mGuideFSM != null;
			if (temp.Result)
			{
				int guideID = temp.GetValue();
				temp.Result =  mGuideFSM.ProxyGuides.IsGuideAssetReady(guideID);
			}
		}
		private void SetGuideStartUp<I>(ref I target)
		{
			IValueHolder<AssetDef> temp = target as IValueHolder<AssetDef>;
			AssetBundlesManager mABMgr = Jalnera.Framework.Tools.Singletons<AssetBundlesManager>.Instance;
			GameObjectPoolManager mGOPoolMgr = Jalnera.Framework.Tools.Singletons<GameObjectPoolManager>.Instance;
			mGuideAB = temp.GetValue().ABPath;
			AssetDef assetDef = temp.GetValue();
			bool needVisible;
			int poolName;
			GameObject asset;

			if (assetDef.GuideType == 2) {
				ViewLoader.CheckUpdateAndOpenView("ui_new_user_discounts_page", "NewUserDiscountsPage",
					null, false, this);
			}

			GameObject go;
			for (int i = assetDef.sourcePaths.Length, j = 0; j < i; j++)
			{
				if (j != assetDef.GuideType)
				{
					continue;
				}
				asset = mABMgr.GetAsset(mGuideAB, assetDef.sourcePaths[j]);

				if (asset == null)
				{
					break;
				}
				needVisible = assetDef.VisibleAfterCreated(j);
				poolName = assetDef.GameObjectPoolNames(j);
				if (poolName == -1)
				{
					ProxyEnGuides.GuideSettingID = (j + 1).ToString();
					go = GameObject.Instantiate(asset, UIService<UIManager>.Instance.UIRootTransform);
					go.SetActive(assetDef.VisibleAfterCreated(j));
				}
				else
				{
					go = mGOPoolMgr.FromPool(poolName, ref asset, null, needVisible);
				}
				go.transform.localScale = Vector3.one;
				break;
			}
		}
		private void SetGuideFSMParam<I>(ref I target)
		{
			mGuideFSMParam = (target as IValueHolder<IStateParam>).GetValue();
		}
		private void ChangeGuideFSM<I>(ref I target)
		{
			mGuideFSM.ChangeState((target as IValueHolder<int>).GetValue(), mGuideFSMParam);
			mGuideFSMParam = null;
		}
		private void AddGuideStepTarget<I>(ref I target)
		{
			GuideStepComponent step = (target as IValueHolder<GuideStepComponent>).GetValue();
			if (mAllGuideSteps == null)
			{
				mAllGuideSteps = new KeyValueList<string, GuideStepComponent>();
			}
			if (!mAllGuideSteps.IsContainsKey(step.stepTargetName))
			{
				mAllGuideSteps[step.stepTargetName] = step;
			}
		}
		private void SetGuideTargetByName<I>(ref I target)
		{
			if (mGuideComp != null)
			{
				RectTransform guideTarget = null;
				string targetName = (target as IValueHolder<string>).GetValue();
				var step = mAllGuideSteps != null && mAllGuideSteps.IsContainsKey(targetName) ? mAllGuideSteps[targetName] : null;
				guideTarget = step?.RectTFForGuide;
				mGuideComp.GuideMasker.GuideToTarget(guideTarget);
				if (!mIsGuideStart)
				{
					SetGuideStart(true);
				}
				if (step != null) {
					mGuideComp.SetDialog(step.Dailog);
				}
			}
		}
		private void SetGuideComponent<I>(ref I target)
		{
			IValueHolder<GuideComponent> temp = target as IValueHolder<GuideComponent>;
			mGuideComp = temp.GetValue();
			GuideCompInit();
		}
		private void GuideCompInit()
		{
			mGuideComp.AddNextStepClick(OnNextGuide);
			mGuideComp.AddSendClick(OnEndNav);
			CheckGuideUIShow();
		}
		private void GetGuideComponent<I>(ref I target)
		{
			IValueHolder<GuideComponent> temp = target as IValueHolder<GuideComponent>;
			temp.SetValue(mGuideComp);
		}
		private void OnNextGuide() { 
			if (isOpenNewPage)
			{
				ViewLoader.CheckUpdateAndOpenView(mNewPagePath, mNewPageName, NextGuide, true, null);
			}
			else
			{
				(mGuideFSM.Current as GuideNormalState).NextGuide();
			}
		}

		private void NextGuide(INotice notice) { 
			(mGuideFSM.Current as GuideNormalState).NextGuide();
		}

		private void OnEndNav()
		{
			#if G_LOG && UNITY_EDITOR
			Debug.Log("GuideIOC OnEndNav");
			#endif
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_CHANGE_SUB_STATE_DEFAULT);
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_CLOSE_GUIDE_OVERLAY);
			AfterEndNav();
			mIsGuideStart = false;
		}
		void AfterEndNav() {
			switch (noticeName) {
				case GUIDE_END_1:
				case GUIDE_END_2:
				case GUIDE_END_4:
				case GUIDE_END_5:
					break;
				case UI_LEARN_OVER_WINDOW:
					ViewLoader.CheckUpdateAndOpenView("ui_new_user_discounts_page", "NewUserDiscountsPage",
						null, true, this);
					break;
				default:
					break;
			}
		}
		private void LoadGuideUIAsset(int time)
		{
			var loader = new SimpleLoader()
			{
				IsAutoRelease = true
			};
			loader.OnLoaded += OnGuideAssetLoaded;
			loader.AddABUpdate(Consts.GetUIABName("ui_guides", true), Consts.TailWithDotAB("ui_guides"), true, true);
		}
		private void OpenGuide<I>(ref I target)
		{
			if ((target as IValueHolder<bool>).GetValue())
			{
				if (mGuideComp == null)
				{
					Jalnera.Framework.Tools.Singletons<GameUpdater>.Instance.CallLater(LoadGuideUIAsset);
				}
				else
				{
					CheckGuideUIShow();
				}
			}
			else
			{
				if (mGuideComp != null)
				{
					mGuideComp.gameObject.SetActive(false);
				}
			}
		}

		private void OnGuideAssetLoaded(SimpleLoader obj)
		{
			var mABMgr = Jalnera.Framework.Tools.Singletons<AssetBundlesManager>.Instance;
			var asset = mABMgr.GetAsset(Consts.GetUIABName("ui_guides", true), "GuideOverlay");
			var go = GameObject.Instantiate(asset, UIService<UIManager>.Instance.UIRootTransform);
			if (mGuideFSM == null)
			{
				mGuideFSM = new GuidesStateMachine();
				mGuideFSM.Run(null, -1);
			}
		}

		private void CheckGuideUIShow()
		{
			mGuideComp.gameObject.SetActive(mIsGuideStart);
			mGuideComp.Show(mIsGuideStart);
		}
		private void SetGuideStart<I>(ref I target)
		{
			bool temp = (target as IValueHolder<bool>).GetValue();
			SetGuideStart(temp);
		}
		private void SetGuideStart(bool flag)
		{
			mIsGuideStart = flag;
			CheckGuideUIShow();
			if (mIsGuideStart)
			{
				Jalnera.Framework.Tools.Singletons<GameUpdater>.Instance.Add(GuideUpdate);
			}
			else { 
				if (mGuideFSM != null)
				{
					mGuideFSM.ChangeToDefaultState();
				}
				Jalnera.Framework.Tools.Singletons<GameUpdater>.Instance.Remove(GuideUpdate);
			}
		}

		private void GuideUpdate(int time)
		{
			if (mGuideFSM != null && mGuideFSM.Current != null)
			{
				mGuideFSM.Current.UpdateState(time);
			}
		}

		private ProxyEnGuides ProxyEnGuides {
			get {
				if (mProxyGuides == null)
				{
					mProxyGuides = Jalnera.Framework.Tools.Singletons<DataManager>.Instance.GetDataProxy<ProxyEnGuides>(Consts.PROXY_GUIDE);
				}
				return mProxyGuides;
			}
		}

	}
}
