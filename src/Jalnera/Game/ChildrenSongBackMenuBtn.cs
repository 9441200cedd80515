/*
 * Widget for a back-to-menu button: Init, not Start, adds the click listener, and each click emits
 * BACK_SONG_MENU with true through IOCManager.
 */
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class ChildrenSongBackMenuBtn : UIWidget
    {
        [SerializeField]
        private Button m_BackMenuBtn;
        // Start is called before the first frame update
        void Start()
        {

        }
        protected override void Init()
        {
            base.Init();
            m_BackMenuBtn.onClick.AddListener(BackMenu);
        }
        private void BackMenu()
        {
            IOCManager.Emit(ICommand.BACK_SONG_MENU, true, "GetBoolNotice", "");
        }
    }

}
