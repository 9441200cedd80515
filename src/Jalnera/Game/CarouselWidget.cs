/*
 * Shows one carousel entry, either a scrolling image or a video, in response to an open-carousel
 * notice that stays registered from Init until Purge. Opening hides topics through a notice and
 * wires the back button and the end-of-video event. Close restores topics, and OnClose marks the
 * UI agent for release. Images are resolved synchronously from a bundle or Resources, while videos
 * go through SimpleLoader. VideoLoaded then sets the clip, and ShowVideoLater sizes and reveals
 * the raw image.
 */
using System;
using UnityEngine;

using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Loaders;
using DG.Tweening;
using Jalnera.Framework.Tools;
using Jalnera.Applications.UI;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Game
{
    public class CarouselWidget : UIWidget
    {

        [SerializeField]
        private Image m_ImageView;
        [SerializeField]
        private Image m_ScrollImageView;
        [SerializeField]
        private Image m_VideoView;


        [SerializeField]
        private Image m_TargetImg;
        [SerializeField]
        private RawImage m_TargetRawImage;
        [SerializeField]
        private Button m_GoBack;
        [SerializeField]
        private VideoPlayerController m_VideoPlayerController;

        private CarouselValue currentCarouselValue;

        protected override void Init()
        {
            base.Init();
            // Registered here and removed only in Purge, so carousel requests are handled whether
            // or not the widget is currently open.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_OPEN_CAROUSEL, OnCarouselOpen);
            m_VideoPlayerController.InitVideo(false, false);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            // Sends "SetTopicsVisible" with false while the carousel is shown; Close sends true to
            // restore it.
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var("SetTopicsVisible", false), "Notice", null, false);
            m_GoBack.onClick.AddListener(Close);
            m_VideoPlayerController.VideoPlayed += OnVideoFinish;
        }

        protected override void Purge()
        {
            base.Purge();
            if (m_GoBack != null)
            {
                m_GoBack.onClick.RemoveAllListeners();
                m_GoBack = null;
            }

            // Clears the displayed sprite and texture and destroys the video controller component
            // before dropping the serialized references.
            m_TargetImg.sprite = null;
            m_TargetRawImage.texture = null;
            m_VideoPlayerController?.CloseVideo();
            UnityEngine.Object.Destroy(m_VideoPlayerController);
            m_TargetImg = null;
            m_TargetRawImage = null;
            m_ImageView = null;
            m_VideoView = null;

            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_OPEN_CAROUSEL, OnCarouselOpen);
        }

        /// <summary>
        /// Used by the back button and at video end: it clears the shown image and texture,
        /// restores topics, then runs OnClose.
        /// </summary>
        private void Close()
        {
            m_TargetImg.sprite = null;
            m_TargetRawImage.texture = null;
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var("SetTopicsVisible", true), "Notice", null, false);
            OnClose();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            m_GoBack.onClick.RemoveAllListeners();
            // Marks the UI agent for release so the widget is destroyed rather than kept, then
            // broadcasts the close notice with false.
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("CarouselWidget", "UISystem");
            if (agent != null)
            {
                agent.WillRelease = true;               //销毁这个ui
                agent.Vaild = true;
            }
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_CLOSE_CAROUSEL, false);
        }

        private void OnCarouselOpen(ref INotice param)
        {
            // Notices of any other type are ignored. The value is kept in currentCarouselValue
            // because the video callbacks read it later.
            var notice = param as CommonValueNotice<CarouselValue>;
            if (notice != null)
            {
                currentCarouselValue = notice.Value;
                ParseCarouseResult(ref currentCarouselValue);
            }
        }



        private void ParseCarouseResult(ref CarouselValue carouselValue)
        {
            CarouselValueType valueType = carouselValue.carouselValueType;

            // Only SCROLLIMG and VIDEO are handled, and other types leave the views as they are.
            // The image case finishes here, while the video case continues in VideoLoaded.
            switch (valueType)
            {
                case CarouselValueType.SCROLLIMG:
                    OpenScrollImgView();
                    Sprite sprite = GetSpriteFormRes(ref carouselValue);
                    m_TargetImg.sprite = sprite;
                    m_TargetRawImage.Visible(false);
                    m_TargetImg.Visible(true);
                    break;
                case CarouselValueType.VIDEO:
                    LoadMainestVideo(currentCarouselValue.videoUrl);
                    break;
            }
        }



        private void LoadMainestVideo(string videoPath)
        {
            SimpleLoader simpleLoader = new SimpleLoader();
            // The loader is not stored: it releases itself after loading and reports back through
            // OnLoaded.
            simpleLoader.IsAutoRelease = true;
            simpleLoader.OnLoaded += VideoLoaded;
            simpleLoader.AddSteamUpdate(string.Empty, videoPath, true);
        }

        private void VideoLoaded(SimpleLoader obj)
        {
            // Unsubscribes first so this loader calls back only once.
            obj.OnLoaded -= VideoLoaded;
            OpenVideoView();
            string videoPath = $"{VideoNameConsts.mainestVideoPath}/{currentCarouselValue.videoUrl}";
            if (!string.IsNullOrEmpty(videoPath))
            {
                m_VideoPlayerController.ChangeVideoClip(videoPath, true);
            }
            // Sizing is deferred through CallLater, and the raw image becomes visible only once it
            // has its final width.
            GameUpdater.Instance.CallLater(ShowVideoLater);//视频播放显示
        }

        private void ShowVideoLater(int frame)
        {
            RectTransform rect = m_TargetRawImage.rectTransform;
            // Screens wider than 2:1 use 2.17 and all others use 1.8. E.g. 2340x1080 gives 2.17,
            // so a 1000-high rect becomes 2170 wide, while 1920x1080 gives 1.8 and 1800 wide. Only
            // the width changes.
            float aspectTemp = (float)Screen.width / Screen.height;
            if (aspectTemp > 2.0f)
            {
                aspectTemp = 2.17f;
            }
            else if (aspectTemp >= 1.7f)
            {
                aspectTemp = 1.8f;
            }
            else
            {
                aspectTemp = 1.8f;
            }
            rect.sizeDelta = new Vector2(rect.rect.height * aspectTemp, rect.sizeDelta.y);
            m_TargetRawImage.Visible(true);
            m_TargetImg.Visible(false);
        }

        private void OnVideoFinish()
        {
            m_VideoPlayerController?.CloseVideo();
            Close();
        }



        private void OpenVideoView()
        {

            m_ImageView.Visible(false);
            m_ScrollImageView.Visible(false);
            m_VideoView.Visible(true);
            m_VideoView.DOFade(1, 0.2f);
        }

        private void OpenScrollImgView()
        {
            m_ImageView.Visible(false);
            m_ScrollImageView.Visible(true);
            m_VideoView.Visible(false);
            m_VideoView.DOFade(0, 0.2f);
        }

        private void OpenImgView()
        {
            m_ImageView.Visible(true);
            m_ScrollImageView.Visible(false);
            m_VideoView.Visible(false);
            m_VideoView.DOFade(0, 0.2f);
        }



        private Sprite GetSpriteFormRes(ref CarouselValue value)
        {
            Sprite sprite = null;
            // NONE and any unlisted type give null. AB reads from a bundle by bundle name and sub
            // name, and RESOURCE loads from a Resources path.
            switch (value.carouselResType)
            {
                case CarouselResType.NONE:
                    sprite = null;
                    break;
                case CarouselResType.AB:
                    sprite = AssetBundlesManager.Instance.GetAsset<Sprite>(value.abName, value.subAbName);
                    break;
                case CarouselResType.RESOURCE:
                    sprite = Resources.Load<Sprite>(value.imgUrl);
                    break;
            }
            return sprite;
        }

    }
}
