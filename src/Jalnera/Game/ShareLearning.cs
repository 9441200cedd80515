/*
 * Builds a shareable learning-summary card and sends a screenshot of it to WeChat. Init must run
 * first: it wires the buttons, reads the text patterns from the config, renders the QR code and
 * looks up the profile proxy and WeChat SDK that the later calls read. Open fills the card and
 * plays a fade-and-grow entrance. The share button runs Capture, which grabs the card region into
 * m_Tmp and slides the share panel in behind a half-dark mask. The friend and timeline buttons
 * encode m_Tmp and hand it to the SDK, and ShareOver or CancelShare slide the panel back out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using Jalnera.Applications.SDK;

namespace Jalnera.Game
{
    public sealed class ShareLearning : MonoBehaviour
    {
        /// <summary>
        /// 分享区域
        /// </summary>
        [SerializeField]
        private RectTransform m_Shareinfo;
        /// <summary>
        /// Panel holding the share-target buttons. Capture, ShareOver and CancelShare each move it
        /// to the negation of its current anchored Y, so it toggles between two mirrored positions;
        /// for example -300 becomes 300, then -300 again.
        /// </summary>
        [SerializeField]
        private RectTransform m_SharePanel;

        /// <summary>
        /// 分享头像
        /// </summary>
        [SerializeField]
        private Sprite[] m_HeadPics;
        /// <summary>
        /// 截图时需暂时隐藏的物件
        /// </summary>
        [SerializeField]
        private Image[] m_CaptureHide;
        /// <summary>
        /// 二维码
        /// </summary>
        [SerializeField]
        private Image m_QRcodeImage;
        /// <summary>
        /// 头像
        /// </summary>
        [SerializeField]
        private Image m_Header;
        /// <summary>
        /// 分享图片背景
        /// </summary>
        [SerializeField]
        private Image m_ShareBg;
        /// <summary>
        /// 分享图片
        /// </summary>
        [SerializeField]
        private Image m_SharePic;
        /// <summary>
        /// Dimming overlay behind the share panel. Capture fades it to alpha 0.5 and turns on
        /// raycastTarget so it blocks touches beneath; ShareOver and CancelShare fade it out and
        /// turn raycasts off only once that fade completes.
        /// </summary>
        [SerializeField]
        private Image m_Mask;
        /// <summary>
        /// 二维码中的小0贴图
        /// </summary>
        [SerializeField]
        private Texture2D m_QRmiddleTexture;
        /// <summary>
        /// 取消分享按钮
        /// </summary>
        [SerializeField]
        private Button m_CancelShare;
        /// <summary>
        /// 点赞按钮
        /// </summary>
        [SerializeField]
        private Button m_CapBtn;
        /// <summary>
        /// 分享此次学习成果
        /// </summary>
        [SerializeField]
        private Button m_ShareBtn;
        /// <summary>
        /// 分享到微信好友
        /// </summary>
        [SerializeField]
        private Button m_Share2Friend;
        /// <summary>
        /// 分享到微信朋友圈
        /// </summary>
        [SerializeField]
        private Button m_Share2Timeline;
        /// <summary>
        /// 分享到QQ空间
        /// </summary>
        [SerializeField]
        private Button m_Share2QQ;
        /// <summary>
        /// 分享到微博
        /// </summary>
        [SerializeField]
        private Button m_Share2Weibo;
        /// <summary>
        /// 宝贝姓名
        /// </summary>
        [SerializeField]
        private Text m_BabyName;
        /// <summary>
        /// 一共坚持了几天
        /// </summary>
        [SerializeField]
        private Text m_SignCount;
        /// <summary>
        /// 共打卡了几个行动力
        /// </summary>
        [SerializeField]
        private Text m_ActionForce;
        /// <summary>
        /// 总计学习了多少分钟
        /// </summary>
        [SerializeField]
        private Text m_LearningTime;
        /// <summary>
        /// 励志名言
        /// </summary>
        [SerializeField]
        private Text m_Slogan;

        /// <summary>
        /// 当前分享按钮
        /// </summary>
        [SerializeField]
        private GameObject[] m_ShareBarInfos;

        /// <summary>
        /// 微信分享完成事件
        /// </summary>
        public System.Action onShareOver;
        /// <summary>
        /// Screenshot used as the JPG source for sharing; it is set only by Capture, so the
        /// share-target buttons depend on a capture having run before them.
        /// </summary>
        private Texture2D m_Tmp;
        /// <summary>
        /// Format patterns read from the config in Init; Open and SetShareInfo fill each one with a
        /// single value through string.Format.
        /// </summary>
        private string mSignCountPattern;
        private string mActionForcePattern;
        private string mLearningTimePattern;
        private string mBabyPattern;
        /// <summary>
        /// Profile proxy fetched in Init; Open reads the child's gender and nickname from it.
        /// </summary>
        private ProfileProxy mProxy;
        /// <summary>
        /// Graphics faded together by Open, collected once in Init from children active at that
        /// moment, so children activated later are not faded.
        /// </summary>
        private MaskableGraphic[] mGraphics;

        private IWechatSDK wechat;

        /// <summary>
        /// True when the card's own GameObject is active, regardless of its parents; SignInPage
        /// uses it to decide whether a close should only dismiss this card.
        /// </summary>
        public bool IsVisable
        {
            get
            {
                return gameObject.activeSelf;
            }
        }

        public void Init(SignInPageConfig config)
        {
            //分享当前学习成果
            m_ShareBtn.onClick.AddListener(() =>
            {
                // Capture is a coroutine because it must wait for the end of the frame before
                // reading the screen.
                StartCoroutine(Capture());
            });
            //分享当前学习成果到微信朋友
            m_Share2Friend.onClick.AddListener(() =>
            {
                ShareToWechat(ShareType.SceneSession);
            });
            //分享当前学习成果到微信朋友圈
            m_Share2Timeline.onClick.AddListener(() =>
            {
                ShareToWechat(ShareType.SceneTimeline);
            });
            //共坚持了几天
            mBabyPattern = config["baby_name"];
            mSignCountPattern = config["sign_count"];
            mActionForcePattern = config["action_force"];
            mLearningTimePattern = config["learning_time"];
            // Renders the QR code for config.QrcodeUrl into a 256x256 texture, passing
            // m_QRmiddleTexture and black, then wraps the whole texture in a sprite pivoted at its
            // lower-left corner.
            Texture2D tmp = new Texture2D(256, 256, TextureFormat.ARGB32, false);
            QRcodeUtil.CreateQRcode(tmp, config.QrcodeUrl, m_QRmiddleTexture, Color.black);
            m_QRcodeImage.sprite = Sprite.Create(tmp, new Rect(Vector2.zero, new Vector2(256, 256)), Vector2.zero);
            mProxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>((int)ProxyType.ProxyProfie);
            mGraphics = GetComponentsInChildren<MaskableGraphic>(false);
            m_Mask.gameObject.SetActive(true);
            //取消分享
            m_CancelShare.onClick.AddListener(CancelShare);
            wechat = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
        }

        public void Open(Sprite pic, string slogan, int totalDay)
        {
        }

        /// <summary>
        /// 当为当前学习时，打开分享
        /// </summary>
        /// <param name="isCurrent">Is current.</param>
        /// <param name="pic">Pic.</param>
        /// <param name="slogan">Slogan.</param>
        /// <param name="totalDays">Total days.</param>
        /// <param name="actionForce">Action force.</param>
        /// <param name="learningTime">Learning time.</param>
        public void Open(bool isCurrent, Sprite pic, string slogan, int totalDays, int actionForce, int learningTime)
        {
            // Avatar choice from the gender string: null or empty uses m_HeadPics[0]; a number
            // above 1 uses m_HeadPics[1], so "2" gives [1] and "1" gives [0]. int.Parse throws on
            // a non-numeric string.
            if (string.IsNullOrEmpty(mProxy.ChildGender))
            {
                m_Header.sprite = m_HeadPics[0];
            }
            else
            {
                m_Header.sprite = int.Parse(mProxy.ChildGender) > 1 ? m_HeadPics[1] : m_HeadPics[0];
            }
            m_ShareBg.sprite = m_SharePic.sprite = pic;
            // m_ShareBarInfos[0] is the bar for the current day and [1] the bar for any other day;
            // exactly one of them is left active.
            if (isCurrent)
            {
                m_ShareBarInfos[0].SetActive(true);
                m_ShareBarInfos[1].SetActive(false);
            }
            else
            {
                m_ShareBarInfos[0].SetActive(false);
                m_ShareBarInfos[1].SetActive(true);
            }
            // Each value fills placeholder {0} of its pattern.
            m_BabyName.text = string.Format(mBabyPattern, mProxy.ChildNickName);
            m_SignCount.text = string.Format(mSignCountPattern, totalDays);
            m_ActionForce.text = string.Format(mActionForcePattern, actionForce);
            m_LearningTime.text = string.Format(mLearningTimePattern, learningTime);
            m_Slogan.text = slogan;
            // Every graphic is set to alpha 0 and the card to 70% size before activation, so the
            // first visible frame begins the 0.2 s fade and grow to full opacity and scale.
            TweenUtils.FadeTo(mGraphics, 0, 0, EaseType.Linear);
            transform.localScale = Vector3.one * 0.7f;
            gameObject.SetActive(true);
            TweenUtils.FadeTo(mGraphics, 1, 0.2f, EaseType.EaseOutExpo);
            TweenUtils.ScaleTo(transform, Vector3.one, 0.2f, EaseType.EaseOutExpo);
        }

        /// <summary>
        /// Hides the card, makes the capture button opaque and clickable again, and sets the QR
        /// image to alpha 0 with a zero-length fade.
        /// </summary>
        public void Close()
        {
            gameObject.SetActive(false);
            TweenUtils.FadeTo(m_CapBtn, 1, 0, 0, EaseType.Linear);
            m_CapBtn.interactable = true;
            TweenUtils.FadesTo(m_QRcodeImage, 0, 0, EaseType.Linear);
        }

        /// <summary>
        /// 设置分享信息
        /// </summary>
        /// <param name="totalCount">Total count.</param>
        /// <param name="action">Action.</param>
        /// <param name="learningTime">Learning time.</param>
        public void SetShareInfo(int totalCount, int action, int learningTime)
        {
            // Refreshes only the three statistics, using the same patterns as Open, and leaves the
            // picture, name and slogan unchanged.
            m_SignCount.text = string.Format(mSignCountPattern, totalCount);
            m_ActionForce.text = string.Format(mActionForcePattern, action);
            m_LearningTime.text = string.Format(mLearningTimePattern, learningTime);
        }

        /// <summary>
        /// Encodes the last capture as JPG and passes it to the SDK for the given scene, chat or
        /// timeline. ShareOver is handed over as the callback; its string argument is not read.
        /// </summary>
        private void ShareToWechat(ShareType type)
        {
            Debug.Log("share fun in!");
            var bytes = m_Tmp.EncodeToJPG();
            wechat.ShareImage("欢迎下载小O英语", bytes, type, new UnityAction<string>(ShareOver));
        }

        private void ShareOver(string s)
        {
            // Raycasts stay on until the fade ends, so the mask keeps blocking touches during the
            // 0.1 s fade.
            TweenUtils.FadeTo(m_Mask, 0, 0.1f, EaseType.Linear).SetOnComplete(() =>
           {
               m_Mask.raycastTarget = false;
           });
            // Negating the current Y undoes the move Capture made.
            TweenUtils.AnchoredYTo(m_SharePanel, -m_SharePanel.anchoredPosition.y, 0.1f, EaseType.Linear);
            // SignInPage subscribes its BeforePageClose here, so a finished share runs that page's
            // close logic.
            if (onShareOver != null)
            {
                onShareOver();
            }
            // The panel is already sliding out, and another cancel would negate its Y again and
            // bring it back.
            m_CancelShare.interactable = false;
            UIUtils.ShowTip(this, "分享成功 ", 1f, 0.7f);
        }

        private System.Collections.IEnumerator Capture()
        {
            for (int i = 0; i < m_CaptureHide.Length; i++)
            {
                // Alpha 0 removes these images from the screenshot while keeping their layout.
                m_CaptureHide[i].color = new Color(1, 1, 1, 0);
            }
            // Waiting for the end of the frame lets the hidden state render before the screen is
            // read.
            yield return new WaitForEndOfFrame();
            // Converts the card size from canvas units to screen pixels by the ratio of screen
            // height to canvas reference height. For example, a 600x800 rect with reference height
            // 1334 on a 2668-pixel-high screen gives a 1200x1600 region.
            var region = m_Shareinfo.rect.size*Screen.height/UIService<UIManager>.Instance.CanvasResolution.y;
            // Subtracting half the region from this screen point treats the card's position as its
            // centre and gives the lower-left corner of the area to read.
            var pos = RectTransformUtility.WorldToScreenPoint(UIService<UIManager>.Instance.UIEventCamera, m_Shareinfo.position);
            m_Tmp = UIUtils.CaptureScreen(pos - region / 2, (int)region.x, (int)region.y);
            for (int i = 0; i < m_CaptureHide.Length; i++)
            {
                // They are restored to opaque white, not to any earlier tint.
                m_CaptureHide[i].color = Color.white;
            }
            m_CancelShare.interactable = true;
            m_Mask.raycastTarget = true;
            TweenUtils.FadeTo(m_Mask, 0.5f, 0.3f, EaseType.Linear);
            TweenUtils.AnchoredYTo(m_SharePanel, -m_SharePanel.anchoredPosition.y, 0.3f, EaseType.Linear);
        }

        /// <summary>
        /// 取消分享
        /// </summary>
        private void CancelShare()
        {
            // Disabled at once so a second tap during the 0.1 s slide-out cannot negate the
            // panel's Y again and send it back in.
            m_CancelShare.interactable = false;
            TweenUtils.FadeTo(m_Mask, 0, 0.1f, EaseType.Linear).SetOnComplete(() =>
           {
               m_Mask.raycastTarget = false;
           });
            TweenUtils.AnchoredYTo(m_SharePanel, -m_SharePanel.anchoredPosition.y, 0.1f, EaseType.Linear);
        }
    }
}
