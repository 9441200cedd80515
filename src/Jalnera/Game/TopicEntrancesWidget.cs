/*
 * Manages the topic entrance view. It shows the profile header and child gender icon and turns
 * entrance clicks into app state changes. Init fetches the ProfileProxy and sets up the entrance
 * and view-process collections, and Purge reclaims them. OnOpen registers this widget as a
 * login-status receiver and pushes "headerSet" or "headerDefault" to the "headerImage" binder,
 * depending on whether a head URL exists. A click is ignored while disconnected. Otherwise it
 * hides the topics, then either moves the app FSM to the entrance's state or, when not logged in,
 * opens the login page for state 6. The header sprite comes from the profile cache or from a
 * coroutine download.
 */
using System.Collections;
using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;


namespace Jalnera.Game
{
    public class TopicEntrancesWidget : UIWidget , INetLoginStatuReceiver
    {

        #region U3D CLICK EVENTS
        [SerializeField]
        private GameViewProcessCollection m_ViewProcessCollection;

        [SerializeField]
        private UIEntranceCollection m_UIEntrances;
        #endregion

        private AppFSMComponent mAppFSM;

        #region U3D COMPONENT FIELDS
        [SerializeField]
        private Image m_ChildGenderImg;

        [SerializeField]
        private Sprite[] m_GenderSprites;
        #endregion


        private Image mHeader;

        private Sprite mDefaultHeader;
        private ProfileProxy mProfileProxy;

        /// <summary>
        /// Read on each click to decide between a state transition and the login page.
        /// </summary>
        public bool LoginedStatuReceiver { get; set; }
        protected override void Init()
        {
            base.Init();

            mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>();
            m_UIEntrances.Init();

            m_ViewProcessCollection.InitViewProcess();

        }

        protected override void Purge()
        {
            base.Purge();

            // Undoes the AddLoginStatuReceiver call made in OnOpen.
            mProfileProxy?.RemoveLoginStatuReceiver(this);
            m_UIEntrances.Reclaim();
            m_ViewProcessCollection.Reclaim();
            m_UIEntrances = null;
            m_ViewProcessCollection = null;
        }
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            mProfileProxy.AddLoginStatuReceiver(this);
            mProfileProxy.ChangeDataByBinderName("headerImage", mProfileProxy.HeadUrl.IsNullOrEmpty() ? "headerDefault" : "headerSet");
        
        }
        public void OnEntranceClickHandler(INotice param)
        {
            // Stops the click entirely when the disconnect check returns true.
            if(NetDistributer.CheckAndPromptDisconnect())
            {
                return;
            }
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice");
            // The "appFSM" component is looked up once, on the first click, and then kept.
            if (mAppFSM == null)
            {
                mAppFSM = FinessECS.SearchComponent<AppFSMComponent>("appFSM");
            }

            mAppFSM.UpdateTransitionFromStateName();
            // The notice must carry ClientDatas under an IValueHolder<string, ClientDatas>. Its
            // "stateName" item picks the target state.
            var data = (param as IValueHolder<string, ClientDatas>).Result;
            CheckEntranceByClientData(ref data);
        }

        private void CheckEntranceByClientData(ref ClientDatas data)
        {
            ClientDataItem item = data.DataMapper.GetInfo("stateName");
            var stateName = item.ValueTranstor.AsInt;
            // When logged in, it copies "is_transition_back" to the FSM, clears the exit name and
            // sets the target. When not logged in, only state 6 opens the login page; any other
            // state does nothing.
            if(LoginedStatuReceiver)
            {
                item = data.DataMapper.GetInfo("is_transition_back");
                mAppFSM.IsTransitionBack = item.ValueTranstor.AsBool;
                SetMainestProcessExitViewName();
                TransitionToState(stateName);
            }
            else if(stateName == 6)
            {
                ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
            }
        }
        private void TransitionToState(int stateName)
        {
            // Hands the target state to the app FSM through TransferToNextState.
            mAppFSM.TransferToNextState = stateName;
        }

        private void SetMainestProcessExitViewName()
        {
            // Sends an empty exit-process name through a pooled notice and returns it to the pool
            // right after sending.
            CommonValueNotice<string> notice = Pooling<CommonValueNotice<string>>.From();
            notice.SetValue(string.Empty);
            notice.Send(Consts.NOTICE_SET_MAINEST_EXIT_PRCESS_NAME);
            Pooling<CommonValueNotice<string>>.To(notice);
        }

        /// <summary>
        /// Remembers the header image for WaitShow. "headerSet" saves the first sprite it sees as
        /// the default, shows the cached profile sprite or downloads one, and shows the gender
        /// icon: ChildGender "1" picks the first sprite and anything else picks the second.
        /// "headerDefault" restores the saved default and hides the icon. Other values only reach
        /// the log call.
        /// </summary>
        public void UpdateHeader(string value,Image header)
        {
            mHeader = header;
            if (!value.IsNullOrEmpty())
            {
                if (value == "headerSet")
                {
                    if (mDefaultHeader == null)
                    {
                        mDefaultHeader = header.sprite;
                    }
                    if (mProfileProxy.Header == null)
                    {
                        WaitShow();
                    }
                    else
                    {
                        header.sprite = mProfileProxy.Header;
                    }
                        m_ChildGenderImg.gameObject.SetActive(true);
                        m_ChildGenderImg.sprite = mProfileProxy.ChildGender == "1" ? m_GenderSprites[0] : m_GenderSprites[1];
                }
                else if (value == "headerDefault")
                {
                    if (mDefaultHeader != null)
                    {
                        header.sprite = mDefaultHeader;
                    }
                    m_ChildGenderImg.gameObject.SetActive(false);
                }

            }
            // Passes whether the value is empty together with the warning text.
            Singletons<Tester>.Instance.Log(value.IsNullOrEmpty(), "warining: Profile's header is empty");
        }
        /// <summary>
        /// A successful download replaces the 256x256 placeholder size through LoadImage. It builds
        /// a sprite with its pivot at the bottom-left, caches it on the profile so later opens skip
        /// the download, and dispatches the child-info update. Empty data or an undecodable image
        /// leaves the sprite unchanged.
        /// </summary>
        private IEnumerator GetHeadTexture(string url,Image header)
        {
            UnityWebRequest request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();
            var data = request.downloadHandler.data;
            if(data != null && data.Length > 0)
            {
                var texture = new Texture2D(256, 256);
                if(texture.LoadImage(data))
                {
                    header.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height), Vector2.zero);
                    mProfileProxy.Header = header.sprite;
                    Consts.NOTICE_UPDATE_CHILD_INFO.Dispatch();
                }
            }
        }

        private void WaitShow()
        {
            // A coroutine cannot start on an inactive object, so this checks again every 0.2
            // seconds until the widget is active.
            if(!gameObject.activeInHierarchy)
            {
                Invoke("WaitShow", 0.2f);
                return;
            }
            // Downloads into whichever image the latest UpdateHeader call stored.
            StartCoroutine(GetHeadTexture(mProfileProxy.HeadUrl, mHeader));
        }
    }
}
