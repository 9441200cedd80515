/*
 * Shows the privacy consent window together with its parameter type. Init wires the buttons and
 * loads three agreement texts from Resources. The two info buttons show one of these texts in a
 * content page scrolled to the top. OnOpen moves the window to the UI root above its siblings,
 * takes the agree and disagree callbacks from a PrivacyWindowParam, and colours the two agreement
 * names in the main text. Agreeing records has_agree_privacy on the device info.
 */
using System;
using Jalnera.Framework;
using ObjectPool = Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Game.UI.Window
{
    public class PrivacyWindow : UIWindow
    {
        public Button AgreeBtn;
        public Button DisAgreenBtn;
        public Text MainText;
        public Button UserInfoBtn;
        public Button privacyBtn;
        public GameObject ContentPage;
        public Button CloseContentPageBtn;
        public Text ContentTitle;
        public Text ContentInfo;

        /// <summary>
        /// These are parallel arrays where mTitle[i] titles mContent[i]. Index 0 is the user
        /// agreement, 1 the privacy protocol and 2 the service promise.
        /// </summary>
        string[] mTitle;
        string[] mContent;
        ScrollRect mContentRect;
        string MainContent;
        UnityAction mAgreeCall;
        UnityAction mDisAgreeCall;

        protected override void Init()
        {
            base.Init();

            AgreeBtn.onClick.AddListener(AgreeFunc);
            DisAgreenBtn.onClick.AddListener(DisAgreeFunc);
            UserInfoBtn.onClick.AddListener(OpenUserInfo);
            privacyBtn.onClick.AddListener(OpenPrivacyInfo);

            // Passing true includes inactive children, so the ScrollRect is found even while
            // ContentPage is hidden.
            mContentRect = ContentInfo.transform.parent.GetComponentInChildren<ScrollRect>(true);
            CloseContentPageBtn.onClick.AddListener(() => { ContentPage.SetActive(false); });

            mTitle = new string[] { "用户协议", "隐私协议", "服务承诺" };
            mContent = new string[3];
            mContent[0] = Resources.Load<TextAsset>("UI/ui_content/user_agreement").text;
            mContent[1] = Resources.Load<TextAsset>("UI/ui_content/privacy_protocol").text;
            mContent[2] = Resources.Load<TextAsset>("UI/ui_content/service_promise").text;
        }

        void OpenPrivacyInfo()
        {
            ContentPage.SetActive(true);
            ContentTitle.text = mTitle[1];
            ContentInfo.text = mContent[1];
            // A value of 1 is the top of a vertical ScrollRect, so each opened text starts at its
            // beginning.
            mContentRect.verticalNormalizedPosition = 1f;
        }

        void OpenUserInfo()
        {
            ContentPage.SetActive(true);
            ContentTitle.text = mTitle[0];
            ContentInfo.text = mContent[0];
            mContentRect.verticalNormalizedPosition = 1f;
        }

        void DisAgreeFunc()
        {
            // The window closes before the disagree callback runs.
            OnClose();
            mDisAgreeCall?.Invoke();
        }

        void AgreeFunc()
        {
            // The window closes first, then consent is marked, so the agree callback already sees
            // has_agree_privacy as true.
            OnClose();
            Singletons<PlayerLocalData>.Instance.DeviceInfo.has_agree_privacy = true;
            mAgreeCall?.Invoke();
            Singletons<PlayerLocalData>.Instance.DeviceInfo.has_agree_privacy = true;
        }

        protected override void Purge()
        {
            base.Purge();

            mAgreeCall = null;
            mDisAgreeCall = null;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Reparenting to the UI root and moving to the last sibling draws this window over the
            // other views under that root.
            SetParent(UIService<UIManager>.Instance.UIRootTransform, false);
            transform.SetAsLastSibling();

            if (arg is PrivacyWindowParam p)
            {
                mAgreeCall = p.agreenAction;
                mDisAgreeCall = p.disAgreenAction;
            }

            // The rich-text color tags turn each agreement name blue, and Replace wraps every
            // occurrence found in the label's current text.
            MainContent = MainText.text;
            MainContent = MainContent.Replace("《用户协议》", "<color=blue>《用户协议》</color>");
            MainContent = MainContent.Replace("《隐私协议》", "<color=blue>《隐私协议》</color>");
            MainText.text = MainContent;
        }
    }


    /// <summary>
    /// Carries the agree and disagree callbacks into PrivacyWindow.OnOpen. Clean returns the object
    /// to the pool and Revert empties Content.
    /// </summary>
    public class PrivacyWindowParam : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }
        public UnityAction agreenAction;
        public UnityAction disAgreenAction;

        #region IUIEventArg
        /// <summary>
        /// The setter is empty, so the view name stays fixed.
        /// </summary>
        string IUIEventArg.UIName { get => "PrivacyWindow"; set { } }
        string IUIEventArg.UIABName { get => Consts.GetUIABName("privacy_window"); set { } }
        Action<INotice> IUIEventArg.LoadedCallBack { get; set; }

        public string Content { get; set; }
        public float StayTime { get; private set; }
        public float DisapearTime { get; private set; }
        #endregion



        public void Clean()
        {
            ObjectPool.Pooling<PrivacyWindowParam>.To(this);
        }

        public void Revert()
        {
            Content = string.Empty;
        }

    }
}
