/*
 * Popup that hosts the song play scene. Each open initialises the scene controller and calls
 * SetIndex(2), and Purge releases the controller and, when assigned, the feature-shot page.
 */
using UnityEngine;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    public class ChildrenSongPlayScenePage : UIPage
    {
        [SerializeField] private ChildrenSongPlaySceneController m_PlaySceneController;
        [SerializeField] private FeatureShotPage m_FeatureShotPage;

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        protected override void Init()
        {
            base.Init();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            m_PlaySceneController.PlayeSceneInit();
            SetIndex(2);
        }

        protected override void Purge()
        {
            base.Purge();
            m_PlaySceneController.Pruge();
            if (m_FeatureShotPage != null)
            {
                m_FeatureShotPage.Pruge();
            }
        }
    }
}
