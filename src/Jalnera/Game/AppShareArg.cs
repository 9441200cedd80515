/*
 * Defines a pooled argument that opens the share page from a fixed page name and asset bundle, and
 * a cell component that shows one lesson's background, name and optional reward count. Callers get
 * the argument with Create and hand it back with Clean. After Clean the same object can be given
 * to another caller.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class AppShareArg : IUIEventArg, IPoolItem
    {

        /// <summary>
        /// Takes an instance from the shared pool instead of allocating one, so the object may be
        /// one that an earlier caller returned with Clean.
        /// </summary>
        public static AppShareArg Create()
        {
            return Pooling<AppShareArg>.From();
        }

        public void Clean()
        {
            Pooling<AppShareArg>.To(this);
        }

        public void Revert()
        {
            // Clears only the callback; UINameOverride keeps whatever value it last had.
            LoadedCallBack = null;
        }

        public string UINameOverride { get; set; }

        /// <summary>
        /// The name is fixed and the setter discards any value, so assigning UIName has no effect.
        /// </summary>
        public string UIName { get { return "AppSharePage"; } set { } }

        /// <summary>
        /// Built from a fixed bundle key on every read; like UIName, writes are ignored.
        /// </summary>
        public string UIABName { get { return Consts.GetUIABName("ui_app_share_page", true); } set { } }

        public Action<INotice> LoadedCallBack { get; set; }
    }

    public class CashBackCommonItem : MonoBehaviour
    {
        #region ani
        [SerializeField]
        private int m_OpenAniId;
        [SerializeField]
        private int m_CloseAniId;
        [SerializeField]
        private Button m_PromptBtn;
        [SerializeField]
        private Image m_Image;
        [SerializeField]
        private Text m_Text;
        [SerializeField]
        private Text m_RecawdNumText;
        [SerializeField]
        private GameObject m_PromptPage;
        [SerializeField]
        private SkeletonGraphic m_Animation;
        private string mCBitem = "cb_";
        private string mRecawdNumStr;
        private string mOpenAniName;
        private string mCloseAniName;
        private ProfileProxy mProfileProxy;

        private void Start()
        {
        }

        /// <summary>
        /// Sprite and name are always set. The reward count is written and its parent object shown
        /// only when IsReward is true and a count text is assigned. When IsReward is false, this
        /// method does not hide that parent.
        /// </summary>
        public void InitPage(LessonData data)
        {
            m_Image.sprite = data.bgSprite;
            m_Text.text = data.lessonName;
            if (data.IsReward)
            {
                if (m_RecawdNumText != null)
                {
                    m_RecawdNumText.text = data.rewardNum.ToString();
                    m_RecawdNumText.transform.parent.gameObject.SetActive(true);
                }

                else
                {
                    Debug.Log("This is no recawd item");
                }
            }
        }

        /// <summary>
        /// Stores 1 in PlayerPrefs under the key held in mRecawdNumStr, then loops the open
        /// animation on track 0.
        /// </summary>
        private void OpenPromptPage()
        {
            m_PromptPage.SetActive(true);
            PlayerPrefs.SetInt(mRecawdNumStr, 1);
            m_Animation.AnimationState.SetAnimation(0, mOpenAniName, true);
        }

        /// <summary>
        /// Looks up the profile proxy on first read and caches it for later reads; the setter
        /// discards values.
        /// </summary>
        private ProfileProxy ProfileProxy
        {
            get
            {
                if (mProfileProxy == null)
                {
                    mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
                }
                return mProfileProxy;
            }
            set { }
        }

        #endregion ani
    }
}
