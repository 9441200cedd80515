/*
 * Collects a redeem code. The close and confirm listeners are wired once in Init. Confirm ignores
 * empty input and otherwise opens a message box. OnOpen raises the mask to this widget at 0.9, and
 * OnClose hands the mask back to the previous view, so the two calls must stay paired.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class RedeemCodeWidget : UIWidget
    {
        [SerializeField]
        private Button m_Close;

        [SerializeField]
        private InputField m_CodeInput;

        [SerializeField]
        private Button m_Confirm;

        protected override void Init()
        {
            base.Init();
            m_Close.onClick.AddListener(()=>
            {
                Close();
            });
            m_Confirm.onClick.AddListener(HandleCode);
        }
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            mUIMgr.SetMask2Last(0.9f);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            mUIMgr.SetMask2Previous();
        }

        void HandleCode()
        {
            // Null or empty input returns silently, without any prompt.
            if(string.IsNullOrEmpty(m_CodeInput.text))
            {
                return;
            }


            this.OpenMessageBox("需要接入兑换码页面或者功能。。。");
        }

        public override UIMaskMode MaskLucenyType => UIMaskMode.ImPenetrable;

    }
}
