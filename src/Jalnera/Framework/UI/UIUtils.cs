/*
 * Wraps UIManager.OpenUI with ready-made arguments for the app's dialogs. Each public opener
 * builds a MessageArg, a window param or a tip param, sets the theme and button options it needs,
 * and passes it with an optional sender to the private Open. Single-button dialogs use the
 * single-confirm theme; the rest use the default one. The class also runs one-shot delayed
 * callbacks on FramesTimer, copies a screen region into a texture, and downloads images into UI
 * Images as coroutines that the caller must start.
 */
using System;
using System.Collections;
using Game.UI.Window;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// UI 工具：打开消息框、提示框与各个提示窗口，延时回调，截屏和从网址取图片。
    /// 消息框为 MessageBox（带确认、取消按钮；单按钮时用 "singleConfirmBtn" 主题），提示为 TipBox。
    /// </summary>
    public static class UIUtils
    {
        /// <summary>
        /// These theme names are assigned to MessageArg.UIThemeName and choose which look of the
        /// message box opens.
        /// </summary>
        private const string THEME_DEFAULT = "default";
        private const string THEME_SINGLE_CONFIRM = "singleConfirmBtn";

        #region 消息框

        public static void OpenMessageBox(string title, string content, UnityAction confirm = null, UnityAction cancel = null)
        {
            // Forwards with a null sender.
            OpenMessageBox(null, title, content, confirm, cancel);
        }

        public static void OpenMessageBox(object sender, string title, string content, UnityAction confirm = null, UnityAction cancel = null)
        {
            // CreateMessage takes the content before the title, the reverse of this method's
            // parameters.
            MessageArg arg = MessageArg.CreateMessage(content, title, confirm, cancel);
            arg.UIThemeName = THEME_DEFAULT;
            Open(sender, arg);
        }

        /// <summary>
        /// 无标题的消息框
        /// </summary>
        public static void OpenMessageBox(this object sender, string content, UnityAction confirm = null, UnityAction cancel = null, bool isShowCloseBtn = true)
        {
            // Because this is an extension on object, it can be called as
            // sender.OpenMessageBox(content). A call with two string arguments binds to the titled
            // overload above, since string is a closer match than object for the first argument.
            MessageArg arg = MessageArg.CreateMessage(content, string.Empty, confirm, cancel);
            arg.UIThemeName = THEME_DEFAULT;
            arg.isShowCloseBtn = isShowCloseBtn;
            Open(sender, arg);
        }

        /// <summary>
        /// 无标题、确认按钮文字为 confirmLabel 的消息框
        /// </summary>
        public static void OpenMessageBox(object sender, string content, string confirmLabel, UnityAction confirm, UnityAction cancel, bool isShowCloseBtn)
        {
            // The custom confirm label is passed as the fifth argument of CreateMessage.
            MessageArg arg = MessageArg.CreateMessage(content, string.Empty, confirm, cancel, confirmLabel);
            arg.UIThemeName = THEME_DEFAULT;
            arg.isShowCloseBtn = isShowCloseBtn;
            Open(sender, arg);
        }

        /// <summary>
        /// 按参数打开消息框；参数在读取后被清空
        /// </summary>
        public static void OpenMessageBox(MSGBoxParams param)
        {
            // Every value, including the sender, is read out of param before param.Dispose runs
            // below, because Open happens after the param has been disposed.
            MessageArg arg = MessageArg.CreateMessage(param.content, param.title, param.confirm, param.cancel, param.confirmLabel, param.cancelLabel);
            arg.isShowCloseBtn = param.isShowCloseBtn;
            arg.isOverrideSorting = param.isOverrideSorting;
            arg.onMessageBoxClose = param.onMessageBoxClose;
            // A missing theme definition or an empty theme name falls back to the default theme.
            arg.UIThemeName = param.themeDef != null && !string.IsNullOrEmpty(param.themeDef.themeName) ? param.themeDef.themeName : THEME_DEFAULT;
            object sender = param.sender;
            param.Dispose();
            Open(sender, arg);
        }

        /// <summary>
        /// 只有确认按钮的消息框；确认时以 content 调用 onConfirm
        /// </summary>
        public static void OpenAlert(string title, string content, UnityAction<string> onConfirm = null)
        {
            // The confirm action is wrapped so onConfirm receives the box content; with a null
            // onConfirm the wrapper does nothing.
            MessageArg arg = MessageArg.CreateMessage(content, title, () =>
            {
                if (onConfirm != null)
                {
                    onConfirm(content);
                }
            });
            arg.UIThemeName = THEME_SINGLE_CONFIRM;
            Open(null, arg);
        }

        /// <summary>
        /// 关闭正在显示的消息框
        /// </summary>
        public static void CloseMessageBox()
        {
            // Looks up the message box view by Consts.UI_MSG_BOX; nothing happens if it is not
            // found or already hidden.
            IView box = UIService<UIManager>.Instance.GetView<IView>(Consts.UI_MSG_BOX);
            if (box != null && box.IsVisable)
            {
                box.Close();
            }
        }

        #endregion

        #region 提示窗口

        /// <summary>
        /// App 公告：公告内容的单按钮消息框，关闭时调用 onClose
        /// </summary>
        public static void OpenAnnouncementWindow(string content, UnityAction onClose)
        {
            // The title is the fixed text 公告, and onClose is passed as the confirm action, so it
            // runs when the single button is pressed.
            MessageArg arg = MessageArg.CreateMessage(content, "公告", onClose);
            arg.UIThemeName = THEME_SINGLE_CONFIRM;
            Open(null, arg);
        }

        /// <summary>
        /// 今日课时已用完的提示窗，关闭时调用 onClose
        /// </summary>
        public static void OpenLearnOverWindow(UnityAction onClose, object sender)
        {
            // Unlike the other openers, this one takes the sender as its last parameter.
            Open(sender, LearnOverWindowParam.Create(onClose));
        }

        /// <summary>
        /// 当天没有课时的提示窗：领取免费课、购买课时、关闭
        /// </summary>
        public static void OpenNoClassTimeWindow(UnityAction freeClass, UnityAction buyClass, UnityAction onClose)
        {
            // The param is created with an empty string, and the three callbacks are set on it
            // afterwards.
            NoClassTimeWindowParam param = NoClassTimeWindowParam.Create(string.Empty);
            param.FreeClassFunc = freeClass;
            param.BuyClassFunc = buyClass;
            param.OnClosePageFunc = onClose;
            Open(null, param);
        }

        /// <summary>
        /// 课程中途退出的确认窗：取消（继续上课）、确认（退出）
        /// </summary>
        public static void OpenMiddleQuitClassWindow(UnityAction cancel, UnityAction confirm)
        {
            // The param is taken straight from the pool and only its two callbacks are set.
            MiddleQuitClassWindowParam param = ObjectPool.Pooling<MiddleQuitClassWindowParam>.From();
            param.CancelFunc = cancel;
            param.ConfirmFunc = confirm;
            Open(null, param);
        }

        /// <summary>
        /// 隐私协议窗：同意、不同意
        /// </summary>
        public static void OpenPrivacyWindow(UnityAction agree, UnityAction disagree)
        {
            PrivacyWindowParam param = ObjectPool.Pooling<PrivacyWindowParam>.From();
            param.agreenAction = agree;
            param.disAgreenAction = disagree;
            Open(null, param);
        }

        #endregion

        #region 提示

        /// <summary>
        /// 浮动提示：显示 stayTime 秒后在 disapearTime 秒内淡出
        /// </summary>
        public static void ShowTip(string content, float disapearTime = 1f, float stayTime = 0.7f)
        {
            // Forwards with a null sender.
            ShowTip(null, content, disapearTime, stayTime);
        }

        public static void ShowTip(this object sender, string content, float disapearTime = 1f, float stayTime = 0.7f)
        {
            // Note that disapearTime comes before stayTime in both this method's parameters and
            // the Create call.
            Open(sender, TipParam.Create(content, disapearTime, stayTime));
        }

        #endregion

        /// <summary>
        /// time 秒后调用一次 onTime
        /// </summary>
        public static void TimerCount(float time, Action onTime)
        {
            FramesTimer timer = new FramesTimer(time, 1);
            // The timer disposes itself inside its own callback before onTime runs, so an
            // exception thrown by onTime still leaves it disposed.
            timer.Start(() =>
            {
                timer.Dispose();
                if (onTime != null)
                {
                    onTime();
                }
            });
        }

        /// <summary>
        /// 截取屏幕上以 position 为左下角、width×height 的区域
        /// </summary>
        public static Texture2D CaptureScreen(Vector2 position, int width, int height)
        {
            // The texture is RGB24 with no mipmaps, so alpha is not kept.
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
            // ReadPixels copies from the active render target into the texture at 0,0, and Apply
            // then uploads the pixels.
            texture.ReadPixels(new Rect(position.x, position.y, width, height), 0, 0);
            texture.Apply();
            return texture;
        }

        /// <summary>
        /// 下载图片显示到 target 上（size 不为零时设为 target 的尺寸），完成后调用 onLoaded；失败时不改 target
        /// </summary>
        public static IEnumerator GetPictureFromUrl(string url, Image target, Vector2 size, UnityAction onLoaded = null)
        {
            // Yielding the nested enumerator runs LoadPicture to the end first. onLoaded runs even
            // when the download or decoding failed.
            yield return LoadPicture(url, target, size);
            if (onLoaded != null)
            {
                onLoaded();
            }
        }

        /// <summary>
        /// 下载微信头像显示到 target 上
        /// </summary>
        public static IEnumerator GetWechatPictureFromUrl(string url, Image target)
        {
            // Passing Vector2.zero keeps the Image's current size.
            return LoadPicture(url, target, Vector2.zero);
        }

        private static IEnumerator LoadPicture(string url, Image target, Vector2 size)
        {
            // The using block disposes the request on every exit, including each yield break.
            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                if (request.isNetworkError || request.isHttpError)
                {
                    // A failure is only logged, and target is left unchanged.
                    Debug.Log(string.Format("Picture {0} not loaded: {1}", url, request.error));
                    yield break;
                }
                // The starting 2x2 size does not matter, because LoadImage resizes the texture to
                // the decoded image.
                Texture2D texture = new Texture2D(2, 2);
                // A failed decode, or an Image that is null or destroyed, ends the download
                // quietly without touching any sprite.
                if (!texture.LoadImage(request.downloadHandler.data) || target == null)
                {
                    yield break;
                }
                // The sprite covers the whole texture with its pivot at the centre.
                target.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                if (size != Vector2.zero)
                {
                    target.rectTransform.sizeDelta = size;
                }
            }
        }

        private static void Open(object sender, IUIEventArg arg)
        {
            // Every opener in this class reaches UIManager only through this call.
            UIService<UIManager>.Instance.OpenUI(sender, arg);
        }
    }
}
