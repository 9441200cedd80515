/*
 * Mode-selection page for children's songs that hides other pages while shown. Init sends the
 * welcome clip as the active audio list, and Purge reclaims that list. Each OnOpen wraps every
 * mode button in an event carrying its array index, so button i reports i to OnModeSelected.
 * OnModeSelected silences the main music and emits the chosen mode, and OnClose strips the
 * mode-button handlers and the back button's handlers.
 */
using System.Collections.Generic;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class ChildrenSongPage : UIPage
    {
        [SerializeField] private int m_SongModeSelected;
        [SerializeField] private Button[] m_SelectModeButtons;
        private List<AudioClip> mAudioClips;

        protected override void Init()
        {
            base.Init();
            var clip = Singletons<AssetBundlesManager>.Instance.GetAsset<AudioClip>("en_game_ui/ui_children_song.ab",
                "ui_children_welcome");
            mAudioClips = new List<AudioClip> { clip };

            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var("ActiveAudioList", mAudioClips), "SoundNotice", null, false);
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mAudioClips, true, false);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            var btnLength = m_SelectModeButtons.Length;
            for (int i = 0; i < btnLength; i++)
            {
                new UIButtonEvents<int>(m_SelectModeButtons[i], i).DataResponder = OnModeSelected;
            }
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            m_btnGoBack.gameObject.RemoveAllUI();
            var btnLength = m_SelectModeButtons.Length;
            for (int i = 0; i < btnLength; i++)
            {
                m_SelectModeButtons[i].gameObject.RemoveAllUI();
            }
        }
        /// <summary>
        /// When the page closes, asks the app FSM to move on by setting TransferToNextState to 1.
        /// </summary>
        protected override void BeforePageClose()
        {
            var currentState = FinessECS.SearchComponent<AppFSMComponent>("appFSM");
            currentState.TransferToNextState = 1;
        }

        /// <summary>
        /// The mode number is the clicked button's index in m_SelectModeButtons.
        /// </summary>
        private void OnModeSelected(int data)
        {
            IOCExtensions.Appoints<INotice>("CloseMainBGM", "Notice", null);
            m_SongModeSelected = data;
            IOCExtensions.Emit("SetSelectedSongMode", m_SongModeSelected, "GetIntNotice", "");
        }

        public override UIShowMode PanelShowMode => UIShowMode.HideOther;
    }
}
