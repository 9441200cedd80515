using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 家长验证页的参数：HasNext 为真时验证通过后继续下一步，onOpenTarget 在验证通过时调用
    /// </summary>
    public class ParentUnlockArg : IUIEventArg
    {
        public bool HasNext;
        public UnityAction onOpenTarget;

        public string UIName { get { return "ParentUnlockPage"; } set { } }
        public string UIABName { get { return Consts.GetUIABName("ui_parent_unlock_page", true); } set { } }
        public string UINameOverride { get; set; }
        public Action<INotice> LoadedCallBack { get; set; }

        /// <summary>
        /// Built with new, not taken from a pool, so there is nothing to hand back.
        /// </summary>
        public void Clean()
        {
        }

        public void Revert()
        {
            HasNext = false;
            onOpenTarget = null;
        }
    }
}
