/*
 * Opening the window copies the close callback out of a pooled LearnOverWindowParam and sends the
 * param straight back to the pool. The confirm button closes the window. Closing sends the
 * SetTopicInLearnOverWindow notice and then runs the stored callback once.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI.Window
{
    /// <summary>
    /// Tells that today's lesson time is used up. The close callback comes from
    /// LearnOverWindowParam; closing shows the topics again (unless the lessons page is open).
    /// </summary>
    public class LearnOverWindow : UIWindow
    {
        [SerializeField] Button m_ConfirmBtn;

        /// <summary>
        /// Holds a value only between opening and closing. It is cleared before it is invoked, so
        /// it runs at most once per opening.
        /// </summary>
        UnityAction mOnClosePage;

        public bool IsOpen { get; private set; }

        protected override void Init()
        {
            base.Init();
            if (m_ConfirmBtn != null)
            {
                m_ConfirmBtn.onClick.AddListener(() => Close());
            }
        }

        protected override void Purge()
        {
            base.Purge();
            if (m_ConfirmBtn != null)
            {
                m_ConfirmBtn.onClick.RemoveAllListeners();
            }
            mOnClosePage = null;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            IsOpen = true;
            if (arg is LearnOverWindowParam p)
            {
                mOnClosePage = p.OnClosePageFunc;
                // Clean sends the param back to the pool, so the callback is copied first and the
                // param must not be touched after this call.
                p.Clean();
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            IsOpen = false;
            "SetTopicInLearnOverWindow".VarEnd<INotice>("Notice", null);
            // The field is emptied before the call, so a callback that reopens the window keeps
            // its new callback instead of having it wiped.
            UnityAction onClose = mOnClosePage;
            mOnClosePage = null;
            onClose?.Invoke();
        }
    }
}
