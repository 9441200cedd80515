/*
 * Shows a floating text tip that widens to fit its text, pops in, waits, fades out and destroys
 * itself. Opening with a TipParam sets the text and width, tweens scale and alpha in, and
 * schedules the fade-out; when that fade completes, closing unregisters the view from the UI
 * manager and destroys its GameObject.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 浮动tip界面;
    /// </summary>
    public class TipBox : UIWidget
    {
        [SerializeField]
        private Text m_Content;

        private float mDefaultLen;
        private float mDisapearTime;

        private RectTransform mRectTran;
        private MaskableGraphic[] mGraphics;
        protected override void Init()
        {
            base.Init();
            mRectTran = transform as RectTransform;

            // The prefab's starting width is kept as the minimum width for every tip.
            mDefaultLen = mRectTran.rect.width;
            mGraphics = GetComponentsInChildren<MaskableGraphic>();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            var param = arg as TipParam;

            if (param != null)
            {
                transform.localScale = Vector3.one * 0.8f;

                // A zero-length fade makes every graphic transparent before the fade-in starts.
                TweenUtils.FadeTo(mGraphics, 0, 0, EaseType.Linear);
                m_Content.text = param.Content;

                mDisapearTime = param.DisapearTime;

                int len = GetTextLength(m_Content) + 50;
                // Example: advances totalling 180 plus 50 padding give 230, which is raised to a
                // 300 default width; 400 of text gives 450.
                len = len < mDefaultLen ? (int)mDefaultLen : len;
                mRectTran.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, len);

                TweenUtils.ScaleTo(transform, Vector3.one, 0.4f, EaseType.EaseOutExpo);
                TweenUtils.FadeTo(mGraphics, 1, 0.3f, EaseType.EaseOutExpo);

                // The extra 0.3 matches the fade-in, so with the default stay of 0.7 the fade-out
                // starts 1.0 after opening.
                UIUtils.TimerCount(param.StayTime + 0.3f, CloseTip);
                base.OnOpen(sender, arg);

                // The parameter is pooled again here, which is why its fade-out time was copied
                // into a field first.
                param.Clean();
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);

            UIService<UIManager>.Instance.RemoveView(this);
            UnityEngine.Object.Destroy(this.gameObject);
        }

        private void CloseTip()
        {
            TweenUtils.FadeTo(mGraphics, 0, mDisapearTime, EaseType.Linear).SetOnComplete(delegate ()
            {
                Close();
            });
        }

        /// <summary>
        /// 获取字符串长度;
        /// </summary>
        /// <param name="text"></param>
        private int GetTextLength(Text text)
        {
            int textWidth = 0;  //字符串长度
            Font font = text.font;
            font.RequestCharactersInTexture(text.text, text.fontSize, text.fontStyle);
            CharacterInfo characterInfo = new CharacterInfo();
            char[] tmpArray = text.text.ToCharArray();

            for (int i = 0; i < tmpArray.Length; i++)
            {
                font.GetCharacterInfo(tmpArray[i], out characterInfo, text.fontSize);
                textWidth += characterInfo.advance;
            }

            return textWidth;
        }
    }
}
