using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.AppointerIOC;
using Jalnera.Applications.Interfaces;
using Jalnera.AppointerIOC.IOC;
using UnityEngine.UI;
using Jalnera.AppointerIOC.Attributes;
using UnityEngine.Events;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace Jalnera.Game
{
    public class GameUIIOC : ContainerIOC,IEntitasSystem
    {
        private int mComponentCount = 0;
        private IView mViewWillClose;
        private PartsUIAgent mPartsUIAgent;
        private List<IEntitasComponent> mPartsUIAgentList = null;
        private List<IEntitasComponent> mImageAlphaFaders = null;
        private List<IEntitasComponent> mButtonUIEvents = null;
        private List<IEntitasComponent> mTransformEffects = null;
        private List<IEntitasComponent> mDecoratedList = null;

        private IPartsEffect mPartsEffectItem = null;
        private IEntitasComponentRelease mEffectReleasable;

        public override void Start()
        {
            base.Start();
            Register<UINotice, IUINotice>("UIParamNotice", Pooling<UINotice>.Instance);
            Register<UINotice, ICommandParam>("UINotice", Pooling<UINotice>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            this.SetAppoint<IValueHolder<bool>>(this, new ContainerIOCDelegate<IValueHolder<bool>>(SetUICameraOrthographic), Constants.CommandIOCNames.UICameraOrthographicChanged);
            this.SetAppoint<INotice>(this, new ContainerIOCDelegate<INotice>(UpdateUIAgents), Constants.CommandIOCNames.UpdateUIAgents);
            this.SetAppoint<INotice>(this, new ContainerIOCDelegate<INotice>(UIPromptGetTokentActive), Constants.NoticeKeys.UIPromptGetTokentActive);
            var mUIManager = UIService<UIManager>.Instance;
            mUIManager.UIOpenEvent.AddListener(OnUIOpen);
            mUIManager.UICloseEvent.AddListener(OnUIClose);
            FinessECS.Active(this);
        }
        protected override void Purge()
        {
            base.Purge();
            var mUIManager = UIService<UIManager>.Instance;
            mUIManager?.UIOpenEvent.RemoveListener(OnUIOpen);
                mUIManager?.UICloseEvent.RemoveListener(OnUIClose);
            IOCExtensions.RemoveNotices(OnUIPromptGetToken);
        }
        private void UIPromptGetTokentActive<I>(ref I target)
        {
            IOCExtensions.AddNotices(OnUIPromptGetToken);
        }

        [RegisterNotification(Consts.NOTICE_WILL_GET_NET_TOKEN)]
        private void OnUIPromptGetToken(ref INotice param)
        {
            if (IOCExtensions.Emit<bool>("GetNetTokenRefreshEventAcitve", false, "GetBoolNotice", ""))
            {

                string tips = "账号已在其他设备上使用，即将退出，请重新登录";
                if (Singletons<NetDistributer>.Instance.TokenExpireAction == "v1/common/login")
                {
                    tips = "登录请求已发送，不能重复发送，请稍等";
                }
          
                UIUtils.ShowTip(tips, 0.5f, 5.0f);
                  MethodParmsExtensions.VarEnd<INotice>("SignOutWithoutUI", "Notice", null, false);
            }
        }
        private void OnUIClose(string UIName)
        {
            var notice = Pooling<CommonValueNotice<string>>.From();
            notice.SetValueAndSend(Consts.NOTICE_UI_CLOSED, UIName);
            Pooling<CommonValueNotice<string>>.To(notice);
            return;
        }
        private void OnUIOpen(string UIName)
        {
            var notice = Pooling<CommonValueNotice<string>>.From();
            notice.SetValueAndSend(Consts.NOTICE_UI_OPENING, UIName);
            Pooling<CommonValueNotice<string>>.To(notice);
            return;
        }

        private void UpdateUIAgents<I>(ref I target)
        {
            CheckUIAgents();
        }
        public string EntitasSystemName { get { return "UISystem"; } }
        private int mIsChanged = 0;
        public bool IsChanged
        {
            get { return mIsChanged > 0; }
            set
            {
                if (value)
                {
                    mIsChanged++;
                }
                else
                {
                    mIsChanged--;
                }
                mIsChanged = Mathf.Max(0, mIsChanged);
            }
        }
        public bool IsActive
        {
            get; set;
        }
        public void OnExecute(ref IEntitasSystem system, int time)
        {
            if (((IEntitasSystem)this).IsActive)
            {
                if (((IEntitasSystem)this).IsChanged)
                {
                    mPartsUIAgentList = FinessECS.GetComponents("PartsUIAgent");
                    mButtonUIEvents = FinessECS.GetComponents("UIButtonEvents");
                    mImageAlphaFaders = FinessECS.GetComponents("UIAlphaFader");
                    mTransformEffects = FinessECS.GetComponents("UIEffects");
                    mDecoratedList = FinessECS.GetComponents("PartsUI");
                }

                CheckUIAgents();
                CheckButtonEventUIs(time);
                CheckImageAlphaTo(time);
                CheckTransformEffects(time);
                CheckDecoratedUIs(time);
            }
        }
        private void CheckCustomUIAgent()
        {
            if (mPartsUIAgent.CustomUI == null)
            {
                GameObject mCustomUI = Singletons<AssetBundlesManager>.Instance.GetAsset(mPartsUIAgent.ABName, mPartsUIAgent.UIName);
                if (mCustomUI != null)
                {
                    GameObject customUI = GameObject.Instantiate(mCustomUI, UIService<UIManager>.Instance.UIRootTransform);
                    mPartsUIAgent.CustomUI = customUI;
                    if (mPartsUIAgent.OnUIOpenCallback != null)
                    {
                        var notice= IOCExtensions.Resolve<IValueHolder<GameObject>>("GetGameObjectNotice", "");
                        notice.SetValue(customUI);
                        mPartsUIAgent.OnUIOpenCallback((INotice)notice);
                        IOCExtensions.Store<IValueHolder<GameObject>>("GetGameObjectNotice", notice);
                    }
                }
            }
            if (mPartsUIAgent.CustomUI != null)
                mPartsUIAgent.CustomUI.SetActive(true);
        }
        private void CheckUIAgentOpen()
        {
            if (mPartsUIAgent.IsOpen)
            {
                if (mPartsUIAgent.IsCustomUI)
                {
                    CheckCustomUIAgent();
                }
                else if (mPartsUIAgent.UIEventArg != null)
                {
                    if (mPartsUIAgent.UIName.IsNullOrEmpty())
                    {
                        mPartsUIAgent.SetUIName(mPartsUIAgent.UIEventArg.UIName);
                    }
                    UIService<UIManager>.Instance.OpenUI(this, mPartsUIAgent.UIEventArg);
                }
                else
                {
                    var uiArg = UIArg.CreateArg(mPartsUIAgent.UIName, mPartsUIAgent.ABName,
                                  mPartsUIAgent.OnUIOpenCallback
                                  );
                    var sender = mPartsUIAgent.UISender == null ? this : mPartsUIAgent.UISender;
                    UIService<UIManager>.Instance.OpenUI(sender,
                                  uiArg);
                }
                mPartsUIAgent.IsOpen = false;
            }
        }
        private void CheckUIAgentClose()
        {
            if (mPartsUIAgent.IsClose)
            {
                if (mPartsUIAgent.IsCustomUI)
                {
                    if (mPartsUIAgent.CustomUI != null)
                        mPartsUIAgent.CustomUI.SetActive(false);
                }
                else
                {
                    mViewWillClose = UIService<UIManager>.Instance.GetView<IView>(mPartsUIAgent.UIName, false);
                    if (mViewWillClose != null)
                    {
                        mViewWillClose.Close();
                    }
                }
                mPartsUIAgent.IsClose = false;

            }
            else
            {
                CheckUIAgentViewVisible();
            }
        }
        private void CheckUIAgentViewVisible()
        {
            var tempView = UIService<UIManager>.Instance.GetView<IView>(mPartsUIAgent.UIName, false);
            if (tempView != null)
            {
                tempView.IsVisable = mPartsUIAgent.IsViewVisible;
            }
        }
        private void ReleaseUIAgent()
        {
            var action = mPartsUIAgent.OnUIReleaseCallback;
            var uiName = mPartsUIAgent.UIName;
            mPartsUIAgent.WillRelease = false;
            mPartsUIAgent.Vaild = false;
            mPartsUIAgent.Release();

            var abUnloads = mPartsUIAgent.ABUnloads;

            mPartsUIAgent = null;
            UIService<UIManager>.Instance.DestroyView<IView>(uiName, true);
            if (abUnloads != null && abUnloads.Count > 0)
            {
                Singletons<AssetBundlesManager>.Instance.UnloadABList(ref abUnloads, true);
            }
            if (action != null)
            {
                action();
            }
        }
        private void CheckUIAgents()
        {
            mComponentCount = mPartsUIAgentList==null? 0: mPartsUIAgentList.Count;
            if (mComponentCount > 0)
            {
                for (int i = mComponentCount - 1; i >= 0; i--)
                {
                    mPartsUIAgent = mPartsUIAgentList[i] as PartsUIAgent;
                    if (mPartsUIAgent != null && mPartsUIAgent.Vaild)
                    {
                        if (mPartsUIAgent.WillRelease)
                        {
                            ReleaseUIAgent();
                        }
                        else
                        {
                            CheckUIAgentOpen();
                            CheckUIAgentClose();
                            mPartsUIAgent.Vaild = false;

                        }
                    }
                }
            }
        }
        private void CheckImageAlphaTo(int time)
        {
            mComponentCount = mImageAlphaFaders == null ? 0 : mImageAlphaFaders.Count;
            if (mComponentCount > 0)
            {
                Color mTempColor;
                UIAlphaFader mTempFader;
                for (int i = mComponentCount - 1; i >= 0; i--)
                {
                    mTempFader = mImageAlphaFaders[i] as UIAlphaFader;
                    if (mTempFader.Vaild)
                    {
                        mTempColor = mTempFader.Target.color;
                        mTempColor.a = mTempFader.A;
                        if (!mTempFader.HasTween)
                            mTempFader.Target.color = mTempColor;

                        mTempFader.Vaild = false;
                    }
                }
            }
        }
        private void CheckTransformEffects(int time)
        {
            mComponentCount = mTransformEffects == null ? 0 : mTransformEffects.Count;
            if (mComponentCount > 0)
            {
                for (int i = mComponentCount - 1; i >= 0; i--)
                {
                    mEffectReleasable = mTransformEffects[i] as IEntitasComponentRelease;
                    if (mEffectReleasable != null)
                    {
                        if (!mEffectReleasable.IsReleased)
                        {
                            mPartsEffectItem = mEffectReleasable as IPartsEffect;
                            mPartsEffectItem.Apply(time);
                        }
                        else
                        {
                            mTransformEffects.RemoveAt(i);
                        }
                    }
                    Singletons<Tester>.Instance.Log(-1, mEffectReleasable == null, "error: Effect is null.");
                }
            }
        }
        private void CheckDecoratedUIs(int time)
        {
            mComponentCount = mDecoratedList == null ? 0 : mDecoratedList.Count;
            if (mComponentCount > 0)
            {
                IUI mTempPart;
                IEventUI mEventUI;
                IEntitasComponentRelease releaseable;
                for (int i = mComponentCount - 1; i >= 0; i--)
                {
                    mTempPart = mDecoratedList[i] as IUI;
                    mEventUI = mTempPart as IEventUI;
                    if (mTempPart != null)
                    {
                        if (mTempPart.Vaild && mEventUI != null)
                        {
                            mEventUI.UIEvents.OnVaild.Invoke(mEventUI.UIEvents);
                        }
                        releaseable = mTempPart as IEntitasComponentRelease;
                        if (releaseable != null)
                        {
                            if (releaseable.IsReleased)
                            {
                                mDecoratedList.RemoveAt(i);
                            }
                        }
                    }
                    Singletons<Tester>.Instance.Log(-1, mTempPart == null, "error: UI is null.");
                }
            }
        }
        private void SetUICameraOrthographic<I>(ref I target)
        {
            UIService<UIManager>.Instance.UIEventCamera.orthographic = (target as IValueHolder<bool>).GetValue();
        }
        private void CheckButtonEventUIs(int time)
        {
            mComponentCount = mButtonUIEvents == null? 0: mButtonUIEvents.Count;
            if (mComponentCount > 0)
            {
                UIButtonEvents mTempPart;
                for (int i = mComponentCount - 1; i >= 0; i--)
                {
                    mTempPart = mButtonUIEvents[i] as UIButtonEvents;
                    if (!mTempPart.Vaild)
                    {
                        mTempPart.Release();
                    }
                }
            }
        }
    }
}
