/*
 * Game-side UI command that keeps a name-to-view table of shown panels, records only the first
 * view seen for each name, and reclaims that table when the command is purged.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏中的UI指令
    /// </summary>
    public class GameUICommand : UICommand
    {
        #region ******** 子命令 ********
        /// <summary>
        /// 打开退出登录流程的UI
        /// </summary>
        public const int SUB_OPEN_LOGO_PAGE = 3;
        #endregion

        [SerializeField]
        private float m_InputEventDeepZ = 1f;
        public Canvas curCanvasScaler;

        private KeyValueList<string, IView> mUIPanels = new KeyValueList<string, IView>();

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mUIPanels, true);
        }

        private void UIShowed(ref string UIName, ref IView target)
        {
            // A name already in the table keeps its original view, and later views for it are
            // ignored.
            if (!mUIPanels.IsContainsKey(UIName))
            {
                mUIPanels[UIName] = target;
            }
        }
    }
}
