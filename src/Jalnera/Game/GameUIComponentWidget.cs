/*
 * Widget with a back button whose action is supplied by the opener through GameUIComponentParam.
 * Clicking back does nothing while NetDistributer reports a disconnect; otherwise the widget
 * closes and then runs the stored action. GameUIComponentParam names the widget and its asset
 * bundle for loading.
 */
using System;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class GameUIComponentWidget : UIWidget
    {
        public Button back_btn;

        UnityAction m_Completion;

        protected override void Init()
        {
            base.Init();
            back_btn.onClick.AddListener(OClickBack);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            var localArg = arg as GameUIComponentParam;
            // The opener is expected to pass a GameUIComponentParam, and its action replaces any
            // action from an earlier opening.
            m_Completion = localArg.backAction;
        }

        void OClickBack()
        {
            if (NetDistributer.CheckAndPromptDisconnect())
            {
                Debug.Log("没有网络连接");
                return;
            }
            // The widget closes before the action runs, so the action sees it already closed.
            Close();
            m_Completion?.Invoke();

        }
    
        void OnDestroy()
        {
            m_Completion=null;
        }
    }
    public class GameUIComponentParam : IUIEventArg, Jalnera.Framework.Interfaces.IPoolItem
    {
        public string UINameOverride { get; set; }
        public UnityAction backAction;

        public string UIABName
        {
            get { return Consts.GetUIABName("ui_game_ui_component_widget"); }
            set { }
        }
        public string UIName
        {
            get { return "GameUIComponentWidget"; }
            set { }
        }

        public Action<Framework.Interfaces.INotice> LoadedCallBack { get; set; }

        public void Clean() { }

        public void Revert() { }

    }
}
