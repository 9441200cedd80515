/*
 * Shows a message taken from a MessageArg. On each open it applies an optional theme, fills the
 * title and either an image or a text body, and wires the action buttons and the close button. It
 * then sets canvas sorting and recycles the arg. Buttons come from an InfosMapper that Init builds
 * from m_ButtonInfos: action buttons are looked up by index and the close button by the key
 * "close". A wired button runs the caller's handler and, if its binder allows, CloseEventHandler,
 * which reports the close by notice and calls Close. OnClose clears text, listeners and
 * visibility, runs the stored close callback, and destroys the object if it was opened through the
 * default-open notice.
 */
using Jalnera.Applications.UI;
using Jalnera.Applications.View;
using Jalnera.Applications.Data;
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Serializable so the binder list can be edited in the Inspector as part of m_ButtonInfos.
    /// </summary>
    [System.Serializable]
    public class MessageBoxUIBinder : UIButtonBinder
    {
        /// <summary>
        /// When true, CheckButtonBinderByIndex adds CloseEventHandler after the caller's handler,
        /// so a click also closes the box. ResetUIBindlerButtons sets it back to true on every
        /// close, so ButtonUnbindCloseEvent affects only the next showing.
        /// </summary>
        public bool isBindCloseEvent = true;
    }

    public class MessageBox : UIWindow
    {

        /// <summary>
        /// The Check methods ask the mapper for indexes 0 (confirm), 1 (cancel) and 3 (single
        /// confirm), and CloseBtn asks for the key "close", so this list's setup must provide those
        /// entries.
        /// </summary>
        [SerializeField] private List<MessageBoxUIBinder> m_ButtonInfos = new List<MessageBoxUIBinder>();
        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Content;
        [SerializeField] private Image m_Texture;
        /// <summary>
        /// Side length of the square region cut from the content texture at its bottom-left corner.
        /// With 256, pixels 0 to 255 on each axis become the sprite.
        /// </summary>
        [SerializeField, Range(4f, 2048f)] private float m_TextureSize = 256f;
        [SerializeField] private ViewSkin m_ViewSkin;

        [SerializeField] private ViewProcessComponent m_ViewProcess = null;
        [SerializeField] private Canvas m_Canvas = null;

        /// <summary>
        /// 标记默认打开模式，此模式下需要在读取提示框关闭时移除预设资源
        /// </summary>
        private bool mIsOpenByDefault;
        /// <summary>
        /// Taken from msg.onMessageBoxClose in SetTitle, then invoked once and cleared in OnClose.
        /// A message with no callback leaves the field as it is.
        /// </summary>
        private UnityEngine.Events.UnityAction mOnClose;
        private InfosMapper<string, MessageBoxUIBinder> mUIBinders;

        private UnityEngine.UI.Button CloseBtn
        {
            get
            {
                // The null-conditional only covers a missing mapper (before Init or after Purge);
                // in that case the property is null.
                return mUIBinders?.GetInfo("close").button;
            }
        }


        protected override void Init()
        {
            base.Init();
            m_ViewSkin?.InitTheme();
            mUIBinders = new InfosMapper<string, MessageBoxUIBinder>();
            mUIBinders.Init(m_ButtonInfos);
            // Lets a notice carrying a MessageArg open this box through OnOpenByDefault. Purge
            // removes the same handler, so Init and Purge must stay paired.
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_OPEN_MSG_BOX_BY_DEFAULT, OnOpenByDefault);
        }

        protected override void Purge()
        {
            base.Purge();
            // The mapper is handed to Utils.Reclaim before the reference is dropped.
            Utils.Reclaim(mUIBinders);
            mUIBinders = null;
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_OPEN_MSG_BOX_BY_DEFAULT, OnOpenByDefault);
        }

        /// <summary>
        /// An arg that is not a MessageArg is ignored entirely, and even base.OnOpen is skipped.
        /// SetTheme must run before SetButtonsHandler, because that method reads ThemeName to
        /// choose between one and two buttons. msg.Clean comes last, after every field has been
        /// read.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            if (arg is MessageArg msg)
            {
                base.OnOpen(sender, arg);
                m_ViewProcess?.EnterView();
                SetTheme(ref msg);
                SetTitle(ref msg);
                SetContent(ref msg);
                SetButtonsHandler(ref msg);
                SetCloseShouldEnabled(ref msg);
                ApplyCanvasOverrideSorting(msg.isOverrideSorting);
                msg.Clean();
            }
        }

        /// <summary>
        /// Does nothing when no Canvas is assigned. OnClose sets it to true again whatever the
        /// message asked for.
        /// </summary>
        public void ApplyCanvasOverrideSorting(bool flag)
        {
            if (m_Canvas != null)
            {
                m_Canvas.overrideSorting = flag;
            }
        }

        /// <summary>
        /// Expects the notice to be an IValueHolder&lt;MessageArg&gt;. The flag is set before
        /// opening so that the matching OnClose destroys this GameObject.
        /// </summary>
        private void OnOpenByDefault(ref INotice param)
        {
            mIsOpenByDefault = true;
            IValueHolder<MessageArg> notice = param as IValueHolder<MessageArg>;
            OnOpen(null, notice.GetValue());
        }

        /// <summary>
        /// 为指定Button的事件绑定关闭MessageBox窗口逻辑
        /// </summary>
        /// <param name="btnBindedIndex"></param>
        public void ButtonBindCloseEvent(int btnBindedIndex)
        {
            // Takes effect at the next CheckButtonBinderByIndex, that is, the next open.
            mUIBinders.GetInfoByIndex(btnBindedIndex).isBindCloseEvent = true;
        }

        /// <summary>
        /// 为指定Button的事件移除关闭MessageBox窗口逻辑
        /// </summary>
        /// <param name="btnBindedIndex"></param>
        public void ButtonUnbindCloseEvent(int btnBindedIndex)
        {
            mUIBinders.GetInfoByIndex(btnBindedIndex).isBindCloseEvent = false;
        }

        /// <summary>
        /// Confirm uses binder index 0.
        /// </summary>
        private void CheckConfirm(ref UnityEngine.Events.UnityAction handler, string label)
        {
            CheckButtonBinderByIndex(0, ref handler, ref label);
        }

        /// <summary>
        /// Cancel uses binder index 1.
        /// </summary>
        private void CheckCancel(ref UnityEngine.Events.UnityAction handler, string label)
        {
            CheckButtonBinderByIndex(1, ref handler, ref label);
        }

        /// <summary>
        /// Single confirm uses binder index 3; index 2 is not used by these helpers.
        /// </summary>
        private void CheckSingleConfirm(ref UnityEngine.Events.UnityAction handler, string label)
        {
            CheckButtonBinderByIndex(3, ref handler, ref label);
        }

        /// <summary>
        /// The label is written whenever the binder has one, even if the handler is null. The
        /// button is shown and wired only when a handler exists; otherwise it stays hidden from the
        /// last reset. Because UnityEvent listeners run in the order they were added, the caller's
        /// handler runs before CloseEventHandler.
        /// </summary>
        private void CheckButtonBinderByIndex(int index, ref UnityEngine.Events.UnityAction handler, ref string label)
        {
            MessageBoxUIBinder info = mUIBinders.GetInfoByIndex(index);
            UnityEngine.UI.Button button = info.button;
            if (info.buttonLabel != null)
            {
                info.buttonLabel.text = label;
            }
            if (handler != null)
            {
                button.gameObject.SetActive(true);
                button.onClick.AddListener(handler);
                if (info.isBindCloseEvent)
                {
                    button.onClick.AddListener(CloseEventHandler);
                }
            }
        }

        private void SetTextureContent(Texture2D target)
        {
            m_Texture.gameObject.SetActive(true);
            // The pivot is Vector2.zero, the sprite's bottom-left corner.
            m_Texture.sprite = Sprite.Create(target, new Rect(Vector2.zero, Vector2.one * m_TextureSize), Vector2.zero);
        }

        private void SetTextContent(string content)
        {
            m_Content.text = content;
        }

        /// <summary>
        /// Borrows a string notice holder from IOC under "GetStringNotice", sends NOTICE_UI_CLOSED
        /// carrying "MessageBox", stores the holder back, and only then closes.
        /// </summary>
        private void CloseEventHandler()
        {
            var notice = IOCExtensions.Resolve<IValueHolder<string>>("GetStringNotice", "");
            notice.SetValue("MessageBox");
            notice.Send(Consts.NOTICE_UI_CLOSED, false);
            IOCExtensions.Store("GetStringNotice", notice);
            Close();
        }

        private void SetTheme(ref MessageArg msg)
        {
            // Without ApplyTheme, or without a skin, ThemeName stays as OnClose left it
            // ("default").
            if (msg.ApplyTheme && m_ViewSkin != null)
            {
                m_ViewSkin.ThemeName = msg.UIThemeName;
            }
        }

        // 配置是否显示 close 按钮并绑定相应的事件
        private void SetCloseShouldEnabled(ref MessageArg msg)
        {
            CloseBtn.Visible(msg.isShowCloseBtn);
            if (msg.isShowCloseBtn)
            {
                //默认 close 按钮绑定 CloseEventHandler
                CloseBtn.onClick.AddListener(CloseEventHandler);
            }
        }

        private void SetTitle(ref MessageArg msg)
        {
            // This method also captures the close callback, so it must run on every open for
            // mOnClose to follow the message.
            m_Title.text = msg.title.ToLocalsLanguage();
            if (msg.onMessageBoxClose != null)
            {
                mOnClose = msg.onMessageBoxClose;
            }
        }

        /// <summary>
        /// responser.Failed goes to the cancel button and responser.Success to the confirm button.
        /// Under the "singleConfirmBtn" theme only Success is wired, to index 3, and Failed is not
        /// used.
        /// </summary>
        private void SetButtonsHandler(ref MessageArg msg)
        {
            var handler1 = msg.responser.Failed;
            var handler2 = msg.responser.Success;

            if (m_ViewSkin != null && m_ViewSkin.ThemeName == "singleConfirmBtn")
            {
                CheckSingleConfirm(ref handler2, msg.confirmContent.ToLocalsLanguage());
            }
            else
            {
                CheckCancel(ref handler1, msg.cancelContent.ToLocalsLanguage());
                CheckConfirm(ref handler2, msg.confirmContent.ToLocalsLanguage());
            }
        }

        private void SetContent(ref MessageArg msg)
        {
            // A texture takes precedence; in that case m_Content keeps the empty text OnClose
            // left.
            if (msg.contentTexture != null)
            {
                SetTextureContent(msg.contentTexture);
            }
            else
            {
                SetTextContent(msg.content);
            }
        }

        /// <summary>
        /// Reset order: UI fields, then button listeners, then the arg, then the close callback,
        /// then destruction for default-opened boxes. Unity's Destroy takes effect later in the
        /// frame, so the theme reset below still runs.
        /// </summary>
        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            ApplyCanvasOverrideSorting(true);

            m_Texture.gameObject.SetActive(false);
            m_Texture.sprite = null;
            m_Content.text = string.Empty;
            m_Title.text = string.Empty;

            this.ResetUIBindlerButtons();

            if (arg != null)
            {
                arg.Clean();
            }

            if (mOnClose != null)
            {
                mOnClose.Invoke();
                mOnClose = null;
            }

            if (mIsOpenByDefault)
            {
                GameObject.Destroy(gameObject);
            }

            if (m_ViewSkin != null)
            {
                m_ViewSkin.ThemeName = "default";
            }
        }

        /// <summary>
        /// For every binder it restores isBindCloseEvent, clears the label, removes all click
        /// listeners and hides the button. This is why handlers added on one open do not pile up on
        /// the next.
        /// </summary>
        private void ResetUIBindlerButtons()
        {
            MessageBoxUIBinder info;
            List<MessageBoxUIBinder> infos = mUIBinders.DataSource;
            for (int i = 0, max = infos.Count; i < max; i++)
            {
                info = infos[i];

                info.isBindCloseEvent = true;

                if (info.buttonLabel != null)
                {
                    info.buttonLabel.text = string.Empty;
                }

                UnityEngine.UI.Button button = info.button;
                button.onClick.RemoveAllListeners();
                button.Visible(false);
            }
        }
        public override UIMaskMode MaskLucenyType
        {
            get { return UIMaskMode.ImPenetrable; }
        }
        public override UIShowMode PanelShowMode
        {
            get { return UIShowMode.Default; }
        }
    }
}
