/*
 * Popup page that hosts the shot animation and the lyrics. Opening it initializes both unless it
 * was opened from SuggestBuyPage, and purging it purges both and drops their references.
 */
using Jalnera.Framework;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    public class AdmireModeShotPage : UIPage
    {
        public AdmireModeShotAnimation shotAnimation;
        public LyricsSubtitle songLyrics;
        #region Init、Purge
        protected override void Init()
        {
            base.Init();
        }
        #endregion
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);


            // The cast yields a value only when sender is a SuggestBuyPage; in that case only the
            // back-menu button view is opened and neither child is initialized.
            if (sender as SuggestBuyPage)
            {
                ViewLoader.CheckUpdateAndOpenView("ui_children_song", "ChildrenSongBackMenuBtn", null, true);
            }
            else
            {
                shotAnimation.Init();
                songLyrics.Init();
            }

            SetLast();
        }
        #region Purge
        protected override void Purge()
        {
            base.Purge();
            shotAnimation.Purge();
            songLyrics.Purge();

            shotAnimation = null;
            songLyrics = null;
        }
        #endregion

        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.PopUp;
            }
        }

        /// <summary>
        /// Lets other code show the replay and next-song buttons.
        /// </summary>
        public void ShowSettingBtn()
        {
            shotAnimation.ShowSettingBtn();
        }
    }
}
