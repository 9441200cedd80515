/*
 * Popup growth-record page. It shows the number of learned days, a share background downloaded
 * from a URL, a QR code generated from a configured URL, a platform icon and the app version.
 * Opening scales the page from 0.7 and fades it in once the background is ready. The share button
 * captures the page region into a texture and slides the share panel in. The two share buttons
 * send that texture as JPG through IWechatSDK, and closing the page hides the panel and restores
 * the surrounding UI.
 */
using System.Collections;
using DG.Tweening;
using Jalnera.Applications.SDK;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

namespace Jalnera.Game
{
	public sealed class GrowthRecordPage : UIPage
    {
        [SerializeField]
        private Image m_ShareBg;
        [SerializeField]
        private Image m_Qrcode;
        [SerializeField]
        private Text m_LearningDays;
        [SerializeField]
        private Button m_ShareBtn;
        [SerializeField]
        private Button m_ShareMask;
        [SerializeField]
        private Button m_ShareToFriend;
        [SerializeField]
        private Button m_ShareToTimeline;
        [SerializeField]
        private RectTransform m_SharePanel;
        [SerializeField]
		private Image[] m_CaptureHide;
        [SerializeField]
        private Texture2D m_MiddleTexture;
        [SerializeField]
        private Text m_VerInfo;
        [SerializeField]
        private Image m_Platform;
        [SerializeField]
        private Sprite[] m_PlatformPics;


        #region MonoBehaviour
        /// <summary>
        /// Hidden Y of the share panel read in Init. Capture slides the panel to its negation and
        /// CloseSharePanel snaps it back.
        /// </summary>
        float mSharePosY;
        RectTransform mRect;
        /// <summary>
        /// Filled only by Capture. ShareToWechat needs Capture to have run first, otherwise this is
        /// null.
        /// </summary>
        Texture2D mTexture;
        IWechatSDK mWechat;
        /// <summary>
        /// Last background URL requested, so reopening with the same URL skips the download.
        /// </summary>
        string mCurrentUrl;

        /// <summary>
        /// Design alpha of each graphic, captured once so the opening fade returns to these values
        /// rather than to 1.
        /// </summary>
        float[] mAphlas;
        MaskableGraphic[] mGraphics;
        /// <summary>
        /// Set on the first OnOpen and cleared in BeforePageClose, so repeated opens while shown do
        /// nothing.
        /// </summary>
        bool isFirstIn;
        protected override void Init()
        {
            base.Init();
            mWechat = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
            // The first child is the region that Capture turns into the share image.
            mRect = transform.GetChild(0) as RectTransform;
            mSharePosY = m_SharePanel.anchoredPosition.y;
            m_ShareBtn.onClick.AddListener(ShowSharePanel);
            m_ShareMask.onClick.AddListener(CloseSharePanel);
            m_ShareToFriend.onClick.AddListener(() =>
            {
                ShareToWechat(ShareType.SceneSession);
            });
            m_ShareToTimeline.onClick.AddListener(() =>
            {
                ShareToWechat(ShareType.SceneTimeline);
            });

            JSONObject localSystem = Framework.Tools.Singletons<Framework.Managers.AssetBundlesManager>.Instance.GetClientConfig("LocalSystem");
            string url = localSystem.GetStringValue("experience_lesson_url");
            // The QR texture is 256x256 RGBA without mipmaps. The sprite covers the whole texture
            // with its pivot at the bottom-left.
            Texture2D tmp = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            QRcodeUtil.CreateQRcode(tmp, url, m_MiddleTexture, Color.black);
            m_Qrcode.sprite = Sprite.Create(tmp, new Rect(Vector2.zero, Vector2.one * 256), Vector2.zero);

			// Collected once here; graphics created later are not part of the fade.
			mGraphics = GetComponentsInChildren<MaskableGraphic>();
			mAphlas = new float[mGraphics.Length];
			for (int i = 0; i < mAphlas.Length; i++)
            {
				mAphlas[i] = mGraphics[i].color.a;
            }


            // Visibility is read from the platform_android section whatever platform is running.
            var shareVisable = localSystem.GetField("platform_android").GetBoolValue("is_visable_share");
			m_ShareBtn.gameObject.SetActive(shareVisable);


            // iPhone uses the first sprite and every other platform the second.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_Platform.sprite = m_PlatformPics[0];
            }
            else
            {
                m_Platform.sprite = m_PlatformPics[1];
            }

            m_VerInfo.text = string.Format("ver{0}", Application.version);
        }
        protected override void BeforePageClose()
        {
            base.BeforePageClose();
            CloseSharePanel();
            isFirstIn = false;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
			if (isFirstIn)
                return;
            isFirstIn = true;
            // Starts at scale 0.7 and alpha 0 before base.OnOpen. Every branch below animates to
            // full scale and the stored alphas over 0.2s.
            transform.localScale = Vector3.one * 0.7f;
			TweenUtils.FadeTo(mGraphics, 0, 0);
            base.OnOpen(sender, arg);
            LearndSiginData data = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).LearndSiginData;
            if (data != null && data.course_img != null && data.course_img.Count!=0)
            {
                // Finished courses use the image with img_index 2, others index 1. If none
                // matches, ?. yields null and SetShareState runs the animation at once.
                if (data.Is_finish > 0)
                {
                    SetShareState(data.course_img.Find((CourseStatuImage cImg) =>
                    {
                        return cImg.img_index == 2;
                    })?.share_pic, data.LearnedDay, () => {
                        TweenUtils.ScaleTo(transform, Vector3.one, 0.2f, EaseType.EaseOutExpo);
                        TweenUtils.FadeTo(mGraphics, mAphlas, 0.2f, EaseType.EaseOutExpo);
                    });
                }
                else
                {
                    SetShareState(data.course_img.Find((CourseStatuImage cImg) =>
                    {
                        return cImg.img_index == 1;
                    })?.share_pic, data.LearnedDay, () => {
                        TweenUtils.ScaleTo(transform, Vector3.one, 0.2f, EaseType.EaseOutExpo);
                        TweenUtils.FadeTo(mGraphics, mAphlas, 0.2f, EaseType.EaseOutExpo);
                    });
                }
            }
            else
            {
                // Without sign-in data the page shows 1 day and animates immediately.
                m_LearningDays.text = 1.ToString();
                TweenUtils.ScaleTo(transform, Vector3.one, 0.2f, EaseType.EaseOutExpo);
                TweenUtils.FadeTo(mGraphics, mAphlas, 0.2f, EaseType.EaseOutExpo);
            }
        }

        void SetShareState(string url, int days, UnityAction action)
        {
            // With an empty URL the days text keeps its previous value, because the method returns
            // first.
            if (string.IsNullOrEmpty(url))
            {
                if (action != null)
                    action();
                return;
            }
            // mCurrentUrl starts null and CompareTo(null) is nonzero, so the first URL always
            // downloads. The animation callback is handed to GetPictureFromUrl.
            if (url.CompareTo(mCurrentUrl) != 0)
            {
                mCurrentUrl = url;
                StartCoroutine(UIUtils.GetPictureFromUrl(url, m_ShareBg, Vector2.zero, action));
            }
            else
            {
                if (action != null)
                    action();
            }
            m_LearningDays.text = days.ToString();
        }

        void ShareToWechat(ShareType type)
        {
            byte[] pngData = mTexture.EncodeToJPG();
            // Encodes the captured texture as JPG regardless of the variable name.
            mWechat.ShareImage("欢迎下载小O英语", pngData, type, ShareOver);
        }

        /// <summary>
        /// The callback argument is ignored: the panel closes and the success tip shows whatever it
        /// holds.
        /// </summary>
        void ShareOver(string arg0)
        {
            CloseSharePanel();
            UIUtils.ShowTip("分享成功");
        }
        #endregion

        #region Private Function
        void ShowSharePanel()
        {
            StartCoroutine(Capture());
        }
        void CloseSharePanel()
        {
			// Hides the mask instantly and disables it so it stops catching clicks.
			TweenUtils.FadeTo(m_ShareMask, 0, 0, 0);
            m_ShareMask.interactable = false;
			m_SharePanel.anchoredPosition = new Vector2(0, mSharePosY);
        }
        System.Collections.IEnumerator Capture()
        {
			for (int i = 0; i < m_CaptureHide.Length; i++)
			{
                // Makes these images transparent so they are left out of the captured frame.
                m_CaptureHide[i].color = new Color(1, 1, 1, 0);
			}
            // Waiting for end of frame lets the screen read see the fully rendered UI.
            yield return new WaitForEndOfFrame();
            // Converts canvas units to pixels. A 600x900 rect on a 1334-high canvas and a
            // 2668-pixel screen gives 1200x1800.
            Vector2 size = mRect.rect.size * Screen.height / UIService<UIManager>.Instance.CanvasResolution.y;
            Vector2 clipPosition = RectTransformUtility.WorldToScreenPoint(UIService<UIManager>.Instance.UIEventCamera, mRect.position);

            // Treats mRect.position as the region's centre, so the crop origin is that screen
            // point minus half the size.
            mTexture = UIUtils.CaptureScreen(clipPosition - size / 2, (int)size.x, (int)size.y);
			for (int i = 0; i < m_CaptureHide.Length; i++)
			{
				// Restores the hidden images as opaque white, overriding any earlier tint.
				m_CaptureHide[i].color = Color.white;
			}

            m_ShareMask.interactable = true;
			// Shows the mask at 0.3 alpha over 0.3s while the panel slides in.
			TweenUtils.FadeTo(m_ShareMask, 0.3f, 0.3f, 0);
            TweenUtils.AnchoredYTo(m_SharePanel, -mSharePosY, 0.3f, EaseType.Linear);
        }
        #endregion

        #region OverRide

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            Singletons<UIRootBusiness>.Instance.SetMaskAlpha(false, 0);

            // Clears the root mask, then sends a SetTopicsVisible=true parameter under "Notice"
            // through MethodParmsExtensions.VarEnd.
            ShowMainestViewProcess();
        }
        private void ShowMainestViewProcess()
        {
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", true), "Notice", null, false);
        }

        public override UIShowMode PanelShowMode
        {
            get
            {
                // Opens as a pop-up whose mask blocks clicks to pages beneath.
                return UIShowMode.PopUp;
            }
        }

        public override UIMaskMode MaskLucenyType
        {
            get
            {
                return UIMaskMode.ImPenetrable;
            }
        }
        #endregion
    }

    /// <summary>
    /// Pooled argument that opens GrowthRecordPage. Its name setters throw, so the target page and
    /// bundle can't be changed, and Revert drops the load callback before reuse.
    /// </summary>
    public class GrowthRecordPageArg : IUIEventArg, IPoolItem
    {
        #region IUIEventArg implementation

        public string UINameOverride { get; set; }
        public string UIName
        {
            get
            {
                return "GrowthRecordPage";
            }
            set
            {
				throw new InvalidOperationException();
			}
        }
        public string UIABName
        {
            get
            {
                return Consts.GetUIABName("ui_growth_record_page");
            }
            set
            {
				throw new InvalidOperationException();
			}
        }
        public Action<INotice> LoadedCallBack { get; set; }
        #endregion

        public static GrowthRecordPageArg Create()
        {
            return Pooling<GrowthRecordPageArg>.From(null);
        }

        #region IPoolItem implementation
        public void Clean()
        {
            Pooling<GrowthRecordPageArg>.To(this, null);
        }

        public void Revert()
        {
            LoadedCallBack = null;
        }
        #endregion
    }
}
