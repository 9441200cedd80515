/*
 * Pooled notice that names a UI to open or close and carries its bundle, message text and
 * callbacks to the UI command on the game display controller.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework;
namespace Jalnera.Game
{
    /// <summary>
    /// UI通知
    /// </summary>
    public class UINotice : Notice, Applications.Interfaces.IUINotice
    {
        public string openName;
        public string ABName;
        public string MSGContent;
        //页面类型
        public int mPageType;
        public UIKind uiKind;
        public UnityAction OnMSGOpen { get; set; }
        public UnityAction OnMSGClose { get; set; }

        public void Reinit(int subCommand, string openNameValue, UIKind kind)
        {
            SetSubCommand(subCommand);
            this.openName = openNameValue;
            this.uiKind = kind;
        }

        /// <summary>
        /// Revert clears the names, message text, callbacks and UIArg for reuse; mPageType, uiKind,
        /// View and IsShowBtn keep their values.
        /// </summary>
        public override void Revert()
        {
            base.Revert();
            this.ABName = string.Empty;
            this.OnMSGOpen = null;
            this.OnMSGClose = null;
            this.MSGContent = string.Empty;
            this.openName = string.Empty;
            this.UIArg = null;
        }

        public void Call(int subCommand, string openNameValue, UIKind kind = UIKind.None, bool isRelease = false)
        {
            Reinit(subCommand, openNameValue, kind);
            // An empty name skips sending but still lets the notice be released.
            if (!string.IsNullOrEmpty(openNameValue))
            {
                NoticeMgr.SendCommand(Consts.CONTROLLER_GAME_DISPLAY, CoreConsts.COMMAND_UI, this);
            }
            if (isRelease)
            {
                // Once released, the notice belongs to the pool again, so callers must not touch
                // it after a Call with isRelease set to true.
                Pooling<UINotice>.To(this);
            }
        }

        /// <summary>
        /// These interface properties are aliases for openName and ABName.
        /// </summary>
        public string UIName { get => openName; set => openName = value; }
        public string AssetBundleName { get => ABName; set => ABName = value; }
        public IView View { get; set; }
        public bool IsShowBtn { get; set; }
        public IUIEventArg UIArg { get; set; }
    }
}
