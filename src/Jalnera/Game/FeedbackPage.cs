/*
 * Builds a feedback form from the "feedback_info" field of the "LocalSystem" client config and
 * packs the user's choices into a JSON object. Init makes one ToggleItem per config entry, giving
 * it the entry's key as its ID and the entry's string as its label, and wires the confirm button
 * to SendData. SendData disables the button, adds each selected item's ID and label, adds any
 * typed description under "other", shows a tip and logs the JSON text. OnClose re-enables the
 * button for the next opening.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// UI页面：意见反馈
    /// </summary>
    public sealed class FeedbackPage : UIPage
    {
        [SerializeField] private ToggleItem m_ItemTemplate = null;
        [SerializeField] private RectTransform m_SelectorRect = null;
        [SerializeField] private InputField m_Description = null;
        [SerializeField] private Button m_Confirm = null;

        private ToggleItem[] mSelectItems;

        protected override void Init()
        {
            base.Init();

            var feedbackConfig = Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem")
                .GetField("feedback_info");
            // Keys and values are read with the same index i, so each toggle's ID is paired with
            // its own label. An empty config gives no toggles.
            mSelectItems = new ToggleItem[feedbackConfig.Count];
            for (int i = 0; i < mSelectItems.Length; i++)
            {
                mSelectItems[i] = Object.Instantiate(m_ItemTemplate);
                mSelectItems[i].Parent = m_SelectorRect;
                mSelectItems[i].ID = feedbackConfig.keys[i];
                mSelectItems[i].Content = feedbackConfig[i].str;
            }
            m_Confirm.onClick.AddListener(SendData);
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            m_Confirm.interactable = true;
        }
        
        private void SendData()
        {
            // The button stays disabled until OnClose, so one opening can submit at most once.
            m_Confirm.interactable = false;
            var arg = JSONObject.Create();
            for (int i = 0; i < mSelectItems.Length; i++)
            {
                if (mSelectItems[i].IsSelected)
                {
                    arg.AddField(mSelectItems[i].ID, mSelectItems[i].Content);
                }
            }
            // Text that is only whitespace still counts as non-empty and is added.
            if (!string.IsNullOrEmpty(m_Description.text))
            {
                arg.AddField("other", m_Description.text);
            }

            var result = arg.ToString();
            UIUtils.ShowTip("反馈已提交", 1f, 0.7f);
            
            Debug.Log(result);
        }
    }
}
