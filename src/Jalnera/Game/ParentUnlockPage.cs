/*
 * Guards a target behind a multiplication question. Opening stores the arg and asks a question. A
 * wrong tap shows a tip and asks again. A right tap marks the check passed, closes the page, then
 * runs the arg's callback. Closing without passing dispatches the refusal notice the opener
 * listens for, and every close also sends the topic-visibility notices.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 家长验证页：问家长一道乘法题，答对才放行（关闭后调用 onOpenTarget，HasNext 时再发 3106）；
    /// 答错留在本页换一道题；未通过就关闭（返回）时发 3107
    /// </summary>
    public sealed class ParentUnlockPage : UIPage
    {
        public const string WRONG_ANSWER_TIP = "回答错误，请再试一次";

        [SerializeField]
        private Text m_Question;
        /// <summary>
        /// 答案按钮，各带一个 Text 子物体显示候选答案
        /// </summary>
        [SerializeField]
        private Button[] m_Answers;

        private ParentUnlockArg mArg;
        private int mRightIndex;
        private bool mIsPassed;

        protected override void Init()
        {
            base.Init();
            for (int i = 0; i < m_Answers.Length; i++)
            {
                // Copied per iteration, so each button reports its own index.
                int index = i;
                m_Answers[i].onClick.AddListener(() => OnAnswer(index));
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            mArg = arg as ParentUnlockArg;
            // Reset on every opening, so an earlier pass doesn't suppress the refusal notice.
            mIsPassed = false;
            Ask();
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            if (!mIsPassed)
            {
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_CLOSE_PARENT_UNLOCK_PAGER);
            }
            Action showTopics = () => "SetTopicsVisible".Var(true).VarEnd<INotice>("Notice");
            "SetTopicInParentUnlockPage".Var(false).Var(showTopics).VarEnd<INotice>("Notice");
        }

        /// <summary>
        /// 出题：两个不大于 9 的数相乘，正确答案随机放在一个按钮上，其余按钮是相邻的倍数（都大于 0）
        /// </summary>
        private void Ask()
        {
            // a is 2–9 and b runs from the number of buttons up to 9, which keeps every offered
            // value above zero.
            int a = UnityEngine.Random.Range(2, 10), b = UnityEngine.Random.Range(m_Answers.Length, 10);
            m_Question.text = string.Format("{0} × {1} = ?", a, b);
            mRightIndex = UnityEngine.Random.Range(0, m_Answers.Length);
            for (int i = 0; i < m_Answers.Length; i++)
            {
                // With a=3, b=5, right index 1 and three buttons, the buttons show 12, 15 and 18,
                // and 15 is correct.
                m_Answers[i].GetComponentInChildren<Text>().text = (a * (b + i - mRightIndex)).ToString();
            }
        }

        private void OnAnswer(int index)
        {
            if (index != mRightIndex)
            {
                UIUtils.ShowTip(WRONG_ANSWER_TIP);
                Ask();
                return;
            }
            // Set before Close, so OnClose does not report a refusal.
            mIsPassed = true;
            Close();
            if (mArg == null)
            {
                return;
            }
            // The callback and the follow-up notice run only after Close has returned.
            mArg.onOpenTarget?.Invoke();
            if (mArg.HasNext)
            {
                NoticeManagerExtensions.Dispatch(Consts.NOTICE_AFTER_CLOSE_PARENT_UNLOCK_PAGER);
            }
        }

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        public override UIMaskMode MaskLucenyType => UIMaskMode.ImPenetrable;
    }
}
