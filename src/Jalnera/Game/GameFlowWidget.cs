/*
 * Transition widget that shows a stage title between missions. Init maps each configured
 * GameFlowUI by its gameFlow key. OnOpen hides the game UI component widget, reads the current
 * stage's game_class from the stage table, fades in the matching title image and name, and plays
 * its audio once the fade ends. When NOTICE_GAME_INSTANCE arrives, a frame timer built from
 * startHideTime leads to MaskShow, which sends this view to the mask. The mask-transfer-end notice
 * then closes the widget, and OnClose makes the game UI component visible again.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class GameFlowWidget : UIWidget
    {
        [SerializeField] GameFlowWidgetEffect m_GameFlowEffect;
        [SerializeField] List<GameFlowUI> m_GameFlowTitles;
        public List<AudioClip> sounds;

        /// <summary>
        /// Stays -1 until GetCurStageType fills it from the table; it selects which title is shown.
        /// </summary>
        int curStageType = -1;

        FramesTimer mFrameTimer;

        MissionTransitionStateTransfer mTransfer;

        KeyValueList<int, GameFlowUI> mGameFlowTitleMap;

        protected override void Init()
        {
            base.Init();
            "ActiveAudioList".Var(sounds).VarEnd<ISoundNotice>("SoundNotice", null, false);
            mGameFlowTitleMap = new KeyValueList<int, GameFlowUI>();
            int gameFlow;
            var count = m_GameFlowTitles.Count;
            for (int i = 0; i < count; i++)
            {
                gameFlow = m_GameFlowTitles[i].gameFlow;
                // Keyed by gameFlow, the value that OnOpen compares with the stage's game_class.
                mGameFlowTitleMap[gameFlow] = m_GameFlowTitles[i];
            }
            mTransfer = new MissionTransitionStateTransfer();
            // Starts fading the title image to transparent, so it is hidden before the first open.
            m_GameFlowEffect.GameFlowTitleFadeOut();
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mGameFlowTitleMap, true, false);
        }

        /// <summary>
        /// Kept so that OnClose can make the same widget visible again.
        /// </summary>
        UIWidget gameCom;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            gameCom = UIService<UIManager>.Instance.GetView<UIWidget>("GameUIComponentWidget");
            // The component widget may not be loaded; in that case nothing is hidden here or
            // restored in OnClose.
            if (gameCom != null)
                gameCom.IsVisable = false;

            mTransfer.UIOpen(null);
            GetCurStageType();
            m_GameFlowEffect.GameFlowTitleFadeOut();
            GameFlowUI gameFlowUI = null;
            // Finds curStageType by scanning the map's keys before reading its entry.
            for (int i = 0; i < mGameFlowTitleMap.Size; i++)
            {
                if (mGameFlowTitleMap.Keys[i] == curStageType)
                {
                    gameFlowUI = mGameFlowTitleMap[curStageType];
                }
            }
            m_GameFlowEffect.SetFlowTitleImage(ref gameFlowUI.titleImage);
            m_GameFlowEffect.SetFlowTitleName(gameFlowUI.flowName);
            // The audio starts only when the fade-in tween completes, so the sound follows the
            // visible title.
            m_GameFlowEffect.GameFlowTitleFadeIn(() =>
            {
                PlayAudio(gameFlowUI.flowAudio.name);
            });

            SetIndex(3);
            mNoticeMgr.Register(Consts.NOTICE_GAME_INSTANCE, GameInstanceComplete);
            mTransfer.NotifyTransferOnTop();
        }

        void PlayAudio(string audioName)
        {
            "PlayAudio".Var(audioName).Var(false).VarEmpty<Action>().Var(1).VarEnd<ISoundNotice>("SoundNotice", null, false);
        }

        void GameInstanceComplete(ref INotice param)
        {
            // Unregistered first, so a repeated game-instance notice does not start a second
            // timer.
            mNoticeMgr.Unregister(Consts.NOTICE_GAME_INSTANCE, GameInstanceComplete);
            mFrameTimer = new FramesTimer(m_GameFlowEffect.startHideTime, 1, false);
            mFrameTimer.Start(MaskShow, null, 1f);
        }
        void GetCurStageType()
        {
            var tableProxy = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            var model = tableProxy.GetTabelModel(Consts.TABLE_EN_STAGE_RES);
            // Writes the game_class of the first stage ID into curStageType, which is passed by
            // ref.
            model.GetValue(ref curStageType, tableProxy.StageIDs[0], "game_class");
        }
        void MaskShow()
        {
            // Registered before the view is sent, so the end of the mask transition reaches
            // TransferComplete.
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_MASK_TRANSFER_END, TransferComplete);
            var m_UINotice = Pooling<CommonValueNotice<IView>>.From();
            m_UINotice.SetValue(this);
            m_UINotice.Send(Consts.NOTICE_ADD_READY_SHOW_UI_FROM_MASK, true);
            Pooling<CommonValueNotice<IView>>.To(m_UINotice);
        }

        void TransferComplete(ref INotice param)
        {
            // Runs once: it unregisters itself, reports exit to the transfer and then closes the
            // widget.
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_MASK_TRANSFER_END, TransferComplete);
            mTransfer.NotifyTransferExit();
            Close();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            mTransfer.UIClose();
            if (gameCom != null)
                gameCom.IsVisable = true;
        }
    }
    /// <summary>
    /// Open argument that names this widget and the ui_transfer_page asset bundle; assignments to
    /// either name are ignored.
    /// </summary>
    public class GameFlowWidgetUIArg : IUIEventArg, IPoolItem
    {
        public ILessonVideoFlowDataOperater gameFlowDataOperater;
        public string UINameOverride { get; set; }

        public string UIName { get { return "GameFlowWidget"; } set { } }

        public string UIABName { get { return Consts.GetUIABName("ui_transfer_page"); } set { } }

        public Action<INotice> LoadedCallBack { get; set; }

        public void Clean() { }

        public void Revert() { }
    }
    [System.Serializable]
    public class GameFlowUI
    {
        public string flowName;
        public int gameFlow;
        public Sprite titleImage;
        public AudioClip flowAudio;
    }
    /// <summary>
    /// Inspector settings and tweens for the stage title. The times are in seconds and limited to
    /// the range 0.2 to 5 in the inspector.
    /// </summary>
    [System.Serializable]
    public class GameFlowWidgetEffect
    {
        [Range(0.2f, 5)]
        public float gameFlowImgFadeOutTime;
        [Range(0.2f, 5)]
        public float startHideTime = 2;
        [Range(0.2f, 5)]
        public float gameFlowImgFadeInTime = 0.6f;

        [SerializeField] Image m_GameFlowImg;
        [SerializeField] Text m_GameFlowName;

        public void GameFlowTitleFadeOut()
        {
            m_GameFlowImg.DOFade(0, gameFlowImgFadeOutTime);
        }
        public void GameFlowTitleFadeIn(TweenCallback callback = null)
        {
            m_GameFlowImg.DOFade(1, gameFlowImgFadeInTime).OnComplete(callback);
        }

        public void SetFlowTitleImage(ref Sprite target)
        {
            m_GameFlowImg.sprite = target;
            // Resizes the image to the new sprite's own pixel size.
            m_GameFlowImg.SetNativeSize();
        }
        public void SetFlowTitleName(string target)
        {
            m_GameFlowName.text = target;
        }
    }
}
