/*
 * Share popup built on SharesWidget, with a close button and two share buttons wired in Init. It
 * opens only with a ShareWidghtArg. Closing destroys the view through UIManager and runs the
 * stored callback, and a successful share closes it and shows a short tip.
 */
using DG.Tweening;
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class CashBackShareWidget : SharesWidget
    {
        /// <summary>
        /// 发给人关闭
        /// </summary>
        [SerializeField]
        private Button m_ClosePageBtn;
        /// <summary>
        /// 发给朋友
        /// </summary>
        [SerializeField]
        private Button m_SceneSessionBtn;
        /// <summary>
        /// 朋友圈
        /// </summary>
        [SerializeField]
        private Button m_SceneTimelineBtn;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            // With any other argument type, base OnOpen never runs.
            if (arg is ShareWidghtArg)
            {
                base.OnOpen(sender, arg);
            }
        }
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            // Does not call base OnClose; it destroys the view through UIManager, then invokes
            // mCallBack if one is set.
            UIService<UIManager>.Instance.DestroyView<CashBackShareWidget>("CashBackShareWidget",true);
            mCallBack?.Invoke();
        }

        protected override void Init()
        {
            base.Init();
            m_ClosePageBtn.onClick.AddListener(ClosePage);
            m_SceneSessionBtn.onClick.AddListener(ShareToWechat);
            m_SceneTimelineBtn.onClick.AddListener(ShareToWechatFriend);
        }

        private void ClosePage()
        {
            Close();
        }

        public override void ShareSuccess(string param)
        {
            Close();
            UIUtils.ShowTip("分享成功", 1f, 0.7f);
        }
    }
}
